/*
 * Aggregates statistics over many seasonal adjustment results. Start clears the counters and
 * records the start time, each Add feeds one result, and End records the end time. Only results
 * that are IRegArimaSeasonalAdjustment are counted. Each counted result contributes its ARIMA
 * specification, outlier counts, calendar and Easter effects, log transformation, mean correction
 * and one Ljung-Box value when that value can be obtained.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CylaTec.Maths;
using CylaTec.SArima;
using CylaTec.Stats;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.Eco.Regression;
using CylaTec.Arima;
using CylaTec.TimeSeries.SimpleTS.Data;
namespace CylaTec.SeasonalAdjustment.SAProcessing
{
    public class RegArimaReport : ISAReport
    {
        /// <summary>
        /// Ljung-Box values, one per result where one was available or could be computed, so the
        /// list can be shorter than Total.
        /// </summary>
        private List<double> m_lb = new List<double>();
        private Dictionary<SArimaSpecification, int> m_arima = new Dictionary<SArimaSpecification, int>();
        private int m_freq;

        public int Total;
        public int NUndecompsable;
        public int TdCount;
        public int LogCount;
        public int LpCount;
        public int EasterCount;
        public int AOCount;
        public int LSCount;
        public int TCCount;
        public int SOCount;
        public int MeanCount;

        /// <summary>
        /// DateTime ticks of 100 ns each; T1 minus T0 is the elapsed time between Start and End.
        /// </summary>
        public long T0;
        public long T1;



        public RegArimaReport(int freq)
        {
            m_freq = freq;
        }

        public virtual void Start()
        {
            Clear();
            T0 = DateTime.Now.Ticks;
        }
        protected virtual void Clear()
        {
            m_lb.Clear();
            m_arima.Clear();
            Total = 0;
            TdCount = 0;
            LpCount = 0;
            EasterCount = 0;
            LogCount = 0;
            AOCount = 0;
            LSCount = 0;
            TCCount = 0;
            SOCount = 0;
            MeanCount = 0;
        }
        public virtual void End()
        {
            T1 = DateTime.Now.Ticks;
        }
        public virtual bool Add(ISeasonalAdjustment rslts) 
        {
            // Other kinds of result are rejected with false and leave every counter unchanged.
            IRegArimaSeasonalAdjustment x13r = rslts as IRegArimaSeasonalAdjustment;
            if (x13r == null)
                return false;
            Total++;
            AddArima(x13r.PreProcessing.RegArima.StochasticComponent);
            AddOutliers(x13r.PreProcessing.RegArima.X);
            AddCalendar(x13r.PreProcessing.RegArima);
            AddTransform(x13r.PreProcessing.RegArima.Y);
            AddStats(x13r.PreProcessing);
            return true;
        }
        
        private void AddStats(RegArimaPreProcessing regarima) {
            
            // Prefers the stored residual statistic. Otherwise the model is re-estimated with the
            // ARIMA parameter count and the test is computed on the new residuals, and any failure
            // there is swallowed without adding a value.
            if (regarima.Residuals != null)
            {
                m_lb.Add(regarima.Residuals.LjungBox);
            }
            else 
            {
                try
                {

                    DefaultRegArimaEstimation<SArimaModel> evl = new DefaultRegArimaEstimation<SArimaModel>();

                    evl.Estimate(regarima.RegArima,
                                                       regarima.RegArima.StochasticComponent.Arima.Specification.ParametersCount, null);
                    LjungBoxTest lb = new LjungBoxTest();
                    lb.WhiteNoise = new WhiteNoiseStatistics(evl.Residuals);
                    double v2 = lb.Value;
                    
                    m_lb.Add(v2);
                }
                catch { }

            }

        }

        private void AddTransform(Series series) {
            if (series.Builder.IsLog)
                LogCount++;
        }
        /// <summary>
        /// Only the first calendar variable item is inspected. A result can raise LpCount by two,
        /// once for a length-of-period effect and once for a non-zero adjust type on the series.
        /// </summary>
        private void AddCalendar(RegressionModel<SArimaStochasticComponent> reg) {
            RegressionItemSelection<GregorianCalendarVariables> sel = reg.X.Select<GregorianCalendarVariables>();	
            if (sel.ItemsCount>0) {
                if (sel[0].Item.Variable.DayOfWeek != 0)
                    TdCount++;
                if (sel[0].Item.Variable.LengthOfPeriod != 0)
                    LpCount++;
            }
            if (reg.Y.Builder.Adjust != null && reg.Y.Builder.Adjust.Type != 0)
                LpCount++;
            
            if (reg.X.Select<EasterVariable>().ItemsCount > 0)
                EasterCount++;

        }

        /// <summary>
        /// These counts add the number of outliers of each kind, not the number of series that have
        /// them.
        /// </summary>
        private void AddOutliers(DeterministicComponent x) {
            AOCount += x.Select<AdditiveOutlier>().ItemsCount;
            LSCount += x.Select<LevelShift>().ItemsCount;
            TCCount += x.Select<TransitoryChange>().ItemsCount;
            SOCount += x.Select<SeasonalOutlier>().ItemsCount;
        }

        private void AddArima(SArimaStochasticComponent stmodel) {
            SArimaSpecification s= stmodel.Arima.Specification;
            // Counts occurrences per specification, relying on SArimaSpecification equality and
            // hashing to merge identical models.
            if (m_arima.ContainsKey(s))
                m_arima[s] = m_arima[s] + 1;
            else
                m_arima.Add(s, 1);
            if (stmodel.MeanCorrection)
                MeanCount++;
        }

        public int Frequency { get { return m_freq; } }
        public SArimaSpecification[] Models { get { 
            // Distinct specifications, sorted with the default comparer of SArimaSpecification.
            SArimaSpecification[] a= Enumerable.ToArray<SArimaSpecification>(m_arima.Keys);
            Array.Sort(a);
            return a; } }
        public int ModelCount(SArimaSpecification spec)
        {
            int a;
            // An unseen specification leaves a at its default, so the count is 0.
            m_arima.TryGetValue(spec, out a);
            return a;
        }
    }
}
