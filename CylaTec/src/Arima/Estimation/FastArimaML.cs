using System;
using CylaTec.Data;

namespace CylaTec.Arima.Estimation
{
	/// <summary>
	/// Exact likelihood filtering of a series for a given (fixed) arima model. The series is
	/// differenced by the non-stationary AR polynomial, the mean of the differenced series is
	/// estimated by GLS when MeanCorrection is set, and the residuals are the one-step-ahead
	/// prediction errors of the stationary model (Kalman filter), in the units of the data.
	/// </summary>
	public class FastArimaML
	{
		private IArimaModel m_model;
		private bool m_mean;
		private double[] m_res;
		private double m_dmean;
		private double m_ssq;

		public FastArimaML()
		{
		}

		public IArimaModel Model
		{
			get { return m_model; }
			set
			{
				m_model = value;
				Clear();
			}
		}

		public bool MeanCorrection
		{
			get { return m_mean; }
			set
			{
				m_mean = value;
				Clear();
			}
		}

		/// <summary>
		/// Mean of the differenced series (0 without mean correction)
		/// </summary>
		public double DMean
		{
			get { return m_dmean; }
		}

		public double[] Residuals
		{
			get { return m_res; }
		}

		/// <summary>
		/// Standard error of the residuals, for np estimated parameters
		/// </summary>
		public double Ser(int np)
		{
			if (m_res == null)
				return Double.NaN;
			int n = m_res.Length - np;
			if (m_mean)
				--n;
			return Math.Sqrt(m_ssq / n);
		}

		public bool Process(double[] y)
		{
			Clear();
			if (m_model == null || y == null)
				return false;
			try
			{
				// differencing
				double[] d = m_model.NonStationaryAR.Coefficients;
				int nd = d.Length - 1;
				int n = y.Length - nd;
				if (n <= 0)
					return false;
				double[] w = new double[n];
				for (int t = 0; t < n; ++t)
				{
					double s = 0;
					for (int j = 0; j <= nd; ++j)
						s += d[j] * y[t + nd - j];
					w[t] = s;
				}

				IArimaModel stmodel = m_model.DoStationary(null);
				KalmanFilter filter = new KalmanFilter(false);
				int nl = filter.Initialize(stmodel, n);
				RC wl = new RC(nl);
				filter.Filter(new RC(w), wl);
				if (m_mean)
				{
					double[] one = new double[n];
					for (int i = 0; i < n; ++i)
						one[i] = 1;
					RC xl = new RC(nl);
					filter.Filter(new RC(one), xl);
					double xx = xl.Ssq();
					if (xx > 0)
						m_dmean = xl.Dot(wl) / xx;
					wl.AddAY(-m_dmean, xl);
				}
				double sig = Math.Sqrt(stmodel.InnovationVariance);
				m_res = new double[nl];
				for (int i = 0; i < nl; ++i)
					m_res[i] = wl[i] * sig;
				m_ssq = 0;
				for (int i = 0; i < nl; ++i)
					m_ssq += m_res[i] * m_res[i];
				return true;
			}
			catch (BaseException)
			{
				Clear();
				return false;
			}
		}

		private void Clear()
		{
			m_res = null;
			m_dmean = 0;
			m_ssq = 0;
		}
	}
}
