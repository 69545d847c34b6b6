/*
 * Runs Chow-Lin disaggregation whenever the base class calls Process. The single input series is
 * aggregated to the chosen low frequency if it is finer, and each listed indicator is brought to
 * the chosen high frequency: finer ones are aggregated and coarser ones skipped. The ChowLin
 * estimator is then configured from the grid settings. The disaggregated series and a band of plus
 * and minus 1.9 standard errors go to the right chart. A text report with ro, the likelihood
 * statistics and the coefficient table goes to the Details tab, and a false return makes the base
 * class clear both outputs.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using NPrileRix;
using PrileRix;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.Benchmarking.TemporalDisaggregation;

namespace TSTools
{
    /// <summary>
    /// Chow-Lin temporal disaggregation (regression with AR(1) errors) of the aggregate series on
    /// the upper left chart, with the indicators of the list below it; as LittermanView does
    /// Litterman.
    /// </summary>
    public class ChowLinView : IndicatorToolView
    {
        private Properties m_props = new Properties();

        /// <summary>
        /// A plain TextBox holds the report; the three colours go to the results chart, which
        /// receives three series below.
        /// </summary>
        public ChowLinView()
            : base(new TextBox(), new Color[] { Color.Black, Color.LightSeaGreen, Color.Aquamarine })
        {
            algProperties.SelectedObject = m_props;
        }

        /// <summary>
        /// Grid settings; each DefaultValue matches its field's initial value, so the grid treats
        /// the starting state as the default.
        /// </summary>
        private class Properties
        {
            private Aggregation m_agg = Aggregation.Sum;
            private bool m_cnt = true;
            private bool m_ltrend;
            private bool m_zeroinit;
            private bool m_diffuse;
            private bool m_estim = true;
            private double m_ro = 0.1;
            private bool m_ml = true;
            private double m_eps = 1e-9;
            private AFreq m_afreq = AFreq.Year;
            private NFreq m_nfreq = NFreq.Quarter;

            [Category("Model"), DisplayName("Aggregation type"), DefaultValue(Aggregation.Sum)]
            public Aggregation AggregationType { get { return m_agg; } set { m_agg = value; } }

            [Category("Model"), DisplayName("Constant"), DefaultValue(true)]
            public bool Const { get { return m_cnt; } set { m_cnt = value; } }

            [Category("Model"), DisplayName("Linear trend"), DefaultValue(false)]
            public bool Trend { get { return m_ltrend; } set { m_ltrend = value; } }

            [Category("Model"), DisplayName("Zero initialization"), DefaultValue(false)]
            public bool ZeroInit { get { return m_zeroinit; } set { m_zeroinit = value; } }

            [Category("Model"), DisplayName("Diffuse regressors"), DefaultValue(false)]
            public bool IsDiffuse { get { return m_diffuse; } set { m_diffuse = value; } }

            [Category("Model"), DisplayName("Estimate ro"), DefaultValue(true)]
            public bool IsEstimated { get { return m_estim; } set { m_estim = value; } }

            /// <summary>
            /// Passed to the estimator together with EstimateRo; the report prints est.Ro as it
            /// stands after processing, not this setting.
            /// </summary>
            [Category("Model"), DisplayName("Ro"), DefaultValue(0.1)]
            public double Ro { get { return m_ro; } set { m_ro = value; } }

            [DisplayName("Aggregated frequency"), DefaultValue(AFreq.Year)]
            public AFreq AFrequency { get { return m_afreq; } set { m_afreq = value; } }

            [DisplayName("Disaggregated frequency"), DefaultValue(NFreq.Quarter)]
            public NFreq NFrequency { get { return m_nfreq; } set { m_nfreq = value; } }

            [Category("Optimization"), DisplayName("Max Likelihood"), DefaultValue(true)]
            public bool UseML { get { return m_ml; } set { m_ml = value; } }

            [Category("Optimization"), DisplayName("Precision"), DefaultValue(1e-9)]
            public double Precision { get { return m_eps; } set { m_eps = value; } }
        }


        protected override bool Process()
        {
            // Exactly one aggregate series is needed; none or several return false and the base
            // class clears the outputs.
            if (tsInput.TSCollection.Count != 1)
                return false;
            try
            {
                TSData aggs = tsInput.TSCollection[0].TSData;
                if (aggs == null)
                    return false;
                int afreq = (int)m_props.AFrequency;
                // An input finer than the chosen aggregated frequency is aggregated first, passing
                // true as the complete-periods argument; one already at that frequency or coarser
                // is used as is.
                if (aggs.Frequency > afreq)
                    aggs = aggs.ChangeFrequency(afreq, Utilities.Convert(m_props.AggregationType), true);

                ChowLin est = new ChowLin();
                est.Const = m_props.Const;
                est.Trend = m_props.Trend;
                est.UseML = m_props.UseML;
                est.UseZeroInitialization = m_props.ZeroInit;
                est.UseDiffuseRegressionCoefficients = m_props.IsDiffuse;
                est.Precision = m_props.Precision;
                est.AggregationType = Utilities.Convert(m_props.AggregationType);
                est.EstimateRo = m_props.IsEstimated;
                est.Ro = m_props.Ro;

                // The regressors in the order ChowLin puts them, for the coefficient table.
                DeterministicComponent all = new DeterministicComponent();
                // all is only used for the report; det, which goes to the estimator, holds just
                // the indicators, since the constant and trend reach ChowLin through est.Const and
                // est.Trend.
                if (m_props.Const)
                    all.Add(new Constant());
                // The trend is anchored at the first day of the aggregate series' start period.
                if (m_props.Trend)
                    all.Add(new LinearTrend(aggs.Start.FirstDay.ToDateTime()));
                DeterministicComponent det = new DeterministicComponent();
                int efreq = (int)m_props.NFrequency;
                foreach (TS ts in tsRegs.TSCollection)
                {
                    TSData reg = ts.TSData;
                    // Example with a target of 4: an indicator of frequency 12 is aggregated to 4,
                    // one of 4 is used directly, and one of 1 is skipped.
                    if (reg == null || reg.Frequency < efreq)
                        continue;
                    if (reg.Frequency > efreq)
                        reg = reg.ChangeFrequency(efreq, Utilities.Convert(m_props.AggregationType), true);
                    TSVariable v = new TSVariable(reg, ComponentType.Undefined);
                    det.Add(v);
                    all.Add(v);
                }

                // With no usable indicator, the overload taking frequencies is called with the
                // target frequency for both; otherwise the indicators are the regressors.
                bool ok = det.VariablesCount == 0 ? est.Process(aggs, efreq, efreq) : est.Process(aggs, det);
                if (!ok)
                    return false;

                TSData dis = est.DisaggregatedSeries;
                TSData disr = est.DisaggregatedSeriesStde;
                List<TS> res = new List<TS>();
                TS resDis = TSFactory.Instance.CreateTS();
                resDis.Set(dis);
                resDis.Moniker.Name = "Disaggregated series";
                res.Add(resDis);
                TS resML = TSFactory.Instance.CreateTS();
                // The lower and upper bounds are the disaggregated series minus and plus 1.9 times
                // its standard error series, combined with TSData's operators.
                resML.Set(dis - 1.9 * disr);
                resML.Moniker.Name = "LBound";
                res.Add(resML);
                TS resMU = TSFactory.Instance.CreateTS();
                resMU.Set(dis + 1.9 * disr);
                resMU.Moniker.Name = "UBound";
                res.Add(resMU);
                tsResults.TSCollection.Replace(res);

                StringBuilder sb = new StringBuilder();
                sb.Append("Chow-Lin").AppendLine().AppendLine();
                sb.Append("Ro\t").Append(est.Ro.ToString("G6"));
                // The bracketed standard error is printed only when ro was estimated; for example,
                // ro 0.8 with stde 0.05 gives "Ro\t0.8 [0.05]".
                if (est.EstimateRo)
                    sb.Append(" [").Append(est.StdeRo.ToString("G4")).Append(']');
                sb.AppendLine();
                LikelihoodStatistics ll = est.LikelihoodStatistics;
                sb.Append("Loglikelihood\t").Append(ll.LogLikelihood.ToString("F4")).AppendLine();
                sb.Append("AIC\t").Append(ll.AIC.ToString("F4")).AppendLine();
                sb.Append("BIC\t").Append(ll.BIC.ToString("F4")).AppendLine().AppendLine();
                // Appends the coefficient table to sb from the regressor list in all and the
                // results in est.Likelihood.
                Utilities.Format(all, est.Likelihood, sb);
                rsltsTB.Text = sb.ToString();
                return true;
            }
            catch
            {
                // Any exception becomes false, so the chart and the text are cleared instead of
                // showing partial results.
                return false;
            }
        }
    }
}
