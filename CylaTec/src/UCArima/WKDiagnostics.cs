/*
 * Compares, for a set of linear models and matching data series, theoretical variances and
 * zero-lag cross-correlations from a Bartlett approximation with the corresponding empirical
 * values, and stores both plus their standard deviations in symmetric n-by-n matrices. Test must
 * run first; PValue and the accessors only read these matrices.
 */
using System;
using CylaTec.Maths.LinearFilters;
using CylaTec.DStats;

using CylaTec.Stats;

namespace CylaTec.UCArima
{
	public class WKDiagnostics
	{
		double[,] m_tac;
		double[,] m_eac;
		double[,] m_sdvar;

		public WKDiagnostics()
		{
		}

		/// <summary>
		/// Returns false when the model and data counts differ or when any step throws; the
		/// matrices may then be partly filled.
		/// </summary>
		public bool Test(System.Collections.Generic.IList<Arima.LinearModel> stmodels, double err, System.Collections.Generic.IList<double[]> stdata)
		{
			try
			{
				int n = stmodels.Count;
				if ( n != stdata.Count )
					return false;

				m_eac   = new double[n,n];
				m_tac   = new double[n,n];
				m_sdvar = new double[n,n];

				int i;

				double[] s;
				double m;
				int j, k;

				for ( i = 0; i < n; i++ )
				{
					// The mean is subtracted in place, so the caller's data arrays are changed.
					s = stdata[i];
					m = 0.0;
					
					//calc mean
					for ( j = 0; j < s.Length; j++ ) m += s[j];
					m /= s.Length;

					//remove mean
					for ( k = 0; k < s.Length; k++ ) s[k] -= m;
				}

				int ii;
				double[] data;
				for ( ii = 0; ii < n; ii++ )
				{
					data = stdata[ii];
					Arima.BartlettApproximation ba = new Arima.BartlettApproximation();
					ba.X = stmodels[ii];
					ba.SDVar(data.Length);

					AutoCorrelations ac = new AutoCorrelations(data);
					ac.IsCorrectedForMean = true;

					// Empirical variance is divided by err squared, putting it on the scale of the
					// theoretical autocovariance at lag 0.
					double evar = ac.Var / (err*err);
					double tvar = ba.AutoCovariance(0);

					m_tac[ii,ii] = tvar;
					m_eac[ii,ii] = evar;
					m_sdvar[ii,ii] = ba.SDVar(data.Length);

					// cross-variance
					for ( i = ii+1; i < n; i++ )
					{
						double[] data2 = stdata[i];

						int x = data.Length;
						int y = data2.Length;

						int i1 = 0, j1 = 0, k1 = 0;
						// Pairs the last k1 values of both series: for lengths 100 and 120, j1 =
						// 20 and k1 = 100, so data[0..99] meets data2[20..119].
						if ( x < y ) { j1 = y - x; k1 = x; }
						else { i1 = x - y; k1 = y; }

						ba.Y = stmodels[i];

						double ac_x_y = ba.CrossCorrelation(0);
						double ac_0_0 = ba.SDCrossCorrelation(k1, 0);

						// var( k,0,1 )
						double vari1 = AutoCorrelations.CalcVar(data, i1, k1);
						double varj1 = AutoCorrelations.CalcVar(data2, j1, k1);

						// cov( k,0,1)
						double cov_i1_j1 = AutoCorrelations.CalcCov(data, i1, data2, j1, k1, k1);

						double eac_i_j = cov_i1_j1 / Math.Sqrt(vari1 * varj1);

						m_tac[ii,i]       = ac_x_y;
						m_tac[i,ii]       = ac_x_y;

						m_sdvar[ii,i] = ac_0_0;
						m_sdvar[i,ii] = ac_0_0;

						m_eac[ii,i]      = eac_i_j;
						m_eac[i,ii]      = eac_i_j;
						
					}
                    
				}
			}
			catch
			{
				return false;
			}
			return true;
		}

		public double PValue(int i)
		{
			Normal gen_norm = new Normal();
			// Two-sided normal p-value of the gap between theoretical and empirical values in
			// units of the standard deviation; t ≈ 1.96 gives about 0.05.
			double t = Math.Abs(m_tac[i,i] - m_eac[i,i]) / m_sdvar[i,i];
			return 1.0 - gen_norm.ProbabilityForInterval(-t,t);
		}

		public double PValue(int i, int j)
		{
			Normal gen_norm = new Normal();
			double t = Math.Abs(m_tac[i,j] - m_eac[i,j]) / m_sdvar[i,j];
			return 1.0 - gen_norm.ProbabilityForInterval(-t,t);
		}
		public double EstimatorVariance(int i)
		{
			return m_tac[i,i];
		}
		public double EstimateVariance(int i)
		{
			return m_eac[i,i];
		}
		public double EstimatorSDVariance(int i)
		{
			return m_sdvar[i,i];
		}

		public double EstimatorCrossCorrelation(int i, int j)
		{
			return m_tac[i,j];
		}
		public double EstimateCrossCorrelation(int i, int j)
		{
			return m_eac[i,j];
		}
		public double EstimatorSDCrossCorrelation(int i, int j)
		{
			return m_sdvar[i,j];
		}
	}
}
