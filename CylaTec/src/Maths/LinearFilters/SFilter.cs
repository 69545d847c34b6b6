using System;
using CylaTec.Maths.Polynomials;
using CylaTec.Maths.Matrices;
using System.Linq;

namespace CylaTec.Maths.LinearFilters
{
	/// <summary>
    /// A symmetric two-sided linear filter.
    /// </summary>
    /// <remarks>
    /// <para>
    /// There are some operations that maintain a filter
    /// symmetric, namely addition, subtraction and multiplication
    /// by a scalar.  See also <see cref="BFilter"/> and <see cref="FFilter"/>.
    /// </para>
    /// <para>
    /// Implementation of <see cref="SFilter"/> is based on the fact that a symmetric filter 
    /// <b>W(n) = w(|n|)</b> can be represented by the polynomial 
    /// <b>p(x) = w(0) + sum{i = 1..n}(w(i) * (x**i + x**(-i)))</b> which is a <i>real polynomial</i> in
    /// <b>(x+x-1)</b>.
    /// </para>
    /// </remarks>
    public class SFilter : AbstractFiniteFilter
    {
        /// <summary>
        /// Construct a symmetric linear filter based on its weight.
        /// </summary>
        /// <param name="w">The weight to create the filter from</param>
        /// <remarks>
        /// <para>
        /// Array <b>w</b> is ordered (<see cref="Coefficients"/>) increasingly by
        /// <i>time</i>, from past to future, and commonly has an odd number of elements.
        /// </para>
        /// <para>Example: <c>SFilter sf = SFilter.CreateFromWeights(new double[] {9, 12, 13, 12, 9});</c></para>
        /// </remarks>
        public static SFilter CreateFromWeights(double[] w)
        {
            // Only an odd length gives a centre weight with the same number of weights on each
            // side.
            if (w.Length % 2 == 0)
            {
                throw new LinearFilterException("lf_err_sfilter");
            }

            // For example, weights {9,12,13,12,9} give n = 2 and c = {13,12,9}, from the centre
            // outward.
            int n = (w.Length - 1) / 2;
            double[] c = new double[n + 1];

            for (int i = 0; i <= n; ++i)
            {
                // Symmetry is checked pairwise around the centre within Polynomial.Epsilon. Any
                // mismatch throws.
                if (System.Math.Abs(w[n + i] - w[n - i]) > Polynomial.Epsilon)
                {
                    throw new LinearFilterException("lf_err_sfilter");
                }

                c[i] = w[i + n];
            }

            return Promote(c);
        }

        private const double g_e0 = 0.5;
        private Polynomial m_p;
        /// <summary>
        /// The private constructor leaves m_p unset, so Promote can assign a polynomial without
        /// allocating one first.
        /// </summary>
        private SFilter(int dummy)
        {
        }
        /// <summary>
        /// Construct an identity symmetric linear filter.
        /// </summary>
        public SFilter()
        {
            m_p = new Polynomial(0);
        }
        /// <summary>
        /// Construct a symmetric linear filter based on its weight.
        /// </summary>
        /// <param name="w">The weight to create the filter from</param>
        /// <remarks>
        /// <para>
        /// Array <b>w</b> is ordered (<see cref="Coefficients"/>) increasingly by
        /// <i>time</i>, from past to future, and commonly has an odd number of elements.
        /// </para>
        /// <para>Example: <c>SFilter sf = new SFilter(new double[] {9, 12, 13, 12, 9});</c></para>
        /// </remarks>
        public SFilter(double[] w)
        {
            // The array is taken as the one-sided coefficients w(0..n), with the centre first, not
            // as the full weight list. No symmetry check is made.
            m_p = new Polynomial(w);
        }
        /// <summary>
        /// Construct a symmetric linear filter by copying another symmetric linear filter.
        /// </summary>
        /// <param name="f">The symmetric linear filter to copy</param>
        /// <remarks>
        /// <para>
        /// This is a <i>deep copy</i> constructor.
        /// </para>
        /// </remarks>
        public SFilter(SFilter f)
        {
            m_p = new Polynomial(f.m_p);
        }
        /// <summary>
        /// Construct a symmetric linear filter from <a href="IFiniteFilter.html">IFiniteFilter</a>.
        /// </summary>
        /// <param name="f">The finite filter.</param>
        public SFilter(IFiniteFilter f)
        {
            double[] buffer = f.Weights;
            double[] tmp = new double[buffer.Length];

            // Here tmp[k] = sum of b[n]*b[n+k], the autocorrelation of the weights, so the result
            // is the filter times its mirror. For example, weights {1,2} give {5,2}.
            for (int n = 0; n < buffer.Length; n++)
            {
                for (int j = n; j < buffer.Length; j++)
                {
                    tmp[j - n] += buffer[n] * buffer[j];
                }
            }

            m_p = Polynomial.Promote(tmp);
        }
        /// <summary>
        /// Reset the filter to a new polynomial of degree <b>n</b>.
        /// </summary>
        /// <param name="n">The degree of the polynomial</param>
        public void Init(int n)
        {
            m_p = new Polynomial(n);
        }
        /// <summary>
        /// Promote a polynomial to a symmetric linear filter.
        /// </summary>
        /// <param name="p">The polynomial to promate</param>
        /// <returns>The symmetric linear filter</returns>
        public static SFilter Promote(Polynomial p)
        {
            // The polynomial is stored without copying, so later changes to p also change this
            // filter.
            SFilter sf = new SFilter(0);
            sf.m_p = p;
            return sf;
        }
        /// <summary>
        /// Promote a real array to a symmetric linear filter.
        /// </summary>
        /// <param name="w">The weights of the linear filter.</param>
        /// <returns>The symmetric linear filter</returns>
        public static SFilter Promote(double[] w)
        {
            SFilter sf = new SFilter(0);
            sf.m_p = Polynomial.Promote(w);
            return sf;
        }

        /// <summary>
        /// Minimum degree for polynomial representation of this filter.
        /// </summary>
        /// <returns>A non negative integer indicating the minimum degree of the
        /// internal polynomial that represents the symmetric filter.</returns>
        public int Degree
        {
            get { return m_p.Degree; }
        }
        /// <summary>
        /// Smooth symmetric filter coefficients.
        /// </summary>
        public void Smooth()
        {
            m_p.Smooth();
        }
        /// <summary>
        /// Reduce the degree of the internal polynomial representation
        /// of the symmetric filter after removing the right side zeros.
        /// </summary>
        public void AdjustDegree()
        {
            m_p.AdjustDegree();
        }
        /// <summary>
        /// Return the array that determines the filter coefficients
        /// </summary>
        /// <remarks>
        /// Weights are ordered increasingly by time, from the past to the future,
        /// on the interval [0, n], where n is the filter <i>degree</i>.
        /// </remarks>
        public double[] Coefficients
        {
            get { return m_p.Coefficients; }
        }
        /// <summary>
        /// Check if it is a null (zero) filter
        /// </summary>
        public bool IsNull
        {
            get { return m_p.IsNull; }
        }
        /// <summary>
        /// Clone a symmetric filter.
        /// </summary>
        /// <returns>A copy os the symmetric filter</returns>
        public object Clone()
        {
            return new SFilter(this);
        }
        #region Operators
        /// <summary>
        /// Multiply two symmetric filters. 
        /// </summary>
        /// <param name="l">The left filter</param>
        /// <param name="r">The right filter</param>
        /// <returns>A symmetric filter equal to the cross-correlation of the two</returns>
        /// <remarks>
        /// This is the same as calculating the cross-correlation of the filters.
        /// </remarks>
        public static SFilter operator *(SFilter l, SFilter r)
        {
            int ldeg = l.m_p.Degree;
            int rdeg = r.m_p.Degree;
            double[] buf = new double[ldeg + rdeg + 1];
            double a;

            // Terms with r's centre coefficient, where index 0 is filled from l's centre times r's
            // centre.
            if (r.m_p[0] != 0)
            {
                for (int i = 0; i <= ldeg; i++)
                {
                    buf[i] += l.m_p[i] * r.m_p[0];
                }
            }

            // This starts at 1 because buf[0] already received l[0]*r[0] above. Starting at 0
            // would count it twice.
            if (l.m_p[0] != 0)
            {
                for (int i = 1; i <= rdeg; i++)
                {
                    buf[i] += r.m_p[i] * l.m_p[0];
                }
            }

            // (x^n + x^-n)(x^j + x^-j) gives x^(n+j) plus x^|n-j| twice. When n == j, the second
            // term is x^0 counted twice, hence a+a. For example, {1,1} times {1,1} gives {3,2,1},
            // which is the weights 1,2,3,2,1.
            for (int n = 1; n <= ldeg; n++)
            {
                if (l.m_p[n] == 0)
                {
                    continue;
                }

                for (int j = 1; j <= rdeg; j++)
                {
                    if (r.m_p[j] == 0)
                    {
                        continue;
                    }

                    a = l.m_p[n] * r.m_p[j];
                    buf[n + j] += a;

                    if (n > j)
                    {
                        buf[n - j] += a;
                    }
                    else if (n < j)
                    {
                        buf[j - n] += a;
                    }
                    else
                    {
                        buf[0] += a + a;
                    }
                }
            }

            return Promote(buf);
        }
        /// <summary>
        /// Add two symmetric filters.
        /// </summary>
        /// <param name="l">The left filter</param>
        /// <param name="r">The right filter</param>
        /// <returns>The sum of the two symmetric filters</returns>
        public static SFilter operator +(SFilter l, SFilter r)
        {
            Polynomial l1 = new Polynomial(l.m_p);
            Polynomial r1 = new Polynomial(r.m_p);
            Polynomial pp = l1 + r1;
            return Promote(pp);
        }
        /// <summary>
        /// Subtract two symmetric filters.
        /// </summary>
        /// <param name="l">The left filter</param>
        /// <param name="r">The right filter.</param>
        /// <returns>The subtraction of the two symmetric filters</returns>
        public static SFilter operator -(SFilter l, SFilter r)
        {
            Polynomial l1 = new Polynomial(l.m_p);
            Polynomial r1 = new Polynomial(r.m_p);
            Polynomial pp = l1 - r1;
            return Promote(pp);
        }
        /// <summary>
        /// Multiply (in place) a symmetric filter by a scalar.
        /// </summary>
        /// <param name="d">The scalar to multiply by</param>
        public void Mul(double d)
        {
            m_p.Mul(d);
        }
        /// <summary>
        /// Multiply a symmetric filter by a scalar.
        /// </summary>
        /// <param name="f">The symmetric linear filter</param>
        /// <param name="d">The scalar to multiple by</param>
        /// <returns>The mutiplication of the symmetric filter by the scalar.</returns>
        public static SFilter operator *(SFilter f, double d)
        {
            SFilter sf = new SFilter(f);
            sf.Mul(d);
            return sf;
        }
        /// <summary>
        /// Multiply a symmetric filter by a scalar.
        /// </summary>
        /// <param name="d">The scalar to multiple by</param>
        /// <param name="f">The symmetric linear filter</param>
        /// <returns>The mutiplication of the symmetric filter by the scalar.</returns>
        public static SFilter operator *(double d, SFilter f)
        {
            return f * d;
        }
        /// <summary>
        /// Add a scalar to symmetric linear filter
        /// </summary>
        /// <param name="f">The symmetric linear filter</param>
        /// <param name="d">The scalar to add</param>
        /// <returns>The sum of the symmetric linear filter with a scalar</returns>
        /// <remarks>
        /// Only the non-null (<c>0</c>) element of the symmetric filter is affected.
        /// </remarks>
        public static SFilter operator +(SFilter f, double d)
        {
            SFilter ff = new SFilter(f);
            ff.m_p[0] += d;
            return ff;
        }
        /// <summary>
        /// Add a scalar to a symmetric linear filter
        /// </summary>
        /// <param name="d">The scalar to add</param>
        /// <param name="f">The symmetric linear filter</param>
        /// <returns>The sum of the symmetric linear filter with a scalar</returns>
        /// <remarks>
        /// Only the non-null (<c>0</c>) element of the symmetric filter is affected.
        /// </remarks>
        public static SFilter operator +(double d, SFilter f)
        {
            return f + d;
        }
        /// <summary>
        /// Subtract a scalar from a symmetric linear filter
        /// </summary>
        /// <param name="f">The symmetric linear filter</param>
        /// <param name="d">The scalar to subtract with</param>
        /// <returns>The subtraction of the symmetric linear filter minus the scalar</returns>
        /// <remarks>
        /// <para>Only the non-null (<c>0</c>) element of the symmetric filter is affected.</para>
        /// </remarks>
        public static SFilter operator -(SFilter f, double d)
        {
            SFilter ff = new SFilter(f);
            ff.m_p[0] -= d;
            return ff;
        }
        /// <summary>
        /// Subtract a symmetric linear filter from a scalar
        /// </summary>
        /// <param name="d">The scalar</param>
        /// <param name="f">The symmetric linear filter</param>
        /// <returns>The subtraction of a scalar minus the symmetric linear filter</returns>
        /// <remarks>
        /// <para>Only the non-null (<c>0</c>) element of the symmetric filter is affected.</para>
        /// </remarks>
        public static SFilter operator -(double d, SFilter f)
        {
            // d - f is built by negating every coefficient and then adding d to the centre alone.
            SFilter ff = new SFilter(f);
            ff.m_p.Chs();
            ff.m_p[0] += d;
            return ff;
        }
        #endregion
        #region Operators alternate form
        /// <summary>
        /// Add two symmetric filters.
        /// </summary>
        /// <param name="l">The left filter</param>
        /// <param name="r">The right filter</param>
        /// <returns>The sum of the two symmetric filters</returns>
        /// <remarks>
        /// Equivalent to required operator.
        /// </remarks>
        public static SFilter Add(SFilter l, SFilter r)
        {
            return l + r;
        }
        /// <summary>
        /// Subtract two symmetric filters.
        /// </summary>
        /// <param name="l">The left filter</param>
        /// <param name="r">The right filter.</param>
        /// <returns>The subtraction of the two symmetric filters</returns>
        /// <remarks>
        /// Equivalent to required operator.
        /// </remarks>
        public static SFilter Subtract(SFilter l, SFilter r)
        {
            return l - r;
        }
        /// <summary>
        /// Multiply two symmetric filters.
        /// </summary>
        /// <param name="l">The left filter</param>
        /// <param name="r">The right filter</param>
        /// <returns>A symmetric filter equal to the cross-correlation of the two</returns>
        /// <remarks>
        /// Equivalent to required operator. This is the same as calculating the cross-correlation of the filters.
        /// </remarks>
        public static SFilter Multiply(SFilter l, SFilter r)
        {
            return l * r;
        }
        /// <summary>
        /// Add a scalar to a symmetric linear filter
        /// </summary>
        /// <param name="f">The symmetric linear filter</param>
        /// <param name="d">The scalar to add</param>
        /// <returns>The sum of the symmetric linear filter with a scalar</returns>
        /// <remarks>
        /// Only the non-null (<c>0</c>) element of the symmetric filter is affected.
        /// </remarks>
        public static SFilter Add(SFilter f, double d)
        {
            return f + d;
        }
        /// <summary>
        /// Add a scalar to a symmetric linear filter
        /// </summary>
        /// <param name="d">The scalar to add</param>
        /// <param name="f">The symmetric linear filter</param>
        /// <returns>The sum of the symmetric linear filter with a scalar</returns>
        /// <remarks>
        /// Only the non-null (<c>0</c>) element of the symmetric filter is affected.
        /// </remarks>
        public static SFilter Add(double d, SFilter f)
        {
            return f + d;
        }
        /// <summary>
        /// Subtract a scalar from a symmetric linear filter
        /// </summary>
        /// <param name="f">The symmetric linear filter</param>
        /// <param name="d">The scalar to subtract with</param>
        /// <returns>The subtraction of the symmetric linear filter minus the scalar</returns>
        /// <remarks>
        /// Only the non-null (<c>0</c>) element of the symmetric filter is affected.
        /// </remarks>
        public static SFilter Subtract(SFilter f, double d)
        {
            return f - d;
        }
        /// <summary>
        /// Subtract a symmetric linear filter from a scalar
        /// </summary>
        /// <param name="d">The scalar</param>
        /// <param name="f">The symmetric linear filter</param>
        /// <returns>The subtraction of a scalar minus the symmetric linear filter</returns>
        /// <remarks>
        /// Only the non-null (<c>0</c>) element of the symmetric filter is affected.
        /// </remarks>
        public static SFilter Subtract(double d, SFilter f)
        {
            return d - f;
        }
        /// <summary>
        /// Multiply a symmetric filter by a scalar.
        /// </summary>
        /// <param name="f">The symmetric linear filter</param>
        /// <param name="d">The scalar to multiple by</param>
        /// <returns>The mutiplication of the symmetric filter by the scalar.</returns>
        /// <remarks>
        /// Equivalent operator.
        /// </remarks>
        public static SFilter Multiply(SFilter f, double d)
        {
            return f * d;
        }
        /// <summary>
        /// Multiply a symmetric filter by a scalar.
        /// </summary>
        /// <param name="d">The scalar to multiple by</param>
        /// <param name="f">The symmetric linear filter</param>
        /// <returns>The mutiplication of the symmetric filter by the scalar.</returns>
        /// <remarks>
        /// Equivalent operator.
        /// </remarks>
        public static SFilter Multiply(double d, SFilter f)
        {
            return f * d;
        }
        #endregion


        /// <summary>
        /// Decompose a symmetric linear filter into a 
        /// symmetric linear filter and a factor.
        /// </summary>
        /// <param name="qfilter">The factor that decomposed from the linear filter</param>
        /// <returns>
        /// The factor of the symmetric filter found while factorizing
        /// it by the given quasi-filter.
        /// </returns>
        public BFilter Decompose(BFilter qfilter)
        {
            Polynomial q;
            double rcm;
            double[] qcoef, wcoef;
            int qdeg, wdeg, mdeg;
            Matrix m;
            double[] v;
            int i, j;
            double t1, t2;
            Householder hh;
			double[] x;
			Polynomial ss;


            // With a single-coefficient factor, the result is half of the symmetric polynomial,
            // since the centre weight is shared by both sides, divided by that coefficient.
            if (qfilter.Length == 1)
            {                            
                q = new Polynomial(m_p);
                q[0] /= 2;

                rcm = qfilter[0];
                
                if (rcm != 1)
                {
                    q.Mul (1 / rcm);
                }

                return BFilter.Promote(q);              
            }

            #region General case
            qcoef = qfilter.Coefficients;
            wcoef = m_p.Coefficients;

            qdeg = qcoef.Length - 1;
            wdeg = wcoef.Length - 1;

            mdeg = qdeg > wdeg ? qdeg : wdeg;
            m = new Matrix(mdeg + 1, mdeg + 1);
            v = new double[mdeg + 1];

            // This builds the square system whose solution x gives the factor's coefficients. v
            // holds the symmetric coefficients in reverse order, padded with zeros up to mdeg.
            for (i = 0; i <= mdeg; ++i)
            {
                v[mdeg - i] = (i <= wdeg) ? wcoef[i] : 0;
                for (j = 0; j <= i; ++j)
                {
                    if (i - j <= qdeg)
                    {
                        t1 = qcoef[i - j];
                        m[i, j] += t1;
                    }

                    if (mdeg - i + j <= qdeg)
                    {
                        t2 = qcoef[mdeg - i + j];
                        m[i, mdeg - j] += t2;
                    }
                }
            }

            hh = new Householder(false);
            // The very small epsilon lets the Householder solve go through on nearly singular
            // systems.
            hh.Epsilon = 1e-30;
			hh.Decompose(m);

            x = hh.Solve(v);
            // The solution comes out in the reversed order used for v and is put back in
            // increasing lag order.
            Array.Reverse(x);

            ss = Polynomial.Promote(x);
			ss.Smooth();

            return BFilter.Promote(ss);
            #endregion
        }
        /// <summary>
        /// Normalize the symmetric linear filter.
        /// </summary>
        /// <remarks>The filter is normalized so it is a low pass filter. It's sum is one or zero.</remarks>
        public void Normalize()
        {
            // The sum of all the weights is the centre plus twice each one-sided coefficient. For
            // example, {2,1} sums to 4 and becomes {0.5,0.25}.
            double sum = m_p[0];

            for (int i = 1; i <= m_p.Degree; ++i)
            {
                sum += 2 * m_p[i];
            }

            // A zero-sum filter cannot be scaled to one and is left as is. A sum of one needs no
            // scaling.
            if (sum != 0 && sum != 1)
            {
                m_p.Mul(1 / sum);
            }
        }
        #region IFiniteFilter Members

        public override double Weight(int pos)
        {
            // The weights are symmetric, so a negative position reads the same coefficient as its
            // mirror.
            if (pos >= 0)
            {
                return m_p[pos];
            }

            return m_p[-pos];
        }

        /// <summary>
        /// The response is real: w0 + 2*sum(c[k]*cos(k*freq)). The cosines of multiples are
        /// produced by the recurrence cos((k+1)f) = 2cos(f)cos(kf) - cos((k-1)f).
        /// </summary>
        public override Complex FrequencyResponse(double freq)
		{
			double[] cc = m_p.Coefficients;
			int i = 0;
			double a = cc[i++];
			
			// A degree-zero filter has a constant response equal to its centre weight.
			if (i >= cc.Length) 
			{
				return a;
			}
    
			double ca  = 1d;
			double cft = System.Math.Cos(freq);
			double cf  = cft;
		
			while (true) 
			{
				a += 2d * cft * cc[i++];
			
				if (i >= cc.Length) 
				{
					break;
				}
			
				double cfl = 2d * cf * cft - ca;
				ca = cft;
				cft = cfl;
			}
		
			return Complex.Cart(a, 0);
		}


        /// <summary>
        /// The lower bound of the symmetric filter weights.
        /// </summary>
        /// <returns>A negative integer</returns>
        public override int LBound
        {
            get { return -m_p.Degree; }
        }

        /// <summary>
        /// The upper bound of the symmetric filter weights.
        /// </summary>
        /// <returns>A positive integer.</returns>
        public override int UBound
        {
            get { return m_p.Degree; }
        }
		#endregion

        #region Helpers
        private Polynomial FullPolynomial()
        {
            double[] c = m_p.Coefficients;
            Polynomial fp = new Polynomial(2 * c.Length - 1);
            int offset = c.Length; // storage starts at 1, not 0
            fp[offset] = c[0];

            for (int i = 1; i < c.Length; ++i)
            {
                fp[offset + i] = c[i];
                fp[offset - i] = c[i];
            }

            return fp;
        }
        #endregion
    }
}
