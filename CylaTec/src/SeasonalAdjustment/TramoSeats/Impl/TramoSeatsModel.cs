/*
 * Wraps an estimated regression-ARIMA model and exposes its results. It adds a mean correction for
 * the seasonal regression effects. The constructor averages the calendar effect over the
 * estimation domain extended by two years. RegressionEffects then removes that average from the
 * seasonal effects, by subtraction or, for log series, by dividing by its exponential.
 */
using System;
using CylaTec.Eco.Regression;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.SArima;

namespace CylaTec.SeasonalAdjustment.TramoSeats.Impl
{
	public class TramoSeatsModel : IRegModelEstimation
	{
		double m_meancorr = 0;
		
		RegressionModel<SArimaStochasticComponent> m_regarima;
		
		public TramoSeatsModel(RegressionModel<SArimaStochasticComponent> regarima)
		{
			m_regarima = regarima;
			TSDomain domain  = m_regarima.Estimation.EstimationDomain;
			int years2 = 2*domain.Frequency;
			int length = domain.Length + years2;
			domain = new TSDomain(domain.Start, length);
			TSData data = m_regarima.CalendarEffect(domain, true);
			// Without a calendar effect the correction stays 0.
			if (data == null) return;
			int freq = domain.Frequency;
			// Averages over whole years only: monthly data with 100 periods is extended to 124, of
			// which 120 are used.
			int newlen = length/freq*freq;
			double[] dar = data.Values.InternalStorage();
			for (int ii = 0; ii < newlen; ++ii)
				m_meancorr += dar[ii];
			m_meancorr /= newlen;
			// Tiny averages are set to exactly 0, so RegressionEffects leaves the data untouched.
			if (Math.Abs(m_meancorr) <= 1E-8) m_meancorr = 0;
		}

		public CoefficientEstimation Mean { get { return m_regarima.Estimation.Mean; } }
		
		public bool HasMean { get { return m_regarima.StochasticComponent.MeanCorrection; } }

		public double MeanCorrection { get { return m_meancorr; } }

		public double[] Residuals { get { return m_regarima.Estimation.Residuals; } }
		
		public bool IsLog { get { return m_regarima.Y.Builder.IsLog; } }
		
		public CylaTec.SArima.SArimaModel Arima { get { return m_regarima.StochasticComponent.Arima; } }

		public TSData LinearizedSeries { get { return m_regarima.LinearizedSeries(false); } }

		public TSData InterpolatedSeries { get { return m_regarima.InterpolatedSeries(false); } }

		public TSData Forecasts { get { return m_regarima.Forecasts(false); } }
		
		public TSData RegressionEffects(TSDomain domain, ComponentType cmpType)
		{
			TSData data = m_regarima.RegressionEffects(domain, cmpType, false);
			if (cmpType == ComponentType.Seasonal && m_meancorr != 0)
			{
				if (m_regarima.Y.Builder.IsLog)
					data.Values.Div(Math.Exp(m_meancorr));
				else
					data.Values.Sub(m_meancorr);
			}
			return data;
		}
	}
}
