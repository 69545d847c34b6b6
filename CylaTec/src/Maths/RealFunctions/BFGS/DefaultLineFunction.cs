/*
 * Reduces a multivariate function to one variable, the step alpha along the ray origin +
 * alpha*dir, for a line search. The constructor copies the start point and direction, takes the
 * directional derivative from gradient·dir when a gradient is given, and finds the largest
 * in-domain step with calcMax. Setting Step evaluates the function there and clears the cached
 * derivative, so Derivative falls back to a finite difference. Every calcp call overwrites the
 * shared scratch point m_ptmp.
 */
using System;
using CylaTec.Data;

namespace CylaTec.Maths.RealFunctions.BFGS
{
	public class DefaultLineFunction : ILineFunction
	{
		#region Fields

		private IRealFunction m_fn;
		private IRealFunctionInstance m_ftry;
		private ParametersSet m_ptmp;
		private ParametersSet m_origin;
		private double[] m_dir;
		private double m_df;
		private double m_step;

		/// <summary>
		/// Coarse factor 8 and fine factor 1.05 drive the search in calcMax; m_maxiter caps each
		/// expand loop.
		/// </summary>
		private double m_max = 1.0;
		private double m_dstep1 = 8;
		private double m_dstep2 = 1.05;
		private int m_maxiter = 100; 
		
		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="fn"></param>
		/// <param name="point"></param>
		/// <param name="dir">Ray direction</param>
		/// <param name="grad">Gradient to calculate the derivative</param>
		public DefaultLineFunction(IRealFunction fn, IRealFunctionInstance point, double[] dir, double[] grad)
		{
			m_fn = fn;
			m_ftry = point;
			m_ptmp = new ParametersSet(point.Parameters);
			m_origin = new ParametersSet(m_ptmp);
			m_dir = (double[]) dir.Clone();
			if (grad != null)
				m_df = new RC(dir).Dot(new RC(grad));
			calcMax();
		}

		#region Methods

		private bool calcp(double alpha)
		{
			// Rebuilds the trial point from the origin, adding alpha*dir, and reports whether it
			// lies in the domain; m_ptmp then holds that point.
			m_ptmp.Copy(m_origin);
			m_ptmp.ToRC().AddAY(alpha, new RC(m_dir));
			return m_fn.Domain.CheckBoundaries(m_ptmp);
		} 
		#endregion

		#region ILineFunction Members

		public double Derivative
		{
			get
			{
				// Has been set on constructor
				if (m_df != 0)
					return m_df;
				
				double eps = calcEpsilon();

				// Tries a forward difference first, then a backward one, halving eps up to 11
				// times until a trial point is inside the domain.
				for (int i=10;i>=0;i--)
				{
					if (calcp(m_step + eps))
					{
						m_df = (m_fn.Evaluate(m_ptmp).Value - m_ftry.Value)/eps;
						return m_df;
					}
					if (calcp(m_step - eps))
					{
						m_df = (m_ftry.Value - m_fn.Evaluate(m_ptmp).Value)/eps;
						return m_df;
					}
					eps /= 2;
				}
				// Should never be here
				throw new FunctionException("d_err");
			}
		}

		public double Step
		{
			get { return m_step; }
			set
			{
				if (value == m_step)
					return;
				// calcp must run last, because it leaves m_ptmp at the new point that the next
				// lines evaluate.
				if (value < 0 || value > m_max || !calcp(value))
					throw new FunctionException("step_err");
				m_step = value;
				m_ftry = m_fn.Evaluate(m_ptmp);
				m_df = 0;
			}
		}

		public double StepMax
		{
			get { return m_max;}
		}

		public double StepMin
		{
			get { return 0;}
		}

		public double Value
		{
			get { return m_ftry.Value; }
		}

		#endregion

		#region IRealFunctionInstance Members

		public IRealFunctionInstance Result
		{
			get { return m_ftry; }
		}

		#endregion

		#region Utilities

		private void calcMax()
		{
			// Example: if step 1 is inside, steps grow 1, 8 while 64 is still inside; the value 8
			// is returned once 64 fails, then shrinks by 1/1.05 until inside. If step 1 is
			// outside, it shrinks by 1/8 (0 after m_maxiter failures), then grows by 1.05 and is
			// divided back once.
			m_max = 1;
			if (calcp(m_max))
			{
				m_max = expand(m_max, m_dstep1, false);
				m_max = expand(m_max, 1.0/m_dstep2, true);
			}
			else
			{
				m_max = expand(m_max, 1.0/m_dstep1, true);
				if (m_max != 0)
				{
					m_max = expand(m_max, m_dstep2, false);
					m_max /= m_dstep2;
				}
			}
		}

		private double expand(double val, double factor, bool test)
		{
			int k = 0;
			if (test)
				while (!calcp(val*=factor) && k++ < m_maxiter)
				{
				}
			else
				while (calcp((val*=factor)*factor) && k++ < m_maxiter)
				{
				}
			if (test && k == m_maxiter)
			{
				if (factor <= 1)
					return 0;
				else
					return double.MaxValue; 
			}
			return val;
		}

		private double calcEpsilon()
		{
			// Returns the smallest domain epsilon divided by |dir[i]|, skipping zero components;
			// for example, eps 1e-6 and dir [2, 0.5] give 5e-7, and an all-zero dir gives 0.
			double retVal = 0;
			for (int i=0;i<m_dir.Length;i++)
			{
				double dd = Math.Abs(m_dir[i]);
				if (dd != 0)
				{
					double dx = m_fn.Domain.Epsilon(m_ftry.Parameters, i)/dd;
					if (retVal == 0 || retVal > dx)
						retVal = dx;
				}
			}
			return retVal;
		}

		#endregion
	}
}
