using CylaTec.Maths.Matrices;

namespace CylaTec.Maths.RealFunctions
{
	/// <summary>
	/// Forward-difference derivatives of the residual vector, computed lazily from one point; the
	/// Hessian is the Gauss-Newton form built from these derivatives alone.
	/// </summary>
	public class SsqNumericalDerivatives : ISsqDerivatives
	{
		#region Fields

		private double[] m_eps;
		private double[][] m_ep;
		private double[][] m_de; // Jacobian
		private double[] m_grad; // Gradient
		private Matrix m_h;

		private ISsqRealFunction m_fn;

		private ParametersSet m_pcur;
		private IRParametersSet m_pt;
		private double m_fcur;
		private double[] m_ecur;

		static private int g_nsteps = 5; 

		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="fn">reference to the function</param>
		/// <param name="point">Starting point for numerical derivatives</param>
		public SsqNumericalDerivatives(ISsqRealFunction fn, ISsqRealFunctionInstance point)
		{
			m_fn = fn;
			m_fcur = point.SsqE;
			m_ecur = point.E;
			m_pt = point.Parameters;
			m_pcur = new ParametersSet(m_pt);
		}

		#region Properties

		/// <summary>
		/// Gradient of Sum of Squares
		/// </summary>
		/// <remarks>Numerical derivatives are calculated when this property is first called.</remarks>
		public double[] Gradient
		{
			get
			{
				if (m_grad == null)
					calcgrad();
				return m_grad;
			}
		}

		/// <summary>
		/// Hessian matrix of Sum of Squares
		/// </summary>
		/// <remarks>Numerical derivatives are calculated when this property is first called.</remarks>
		public Matrix Hessian
		{
			get
			{
				if (m_h == null)
					calch();
				return m_h;
			}
		}

		/// <param name="idx">Derivative index [0-Nr]</param>
		/// <remarks>Numerical derivatives are calculated when this property is first called.</remarks>
		public double[] dEdX(int idx)
		{
			if (m_de == null) 
				calcgrad();
			return m_de[idx];
		} 

		#endregion

		#region Gradient and Hessian

		private void calcgrad()
		{
			int Np = m_pcur.Count;
			m_grad = new double[Np];
			m_eps = new double[Np];
			m_ep = new double[Np][];
			m_de = new double[Np][];
			for (int i = 0; i < Np; i++)
			{
				// Check boundaries for epsilon
				double h = m_fn.Domain.Epsilon(m_pcur, i);
				m_eps[i] = h;
				// The step may be shrunk, negated or set to zero here so the shifted point stays
				// inside the domain.
				checkepsilon(i);
				// Calculate Sum of Squares with the h increment
				double[] ep = err(i, m_eps[i]);
				m_ep[i] = ep;
				// Calculate gradient, dYp and dS
				double dS = 0;
				double[] dYp = new double[m_ecur.Length];
				for (int j = 0; j < m_ecur.Length; j++)
				{
					// Forward difference; a zero step gives a zero derivative for this
					// parameter.
					dYp[j] = m_eps[i] == 0 ? 0 : (ep[j] - m_ecur[j])/m_eps[i];
					dS += (m_ecur[j])*(dYp[j]);
				}
				// The gradient of the sum of e squared is 2 * sum(e * de/dx).
				m_grad[i] = 2*dS;
				m_de[i] = dYp;
			}
		}

		private void calch()
		{
			if (m_grad == null) 
				calcgrad();
			int Np = m_grad.Length;
			m_h = new Matrix(Np, Np);
			for (int i = 0; i < Np; i++)
			{
				// Diagonal
				double s = 0;
				double[] dYp = m_de[i];
				double[] ep = m_ep[i];
				for (int j = 0; j < ep.Length; j++)
					s += dYp[j]*dYp[j];
				// Second derivatives of the residuals are ignored: H[i,i] = 2 * sum((de/dxi)^2).
				m_h[i, i] = 2*s;
			}
			for (int i = 0; i < Np; i++)
				for (int j = 0; j < i; j++)
				{
					double s = 0;
					double[] di = m_de[i];
					double[] dj = m_de[j];
					for (int k = 0; k < di.Length; k++)
						s += di[k]*dj[k];
					m_h[i, j] = 2*s;
				}
			// Only the lower triangle is filled above; this mirrors it into the upper part.
			SymmetricMatrix.FromLower(m_h);
		}

		#endregion

		#region Utilities

		private double[] err(int i, double dx)
		{
			// Every evaluation restarts from the original parameters, so only component i is
			// shifted.
			m_pcur.Copy(m_pt);
			m_pcur[i] += dx;
			return m_fn.Evaluate(m_pcur).E;
		}

		private void checkepsilon(int i)
		{
			double h = m_eps[i];
			if (h == 0) 
				return;

			m_pcur.Copy(m_pt);
			double x0 = m_pcur[i];
			double x1 = x0 + h;
			// Recomputing h as x1 - x0 makes the step exactly representable at x0's magnitude.
			h = x1 - x0;
			m_eps[i] = h;
			m_pcur[i] = x0 + h;
			if (m_fn.Domain.CheckBoundaries(m_pcur)) 
				return;
			// We try to find OK epsilon
			int k = 0;
			// Halves the step up to g_nsteps + 1 times, e.g. 6 tries down to h/64.
			do 
			{
				h = h / 2;
				x1 = x0 + h;
				h = x1 - x0;
				m_pcur[i] = x0 + h;
				k++;
			} while (k <= g_nsteps && !m_fn.Domain.CheckBoundaries(m_pcur));

			if (k <= g_nsteps)
			{
				m_eps[i] = h;
				return;
			}
			// previous try failed
			// next try in the "negative" direction
			h = -m_eps[i];
			m_pcur[i] = x0 + h;
			if (m_fn.Domain.CheckBoundaries(m_pcur))
			{
				m_eps[i] = h;
				return;
			}
			// We try to find OK epsilon
			k = 0;
			do 
			{
				h = h / 2;
				x1 = x0 + h;
				h = x1 - x0;
				m_pcur[i] = x0 + h;
				k++;
			} while (k <= g_nsteps && !m_fn.Domain.CheckBoundaries(m_pcur));

			if (k <= g_nsteps)
			{
				m_eps[i] = h;
				return;
			}
			// No valid step in either direction; zero marks the parameter as not differentiable.
			m_eps[i] = 0;
		}

		#endregion
	}
}
