/*
 * Disaggregates a low-frequency series to a higher frequency with a regression whose errors follow
 * an AR(1) model in state-space form. Each Process overload first clears earlier results. It then
 * builds a DisaggregationModel with the constant, the trend and any supplied regressors, in that
 * order, and runs the TSDisaggregation<AR1> built by Algorithm. Analyse copies the smoothed
 * series, its standard errors, ro, the likelihood and the residuals into the fields read by the
 * output properties. Because Analyse writes ro back into m_ro, a later Process starts from the
 * previous value unless Ro is set again.
 */
using System;
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.Maths.RealFunctions;
using CylaTec.Eco.Likelihood;
using CylaTec.Maths.Matrices;
using CylaTec.Data;
using CylaTec.Ssf.Impl;
using CylaTec.TimeSeries;


namespace CylaTec.Benchmarking.TemporalDisaggregation
{
    /// <summary>
    /// Temporal disaggregation using regression and autocorrelated errors
    /// </summary>
    public class ChowLin
    {
        //inputs
        private TSAggregationType m_type = TSAggregationType.Sum;
        private bool m_ml = true;
        private bool m_const = true;
        private bool m_estim = true;
        /// <summary>
        /// Starting value of the AR(1) coefficient, or its fixed value when EstimateRo is false;
        /// Analyse overwrites it with the value held by the resulting model.
        /// </summary>
        private double m_ro = 0.1;
        private double m_precision = 1e-9;

        public const string CONST_STR = "Const";
        public const string TREND_STR = "Trend";

        //outputs
        private TSData m_res;
        private TSData m_s;
        private TSData m_es;
        private bool m_zinit;
        private bool m_diffuseregs;

        private DiffuseConcentratedLikelihood m_ll;
        private List<string> m_regs = new List<string>();

        private double m_stdero;
        /// <summary>
        /// Defaults to false, so only the constant is added unless Trend is set.
        /// </summary>
        private bool m_trend;
        private IRealFunction m_fn;

        /// <summary>
        /// Constructor
        /// </summary>
        public ChowLin()
        {
        }

        /// <summary>
        /// Temporal disaggregation (dk)
        /// </summary>
        /// <param name="y">Temporal series series at frequency p</param>
        /// <param name="freq">Disaggregated frequency</param>
        /// <param name="nfcasts">Time horizon: # of disaggregted periods)</param>
        /// <returns></returns>
        public bool Process(TSData y, int freq, int nfcasts)
        {
            int yfreq = y.Frequency;
            // Fails unless the target frequency is a multiple of the series frequency.
            if (freq % yfreq != 0)
                return false;

            int conv = freq / yfreq;

            // Example: quarterly y starting at position 1 with 10 points, freq 12 and nfcasts 3
            // give conv = 3; the new domain starts at position 3 and holds 33 periods.
            TSDomain ndom = new TSDomain(freq, y.Start.Year, y.Start.Position * conv, y.Length * conv + nfcasts);

            return Process(y, ndom);
        }

        public bool Process(TSData y, TSDomain ndom)
        {
            Clear();
            int freq = ndom.Frequency;
            int yfreq = y.Frequency;

            if (freq % yfreq != 0)
                return false;
            int cfreq = freq / yfreq;
            var H = new DisaggregationModel(freq)
            {
                Y = y
            };

            if (m_const)
            {
                m_regs.Add(CONST_STR);
                H.X.Add(new Constant());
            }
            if (m_trend)
            {
                m_regs.Add(TREND_STR);
                // The trend is anchored at the first day of y.
                H.X.Add(new LinearTrend(y.Start.FirstDay.ToDateTime()));
            }
            H.AggregationType = m_type;

            TSDisaggregation<AR1> disagg = Algorithm(cfreq);
            if (!disagg.Process(H, ndom))
                return false;

            Analyse(disagg);
            // Success also requires that the disaggregation produced a likelihood.
            return m_ll != null;
        }
        /// <summary>
        /// Temporal disaggregation (regression)
        /// </summary>
        /// <param name="y">Temporal series series at frequency p</param>
        /// <param name="x">RC of regressors at frequency P</param>
        /// <returns></returns>
        public bool Process(TSData y, DeterministicComponent x)
        {
            Clear();
            // The null check comes after Clear, so even a rejected call discards earlier results.
            if (x == null)
                return false;

            var hdr = new DisaggregationModel(0) { Y = y };

            if (m_const)
            {
                m_regs.Add(CONST_STR);
                hdr.X.Add(new Constant());
            }

            if (m_trend)
            {
                m_regs.Add(TREND_STR);
                hdr.X.Add(new LinearTrend(y.Start.FirstDay.ToDateTime()));
            }

            foreach (RegressionItem<ITSVariable> rdesc in x.Items)
            {
                m_regs.Add(rdesc.Variable.Description);
                hdr.X.Add(rdesc);
            }

            hdr.AggregationType = m_type;

            int freqx = x.Frequency;
            int freqy = y.Frequency;

            // Frequencies are checked only after the regressors are listed, so a failure here
            // leaves m_regs filled and no results.
            if (freqx == 0 || freqx % freqy != 0)
                return false;

            int conv = freqx / freqy;

            TSDisaggregation<AR1> disagg = Algorithm(conv);
            // Unlike the other overload, no target domain is passed here.
            if (!disagg.Process(hdr, null))
                return false;

            TSDomain ndom = disagg.Data.hDom;

            Analyse(disagg);

            return m_ll != null;
        }

        private void Analyse(TSDisaggregation<AR1> disagg)
        {
            m_s = disagg.SmoothedSeries;
            // The square root of the smoothed variance gives the standard error of each
            // disaggregated value.
            m_es = disagg.SmoothedSeriesVariance.Sqrt();

            m_ro = disagg.EstimatedSsf.Ro;

            if (m_estim)
            {
                var hess = disagg.Hessian;
                // The standard error of ro comes from the inverse of the first Hessian element;
                // for example, 400 gives 0.05. Without a Hessian, m_stdero keeps its earlier
                // value.
                if (hess != null) m_stdero = Math.Sqrt(1.0 / hess[0, 0]);
            }
            else
                m_stdero = 0.0;

            m_fn = disagg.EstimationFunction;
            m_ll = disagg.Likelihood;
            m_res = disagg.Residuals;
        }

        private TSDisaggregation<AR1> Algorithm(int conv)
        {
            // m_ro seeds the estimation, or is used as is when EstimateRo is false.
            var ssf = new AR1(m_ro) { UseZeroInitialization = m_zinit };
            var disagg = new TSDisaggregation<AR1>
            {
                Ssf = ssf,
            };

            if (m_estim)
            {
                disagg.Minimizer = new GridSearch() { ConvergenceCriterion = m_precision };
                disagg.Mapper = new AR1.Mapper();
                disagg.UseML = m_ml;
                if (m_diffuseregs)
                    disagg.DiffuseRegressorsCount = -1;
            }
            // Needed so that SmoothedSeriesVariance is available to Analyse.
            disagg.CalcVariance = true;
            return disagg;
        }

        private void Clear()
        {
            m_regs.Clear();
            m_s = null;
            m_es = null;
            m_ll = null;
            m_fn = null;
        }

        ////////////////////////////////////
        //////PROPERTIES

        public IList<string> RegressionDescription
        {
            // Returns the live list, which the next Process clears and refills.
            get { return m_regs; }
        }

        //Get , Set

        /////////////////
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

        public bool EstimateRo
        {
            get { return m_estim; }
            set { m_estim = value; }
        }

        public double Precision
        {
            get { return m_precision; }
            set { m_precision = value; }
        }

        public bool UseML
        {
            get { return m_ml; }
            set { m_ml = value; }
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

        //Output

        /////////////
        public double Ro
        {
            get { return m_ro; }
            set { m_ro = value; }
        }

        public double StdeRo
        {
            get { return m_stdero; }
        }

        public CylaTec.TimeSeries.SimpleTS.Regression.LikelihoodStatistics LikelihoodStatistics
        {
            get
            {
                if (m_ll == null)
                    return null;

                // Counts ro as one estimated parameter when it is estimated, and none otherwise.
                var f = CylaTec.TimeSeries.SimpleTS.Regression.LikelihoodStatistics.Create(m_ll, m_ll.N, m_estim ? 1 : 0, 0.0);

                return f;
            }
        }

        public CylaTec.TimeSeries.SimpleTS.Regression.Residuals Residuals
        {
            get
            {
                if (m_res == null)
                    return null;

                var r = new CylaTec.TimeSeries.SimpleTS.Regression.Residuals
                {
                    Values = m_res.Values.InternalStorage(),
                    Domain = m_res.Domain
                };
                r.Calc(1, 0);
                return r;
            }
        }

        public DiffuseConcentratedLikelihood Likelihood
        {
            get { return m_ll; }
        }

        public IRealFunction LikelihoodFunction
        {
            get { return m_fn; }
        }

        public TSData DisaggregatedSeries
        {
            get { return m_s; }
        }

        public TSData DisaggregatedSeriesStde
        {
            get { return m_es; }
        }
    }
}
