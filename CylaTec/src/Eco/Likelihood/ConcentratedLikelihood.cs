/*
 * Extends the likelihood summary with regression coefficients and their covariance matrix, which
 * are set together through SetB. Standard errors and t-statistics are derived from them,
 * optionally with the small-sample correction n / (n - Nx - hpcount). Rescale keeps the
 * coefficients and covariance consistent when the dependent and explanatory data are scaled.
 */
using System;
using CylaTec.Maths.Matrices;

namespace CylaTec.Eco.Likelihood
{
	/// <summary>
	/// Summary description for ConcentratedLikelihood.
	/// </summary>
	public class ConcentratedLikelihood : Likelihood
	{
		public ConcentratedLikelihood()
		{
		}

		public void SetB(double[] b, Matrix bvar, int nx)
		{
			// The coefficient array is cloned, so later edits to the caller's array do not reach
			// m_b.
			m_b =  (double[]) b.Clone();
			m_bvar = new Matrix(bvar);
			m_nx = nx;
		}

		public double[] B {
			get { return m_b;}
		}

		public Matrix BVar()
		{
			return m_bvar;
		}

		public Matrix BVar(bool unbiased, int hpcount)
		{
			if(unbiased) {
				double n = N;
				// Example: N = 100, Nx = 3 and hpcount = 2 give c = 100 / 95 ≈ 1.053, which
				// inflates the variances by about 5%.
				double c = n/(n-Nx-hpcount);
				return m_bvar*c; 
			} else {
				return new Matrix(m_bvar);
			}
		}

		public double BSer(int idx, bool unbiased, int hpcount)
		{
			if(unbiased) {
				double n = N;
				double c = n/(n-Nx-hpcount);
				return Math.Sqrt(m_bvar[idx,idx]*c); 
			} else {
				return Math.Sqrt(m_bvar[idx,idx]);
			}
		}

		public double[] TStats()
		{
			return TStats(false,0);
		}

		public double[] TStats(bool unbiased, int hpcount)
		{
			// calculate y,x bias correction factor
			double ycf = 1.0;
			if(unbiased) {
				double n = N;
				ycf = n/(n-Nx-hpcount);
			}
			// extract diagonal out of variance
			CylaTec.Data.RC v = m_bvar.Diagonal();
			double[] tstat = new double[v.Length];
			// insert correction factor and sd
			for(int i=0; i < tstat.Length; ++i) {
				// A zero coefficient yields 0 directly, without dividing by a variance that may
				// also be zero.
				if(m_b[i] == 0.0)
					tstat[i] = 0.0;
				else
					tstat[i] = m_b[i] / Math.Sqrt(ycf*v[i]);
			}
			return tstat;
		}

		public int Nx {
			get { return m_nx; }
		}

		public void Rescale(double yfactor, double[] xfactor)
		{
			Rescale(yfactor);
			if(m_b == null || xfactor == null)
				return;

			// Coefficient i is scaled by xfactor[i] / yfactor, and covariance (i, j) by the
			// product of the two coefficients' factors. For example, yfactor 2 and xfactor 4
			// double the coefficient and quadruple its variance. xfactor needs at least as many
			// entries as m_b.
			for (int i = 0; i < m_b.Length; i++) {
				double factor = xfactor[i]/yfactor;
				m_b[i] *= factor; 
				for (int j = 0; j < i; j++) {
					double factorij = factor*xfactor[j]/yfactor;
					m_bvar.Mul(i,j,factorij);
					m_bvar.Mul(j,i,factorij);
				}
				m_bvar.Mul(i,i,factor*factor); 
			}
		}

		private double[] m_b;
		private Matrix m_bvar;
		private int m_nx;
	}
}
