using System;
using System.Collections.Generic;

using CylaTec.Arima.Estimation;

using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression {

    #region DefaultRegArimaEstimation<S> class
    /// <summary>
    /// Default estimation of a regression model with arima noise.
    /// </summary>
    public class DefaultRegArimaEstimation<S> : IRegressionModelEstimation
	where S:class,CylaTec.Arima.IArimaModel {
		#region Constructors
		public DefaultRegArimaEstimation() {
		}
		#endregion

		#region Properties
		public LikelihoodStatistics Statistics {
			get { return m_stats; }
		}

		public CylaTec.Arima.Estimation.RegArimaModel<S> Model {
			get { 
				return m_model; }
		}

        #endregion

        #region Estimation with preestimated model
        /// <summary>
        /// The arima parameters are taken as given by the processor. The optimized arima is written
        /// back into the model before anything else.
        /// </summary>
        public bool Process<T>(RegressionModel<T> model,int hp, TSDomain domain, CylaTec.Arima.Estimation.IRegArimaProcessor<S> processor)
            where T : AbstractArimaStochasticComponent<S> {
            m_hp = hp;
            // With no domain given, the whole original series is used.
            if (domain == null) domain = model.Y.OriginalData.Domain;
            m_edomain = domain;
            m_x = model.X;

            RegArimaModel<S> regarima = BuildRegArima<T>(model, domain);
            if (regarima == null)
                return false;
            RegArimaEstimation<S> res = processor.Process(regarima);
            if (res == null)
                return false;
            m_ll = res.Likelihood;
            m_model = res.Model;

            // the model was changed (NB Arima Estimation on a copy of the arima) update then the model
            model.StochasticComponent.Arima = res.Model.Arima;

            // The Jacobian of the series transformation is accumulated over the estimation domain
            // so the likelihood is on the scale of the original data.
            LogJacobian ljac = new LogJacobian(regarima.Arima.NonStationaryARCount, domain.Length);
            model.Y.Builder.Transform(new TSData(model.Y.OriginalData), ljac);
            // A negative hp is passed on as zero parameters.
            m_stats = LikelihoodStatistics.Create(res, m_hp > 0 ? m_hp : 0, ljac.Value);
            UpdateRegs(regarima, domain);
            model.Estimation = this;
            return true;
        }

        /// <summary>
        /// Estimates the model by means of the optimization of the given processor
        /// </summary>
        public bool Optimize<T>(RegressionModel<T> model, int hp, TSDomain domain, CylaTec.Arima.Estimation.IRegArimaProcessor<S> processor)
            where T : AbstractArimaStochasticComponent<S> {
            m_hp = hp;
            if (domain == null) domain = model.Y.OriginalData.Domain;
            m_edomain = domain;
            m_x = model.X;

            RegArimaModel<S> regarima = BuildRegArima<T>(model, domain);
            if (regarima == null)
                return false;
            RegArimaEstimation<S> res = processor.Optimize(regarima);
            if (res == null)
                return false;
            m_ll = res.Likelihood;
            m_model = res.Model;
            LogJacobian ljac = new LogJacobian(regarima.Arima.NonStationaryARCount, domain.Length);
            model.Y.Builder.Transform(new TSData(model.Y.OriginalData), ljac);
            m_stats = LikelihoodStatistics.Create(res, m_hp > 0 ? m_hp : 0, ljac.Value);
             
            UpdateRegs(regarima, domain);
            // the model was changed (NB Arima Estimation on a copy of the arima) update then the model
            model.StochasticComponent.Arima = res.Model.Arima;
            model.Estimation = this;
            return true;
        }


        public bool Estimate<T>(RegressionModel<T> model, int hp, TSDomain domain) where T:AbstractArimaStochasticComponent<S> {
            m_hp = hp;
            if (domain == null) domain = model.Y.OriginalData.Domain;
            m_edomain = domain;
            m_x = model.X;

            RegArimaModel<S> regarima = BuildRegArima<T>(model, domain);
            if (regarima == null)
                return false;

            CylaTec.Arima.Estimation.ConcentratedLikelihoodEstimation ciestimation
                = new CylaTec.Arima.Estimation.ConcentratedLikelihoodEstimation();
            // Only the regression coefficients are concentrated out, and the arima is kept fixed.
            // Returns false if the estimation fails.
            if (!ciestimation.Estimate(regarima))
                return false;

            m_ll = ciestimation.Likelihood;
            m_model = regarima;

            CylaTec.Arima.Estimation.RegArimaEstimation<S> res =
                new CylaTec.Arima.Estimation.RegArimaEstimation<S>(regarima, m_ll);
            LogJacobian ljac = new LogJacobian(regarima.Arima.NonStationaryARCount, domain.Length);
            model.Y.Builder.Transform(new TSData(model.Y.OriginalData), ljac);
            m_stats = LikelihoodStatistics.Create(res, m_hp > 0 ? m_hp : 0, ljac.Value);
            UpdateRegs(regarima, domain);
            model.Estimation = this;
            return true;
        }
        #endregion

        /// <summary>
        /// Update the regs values from the estimation results
        /// Compute the missing values
        /// </summary>
        private void UpdateRegs(CylaTec.Arima.Estimation.RegArimaModel<S> regarima, TSDomain domain) {
            // The first m_nm coefficients of B belong to the missing-value regressors, followed by
            // the mean if present. The real regressors start at m_xmin.
            m_nm = regarima.MissingsCount;
            m_xmin = m_nm;
            if (regarima.MeanCorrection)
                ++m_xmin;
            if (m_nm > 0) {
                m_nvals = new MissingValueEstimation[m_nm];
                // Estimates are stored in reverse order of regarima.Missings.
                for (int i = 0, j = m_nm - 1; i < m_nvals.Length; ++i, --j) {
                    MissingValueEstimation mv = new MissingValueEstimation();
                    int idx = regarima.Missings[i];
                    // The estimated missing value is the placeholder in Y minus its
                    // additive-outlier coefficient.
                    mv.Value = regarima.Y[idx] - m_ll.B[i];
                    mv.Ser = m_ll.BSer(i, m_hp >= 0, m_hp);
                    mv.Position = domain.Start + idx;
                    m_nvals[j] = mv;
                }
            } else {
                m_nvals = null;
            }
        }

        /// <summary>
        /// Build a RegArimaModel from a RegressionModel.
        /// The independent variables are extracted from the regression model on the given Domain.
        /// The dependent variables corresponds to the transformed serie data, within the given domain. Their domain must include the estimation domain.
        /// The missing values are computed from the missing values of the transformed serie within the estimation domain.
        /// </summary>
        public static RegArimaModel<S> BuildRegArima<T>(RegressionModel<T> model, TSDomain domain)
            where T : AbstractArimaStochasticComponent<S> {
            // init the model
            if (domain == null)
                domain = model.Y.OriginalData.Domain;

            // fetch the regression variables
			double[][] xx = model.X.Data(domain);

            // get arima model
            S arima = model.StochasticComponent.Arima;
            if (arima == null)
                return null;
            RegArimaModel<S> regarima = new RegArimaModel<S>(arima);
            regarima.MeanCorrection = model.StochasticComponent.MeanCorrection;

            if (xx != null) {
                for (int i = 0; i < xx.Length; ++i)
                    regarima.AddX(xx[i]);
            }
            // fetch dependent variables
            TSData yt = model.Y.TransformedData;
            if (yt == null)
                return null;
            if (yt.Values.HasMissingValues)
                return null;
            // ensure the transformed serie contains the estimation domain :
            // needed to work with data before the estimation period for serie of preadjustments effects
            // for example in the case of an arma with a mean correction, the mean can eventually
            // be estimated from the data occuring before the estimation period
            int introff = domain.Start - yt.Start;
            // The transformed data must start no later than the estimation domain.
            if (introff < 0)
                return null;
            regarima.Y = yt.FitToDomain(domain).Values.InternalStorage();
            int introend = introff + regarima.Y.Length;
            if (introend > yt.Length)
                return null;
            // fetch the missing values
            int[] missings = model.Y.Missings;
            if (missings != null) {
                List<int> mc = new List<int>();
                for (int i = 0; i < missings.Length; ++i) {
                    // Missing positions are shifted to be relative to the domain, and those
                    // outside it are dropped.
                    if (missings[i] >= introff && missings[i] < introend)
                        mc.Add(missings[i] - introff);
                }
                if (mc.Count > 0)
                    regarima.Missings = mc.ToArray();
            }
            return regarima;
        }

        #region Coefficients and stats
        public CylaTec.Data.RC Coefficients {
            get {
                // Skips the missing-value and mean coefficients. The result is empty when there
                // are no real regressors.
                if (m_ll.B != null && m_ll.B.Length > m_xmin)
                    return new CylaTec.Data.RC(m_ll.B, m_xmin, m_ll.B.Length, 1);
                return new CylaTec.Data.RC();
            }
        }

        public CylaTec.Maths.Matrices.SubMatrix Variance {
            get {
                CylaTec.Maths.Matrices.Matrix mat = m_ll.BVar(m_hp >= 0, m_hp);
                if (mat != null && mat.RowsCount > m_xmin)
                    return mat.SubMatrix(m_xmin, mat.RowsCount, m_xmin, mat.RowsCount);
                return null;
            }
        }

        public CylaTec.Data.RC StdErrors {
            get {
                if (m_ll.B == null || m_ll.B.Length <= m_xmin)
                    return new CylaTec.Data.RC();
                double[] rc = new double[m_ll.B.Length - m_xmin];
                for (int i = 0; i < rc.Length; ++i) {
                    rc[i] = m_ll.BSer(m_xmin + i, m_hp >= 0, m_hp);
                }
                return new CylaTec.Data.RC(rc);
            }
        }

        public IList<MissingValueEstimation> Missings {
            get { return m_nvals; }
        }

        public CylaTec.Eco.Regression.CoefficientEstimation Mean {
            get {
                // The mean is present only when m_xmin was incremented past m_nm. Like the other
                // standard errors, this uses hp >= 0.
                if (m_xmin == m_nm)
                    return null;
                return new CylaTec.Eco.Regression.CoefficientEstimation(m_ll.B[m_nm], m_ll.BSer(m_nm, m_hp >= 0, m_hp));
            }
        }

        public int DegreesofFreedom {
            get {
                if (m_ll == null)
                    return 0;
                // hp is subtracted only when it is positive. A value of 0 or −1 costs no degrees
                // of freedom.
                int freedom = m_ll.N - m_ll.Nx;
                if (m_hp > 0)
                    freedom -= m_hp;
                return freedom;
            }
        }

        public RegressionEstimates Estimates(int p0, int p1) {
            RegressionEstimates res = new RegressionEstimates();
            res.Coefficients = Coefficients.Range(p0, p1);
            res.StdErrors = StdErrors.Range(p0, p1);
            CylaTec.Maths.Matrices.SubMatrix var = Variance;
            if (var != null)
                res.Variance = var.Extract(p0, p1, p0, p1);
            return res;
        }
        #endregion

        #region Forecast
        public int ForecastCount {
            get {
                // When no count is set, two years are used. For a monthly domain, that is 24
                // periods.
                return m_nf == 0 ? (m_edomain == null ? 0 : 2 * m_edomain.Frequency) : m_nf;
            }
            set {
                // Changing the count clears the cached forecasts and backcasts so they are
                // recomputed.
                if (m_nf != value) {
                    m_fcasts = null;
                    m_bcasts = null;
                }
                m_nf = value;
            }
        }

        public RegArimaForecast<S> CalcForecast(int nf) {
            RegArimaForecast<S> res = new RegArimaForecast<S>();
            // The forecast domain starts at m_edomain.End. This requires a prior successful
            // estimation, otherwise m_edomain and m_model are null.
            TSPeriod p = m_edomain.End;
            TSDomain fcastDom = new TSDomain(p, nf);
            double[][] xdata = m_x.Data(fcastDom);
            res.CalcForecast(m_model, xdata, nf, m_hp);
            return res;
        }

        public RegArimaForecast<S> CalcBackcast(int nb) {
            RegArimaForecast<S> res = new RegArimaForecast<S>();
            // Backcasts cover the nb periods just before the estimation start.
            TSPeriod p = m_edomain.Start - nb;
            TSDomain fcastDom = new TSDomain(p, nb);
            double[][] xdata = m_x.Data(fcastDom);
            res.CalcBackcast(m_model, xdata, nb, m_hp);
            return res;
        }

        public double[] Forecasts {
            get {
                if (m_fcasts == null) {
                    int nf = ForecastCount;
                    if (nf == 0) return null;
                    RegArimaForecast<S> res = new RegArimaForecast<S>();
                    TSPeriod p = m_edomain.End;
                    TSDomain fcastDom = new TSDomain(p, nf);
                    double[][] xdata = m_x.Data(fcastDom);
                    res.CalcForecast(m_model, xdata, nf, m_hp);
                    m_fcasts = new double[nf];
                    for (int i = 0; i < nf; ++i)
                        m_fcasts[i] = res.Forecast(i, true);
                }
                return m_fcasts;
            }
        }

        public double[] Backcasts {
            get {
                if (m_bcasts == null) {
                    int nf = ForecastCount;
                    if (nf == 0) return null;
                    RegArimaForecast<S> res = new RegArimaForecast<S>();
                    TSPeriod p = m_edomain.Start - nf;
                    TSDomain fcastDom = new TSDomain(p, nf);
                    double[][] xdata = m_x.Data(fcastDom);
                    res.CalcBackcast(m_model, xdata, nf, m_hp);
                    m_bcasts = new double[nf];
                    for (int i = 0; i < nf; ++i)
                        m_bcasts[i] = res.Forecast(i, true);
                }
                return m_bcasts;
            }
        }
        #endregion

        #region Residus
        public double[] Residuals {
            get {
                return m_ll != null ? m_ll.Residuals : null;
            }
        }
        #endregion

        #region Estimation Domain
        public TSDomain EstimationDomain {
            get {
                return m_edomain;
            }
        }
        #endregion

        #region Members
        // Estimation Domain
        private TSDomain m_edomain;

        // all the likelihoodstatistics and diag available
        private LikelihoodStatistics m_stats;
        private CylaTec.Arima.Estimation.RegArimaModel<S> m_model;

        // biser correction :  -1 no correction 0 from hessian, >0 from backcast series
        // forecasts and backcasts might use this number of backcasts
        private int m_hp;
        private CylaTec.Eco.Likelihood.ConcentratedLikelihood m_ll;
        // some usefull vars :
        // number of missing values
        private int m_nm;
        // the min index of the real variables (missing obs and mean correction)
        private int m_xmin;

        // missing values estimation results
        private MissingValueEstimation[] m_nvals;

        // the reg variables
        private DeterministicComponent m_x;

        // forecast and backcasts
        private int m_nf;

        private double[] m_fcasts;
        private double[] m_bcasts;
        #endregion
    }
    #endregion
}
