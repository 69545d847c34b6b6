/*
 * Represents a symmetric filter's frequency response as a polynomial in cos(freq), held in m_p.
 * Constructors copy the filter into an SFilter, and init turns its coefficients c0, c1, ... into
 * that polynomial with D2SFR, which uses the cached Chebyshev matrix from _transform. ToSFilter
 * runs the inverse, SFR2D, on a clone. Arithmetic and the simplifying tool work on m_p and wrap
 * their results with Promote.
 */
#region Using directives
using System;
using CylaTec.Maths.Polynomials;
using CylaTec.Maths.LinearFilters;
using CylaTec.Maths.Matrices;
#endregion

namespace CylaTec.Maths.LinearFilters
{
	public class SFResponse
	{
		public const double TwoPi = 2*Math.PI;
		
		private SFResponse() {}
		
		public SFResponse(BFilter f)
		{
			SFilter sf = new SFilter(f);
			init(sf);
		}
		
		public SFResponse(FFilter f)
		{
			SFilter sf = new SFilter(f);
			init(sf);
		}
		
		public SFResponse(SFilter sf)
		{
			// init changes the array taken from Coefficients in place, so the conversion runs on a
			// copy rather than on sf.
			SFilter f = new SFilter(sf);
			init(f);
		}
		
		public SFResponse(IFiniteFilter f) 
		{
			init(new SFilter(f));
		}
		
		public SFResponse(SFResponse f)
		{
			m_p = new Polynomial(f.m_p);
		}
		
		/// <summary>
		/// Wraps p without copying it, so the response and the caller share one Polynomial object.
		/// </summary>
		public static SFResponse Promote(Polynomial p)
		{
			SFResponse sfr = new SFResponse();
			sfr.m_p = p;
			return sfr;
		}
		
		public static SFResponse Promote(double[] c)
		{
			SFResponse sfr = new SFResponse();
			sfr.m_p = Polynomial.Promote(c);
			return sfr;
		}
		
		public double EvaluateAt(double freq)
		{
			Double cos = Math.Cos(freq);
			return EvaluateAtCos(cos);
		}
		
		public double EvaluateAtCos(double cos)
		{
			return m_p.EvaluateAt(cos);
		}
		
		public int Degree
		{ 
			get
			{ 
				return m_p.Degree;
			}
		}
		
		public double this[int idx]
		{
			get
			{
				return m_p[idx];
			}
		}

		public double[] Coefficients
		{
			get
			{
				return m_p.Coefficients;
			}
		}
		
		public Complex[] Roots()
		{
			return m_p.Roots();
		}
		
		public Complex[] Roots(IRootsSearcher searcher)
		{
			return m_p.Roots(searcher);
		}
		
		/// <summary>
		/// Builds the factor that one filter root contributes. A real root re gives 2 - (2/re)·x,
		/// so re = 0.5 gives {2, -4}. A complex root gives a degree-two polynomial built from its
		/// real part through D2SFR.
		/// </summary>
		internal static Polynomial sfrur(Complex ur)
		{
			double re = ur.Re;
			if (ur.Im == 0)
			{
				return Polynomial.Promote(new double[] {2, -2 / re});
			}
			else
			{
				double[] c = new double[]{2+4*re*re, -4*re, 1};
				D2SFR(c);
				return Polynomial.Promote(c);
			}
		}
		
		public SFilter ToSFilter()
		{
			// Cloned so that SFR2D, which works in place, leaves m_p untouched.
			double[] c = (double[])m_p.Coefficients.Clone();
			SFR2D(c);
			return SFilter.Promote(c);
		}
		
		public static SFResponse operator +(SFResponse l, SFResponse r)
		{
			// Operations between two responses call AdjustDegree on the result; the scalar
			// operators below do not.
			Polynomial p = (l.m_p + r.m_p);
			p.AdjustDegree();
			return Promote(p);
		}
		
		public static SFResponse operator -(SFResponse l, SFResponse r)
		{ 
			Polynomial p = (l.m_p - r.m_p);
			p.AdjustDegree();
			return Promote(p);
		}
		
		public static SFResponse operator *(SFResponse l, SFResponse r) 
		{
			Polynomial p = (l.m_p * r.m_p);
			p.AdjustDegree();
			return Promote(p);
		}
		
		public static SFResponse operator /(SFResponse l, SFResponse r) 		
		{
			Polynomial p = (l.m_p / r.m_p);
			p.AdjustDegree();
			return Promote(p);
		}

		public static SFResponse operator +(SFResponse f, double d)
		{
			Polynomial p = (f.m_p + d);
			return Promote(p);
		}
		
		public static SFResponse operator +(double d, SFResponse f) 
		{
			Polynomial p = (d + f.m_p);
			return Promote(p);
		}
		
		public static SFResponse operator -(SFResponse f, double d)
		{
			Polynomial p = (f.m_p - d);
			return Promote(p);
		}
		
		public static SFResponse operator -(double d, SFResponse f)
		{
			Polynomial p = (d - f.m_p);
			return Promote(p);
		}

		public static SFResponse operator *(SFResponse f, double d)
		{
			Polynomial p = (f.m_p * d);
			return Promote(p);
		}
		
		public static SFResponse operator *(double d, SFResponse f)
		{
			Polynomial p = (d * f.m_p);
			return Promote(p);
		}

		public static SFResponse operator -(SFResponse f)
		{
			Polynomial p = (-f.m_p);
			return Promote(p);
		}

		public static SFResponse Add(SFResponse l, SFResponse r) { return l + r; }
		public static SFResponse Subtract(SFResponse l, SFResponse r) { return l - r; }
		public static SFResponse Multiply(SFResponse l, SFResponse r) { return l * r; }
		public static SFResponse Divide(SFResponse l, SFResponse r) { return l / r; }

		public static SFResponse Add(SFResponse f, double d) { return f + d; }
		public static SFResponse Add(double d, SFResponse f) { return f + d; }
		public static SFResponse Subtract(SFResponse f, double d) { return f - d; }
		public static SFResponse Subtract(double d, SFResponse f) { return d - f; }
		public static SFResponse Multiply(SFResponse f, double d) { return f * d; }
		public static SFResponse Multiply(double d, SFResponse f) { return d * f; }
		public static SFResponse Negate(SFResponse f) { return -f; }
		
		/// <summary>
		/// Gives the mean of the response over one period of freq. Each even power k adds its
		/// coefficient times the mean of cos^k, which is (k-1)/k times the mean for k-2: 1/2 for k
		/// = 2 and 3/8 for k = 4. Odd powers average to zero, so 1 + cos² gives 1.5.
		/// </summary>
		public double Integral
		{
			get
			{
				double integral = m_p[0];
				double coef = 1;
				for (int ii = 2; ii <= m_p.Degree; ii += 2)
				{
					coef *= ii-1;
					coef /= ii;
					integral += m_p[ii]*coef;
				}
				return integral;
			} 
		}

		public class SimplifyingTool : Simplifying<SFResponse>
		{
			public override bool Simplify(SFResponse left, SFResponse right)
			{
				clear();
				// A constant on either side is never simplified, and the fields stay as clear()
				// left them.
				if (left.m_p.Degree == 0 || right.m_p.Degree == 0) return false;
				Polynomial pl = left.m_p;
				Polynomial pr = right.m_p;
				Polynomial.SimplifyingTool pst = new Polynomial.SimplifyingTool();
				if (pst.Simplify(pl, pr))
				{
					pl = pst.Left;
					pr = pst.Right;
					Polynomial pc = pst.Common;
					
					m_common = SFResponse.Promote(pc);
					m_left = SFResponse.Promote(pl);
					m_right = SFResponse.Promote(pr);
					return true;
				}
				return false;
			} 
			
			public SimplifyingTool() {}
			
			/// <summary>
			/// Takes each root of urb with a non-negative imaginary part, so one root of each
			/// conjugate pair, turns it into a factor with sfrur and tries exact division of left.
			/// Factors that divide are removed from left and multiplied into the common part. The
			/// others go into the right part, which is 1 when all of them divide. Returns false
			/// when left is constant, urb gives no roots or no factor divides.
			/// </summary>
			public bool Simplify(SFResponse left, BFilter urb)
			{
				clear();
				if(left.m_p.Degree == 0) return false;
				Complex[] croots = urb.Roots();
				if (croots == null) return false;
				Polynomial.Division div = new Polynomial.Division();
				Polynomial l = left.m_p;
				Polynomial com = null;
				Polynomial rem = null;
				for (int jj = 0; jj < croots.Length; ++jj)
				{
					if (croots[jj].Im >= 0)
					{
						Polynomial t = SFResponse.sfrur(croots[jj]);
						div.Divide(l, t);
						if (div.IsExact)
						{
							l = div.Quotient;
							if (com == null) com = t;
							else com*=t;
						}
						else
						{
							if (rem == null) rem = t;
							else rem*=t;
						}
					}
				}
				if (com == null) return false;
				m_left = SFResponse.Promote(l);
				if (rem == null) m_right = SFResponse.Promote(new double[]{1});
				else m_right = SFResponse.Promote(rem);
				m_common = SFResponse.Promote(com);
				return true;
			}
		}

		public void Smooth()
		{
			m_p.Smooth();
		}
		
		public void AdjustDegree()
		{
			m_p.AdjustDegree();
		}
		
		private void init(SFilter f)
		{
			double[] c = f.Coefficients;
			D2SFR(c);
			m_p = Polynomial.Promote(c);
			m_p.AdjustDegree();
		}
		
		/// <summary>
		/// Column j holds the power coefficients of the Chebyshev polynomial T_j, built by T_j =
		/// 2x·T_{j-1} - T_{j-2}. For rank 3, column 2 is (-1, 0, 2), that is 2x² - 1.
		/// </summary>
		static Matrix transform(int rank)
		{
			Matrix u = new Matrix(rank, rank);
			u[0,0] = u[1,1] = 1;
			for (int jj = 2; jj < rank; ++jj)
			{
				u[0,jj] = -u[0,jj-2];
				for (int ii = 1; ii < jj-1; ++ii)
					u[ii,jj] = -u[ii,jj-2] + 2*u[ii-1,jj-1];
				u[jj-1,jj] = 2*u[jj-2,jj-1]; 
				u[jj,jj] = 2*u[jj-1,jj-1];
			}
			return u;
		}
		
		/// <summary>
		/// Rewrites c0 + 2·Σ ck·cos(k·freq) in place as a polynomial in cos(freq): it doubles ck
		/// for k ≥ 1, then maps each cos(k·freq) = T_k(cos) through the matrix. With at most two
		/// coefficients the matrix is the identity, so that step is skipped.
		/// </summary>
		static void D2SFR(double[] c)
		{
			int rank = c.Length;
			for (int ii = 1; ii < rank; ++ii)
				c[ii] *= 2;
			if (rank > 2)
			{
				Matrix u = _transform(rank);
				UpperTriangularMatrix.RMul(u, c);
			}
		}
		
		static void SFR2D(double[] c)
		{
			int rank = c.Length;
			if (rank > 2)
			{
				Matrix u = _transform(rank);
				UpperTriangularMatrix.RSolve(u, c);
			}
			for (int ii = 1; ii < rank; ++ii)
				c[ii] /= 2;
		}

		/// <summary>
		/// Reuses g_u while it has at least r rows. Each column depends only on earlier columns, so
		/// the leading r-by-r block of a larger cached matrix equals transform(r).
		/// </summary>
		static Matrix _transform(int r)
		{
			if (g_u == null || g_u.RowsCount < r)
				g_u = transform(r);
			return g_u;
		}
		
		static Matrix g_u = null;
		
		Polynomial m_p;
	}
}
