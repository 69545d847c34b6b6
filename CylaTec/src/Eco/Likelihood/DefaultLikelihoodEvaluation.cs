using System;

namespace CylaTec.Eco.Likelihood
{
	//============================================================
	/// <summary>
	/// Likelihood evaluation routine using Marquardt Algorithm.
	/// </summary>
	/// <typeparam name="L">Likelihood type.</typeparam>
	//============================================================
	public class DefaultLikelihoodEvaluation<L> where L : ILikelihood
	{
		/// <summary>
		/// instance of the likelihood value.
		/// </summary>
		private readonly L m_ll;
		/// <summary>
		/// Indicates if the likelihood evaluation should use "Maximum Likelihood" or
		/// "Least Squares" criteria.
		/// </summary>
		private bool m_ml = true;
		/// <summary>
		/// Indicated weather to use Log Likelihood or Plain old Likelihood computation.
		/// </summary>
		private bool m_llog = true;

		//============================================================
		/// <summary>
		/// Default <see name="DefaultLikelihoodEvaluation{L}" /> constructor.
		/// </summary>
		/// <param name="ll">Instance of the Likelihood optimization class.</param>
		//============================================================
		public DefaultLikelihoodEvaluation(L ll)
		{
			m_ll = ll;
		}

		//============================================================
		/// <summary>
		/// Gets or sets the "Maximum Likelihood" evaluation criteria.
		/// </summary>
		//============================================================
		public bool UseML
		{
			get { return m_ml; }
			set { m_ml = value; }
		}
		//============================================================
		/// <summary>
		/// Gets or sets the "Log Likelihood" evaluation criteria.
		/// </summary>
		//============================================================
		public bool UseLogLikelihood
		{
			get { return m_llog; }
			set { m_llog = value; }
		}

		/// <summary>
		/// Gets the Likelihood evaluation
		/// </summary>
		public L Likelihood
		{
			get { return m_ll; }
		}

		//============================================================
		/// <summary>
		/// Gets a value of the Likelihood function.
		/// </summary>
		//============================================================
		public double Value()
		{
			// Four combinations: log with least squares gives ln(SSQ), log with ML gives -logL
			// (negated so that a minimiser maximises the likelihood), plain least squares gives
			// SSQ, and plain ML gives SSQ*Factor.
			if (m_llog)
			{
				if (!m_ml)
				{
					L l = m_ll;

					// Math.Log returns negative infinity when SsqErr is 0, and NaN when it is
					// negative.
					return Math.Log(l.SsqErr);
				}
				else
				{
					L l = m_ll;

					return -l.LogLikelihood;
				}
			}
			else
			{
				if (!m_ml)
				{
					L l = m_ll;

					return l.SsqErr;
				}
				else
				{
					L l1 = m_ll, l2 = m_ll;

					return l1.SsqErr * l2.Factor;
				}
			}
		}

		//============================================================
		/// <summary>
		/// Gets a value of the sum of squares of the residuals.
		/// </summary>
		//============================================================
		public double SsqValue()
		{
			// The UseLogLikelihood flag is not consulted here; only UseML decides whether Factor
			// is applied.
			if (!m_ml)
			{
				L l = m_ll;

				return l.SsqErr;
			}
			else
			{
				L l1 = m_ll, l2 = m_ll;

				return l1.SsqErr * l2.Factor;
			}
		}

		//============================================================
		/// <summary>
		/// Gets the residuals.
		/// </summary>
		//============================================================
		public double[] E()
		{
			L l = m_ll;
			double[] e = l.Residuals;
			// The residuals are cloned before scaling so the array held by the likelihood object
			// is left untouched; without ML the same array is returned, not a copy.
			if (m_ml)
			{
				e = (double[])e.Clone();
				L l2 = m_ll;
				// Residuals are scaled by sqrt(Factor) so that the sum of their squares equals
				// SsqErr*Factor, matching SsqValue.
				double f = Math.Sqrt(l2.Factor);
				for (int i = 0; i < e.Length; ++i)
					e[i] *= f;
			}
			return e;
		}
	}
}
