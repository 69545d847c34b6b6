/*
 * Splits a low-frequency series y into a higher frequency through TSDisaggregation<RW>, with
 * optional regressors: a constant, a linear trend and the items of a DeterministicComponent.
 * Before building a model, Process clears earlier outputs. It then fills a DisaggregationModel
 * from y and the regressors chosen by the Const and Trend flags, and configures the algorithm from
 * the initialization and diffuse-regression flags. On success, Analyse copies the smoothed series,
 * its standard errors, the likelihood and the residuals into fields that the read-only properties
 * expose. Set the flags before calling Process. Success is reported only when a likelihood was
 * produced.
 */
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Eco.Likelihood;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries;
using CylaTec.Ssf.Impl;
using System.IO;

namespace CylaTec.Benchmarking.TemporalDisaggregation
{
    public class Fernandez
    {
        #region Constant
        /// <summary>
        /// Names recorded in RegressionDescription for the constant and trend regressors.
        /// </summary>
        public const string CONST_STR = "Const";
        public const string TREND_STR = "Trend";
        #endregion

        #region Private Members
        private TSData m_res = null;
        private TSData m_s = null;
        private TSData m_es = null;
        /// <summary>
        /// Regressor descriptions in the order the regressors are added to the model: constant,
        /// then trend, then the DeterministicComponent items.
        /// </summary>
        private List<string> m_regs = new List<string>();
        private bool m_zinit = false;
        private bool m_diffuseregs = false;
        private bool m_const = false;
        private bool m_trend = false;

        private DiffuseConcentratedLikelihood m_ll = null;
        private TSAggregationType m_type = TSAggregationType.Sum;
        #endregion

        public Fernandez()
        {
        }

        public bool Process(TSData y, int freq, int nfcasts)
        {
            int yfreq = y.Frequency;
            // The target frequency must be a whole multiple of y's frequency; otherwise nothing is
            // computed and nothing is cleared.
            if (freq % yfreq != 0)
                return false;
            int conv = freq / yfreq;
            // The low-frequency start position and length are scaled by the ratio, and the
            // forecasts extend the end. Example: quarterly y (frequency 4) to frequency 12 gives
            // conv 3; a start at position 1 becomes 3, and 10 observations plus 2 forecasts give
            // 32 periods.
            TSDomain dom = new TSDomain(freq, y.Start.Year, y.Start.Position * conv, y.Length * conv + nfcasts);
            return Process(y, dom);
        }

        public bool Process(TSData y, TSDomain ndom)
        {
            // The series and the likelihood are reset first, so a call that fails after this point
            // leaves them null.
            Clear();
            int yfreq = y.Frequency;
            int dfreq = ndom.Frequency;
            if (dfreq % yfreq != 0)
                return false;
            int conv = dfreq / yfreq;

            DisaggregationModel mod = new DisaggregationModel(dfreq);
            mod.Y = y;
            if (m_const)
            {
                m_regs.Add(CONST_STR);
                mod.X.Add(new Constant());
            }
            if (m_trend)
            {
                m_regs.Add(TREND_STR);
                mod.X.Add(new LinearTrend(y.Start.FirstDay.ToDateTime()));
            }

            mod.AggregationType = m_type;
            TSDisaggregation<RW> algo = Algorithm(conv);
            // On failure Analyse is skipped, so the outputs that were just cleared stay null.
            if (!algo.Process(mod, ndom))
                return false;
            Analyse(algo);
            return m_ll != null;
        }

        public bool Process(TSData y, DeterministicComponent x)
        {
            Clear();
            if (x == null)
                return false;

            // The model's frequency is 0 here. The target frequency is taken from x, and null is
            // passed as the domain below so the algorithm sets it.
            DisaggregationModel mod = new DisaggregationModel(0);
            
            mod.Y = y;
            if (m_const)
            {
                m_regs.Add(CONST_STR);
                mod.X.Add(new Constant());
            }
            if (m_trend)
            {
                m_regs.Add(TREND_STR);
                mod.X.Add(new LinearTrend(y.Start.FirstDay.ToDateTime()));
            }
            // Each item of x becomes a regressor, and its variable description is recorded in the
            // same order.
            foreach (RegressionItem<ITSVariable> v in x.Items)
            {
                m_regs.Add(v.Variable.Description);
                mod.X.Add(v);
            }

            mod.AggregationType = m_type;
            int dfreq = x.Frequency;
            int yfreq = y.Frequency;
            // This check runs after the regressor list is filled, so on this false return
            // RegressionDescription still lists the names. A component with frequency 0 is
            // rejected here, because 0 % yfreq alone would pass.
            if (dfreq == 0 || dfreq % yfreq != 0)
                return false;
            int conv = dfreq / yfreq;

            TSDisaggregation<RW> algo = Algorithm(conv);
            if (!algo.Process(mod, null))
                return false;
            TSDomain dom = algo.Data.hDom;
            Analyse(algo);
            return m_ll != null;
        }

        #region Private Members
        private void Analyse(TSDisaggregation<RW> disagg)
        {
            m_s = disagg.SmoothedSeries;
            // Standard errors are the square root of the smoothed variance, which exists because
            // Algorithm sets CalcVariance.
            m_es = disagg.SmoothedSeriesVariance.Sqrt();
            m_ll = disagg.Likelihood;
            m_res = disagg.Residuals;
        }
       
        private TSDisaggregation<RW> Algorithm(int conv)
        {
            RW ssf = new RW();
            // The zero-initialization flag goes to the RW instance. DiffuseRegressorsCount is set
            // to -1 only when diffuse coefficients are requested; otherwise the algorithm keeps
            // its own value.
            ssf.UseZeroInitialization = m_zinit;
            TSDisaggregation<RW> algo = new TSDisaggregation<RW>();
            algo.Ssf = ssf;
            algo.CalcVariance = true;
            if (m_diffuseregs)
                algo.DiffuseRegressorsCount = -1;
            return algo;
        }

        private void Clear()
        {
            m_regs.Clear();
            m_s = null;
            m_es = null;
            m_ll = null;
        }
        #endregion

        #region IO
        public IList<string> RegressionDescription
        {
            get { return m_regs; }
        }
        /// <summary>
        /// True when zero initialization is used or no constant is included.
        /// </summary>
        public bool IsValid
        {
            get { return m_zinit || !m_const; }
        }
        public bool Const
        {
            get { return m_const; }
            set { m_const = value; }
        }
        public bool Trend
        {
            get { return m_trend; }
            set { m_trend = value; }
        }

        public TSAggregationType AggregationType
        {
            get { return m_type; }
            set { m_type = value; }
        }
        public bool UseZeroInitialization
        {
            get { return m_zinit; }
            set { m_zinit = value; }
        }
        public bool UseDiffuseRegressionCoefficients
        {
            get { return m_diffuseregs; }
            set { m_diffuseregs = value; }
        }
        public LikelihoodStatistics LikelihoodStatistics
        {
            get
            {
                // Null until a run has produced a likelihood; the statistics are built from that
                // likelihood with its own observation count.
                if (m_ll == null)
                    return null;
                return LikelihoodStatistics.Create(m_ll, m_ll.N, 1, 0);
            }
        }
        public Residuals Residuals
        {
            get
            {
                if (m_res == null)
                    return null;
                // Each read builds a new Residuals object from the stored residual series values
                // and domain.
                Residuals res = new Residuals();
                res.Values = m_res.Values.InternalStorage();
                res.Domain = m_res.Domain;
                res.Calc(1, 0);
                return res;
            }
        }

        public DiffuseConcentratedLikelihood Likelihood
        {
            get { return m_ll; }
        }
        public TSData DisaggregatedSeries
        {
            get { return m_s; }
        }
        public TSData DisaggregatedSeriesStde
        {
            get { return m_es; }
        }
        #endregion
    }
}
