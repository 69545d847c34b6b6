/*
 * Gives COM a view of a finished RegArimaPreProcessing result. The model, residuals, likelihood
 * and component series are wrapped on request, or null when missing. Forecasts and Backcasts build
 * their own estimation instead: whichever of them runs first estimates the model once with
 * DefaultRegArimaEstimation and stores the estimation in m_est. Later calls to either method reuse
 * it, so they reflect the model as it stood at that first call.
 */
using System.Runtime.InteropServices;
using TSSCom;
using CylaTec.SArima;
using CylaTec.SeasonalAdjustment;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.Data;

namespace TSSCom
{
	[ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IRegSArimaEstimation)), ComVisible(true)]
	public class RegSArimaPreprocessing : IRegSArimaEstimation
	{
		private CylaTec.SeasonalAdjustment.RegArimaPreProcessing m_instance;
		/// <summary>
		/// Cached estimation shared by Forecasts and Backcasts; it stays null until one of them is
		/// called.
		/// </summary>
		private DefaultRegArimaEstimation<CylaTec.SArima.SArimaModel> m_est;
		public RegSArimaPreprocessing(CylaTec.SeasonalAdjustment.RegArimaPreProcessing preprocessing)
		{
			m_instance = preprocessing;
		}
		#region IRegSArimaEstimation Members

		IRegSArimaModel IRegSArimaEstimation.RegSArima
		{
			get { return m_instance.RegArima == null ? null : new RegSArimaModel(m_instance.RegArima); }
		}

		IResiduals IRegSArimaEstimation.Residuals
		{
			get { return m_instance.Residuals == null ? null : new Residuals(m_instance.Residuals); }
		}

		ILikelihoodStatistics IRegSArimaEstimation.Likelihood
		{
			get { return m_instance.Likelihood == null ? null : new LikelihoodStatistics(m_instance.Likelihood); }
		}

		ITSData IRegSArimaEstimation.Series(CylaTec.SeasonalAdjustment.SAComponentType cmp)
		{
			CylaTec.TimeSeries.SimpleTS.Data.TSData data = m_instance.Series(cmp);
			if (data == null)
				return null;
			return new TSData(data);
		}

		TSSCom.IRegForecasts IRegSArimaEstimation.Forecasts(int nf)
		{
			if (m_est == null)
			{
				m_est = new DefaultRegArimaEstimation<CylaTec.SArima.SArimaModel>();
				// The model is estimated with the parameter count of its ARIMA part, and null is
				// passed as the third argument.
				m_est.Estimate<CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent>(m_instance.RegArima, m_instance.RegArima.StochasticComponent.Arima.ParametersCount, null);
			}
			CylaTec.TimeSeries.SimpleTS.Regression.RegArimaForecast<CylaTec.SArima.SArimaModel> result = m_est.CalcForecast(nf);
			// The forecasts are placed on the series' own builder and anchored at the end of the
			// original data, so they follow on from the observed span.
			result.Set(m_instance.RegArima.Y.Builder, m_instance.RegArima.Y.OriginalData.End);
			return new RegForecasts(result);
		}

		IRegForecasts IRegSArimaEstimation.Backcasts(int nb)
		{
			if (m_est == null)
			{
				m_est = new DefaultRegArimaEstimation<CylaTec.SArima.SArimaModel>();
				m_est.Estimate<CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent>(m_instance.RegArima, m_instance.RegArima.StochasticComponent.Arima.ParametersCount, null);
			}
			CylaTec.TimeSeries.SimpleTS.Regression.RegArimaForecast<CylaTec.SArima.SArimaModel> result = m_est.CalcBackcast(nb);
			// Backcasts are anchored nb periods before the start of the original data; with nb =
			// 12 they start 12 periods before the first observation and end just before it.
			result.Set(m_instance.RegArima.Y.Builder, m_instance.RegArima.Y.OriginalData.Start - nb);
			return new RegForecasts(result);
		}

		#endregion
	}
}
