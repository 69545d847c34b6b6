using System ;

namespace CylaTec.Maths.Polynomials
{
	/// <summary>
	/// This classe is a C# inpolementation of Newton root searcher from TRAMO program.
	/// </summary>
	public sealed class NewtonMullerSearcher : IRootsSearcher
	{
		#region static constant
		private const uint MITERMAX = 150 ;
		private const uint MCONVERGENCE = 100 ;
		private const double MMAXDIST = 1000 ;
		private const double MFACTOR = 100000 ;
		private const double MKITERMAX = 1000 ;
		private const double MFVALUE = 1e36 ;
		private const double MBOUND1 = 1.01 ;
		private const double MBOUND2 = 0.99 ;
		private const double MBOUND3 = 0.01 ;
		private const double MBOUND7 = 1e-5 ;
		private const double MNOISEMAX = 5 ;
		private const uint NITERMAX = 20 ;
		private const double NFACTOR = 5 ;
		private const double NFVALUE = 1e36 ;
		private const uint NNOISEMAX = 5 ;
		#endregion
		#region members
		// parameters
		double [] m_p ;					/* the polynomial */
		double [] m_pred ;				/* the deflated polynomial */
		Complex [] m_roots ;			/* the polynomial roots */
		// result
		Polynomial m_remainder ;		/* remainder if any*/
		// internal data
		private int m_idx ;				/* the pointer in p array */
		private int m_degree ;			/* the polynomial degree */
		private double m_maxerr ;		/* the max error estimation */
		// muller state
		private Complex x0 ;
		private Complex x1 ;
		private Complex x2 ;
		private Complex f0 ;
		private Complex f1 ;
		private Complex f2 ;
		private Complex h1 ;
		private Complex h2 ;
		private Complex q2 ;
		private uint iter ;
		#endregion

		#region computed constant
		double MBOUND4 = System.Math.Sqrt (double.MaxValue) / 1.0e4;
		double MBOUND6 = System.Math.Log10(System.Math.Sqrt (double.MaxValue) / 1.0e4) - 4;
		double MNOISESTART = 2.220446049250313E-016 * 1e2;
		static double ISQRT2 = 1 / System.Math.Sqrt (2.0) ;
		#endregion
		#region constant
		private const double DBL_EPSILON = 2.220446049250313E-016;
		double NBOUND = System.Math.Sqrt (DBL_EPSILON);
		#endregion
		#region factorisation entry point
		/// <summary>
		/// factorize a polynome into roots use NewtonMuller algorithm
		/// </summary>
		/// <param name="p">the polynom</param>
		/// <returns>true if factorisation was correctly achived, false otherwise.</returns>
		public bool Factorize (Polynomial p)
		{
			try
			{
				// Searcher state is rebuilt on every call, so one instance can factorize several
				// polynomials in turn, but never two at once.
				m_idx = 0 ;
				// my loop ends at least on p(0)
				m_degree = p.Degree ;
				// Leading zero coefficients are dropped so that m_degree is the true degree; a
				// zero or constant polynomial yields false.
				while (m_degree > 0 && p[m_degree] == 0)
					m_degree-- ;
				if (m_degree == 0)
					return false ;
				m_roots = new Complex [m_degree] ;
				// m_p keeps the full polynomial for the Newton polishing steps, while m_pred is
				// deflated in place as each root is found.
				m_p = new double [m_degree+1] ;
				m_pred = new double [m_degree+1] ;
				for (int i = 0; i <= m_degree; i++)
					m_p [i] = m_pred [i] = p [i] ;
				if (!this.newtonnull ())
					return false ;
				// sorts from lass re to last
				for (int i = 1; i < m_degree; i++)
				{
					// Insertion sort on the real part; with an equal real part, a complex pair
					// keeps the order in which it was found.
					Complex t = m_roots [i] ;
					int j = i - 1 ;
					while (j >= 0 && m_roots [j].Re > t.Re)
					{
						m_roots [j+1] = m_roots [j] ;
						j-- ;
					}
					m_roots [j+1] = t ;
				}
				// remainder is either 0 or the constant term
				m_remainder = new Polynomial (0) ;
				// Set from the highest stored coefficient of p, which is the constant term only
				// when p.Degree is zero.
				m_remainder [0] = p [p.Degree] ;
				return true ;
			}
			catch (BaseException)
			{
				m_roots = null ;
				// On failure the whole input is reported as the remainder and no roots are
				// returned.
				m_remainder = p ;
				return false ;
			}
		}
		/// <summary>
		/// returns the polynomial roots
		/// </summary>
		/// <returns>the roots</returns>
		public Complex [] Roots () { return m_roots ; }
		/// <summary>
		/// return remainder if any, null otherwise.
		/// </summary>
		/// <returns>the remainder, if any, otherwise null</returns>
		public Polynomial Remainder () { return m_remainder ; }
		/// <summary>
		/// clear the results.
		/// </summary>
		public void Clear () 
		{
			m_roots = null ;
			m_remainder = null ;
		}
		#endregion

		#region update the deflated polynomial with the root found.
		/// <summary>
		/// updates the deflated polynom with the new root. according to the root, uses realupdate or complexupdate
		/// </summary>
		/// <param name="r0">the root</param>
		private void update (double r0)
		{
			m_roots [m_idx++] = r0 ;
			// Synthetic division by (x - r0): it works from the top coefficient down, so
			// m_pred[m_idx..m_degree] ends up holding the quotient, one degree lower.
			for (int i = m_degree ; i > m_idx ; i--)
				m_pred [i - 1] += m_pred [i] * r0 ;
		}
		private void update (Complex r0)
		{
			// deflate the polynome
			double a = 2*r0.Re ;
			// (x - r)(x - conj r) = x^2 - 2Re(r)x + |r|^2, so dividing by it uses a = 2Re(r) and b
			// = -|r|^2; for r = 1+2i, a = 2 and b = -5.
			double b = -r0.AbsSquare() ;
			m_roots [m_idx++] = r0 ;
			m_roots [m_idx++] = r0.Conj () ;
			// The top term gets only the a part, because no coefficient sits above m_degree to
			// feed the b part.
			m_pred [m_degree - 1] += m_pred [m_degree] * a ;
			for (int i = m_degree ; i > m_idx ; i--)
				m_pred [i - 2] += a * m_pred [i - 1] + b * m_pred [i] ;
		}
		#endregion

		#region f and df values
		/// <summary>
		/// computes f(x) = sigma_{i = i0 ...} p_i x^(i)
		/// </summary>
		/// <param name="p">the coefficient</param>
		/// <param name="i0">starting polynomial degree</param>
		/// <param name="f">computed function value</param>
		/// <param name="x">the point to evaluate the function</param>
		private static void fdvalue (double [] p, int i0, ref Complex f, Complex x)
		{
			// returns the function value, but not the derivative
			int n = p.Length - 1 ;
			// Horner evaluation from the top coefficient down to degree i0, so evaluating m_pred
			// with i0 = m_idx skips the roots already removed.
			f = p [n] ;
			for (int i = n - 1; i >= i0 ; i--)
				f = p [i] + f * x ;
		}
		/// <summary>
		/// computes f(x) = sigma_{i = i0 ...} p_i x^(i) and df(x) = sigma_{i = i0 ...} i*p_i x^(i - 1)
		/// </summary>
		/// <param name="p">the coefficients</param>
		/// <param name="i0">starting polynomial degree</param>
		/// <param name="f">function value</param>
		/// <param name="df">derivative value</param>
		/// <param name="x">the point to evaluate the function</param>
		private static void fdvalue (double [] p, int i0, ref Complex f, ref Complex df, Complex x)
		{
			// computes both function & derivative
			// starting nexxt to last
			int n = p.Length - 1 ;
			f = p [n] ;
			df = new Complex () ;
			for (int i = n - 1; i >= i0 ; i--)
			{
				// The derivative is updated before f, so it uses the previous partial sum; this is
				// the usual Horner recurrence for p'(x).
				df = f + df * x ;
				f = p [i] + f * x ;
			}
		}
		#endregion

		#region pure newton method
		/// <summary>
		/// computes one root using pure newton algorithm
		/// </summary>
		/// <param name="ns">the starting point</param>
		/// <param name="dxabs">the problème errro value</param>
		/// <returns>the calculated value</returns>
		private Complex newton (ref Complex ns, ref double dxabs)
		{
			double ff = MFVALUE ;
			double eps = DBL_EPSILON ;
			int nnoise = 0 ;
			// xb keeps the iterate with the smallest |f|, and that is what is returned, not the
			// last iterate.
			Complex x = ns, xb = x ;
			Complex dx = Complex.Cart (1, 0) ;
			dxabs = dx.Abs () ;
			for (int i = 0 ; i < NITERMAX ; i++)
			{
				// computes the function value and its derivative
				{
					Complex f = new Complex (), df = new Complex () ;
					fdvalue (m_p, 0, ref f, ref df, x) ;
					// keep best estimate
					if (f.Abs() < ff)
					{
						xb = x ;
						ff = f.Abs() ;
						nnoise = 0 ;
					}
					if (df.Abs() != 0)
					{
						Complex t = f / df ;
						// A step is taken only if it is under NFACTOR (5) times the previous one,
						// which damps blow-ups near a zero derivative; otherwise the old dx is
						// reused.
						if (t.Abs () < dxabs * NFACTOR)
						{
							dx = t ;
							dxabs = dx.Abs() ;
						}
					}
					double xabs = xb.Abs() ;
					// best estimate
					if (xabs != 0 && (dxabs / xabs < eps || nnoise == NNOISEMAX))
					{
						// An imaginary part below sqrt(eps), about 1.5e-8, is treated as rounding
						// noise and the root is made real.
						if (System.Math.Abs (xb.Im) < NBOUND)
							xb = Complex.Cart (xb.Re, 0) ;
						dxabs = dxabs / xabs ;
						return xb ;
					}
				}
				x = x - dx ;
				nnoise++ ;
			}
			// too many iteration - uses xbest
			if (System.Math.Abs (xb.Im) < NBOUND)
				xb = Complex.Cart (xb.Re, 0) ;
			double xaba = xb.Abs () ;
			if (xaba != 0)
				dxabs = dxabs / xaba ;
			return xb ;
		}
		#endregion

		#region root searcher
		private bool newtonnull ()
		{
			// local declarations
			double errorest = 0.0;
			m_maxerr = 0.0;

			// Zero low-order coefficients give exact zero roots, and m_idx is advanced past them
			// before any iteration.
			roots_at_zero();

			// any roots left?
			// Iteration loop
			if (m_idx == m_p.Length - 1)
			{
				return true;
			}
			if (lin_or_quad())
			{
				m_maxerr = DBL_EPSILON;
				return true;
			}
			// Scales by |1/leading|, so the leading coefficient becomes +1 or -1; the roots are
			// unchanged, and only the Newton polishing on m_p sees the scaling.
			monic();
			do
			{
				// get initial estimate with Müllers method
				Complex x0 = muller();
				// then improve it with Newton steps
				Complex root = newton(ref x0, ref errorest);
				// m_maxerr records the worst relative correction among all polished roots.
				if (errorest > m_maxerr)
					m_maxerr = errorest ;
				// update polynomial
				if (root.Im == 0.0)
					update(root.Re);
				else
					update (root);
			}
			while (m_p.Length - m_idx > 3);
			// The last one or two roots come in closed form from the deflated coefficients, then
			// are polished by Newton on the full polynomial.
			lin_or_quad() ;
			// 3 routes left - use two newton steps to kill last roots
			if (m_p.Length - m_idx == 3)
			{
				m_roots [m_idx + 1] = newton(ref m_roots[m_idx+1], ref errorest);
				if (errorest > m_maxerr)
					m_maxerr = errorest ;
			}
			// last root
			m_roots[m_idx] = newton(ref m_roots[m_idx], ref errorest);
			if (errorest > m_maxerr)
				m_maxerr = errorest ;

			return true;
		}
		#endregion
		#region quadratic

		private void quadratic ()
		{
			double ac2 = m_pred [m_idx + 2] ;
			double ac1 = m_pred [m_idx + 1] ;
			double ac0 = m_pred [m_idx] ;
			double den = 2 * ac2 ;
			// With d >= 0, both roots are stored as real Complex values.
			double d = ac1 * ac1 - 4 * ac2 * ac0 ;
			if (d < 0)
			{
				double im = System.Math.Sqrt (-d) ;
				Complex x12 = Complex.Cart (-ac1 / den, im / den) ;
				m_roots [m_idx] = x12 ;
				m_roots [m_idx + 1] = x12.Conj () ;
			}
			else
			{
				double re = System.Math.Sqrt (d) ;
				m_roots [m_idx] = (-ac1 + re) / den ;
				m_roots [m_idx + 1] = (-ac1 - re) / den ;
			}
		}
		#endregion
		#region linear or quadratic
		private bool lin_or_quad ()
		{
			// n is the degree that remains after deflation.
			int n = m_pred.Length - m_idx - 1;
			if (n == 1)
			{
				m_roots [m_idx] = -m_pred [m_idx] / m_pred [m_idx + 1] ;
				return true ;
			}
			if (n == 2)
			{
				quadratic () ;
				return true ;
			}
			return false ;
		}
		#endregion
		#region monic
		private void monic ()
		{
			int idx = m_p.Length - 1;
			double ctor = System.Math.Abs (1.0 / m_p[idx]);
			if (ctor != 1)
			{
				for (int i = 0; i <= idx; i++)
				{
					m_p[i] *= ctor;
				}
			}
		}
		#endregion
		#region roots at zero
		private void roots_at_zero ()
		{
			m_idx = 0 ;
			// Each zero low coefficient adds one root at 0; the bound on m_degree holds because
			// Factorize already stripped the zero leading terms.
			while (m_idx < m_p.Length && m_p [m_idx] == 0)
				m_roots [m_idx++] = 0 ;
		}
		#endregion
		#region muller's algorithm
		private Complex muller ()
		{
			// muller search
			double f2absq   = 1.0e36;
			double f1absq   = 1.0e36;
			double f2absqb  = 1.0e36;
			double epsilon  = 0;
			int noise         = 0;
			int seconditer  = 0;
			bool rootd       = false;
			Complex xb = new Complex () ;

			initialize(ref xb, ref epsilon);
			fdvalue (m_pred, m_idx, ref f0, x0) ;
			fdvalue (m_pred, m_idx, ref f1, x1) ;
			fdvalue (m_pred, m_idx, ref f2, x2) ;

			while (true)
			{
				root_of_parabola();

				x0 = x1;
				x1 = x2;

				double h2abs = h2.Abs() ;
				iteration_equation (ref h2abs);

				f0 = f1;
				f1 = f2;
				f1absq = f2absq;
				compute_function(f1absq, ref f2absq, epsilon);

				check_x_value(ref xb, ref f2absqb, ref rootd, f1absq, f2absq, epsilon, ref noise);

				// Counts iterations where |xb| and |x2| agree to within about 2.2e-14 relative, a
				// sign that the search has stalled.
				if (System.Math.Abs (xb.Abs() - x2.Abs()) / xb.Abs() < MNOISESTART)
					noise++ ;

				// Keeps going until MITERMAX iterations, a root is found, or noise passes
				// MNOISEMAX.
				if (iter <= MITERMAX && !rootd && noise <= MNOISEMAX)
					continue ;

				// noise or too many iteration in the region
				seconditer++;
				root_check(f2absqb, ref seconditer, ref rootd, ref noise, xb);
				// root_check raises seconditer to 2 only when it restarts the search; any other
				// value ends Muller with the best point.
				if (seconditer != 2)
					break ;
			}
			return xb ;
		}

		private void initialize (ref Complex xb, ref double epsilon)
		{
			x0 = new Complex ();
			// The start points 0 and ±(1+i)/sqrt(2) all lie inside the unit circle.
			x1 = Complex.Cart (-ISQRT2, -ISQRT2);
			x2 = Complex.Cart (ISQRT2, ISQRT2);
			h1 = x1 - x0;
			h2 = x2 - x1;
			q2 = h2 / h1;
			xb = x2;
			epsilon = 2.220446049250313E-11;
			iter      = 0;
		}
		#region parabola
		private void root_of_parabola ()
		{
			// x2 += h2, x1 & x0 move up
			// 3 values in the cloud, order is important since the
			// reference point defines the vector space
			// parabola
			Complex c1  = q2 * (f2 + q2 * f0 - (q2 + 1) * f1);
			Complex c2  = f2 - f1 + q2 * (q2 * (f0 - f1) + (f2 - f1) * 2);
			Complex c3  = (q2 + 1) * (f2);
			// The root of the Muller parabola is taken with the larger-magnitude denominator to
			// avoid cancellation; if both are tiny, q2 is set to a unit rotation by iter radians
			// so the search can get unstuck.
			Complex root = (c2 * c2 - c1 * c3 * 4).Sqrt () ;
			Complex r1 = c2 - root;
			Complex r2 = c2 + root;
			if (r1.Abs() > r2.Abs() && r1.Abs() > DBL_EPSILON)
				q2 = c3 * -2 / r1 ;
			else if (r2.Abs() > DBL_EPSILON)
				q2 = c3 * -2 / r2 ;
			else
				q2 = Complex.Cart (System.Math.Cos (iter), System.Math.Sin (iter));
		}
		private void iteration_equation (ref double h2abs)
		{
			h2 = h2 * q2 ;
			double t = h2.Abs();
			// step towards new cloud vector space
			if (t > h2abs * MMAXDIST)
			{
				double fact = MMAXDIST / t ;
				h2 *= fact;
				q2 *= fact;
			}
			h2abs = t ;
			x2 += h2 ;
		}

		private void suppress_overflow ()
		{
			/* suppression of overflow if polynomial grows too fast */
			/* (only for roots greater than 1)                      */
			int degree = m_pred.Length - 1 - m_idx;
			bool overflow = false;
			int nit = 0;
			do 
			{
				overflow = false;
				double x2abs = x2.Abs();
				// Halves the step while |x2|^degree would be past about sqrt(DBL_MAX)/1e4, as
				// measured in log10; after MKITERMAX halvings it gives up and leaves x2 as it is.
				if (x2abs > 1 && System.Math.Abs (degree * System.Math.Log10 (x2abs)) > MBOUND6)
				{
					nit++ ;
					if (nit < MKITERMAX)
					{
						h2 *= 0.5;
						q2 *= 0.5;
						x2 -= h2 ;
						overflow = true;
					}
					else
					{
						nit = 0 ;
					}
				}
			} 
			while (overflow) ;
		}

		private void too_big_functionvalues (ref double f2absq)
		{
			// too big functionvalues are replaced by f2absq.= rough abs
			if (System.Math.Abs (f2.Re) + System.Math.Abs (f2.Im) > MBOUND4)
				f2absq = System.Math.Abs (f2.Re) + System.Math.Abs (f2.Im) ;
			else
				f2absq = f2.AbsSquare() ;
		}

		private void convergence_check (ref int overflow, double f1absq, double f2absq, double epsilon)
		{
			// If |f| squared grows more than 100-fold, the step is halved and f is evaluated
			// again.
			if (f2absq > MCONVERGENCE * f1absq && q2.Abs() > epsilon && iter < MITERMAX)
			{
				q2 *= 0.5 ;
				h2 *= 0.5 ;
				x2 -= h2 ;
				overflow = 1;
			}
		}

		private void compute_function (double f1absq, ref double f2absq, double epsilon)
		{
			// |f1| ~ |f2|

			int overflow = 0 ;
			do
			{
				overflow = 0 ;
				suppress_overflow() ;

				fdvalue (m_pred, m_idx, ref f2, x2) ;

				too_big_functionvalues (ref f2absq);

				iter++ ;

				convergence_check (ref overflow, f1absq, f2absq, epsilon ) ;
			}
			while (overflow != 0);
		}

		private void check_x_value (ref Complex xb, ref double f2absqb, ref bool rootd, double f1absq, double f2absq, double epsilon, ref int noise)
		{
			// check x value
			if (f2absq <= MBOUND1 * f1absq && f2absq >= MBOUND2 * f1absq)
			{
				// if more than about 5 iterations are required, then, after about
				// 10 iterations, imaginary roots are looked for

				if (h2.Abs() < MBOUND3)
				{
					q2 = q2 * 2;
					h2 = h2 * 2;
				}
				else
				{
					q2 = Complex.Cart (System.Math.Cos(iter), System.Math.Sin(iter));
					h2 = h2 * q2;
				}
				return ;
			}
			// check best point in the actual cloud
			// if not much change in the best point there is noise 
			// in the iteration and maxcount will not be increased
			if (f2absq < f2absqb)
			{
				f2absqb = f2absq;
				xb = x2;
				noise = 0;

				// check if rc is in the root cloud
				if (System.Math.Sqrt (f2absq) < epsilon)
				{
					// A root is accepted only when both |f| and the relative step are below
					// epsilon (about 2.2e-11).
					if (((x2 - x1) / x2).Abs() < epsilon)
						rootd = true ;
				}
			}
		}

		private void root_check (double f2absqb, ref int seconditer, ref bool rootd, ref int noise, Complex xb)
		{
			/* urgent root check - verification is required */
			/* if end has been reached by too many iterations2*/
			Complex df = new Complex ();
			if (seconditer == 1 && f2absqb > 0)
			{
				fdvalue (m_pred, m_idx, ref f2, ref df, xb);
				// If the relative Newton correction at the best point is still above 1e-5, the
				// search restarts once from the points 1, -1 and 0.
				if ((f2.Abs() / (df.Abs() * xb.Abs())) > MBOUND7)
				{
					/* break off  and start search with allowed
					max. number of iterations in other area */
					x0 = Complex.Cart (1, 0);
					x1 = Complex.Cart (-1, 0);
					x2 = new Complex () ;
					fdvalue (m_pred, m_idx, ref f0, x0) ;
					fdvalue (m_pred, m_idx, ref f1, x1) ;
					fdvalue (m_pred, m_idx, ref f2, x2) ;
					iter = 0;
					seconditer++;
					rootd = false;
					noise = 0;
				}
			}
		}
		#endregion
		#endregion
	}
}
