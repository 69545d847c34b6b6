/*
 * Minimizes a real function with an L_BFGS step routine. Each pass reads the value at m_fmin and
 * its gradient, then lets Fn update x and iflag. It then re-evaluates the function at the new x,
 * which becomes the next m_fmin. The loop ends when Fn returns iflag 0, when the relative change
 * in value drops to ConvergenceCriterion or below, when the pass limit is passed, or when an
 * exception makes Minimize return false.
 */
using System;
using CylaTec.Maths;

namespace CylaTec.Maths.RealFunctions.LBFGS
{
	public class LBFGSMinimizer : IRealFunctionMinimizer
	{
		public double XTol
		{
			get { return m_xtol;}
			set { m_xtol = value;}
		}

		public double GTol
		{
			get { return m_gtol;}
			set { m_gtol = value;}
		}

		public int NIter
		{
			get { return m_niter;}
		}

		#region IRealFunctionMinimizer Members

		public bool Minimize(IRealFunction function, IRealFunctionInstance start)
		{
			m_fn = function;
			m_fmin = start;
			IRParametersSet par = m_fmin.Parameters;
			int n = par.Count;
			// With no parameters, the start instance is the result and the function is never
			// evaluated.
			if (n == 0)
				return true;
			double[] x = new double[n];
			for (int i = 0; i < n; i++)
				x[i] = par[i];
			// iflag goes to Fn as 0 on the first call and is updated by reference. A returned 0
			// ends the loop after a final evaluation.
			int iflag = 0;
			double[] g = new double[n];

			bool badd = false;

			m_niter = 0;
			double f = 0, fold = 0;
			IRealFunctionDerivatives d;
			do
			{
				fold = f;
				f = m_fmin.Value;
				d = m_fn.Derivatives(m_fmin);

				try
				{
					m_lbfgs.CorrectionsCount = m_m;
					m_lbfgs.Fn(n, x, f, d.Gradient, 
						badd, g, m_gtol, m_xtol, ref iflag);
					RefParametersSet	rpar = new RefParametersSet(x);
					if (iflag == 0)
					{
						m_fmin = m_fn.Evaluate(rpar);
						break;
					}
					// A point outside the function's domain is still evaluated, but iflag is reset
					// to 0 before the next Fn call.
					ParamValidation	v = m_fn.Domain.Validate(rpar);
					if (v != ParamValidation.Valid)
						iflag = 0;

					m_fmin = m_fn.Evaluate(rpar);
				}
				catch
				{//error happens during the minimization
					return false;
				}
				m_niter++;
			}
			// The m_niter == 1 test forces a second pass, because the first comparison is against
			// fold = 0. Stopping example: f = 10 and fold = 10.0000005 differ by 5e-7, which is
			// not above 10*1e-7, so the loop stops. With m_maxiter 100 there are at most 101
			// passes.
			while (m_niter == 1 || (Math.Abs(f-fold) > Math.Abs(f)*m_eps
				&& m_niter <= m_maxiter));

			// Returns true when the loop ends without an error.
			return true;
		}

		public IRealFunctionInstance Result
		{
			get { return m_fmin;}
		}

		public IRealFunctionMinimizer Exemplar()
		{
			LBFGSMinimizer	tm = new LBFGSMinimizer();
			// Only the convergence criterion is copied; XTol, GTol and the correction count go
			// back to their defaults.
			tm.m_eps = this.m_eps;
			return tm;
		}
		/// <summary>
		/// Convergence criterion
		/// </summary>
		public double ConvergenceCriterion
		{
			get { return m_eps;}
			set { m_eps = value;}
		}

		public Matrices.Matrix Curvature
		{
			get {return null;}
		}
		#endregion

		#region Private stuff
		private double m_xtol = 1E-9;
		private double m_gtol = 1E-5;
		private int m_maxiter = 100;
		private L_BFGS m_lbfgs = new L_BFGS();
		private double m_eps = 1E-7;
		private int m_m = 7;
		private int m_niter;

		private IRealFunction m_fn;
		private IRealFunctionInstance m_fmin;
		#endregion
	}
}
