/*
 * Runs an iterative linearization loop for a nonlinear disaggregation. A subclass builds a
 * linearized model and modified observations, Iterate turns them into smoothed states, and Calc
 * relinearizes around those states until two successive iterates barely differ or MaxIter rounds
 * have run. The results are computed lazily on the first read of States or LinearizedModel. Clear
 * drops them, so the next read runs Calc again.
 */
using System;

using CylaTec.Data;
using CylaTec.Maths.Matrices;
using CylaTec.Ssf;
using CylaTec.Ssf.ExtendedSsf;

namespace CylaTec.Benchmarking.Nonlinear
{
	/// <summary>
	/// Summary description for AbstractLinearizedDisaggregationAlgorithm.
	/// </summary>
	public abstract class AbstractLinearizedDisaggregationAlgorithm<S, T> : BaseDisaggregation, ICloneable where S : class, INonLinearSsf where T:class, ISsf
	{
		#region Private

		private double m_eps = 1e-6;
		private int m_maxiter = 100;

		#endregion

		#region Protected

		protected RCStorage m_states;

		protected T m_lssf;

		protected double[] m_y;

		protected double[] m_yc;

		private S m_nlssf;

		private bool m_converged;

		private int m_niter;

		protected abstract bool CalcInitialApproximation();

		protected abstract bool CalcNextApproximation();

		protected AbstractLinearizedDisaggregationAlgorithm(RC y, int conv, S nlssf) : base(conv)
		{
			// The model is cloned and the observations are copied into a private array, so this
			// instance does not write into the caller's array.
			m_nlssf = (S) nlssf.Clone();
			m_y = new double[y.Length];
			y.CopyTo(m_y, 0);
		}

		protected AbstractLinearizedDisaggregationAlgorithm(AbstractLinearizedDisaggregationAlgorithm<S, T> alg) : base(alg)
		{
			// Only the nonlinear model is cloned; the observation arrays and the linearized model
			// are shared with the source by reference.
			m_nlssf = (S)alg.m_nlssf.Clone();
			m_lssf = alg.m_lssf;
			m_states = alg.m_states;
			m_y = alg.m_y;
			m_yc = alg.m_yc;
			m_maxiter = alg.m_maxiter;
			m_niter = alg.m_niter;
			m_eps = alg.m_eps;
		}

		protected abstract RCStorage Iterate();

		protected virtual bool Calc()
		{
			Clear();
			if (! CalcInitialApproximation())
			{
				return false;
			}

			m_niter = 0;
			RCStorage next;
			do
			{
				next = Iterate();
				if (next == null)
				{
					return false;
				}
				// On convergence the loop breaks before storing next, so m_states keeps the
				// previous iterate and m_niter is not incremented for that round.
				if (MustStop(next))
				{
					break;
				}
				m_states = next;
				if (!CalcNextApproximation())
				{
					return false;
				}
			} while (++m_niter < m_maxiter);

			// Only a run that reaches m_maxiter rounds without breaking counts as not converged.
			m_converged = ! (m_niter==m_maxiter);
			return true;
		}

		protected virtual void Clear()
		{
			m_states = null;
			m_yc = null;
			m_niter = 0;
			m_lssf = null;
		}



		protected virtual bool MustStop(RCStorage next)
		{
			// Clear leaves no previous states, so the first Iterate result is always accepted.
			if (m_states==null)
			{
				return false;
			}
			else
			{
				// Only the first m_y.Length entries are compared, using the relative change; e.g.
				// an old norm of 100 and a distance of 1e-5 give 1e-7, which is below the default
				// 1e-6, so the loop stops.
				RC old = m_states.Storage(0, m_y.Length);
				RC nw = next.Storage(0, m_y.Length);
				double diff = old.Distance(nw)/old.Nrm2();
				return (diff < m_eps);
			}
		}

		#endregion

		#region Public

		public S NonLinearSsf
		{
			get { return m_nlssf; }
		}

		public RCStorage States
		{
			get
			{
				if (m_states == null && !Calc()) // calc if not yet done or Clear has been called since calcul
				{
					return null;
				}
				return m_states;
			}
		}

		public T LinearizedModel
		{
			get
			{
				// Either lazy property runs the full Calc, which fills both the states and the
				// linearized model.
				if (m_lssf == null && ! Calc())
				{
					return null;
				} 
				return m_lssf;
			}
		}

		public RC ModifiedObservations
		{
			get { return new RC(m_yc); }
		}

		public RC Observations
		{
			get { return new RC(m_y); }
		}

		public bool HasConverged
		{
			get { return m_converged; }
		}

		public double Precision
		{
			get { return m_eps; }
			set
			{
				// A new tolerance invalidates the stored results, while setting MaxIter does not.
				m_eps = value;
				Clear();
			}
		}

		public int MaxIter
		{
			get { return m_maxiter; }
			set { m_maxiter = value; }
		}

		public int NIter
		{
			get { return m_niter; }
			set { m_niter = value; }
		}

		public abstract object Clone();

		#endregion
	}
}
