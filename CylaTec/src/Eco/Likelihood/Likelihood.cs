/*
 * Holds a Gaussian log-likelihood summary of an estimation: residual sum of squares,
 * log-determinant, observation count and optional residuals, set through Set and SetRes. Derived
 * quantities and information criteria are computed on demand from these fields.
 */
using System;

namespace CylaTec.Eco.Likelihood
{
	/// <summary>
	/// Summary description for Likelihood.
	/// </summary>
	public class Likelihood : ILikelihood
	{
		public Likelihood()
		{
		}

		public double LogLikelihood {
			get { return m_ll; }
		}

		public double Factor {
			get { return Math.Exp(m_ldet/m_n); }
		}

		public double Sigma {
			get { return  m_ssqerr / m_n; }
		}

		public double SsqErr {
			get { return m_ssqerr; }
		}

		public double Ser {
			get { return Math.Sqrt(m_ssqerr / m_n); }
		}

		public int N {
			get { return m_n; }
		}

		public double[] Residuals {
			get { return m_res; }
		}

		public void Rescale(double factor)
		{
			if (factor == 1.0)
				return;
			double factor2 = factor * factor;
			m_ssqerr = m_ssqerr / factor2;
			// Dividing the data by factor divides the sum of squares by factor² and raises the
			// log-likelihood by n·log(factor); for example, factor 10 with n = 50 adds about
			// 115.13.
			m_ll += Math.Log(factor) * m_n;
			if (m_res != null) {
				for (int i = 0; i < m_res.Length; i++) {
					m_res[i] /= factor;
				}
			}
		}

		// Bayesian Information criterion
		// - 2 * log_likelihood + nparams*log(n)
		public double BIC(int nparams)
		{
			// Example: a log-likelihood of -100 with 3 parameters and n = 50 gives 200 + 3·ln 50 ≈
			// 211.74.
			return -2*m_ll + nparams*Math.Log(m_n);
		}

		// Bayesian Information Criteria as in Doornik-Hendry Book
		public double BICC(int nparams)
		{
			return Math.Log(m_ssqerr/m_n)+nparams*Math.Log(m_n)/m_n;
		}
		// Akaike Information Criterion
		// - 2 * log_likelihood + 2*nparams
		public double AIC(int nparams)
		{
			return -2*m_ll+ 2*nparams ;
		}

		public void Set(double ssqerr,double ldet, int ndim)
		{
			// This is the log-likelihood at the variance ssqerr / ndim, which maximizes it, with
			// ldet added for the concentrated terms.
			m_ll = -0.5*(
				ndim*Math.Log(2*Math.PI) // maximal constant
				+ ndim*(1+Math.Log(ssqerr/ndim))
				+ ldet                // from the concentration
				);
			m_ssqerr = ssqerr;
			m_ldet = ldet;
			m_n = ndim;
			// Residuals from an earlier call are dropped, so SetRes must come after Set.
			m_res = null;
		}

		public void SetRes(double[] res)
		{
			if(res != null)
				m_res = (double[]) res.Clone();
			else
				m_res = null;
		}

		public virtual  void Clear()
		{
			m_ll = 0;
			m_ssqerr = 0;
			m_ldet = 0;
			m_n = 0;
		}

		private double m_ll;
		private double m_ssqerr;
		private double m_ldet;
		private int m_n;
		private double[] m_res;

	}
}
