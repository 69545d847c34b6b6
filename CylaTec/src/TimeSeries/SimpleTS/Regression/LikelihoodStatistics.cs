using System;
using System.Text;
using CylaTec.Arima.Estimation;

namespace CylaTec.TimeSeries.SimpleTS.Regression {
	/// <summary>
	/// Likelihood statistics : AIC, AICC, BIC, HannanQuinn
	/// </summary>
	public class LikelihoodStatistics {
		#region Static creation Methods

		/// <summary>
		/// The parameter count adds every coefficient the residual count lost, plus nparams, plus
		/// one for the innovation variance. For 100 observations with 97 residuals and nparams 2,
		/// that gives k = 3 + 2 + 1 = 6.
		/// </summary>
		public static LikelihoodStatistics Create(CylaTec.Eco.Likelihood.ILikelihood ll
			, int nobs, int nparams, double adj) {
			LikelihoodStatistics ls = new LikelihoodStatistics();
			ls.NObservations = nobs;
			ls.NEffectiveObservations = ls.NObservations;
			ls.LogLikelihood = ll.LogLikelihood;
			ls.NEstimatedParameters = nobs - ll.Residuals.Length + nparams + 1;
			// A NaN adjustment counts as none, so ToString always prints the adjustment lines once
			// an instance has been built here.
			if (double.IsNaN(adj))
				adj = 0;
			ls.TransformationAdjustment = adj;
			ls.AdjustedLogLikelihood = (adj == 0) ? ls.LogLikelihood : ls.LogLikelihood + ls.TransformationAdjustment;
			ls.SsqErr = ll.SsqErr;

			ls.Calc();
			return ls;
		}

		public static LikelihoodStatistics Create<M>(RegArimaEstimation<M> est, int nparams, double adj) 
		where M: class, CylaTec.Arima.IArimaModel {
			LikelihoodStatistics ls = new LikelihoodStatistics();
			// Missing observations are estimated as extra regressors, so they are not counted as
			// data.
			ls.NObservations = est.Model.ObsCount - est.Model.MissingsCount;
            // Differencing consumes one observation per non-stationary AR lag. For example, 120
            // observations with a d=1, D=1 monthly model leave 107.
            ls.NEffectiveObservations = ls.NObservations - est.Model.Arima.NonStationaryARCount;
			ls.LogLikelihood = est.Likelihood.LogLikelihood;
			// The count covers the regressors, the mean, nparams ARMA parameters and one for
			// sigma². Missing-value regressors are not included.
			ls.NEstimatedParameters = est.Model.XCount + (est.Model.MeanCorrection ? 1 : 0) + nparams + 1;
			if (double.IsNaN(adj))
				adj = 0;
			ls.TransformationAdjustment = adj;
			ls.AdjustedLogLikelihood = (adj == 0) ? ls.LogLikelihood : ls.LogLikelihood + ls.TransformationAdjustment;
			ls.SsqErr = est.Likelihood.SsqErr;

			ls.Calc();
			return ls;
		}
		#endregion

		public override string ToString() {
			StringBuilder sb = new StringBuilder();
			sb.Append("Number of observations :").Append(NObservations).Append("\r\n");
			sb.Append("Effective number of observations :").Append(NEffectiveObservations).Append("\r\n");
			sb.Append("Number of parameters estimated :").Append(NEstimatedParameters).Append("\r\n");
			sb.Append("Log likelihood :").Append(LogLikelihood.ToString("F4")).Append("\r\n");
			if (!double.IsNaN(TransformationAdjustment)) {
				sb.Append("Transformation Adjustment :").Append(TransformationAdjustment.ToString("F4")).Append("\r\n");
				sb.Append("Adjusted Log likelihood :").Append(AdjustedLogLikelihood.ToString("F4")).Append("\r\n");
			}
			sb.Append("AIC :").Append(AIC.ToString("F4")).Append("\r\n");
			sb.Append("AICC (F-corrected-AIC) :").Append(AICC.ToString("F4")).Append("\r\n");
			sb.Append("Hannan Quinn :").Append(HannanQuinn.ToString("F4")).Append("\r\n");
			sb.Append("BIC :").Append(BIC.ToString("F4"));
			return sb.ToString();
		}

		/// <summary>
		/// NEffectiveObservations, NEstimatedParameters, AdjustedLogLikelihood and SsqErr must be
		/// set before this call. AICC becomes infinite or flips sign when n ≤ k+1.
		/// </summary>
		public void Calc() {
			double nObs = NEffectiveObservations;
			double k = NEstimatedParameters;
			double ll = AdjustedLogLikelihood;
			AIC = -2 * (ll - k);
			HannanQuinn = -2 * (ll - k * Math.Log(Math.Log(nObs)));
			// This is the same as −2ll + 2kn/(n−k−1). For n=100 and k=6, the penalty is 2·600/93 ≈
			// 12.9.
			AICC = -2 * (ll - (nObs * k) / (nObs - k - 1));
			BIC = -2 * ll + k * Math.Log(nObs);
			// This is on a per-observation log-variance scale, not a −2·loglikelihood scale, so it
			// cannot be compared with BIC.
			BICC = Math.Log(SsqErr / nObs) + (k - 1) * Math.Log(nObs) / nObs;
		}

		/// <summary>
		/// Nb of observations
		/// </summary>
		public int NObservations;
		/// <summary>
		/// Number of observations less the non stationary AR order
		/// </summary>
		public int NEffectiveObservations;
		/// <summary>
		/// Number of estimated parameters (k)
		/// </summary>
		public int NEstimatedParameters;
        /// <summary>
        /// Number of model parameters
        /// </summary>
        public int NModelParameters;
        /// <summary>
		/// Log Likelihood from concentrated normal log likelihood
		/// </summary>
		public double LogLikelihood;
		/// <summary>
		/// Adjustment of the log likelihood due to the transformation of the series
		/// </summary>
		public double TransformationAdjustment;
		/// <summary>
		/// Log likelihood corrected by the transformation adjustment
		/// </summary>
		public double AdjustedLogLikelihood;
		/// <summary>
		/// AIC = −2 ln(L) + 2k
		/// </summary>
		public double AIC;
		/// <summary>
		/// Corrected AIC.
		/// </summary>
		public double AICC;
		/// <summary>
		/// BIC = −2 ln(L) + k ln(n)
		/// </summary>
		public double BIC;
		/// <summary>
		/// Bias corrected BIC
		/// </summary>
		public double BICC;
		/// <summary>
		/// Hannan-Quinn criterion
		/// </summary>
		public double HannanQuinn;
		public double SsqErr;
	}
}
