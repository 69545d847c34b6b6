using System;
using System.Collections.Generic;
using CylaTec.Ssf;
using CylaTec.Ssf.Impl;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries;
using CylaTec.Maths.Matrices;
using CylaTec.Maths.RealFunctions;
using CylaTec.Eco.Likelihood;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace CylaTec.Benchmarking.TemporalDisaggregation
{
    /// <summary>
    /// This class manage the edition of a temporal disaggregation model with AR1 noise
    /// </summary>
    public class Litterman
    {
        #region Variables
        CylaTec.TimeSeries.TSAggregationType m_type = TSAggregationType.Sum;
        TSData m_res;
        TSData m_s, m_es;
        bool m_zinit;
        bool m_diffuseregs;
        bool m_ml = true, m_estim = true;
        bool m_const, m_trend;
        DiffuseConcentratedLikelihood m_ll;
        double m_stdero;
        IRealFunction m_fn;
        double m_ro = -0.1;
        double m_precision = 0.000000001;
        List<String> m_regs = new List<string>();
        #endregion Variables

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="Litterman"/> class.
        /// </summary>
        public Litterman()
        {

        }
        #endregion Constructor
        #region Methods
        /// <summary>
        /// Processes the specified y.
        /// </summary>
        /// <param name="y">The y.</param>
        /// <param name="freq">The freq.</param>
        /// <param name="nfcasts">The nfcasts.</param>
        /// <returns></returns>
        public bool Process(TSData y, int freq, int nfcasts)
        {
            int yfreq = y.Frequency;
            // Target frequency must be a multiple of the input frequency, for example 12 from 4
            // gives 3 periods per observation.
            if ((freq % yfreq) != 0) return false;
            int fr = freq / yfreq;
            // Start position is scaled to the higher frequency and the domain covers all converted
            // periods plus nfcasts extra ones: 10 quarterly values to monthly with 6 forecasts
            // give 36 periods.
            TSDomain dom = new TSDomain(freq, y.Start.Year, y.Start.Position * fr, y.Length * fr + nfcasts);
            return Process(y, dom);
        }

        /// <summary>
        /// Processes the specified dataset
        /// </summary>
        /// <returns>weither the operation is a success or not</returns>
        public bool Process(TSData y, TSDomain ndom)
        {
            // Clears results so a failed run does not expose those of a previous one.
            Clear();
            int freq = ndom.Frequency;
            int yfreq = y.Frequency;
            if ((freq % yfreq) != 0) return false;

            int conv = freq / yfreq;
            DisaggregationModel X = new DisaggregationModel(freq);
            X.Y = y;
            if (m_const)
            {
                m_regs.Add(CONST_STR);
                X.X.Add(new Constant());
            }
            if (m_trend)
            {
                m_regs.Add(TREND_STR);
                X.X.Add(new LinearTrend(y.Start.FirstDay.ToDateTime()));
            }
            X.AggregationType = m_type;
            TSDisaggregation<RWAR1> disagg = Algorithm(conv);
            if (!disagg.Process(X, ndom))
                return false;
            Analyse(disagg);
            return m_ll != null;
        }

        /// <summary>
        /// Processes the data specified
        /// </summary>
        /// <param name="y">The y.</param>
        /// <param name="x">The regression variables.</param>
        /// <returns></returns>
        public bool Process(TSData y, DeterministicComponent x)
        {
            Clear();
            if (x == null) return false;
            // Frequency 0 here; the target frequency comes from the regression variables below.
            DisaggregationModel X = new DisaggregationModel(0);
            X.Y = y;
            if (m_const)
            {
                m_regs.Add(CONST_STR);
                X.X.Add(new Constant());
            }
            if (m_trend)
            {
                m_regs.Add(TREND_STR);
                X.X.Add(new LinearTrend(y.Start.FirstDay.ToDateTime()));
            }
            foreach (RegressionItem<ITSVariable> rg in x.Items)
            {
                m_regs.Add(rg.Variable.Description);
                X.X.Add(rg);
            }
            X.AggregationType = m_type;
            int freq = x.Frequency;
            int yfreq = y.Frequency;
            // Checked after the model is built; the regression descriptions are already recorded
            // even when this returns false.
            if (freq == 0 || (freq % yfreq) != 0) return false;

            int conv = freq / yfreq;
            TSDisaggregation<RWAR1> disagg = Algorithm(conv);
            if (!disagg.Process(X, null))
                return false;
            TSDomain ndom = disagg.Data.hDom;

            Analyse(disagg);
            return m_ll != null;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // A constant regressor is only accepted together with zero initialization.
                return (m_zinit || !m_const);
            }
        }

        void Analyse(TSDisaggregation<RWAR1> disagg)
        {
            m_s = disagg.SmoothedSeries;
            m_es = disagg.SmoothedSeriesVariance.Sqrt();
            m_ro = disagg.EstimatedSsf.Ro;
            if (m_estim)
            {
                Matrix h = disagg.Hessian;
                if (h != null)
                    m_stdero = Math.Sqrt(1.0 / h[0, 0]);
            }
            m_fn = disagg.EstimationFunction;
            m_ll = disagg.Likelihood;
            m_res = disagg.Residuals;
        }

        TSDisaggregation<RWAR1> Algorithm(int conv)
        {
            // The current m_ro is the starting value, so a previous estimate seeds the next run.
            RWAR1 model = new CylaTec.Ssf.Impl.RWAR1(m_ro);
            model.UseZeroInitialization = m_zinit;
            TSDisaggregation<RWAR1> disagg = new TSDisaggregation<RWAR1>();
            disagg.Ssf = model;
            if (m_estim)
            {
                GridSearch gr = new GridSearch();
                gr.ConvergenceCriterion = m_precision;
                disagg.Minimizer = gr;
                disagg.Mapper = new RWAR1.Mapper();
                disagg.UseML = m_ml;
                if (m_diffuseregs)
                    disagg.DiffuseRegressorsCount = -1;
            }
            // Variances are always requested because Analyse reads the smoothed series variance.
            disagg.CalcVariance = true;
            return disagg;
        }

        void Clear()
        {
            m_regs.Clear();
            m_s = null;
            m_es = null;
            m_ll = null;
            m_fn = null;

        }
        #endregion Methods
        #region Properties
        /// <summary>
        /// list of regressions
        /// </summary>
        public IList<String> RegressionDescription { get { return m_regs; } }

        /// <summary>
        /// If using a trend
        /// </summary>
        public bool Trend
        {
            set { m_trend = value; }
            get { return m_trend; }
        }

        /// <summary>
        /// If the const should be used
        /// </summary>
        public bool Const
        {
            get { return m_const; }
            set { m_const = value; }
        }

        /// <summary>
        /// Precision of the grid search (simple grid search)
        /// </summary>
        public double Precision
        {
            get { return m_precision; }
            set { m_precision = value; }
        }

        /// <summary>
        /// whether to use maximum likelihood or generalized least squares
        /// </summary>
        public bool UseML
        {
            get { return m_ml; }
            set { m_ml = value; }
        }

        /// <summary>
        /// specify whether the model is of type average or sum
        /// default=Sum
        /// </summary>
        public TSAggregationType AggregationType
        {
            get { return m_type; }
            set { m_type = value; }
        }

        /// <summary>
        /// Use the zero initialization strategy for the state vector. The
        /// default initialization strategy sets the initial state vector to the mean of
        /// the disaggregated series.
        /// </summary>
        public bool UseZeroInitialization
        {
            get { return m_zinit; }
            set { m_zinit = value; }
        }

        /// <summary>
        /// use diffuse coefficients for the regression variables
        /// </summary>
        public bool UseDiffuseRegressionCoefficients
        {
            get { return m_diffuseregs; }
            set { m_diffuseregs = value; }
        }

        /// <summary>
        /// Gets or sets the ro parameter of the model
        /// </summary>
        public double Ro
        {
            get { return m_ro; }
            set { m_ro = value; ; }
        }

        /// <summary>
        /// Gets the standard error of ro if it has been evaluated
        /// </summary>
        public double StdeRo
        {
            get { return m_stdero; }
        }

        /// <summary>
        /// whether estimate the disaggregated series by ML, GLS or to fix the parameter ro.
        /// By default, it estimates such parameter.
        /// </summary>
        public bool EstimateRo
        {
            set { m_estim = value; }
            get { return m_estim; }
        }

        /// <summary>
        /// Get the likelihood statistics
        /// </summary>
        public LikelihoodStatistics LikelihoodStatistics
        {
            get
            {
                if (m_ll == null) return null;
                // One parameter is counted when ro was estimated, none when it was fixed.
                return LikelihoodStatistics.Create(m_ll, m_ll.N, m_estim ? 1 : 0, 0);
            }
        }

        /// <summary>
        /// Gets the residuals
        /// </summary>
        public Residuals Residuals
        {
            get
            {
                if (m_res == null)
                    return null;
                Residuals rs = new Residuals();
                rs.Values = m_res.Values.InternalStorage();
                rs.Domain = m_res.Domain;
                rs.Calc(1, 0);
                return rs;
            }
        }

        /// <summary>
        /// get the Maximum Likelihood function 
        /// </summary>
        public DiffuseConcentratedLikelihood Likelihood
        {
            get { return m_ll; }
        }

        /// <summary>
        /// Gets the likelihood function.
        /// This method is not very useful if the mimization procedure
        /// has been switched off.
        /// </summary>
        public IRealFunction LikelihoodFunction
        {
            get { return m_fn; }
        }

        /// <summary>
        /// get the disaggregated series
        /// </summary>
        public TSData DisaggregatedSeries { get { return m_s; } }

        /// <summary>
        /// get the error of the disaggregated series
        /// </summary>
        public TSData DisaggregatedSeriesStde { get { return m_es; } }

        #endregion Properties

        #region Const
        /// <summary>
        /// Constant string regression
        /// </summary>
        public const string CONST_STR = "Const";
        /// <summary>
        /// Trend string regression
        /// </summary>
        public const string TREND_STR = "Trend";
        #endregion Const

    }
}
