/*
 * Finds a step along a line by quadratic interpolation from the value and slope at step 0 plus one
 * trial value. When the fitted parabola has no interior minimum, or its minimum lies beyond the
 * trial step, the search moves outward in steps scaled by m_expand. Otherwise it moves inward to
 * successive parabola minima. Both phases keep the best step and value seen in m_stpopt and
 * m_fopt, and Optimize leaves the function positioned at that step.
 */
namespace CylaTec.Maths.RealFunctions.BFGS
{
	/// <summary>
	/// Summary description for QLineSearch.
	/// </summary>
	public class QLineSearch : ILineSearch 
	{
		private ILineFunction m_fn;
		private double m_expand = 4;
		private double m_stpmax;
		private double m_stpopt;
		private double m_fopt;
		private double m_eps = 1.0E-9;
		private bool m_opt = true;

		private double m_d0;
		private double m_f0;
		private int m_iter;
		private int m_maxiter = 20;
		private int m_miniter = 5;


		public QLineSearch()
		{}
        
		/// <summary>
		/// Returns a fresh searcher with the same tuning settings but no search state.
		/// </summary>
		public ILineSearch Exemplar()
		{
			QLineSearch ls = new QLineSearch();
			ls.m_expand = m_expand;
			ls.m_opt = m_opt;
			ls.m_maxiter = m_maxiter;
			ls.m_miniter = m_miniter;
			return ls; 
		}

		public bool Optimize(ILineFunction fn, double start)
		{
			m_fn = fn;
			m_stpmax = fn.StepMax;
			// A maximum step below m_eps leaves nothing to search, and the call counts as success.
			if (m_stpmax < m_eps)
				return true;
			double s = start;
			if (s>m_stpmax)
				s = m_stpmax;
			m_d0 = fn.Derivative;
			m_f0 = fn.Value;
			m_stpopt = 0;
			m_fopt = m_f0;
			m_iter = 0;
			m_fn.Step=s;
			double f1 = m_fn.Value;
			if (!quadOK(s, f1))
			{
				m_stpopt=s;
				m_fopt = f1;
				expand(s);
			}
			else
			{
				double x = pmin(s, f1);			
				if (x>=s)
				{
					m_stpopt=s;
					m_fopt = f1;
					expand(s);
				}
				else
					shrink(x);
			}
			m_fn.Step = m_stpopt;	
			// Success means the iteration budget was not exhausted.
			return m_iter<m_maxiter;		
		}

		private void expand(double stp)
		{
			// With m_opt false the trial step already accepted is final.
			if (!m_opt)
				return;
			// Exceptions raised while evaluating larger steps end the expansion and keep the best
			// step found so far.
			try
			{
				stp *= m_expand;
				while (true)
				{
					if (stp>m_stpmax)
						return;
					m_fn.Step=stp;
					double f = m_fn.Value;
					// Expansion stops as soon as the value rises, or once the parabola's minimum
					// falls back below the current step.
					if (f>m_fopt)
						return;
				
					m_fopt = f;
					m_stpopt = stp;
					double x = pmin(stp, f);
					if (x<stp) 
						return;
					stp = x*m_expand;
					if (m_iter++>=m_miniter)
						break;
				}
			}
			catch
			{}			
		}

		private void shrink(double stp)
		{
			try
			{
				while (true)
				{
					m_fn.Step = stp;
					double f = m_fn.Value;
					// On improvement the step is kept, and the loop stops only after more than
					// m_miniter iterations. Without improvement it stops once an earlier point
					// already beats the value at step 0.
					if (f<m_fopt)
					{
						m_fopt = f;
						m_stpopt = stp;
						if (m_iter>m_miniter)
							break;
					}
					else
					{
						if (m_fopt<m_f0)
							break;
                  }

					double x = pmin(stp, f);
					if (x>stp)
						break;
					stp = x;
					if (m_iter++>=m_maxiter)
						break;
				}
			}
			catch
			{}			
		}



		/// <summary>
		/// Minimizer of q(t) = f0 + d0*t + c*t*t through (stp, f), where c = a/stp². E.g. f0=0,
		/// d0=-2, stp=1, f=0 gives a=2 and a minimizer of 0.5.
		/// </summary>
		private double pmin(double stp, double f)
		{
			double x = m_d0 * stp;
			double a = f - m_f0 - x;
			return -0.5 * x * stp / a;
		}
		
		/// <summary>
		/// The parabola has a minimum only when its curvature term a is positive.
		/// </summary>
		private bool quadOK(double stp, double f)
		{
			double x = m_d0 * stp;
			double a = f - m_f0 - x;
			return a>0;
		}
		

	}
}
