using System;
using System.Collections.Generic;

namespace CylaTec.DStats
{
	/// <summary>
	/// Finds x such that f(x) = 0 for a monotone function f on [SmallValue, BigValue], by
	/// reverse communication: the caller evaluates f.
	/// Usage: set status to 0 and x to a first guess, call FindInverseValue; while status is 1,
	/// evaluate fx = f(x) (the distance to the target) and call again. At the end, status is 0
	/// and x holds the solution, or status is -1 when no solution was bracketed in the interval:
	/// qleft is then true if the solution would lie below SmallValue, false if above BigValue,
	/// and qhi tells whether f is greater than 0 at that bound.
	/// The interval is first searched from the guess by steps max(AbsoluteStep, RelativeStep*|x|)
	/// growing by StepMultiplier, then refined by Brent's method.
	/// </summary>
	internal class InverseValueFinder
	{
		private double m_small = -1e100, m_big = 1e100;
		private double m_absstp = .5, m_relstp = .5, m_stpmul = 5;
		private double m_abstol = 1e-50, m_reltol = 1e-8;
		private double m_target;
		private bool m_porq;
		private Evaluator m_fn;

		private IEnumerator<double> m_search;
		private double m_x0, m_fx, m_xrslt;
		private short m_status;
		private bool m_qleft, m_qhi;

		public InverseValueFinder()
		{
		}

		public void SetEvaluator(Evaluator fn)
		{
			m_fn = fn;
		}

		/// <summary>
		/// Probability searched by the caller.
		/// </summary>
		public double Target
		{
			get { return m_target; }
			set { m_target = value; }
		}

		/// <summary>
		/// True if the caller works on the lower tail (p), false for the upper tail (q).
		/// </summary>
		public bool PORQ
		{
			get { return m_porq; }
			set { m_porq = value; }
		}

		public double SmallValue
		{
			get { return m_small; }
			set { m_small = value; }
		}

		public double BigValue
		{
			get { return m_big; }
			set { m_big = value; }
		}

		public double AbsoluteStep
		{
			get { return m_absstp; }
			set { m_absstp = value; }
		}

		public double RelativeStep
		{
			get { return m_relstp; }
			set { m_relstp = value; }
		}

		public double StepMultiplier
		{
			get { return m_stpmul; }
			set { m_stpmul = value; }
		}

		/// <summary>
		/// One step of the search (see the class description).
		/// </summary>
		public void FindInverseValue(ref short status, ref double x, ref double fx, ref bool qleft, ref bool qhi)
		{
			if (status != 1 || m_search == null)
			{
				m_x0 = Math.Max(m_small, Math.Min(m_big, x));
				m_search = search().GetEnumerator();
			}
			else
			{
				m_fx = fx;
			}
			if (m_search.MoveNext())
			{
				x = m_search.Current;
				status = 1;
				return;
			}
			m_search = null;
			status = m_status;
			x = m_xrslt;
			qleft = m_qleft;
			qhi = m_qhi;
		}

		/// <summary>
		/// The search; each yielded value is a point where f is needed (read in m_fx).
		/// </summary>
		private IEnumerable<double> search()
		{
			yield return m_small;
			double fsmall = m_fx;
			yield return m_big;
			double fbig = m_fx;
			bool qincr = fbig > fsmall;
			if ((qincr && fsmall > 0) || (!qincr && fsmall < 0))
			{
				end(-1, m_small, true, fsmall > 0);
				yield break;
			}
			if ((qincr && fbig < 0) || (!qincr && fbig > 0))
			{
				end(-1, m_big, false, fbig > 0);
				yield break;
			}

			double x = m_x0;
			double step = Math.Max(m_absstp, m_relstp * Math.Abs(x));
			yield return x;
			double fx = m_fx;
			if (fx == 0)
			{
				end(0, x, false, false);
				yield break;
			}
			double xlb, xub, flb, fub;
			bool qup = (qincr && fx < 0) || (!qincr && fx > 0);
			if (qup)
			{
				xlb = x; flb = fx;
				while (true)
				{
					xub = Math.Min(xlb + step, m_big);
					yield return xub;
					fub = m_fx;
					bool qbdd = (qincr && fub >= 0) || (!qincr && fub <= 0);
					if (qbdd)
						break;
					if (xub >= m_big)
					{
						end(-1, m_big, false, fub > 0);
						yield break;
					}
					step *= m_stpmul;
					xlb = xub; flb = fub;
				}
			}
			else
			{
				xub = x; fub = fx;
				while (true)
				{
					xlb = Math.Max(xub - step, m_small);
					yield return xlb;
					flb = m_fx;
					bool qbdd = (qincr && flb <= 0) || (!qincr && flb >= 0);
					if (qbdd)
						break;
					if (xlb <= m_small)
					{
						end(-1, m_small, true, flb > 0);
						yield break;
					}
					step *= m_stpmul;
					xub = xlb; fub = flb;
				}
			}

			// Brent's method on [xlb, xub]
			double a = xlb, fa = flb, b = xub, fb = fub;
			double c = a, fc = fa, d = b - a, e = d;
			while (true)
			{
				if ((fb > 0 && fc > 0) || (fb < 0 && fc < 0))
				{
					c = a; fc = fa;
					d = b - a; e = d;
				}
				if (Math.Abs(fc) < Math.Abs(fb))
				{
					a = b; b = c; c = a;
					fa = fb; fb = fc; fc = fa;
				}
				double tol = 0.5 * Math.Max(m_abstol, m_reltol * Math.Abs(b));
				double xm = 0.5 * (c - b);
				if (Math.Abs(xm) <= tol || fb == 0)
				{
					end(0, b, false, false);
					yield break;
				}
				if (Math.Abs(e) >= tol && Math.Abs(fa) > Math.Abs(fb))
				{
					double p, q, s = fb / fa;
					if (a == c)
					{
						p = 2 * xm * s;
						q = 1 - s;
					}
					else
					{
						double qq = fa / fc, r = fb / fc;
						p = s * (2 * xm * qq * (qq - r) - (b - a) * (r - 1));
						q = (qq - 1) * (r - 1) * (s - 1);
					}
					if (p > 0)
						q = -q;
					else
						p = -p;
					if (2 * p < Math.Min(3 * xm * q - Math.Abs(tol * q), Math.Abs(e * q)))
					{
						e = d;
						d = p / q;
					}
					else
					{
						d = xm; e = d;
					}
				}
				else
				{
					d = xm; e = d;
				}
				a = b; fa = fb;
				if (Math.Abs(d) > tol)
					b += d;
				else
					b += xm > 0 ? tol : -tol;
				yield return b;
				fb = m_fx;
			}
		}

		private void end(short status, double x, bool qleft, bool qhi)
		{
			m_status = status;
			m_xrslt = x;
			m_qleft = qleft;
			m_qhi = qhi;
		}
	}
}
