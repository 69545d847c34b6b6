using System;
using System.Linq;
using CylaTec.Data;
using CylaTec.Maths.Polynomials;

namespace CylaTec.Maths.LinearFilters
{
    #region BFilter
    /// <summary>
    /// A linear filter that back shifts a time series.
    /// </summary>
    /// <remarks>
    /// Given a <a href="TS.html">TS</a> or <a href="RC.html">RC</a>
    /// x, the filter BFilter(x) = x(t-i), where <b>i</b> is the filter
    /// index.
    /// </remarks>
    public class BFilter : AbstractFiniteFilter, IEquatable<BFilter>
    {
        private Polynomial m_p;

        /// <summary>
        /// Contruct a null BFilter.
        /// </summary>
        public BFilter()
        {
            // The default filter is the null polynomial, so IsNull is true until coefficients are
            // set.
            this.m_p = Polynomial.NullPolynomial();
        }
        /// <summary>
        /// Construct a BFilter with maximum lag <i>n</i>.
        /// </summary>
        /// <param name="n">The maximum lag</param>
        public BFilter(int n)
        {
            this.m_p = new Polynomial(n);
        }
        /// <summary>
        /// Construct a linear filter from a polynomial.
        /// </summary>
        /// <param name="p">The polynomial that will decompose the filter</param>
        public BFilter(Polynomial p)
        {
            // The polynomial is copied, so the caller's p stays independent of the filter.
            this.m_p = new Polynomial(p);
        }
        /// <summary>
        /// Promote a polynomial to a BFilter object
        /// </summary>
        /// <param name="p">The polynomial</param>
        /// <returns>The BFilter formed.</returns>
        public static BFilter Promote(Polynomial p)
        {
            BFilter bf = new BFilter();
            // Promote stores p without copying. Mutating p afterwards mutates the filter.
            bf.m_p = p;
            return bf;
        }
        /// <summary>
        /// Promote a real array to a BFilter object
        /// </summary>
        /// <param name="w">The real array</param>
        /// <returns>The BFilter formed.</returns>
        public static BFilter Promote(double[] w)
        {
            BFilter bf = new BFilter();
            bf.m_p = Polynomial.Promote(w);
            return bf;
        }
        /// <summary>
        /// Construct a linear filter by copying another linear filter.
        /// </summary>
        /// <param name="f">The linear filter to copy</param>
        /// <remarks>
        /// This is a <i>deep copy</i> constructor.
        /// </remarks>
        public BFilter(BFilter f)
        {
            this.m_p = new Polynomial(f.m_p);
        }
        /// <summary>
        /// Clone the linear filter.
        /// </summary>
        /// <returns>A copy of the linear filter</returns>
        public object Clone()
        {
            return new BFilter(this);
        }
        /// <summary>
        /// Get the forward filter of this filter.
        /// </summary>
        /// <returns>The forward filter with the same coefficients</returns>
        public FFilter Mirror()
        {
            // The same coefficients, applied to leads instead of lags.
            return new FFilter (this.m_p);
        }
        /// <summary>
        /// Determine the roots of this filter's polynomial.
        /// </summary>
        /// <returns>An array of complex roots of the filter's polynomial</returns>
        public Complex[] Roots()
        {
            return m_p.Roots();
        }
        /// <summary>
        /// Determine the roots of this filter's polynomial passing a roots searcher strategy
        /// </summary>
        /// <param name="searcher">The roots searcher strategy</param>
        /// <returns>The polynomial roots as array of complex</returns>
        public Complex[] Roots(IRootsSearcher searcher)
        {
			return m_p.Roots(searcher);
        }
        /// <summary>
        /// Test a linear filter is the same as the <a href="Regular_Filters.html#i">identity</a> filter.
        /// </summary>
        public bool IsIdentity
        {
            // The identity is exactly degree 0 with lag-zero coefficient 1. A scaled constant is
            // not the identity.
            get { return m_p.Degree == 0 && m_p[0] == 1; }
        }
        /// <summary>
        /// Test if a linear filter is the zero filter (all zero coefficients).
        /// </summary>
        public bool IsNull
        {
            get { return m_p.IsNull; }
        }

        /// <summary>
        /// Decompose a linear filters into two factors: the undifferencing filter and
        /// the stationary filter by removing the roots of given filter that are set
        /// in the unit roots searcher.
        /// </summary>
        /// <param name="ur">Undifferencing linear filter to use for multiplication</param>
        /// <returns>The remaining stationary linear filter.</returns>
        public BFilter DoStationary(BFilter ur)
        {
            return DoStationary(ur, 0);
        }

        /// <summary>
        /// Decompose a linear filter into two factors: the undifferencing filter and
        /// the stationary filter by removing the roots of given filter that are set
        /// in the unit roots searcher and are within the required frequency.
        /// </summary>
        /// <param name="ur">Undifferencing linear filter to use for multiplication</param>
        /// <param name="freq">Frequency in which the roots are to be searched</param>
        /// <returns>The remaining stationary linear filter.</returns>
        /// <remarks>
        /// <para>If the frequency is zero, all frequencies are searched.</para>
        /// </remarks>
        public BFilter DoStationary(BFilter ur, int freq)
        {
            // A frequency of 0 means every frequency is searched for unit roots.
            UnitRootsSearcher s = freq == 0 ? new UnitRootsSearcher() : new UnitRootsSearcher(freq);
            s.Factorize(m_p);
            // The unit-root factor is multiplied into ur in place, so the caller's ur object is
            // changed. Only the remainder is returned.
            ur.Mul(Promote(s.UnitRoots.ToPolynomial()));
            return Promote(s.Remainder());
        }
        /// <summary>
        /// Smooth the linear filter weights.
        /// </summary>
        public void Smooth()
        {
            m_p.Smooth();
        }
        /// <summary>
        /// Evaluate and if needed adjust <i>degree</i> of the linear filter
        /// polynomial.
        /// </summary>
        public void AdjustDegree()
        {
            m_p.AdjustDegree();
        }
        /// <summary>
        /// Degree of the linear filter polynomial.
        /// </summary>
        public int Degree
        {
            get { return m_p.Degree; }
        }
        /// <summary>
        /// Get the value in <b>x</b> position of linear filter polynomial.
        /// </summary>
        public double this[int idx]
        {
            get
            {
                return m_p[idx];
            }
        }
        /// <summary>
        /// Return the weights of the linear filter.
        /// </summary>
        public override double[] Weights
        {
            get
            {
                // The coefficients are cloned before reversing so the internal polynomial keeps
                // lag order. Weights run from the highest lag to lag 0, e.g. coefficients {1,-0.5}
                // give weights {-0.5,1}.
                double[] weights = (double[])m_p.Coefficients.Clone();
                Array.Reverse(weights);

                return weights;
            }
        }
        /// <summary>
        /// The lower bound of the filter weights
        /// </summary>
        public override int LBound
        {
            get { return -m_p.Degree; }
        }

        /// <summary>
        /// The upper bound of the filter weights
        /// </summary>
        public override int UBound
        {
            // A backward filter uses no future values, so the upper bound is always 0.
            get { return 0; }
        }
        /// <summary>
        /// The number of filter weights
        /// </summary>
        /// <remarks>
        /// The length is deterined by the <see cref="BFilter.Degree"/>,
        /// so always &gt;= 1, since there is a zero weight.
        /// </remarks>
        public override int Length
        {
            get { return m_p.Degree + 1; }
        }
        /// <summary>
        /// Retrieve the linear filter weigth based on its position.
        /// </summary>
        /// <param name="pos">A non positive integer.</param>
        /// <returns>The weight of the filter in that position.</returns>
        public override double Weight(int pos)
        {
			// Positions are non-positive, and a lag of k is stored at coefficient index k.
			return m_p[-pos];
        }
        
        /// <summary>
        /// Retrieve the weights of the linear filter.
        /// </summary>
        /// <remarks>
        /// The weights are ordered from the <em>past to the future</em>, just like the coefficients
        /// of the linear-filter-forming polymomial.
        /// </remarks>
        public double[] Coefficients
        {
            get { return m_p.Coefficients; }
        }

        /// <summary>
        /// Multiplies two linear filters.
        /// </summary>
        /// <param name="l">The left side filter.</param>
        /// <param name="r">The right side filter.</param>
        /// <returns>The product of the two filters.</returns>
        public static BFilter operator *(BFilter l, BFilter r)
        {
            Polynomial pp = l.m_p * r.m_p;
            return Promote(pp);
        }
        /// <summary>
        /// Adds two linear filters.
        /// </summary>
        /// <param name="l">The left side filter.</param>
        /// <param name="r">The right side filter</param>
        /// <returns>The sum of the two linear filters.</returns>
        public static BFilter operator +(BFilter l, BFilter r)
        {
            Polynomial pp = l.m_p + r.m_p;

            return Promote(pp);
        }
        /// <summary>
        /// Subtract two linear filters.
        /// </summary>
        /// <param name="l">The left side filter.</param>
        /// <param name="r">The right side filter</param>
        /// <returns>The subtraction of the two linear filters.</returns>
        public static BFilter operator -(BFilter l, BFilter r)
        {
            Polynomial pp = l.m_p - r.m_p;

            return Promote(pp);
        }
        /// <summary>
        /// Add two linear filters.
        /// </summary>
        /// <param name="l">The left side filter.</param>
        /// <param name="r">The right side filter</param>
        /// <returns>The sum of the two filters</returns>
        public static BFilter Add(BFilter l, BFilter r)
        {
            return l + r;
        }
        /// <summary>
        /// Subtract one filter from another.
        /// </summary>
        /// <param name="l">The left side filter.</param>
        /// <param name="r">The right side filter</param>
        /// <returns>The subtraction of the two filters</returns>
        public static BFilter Subtract(BFilter l, BFilter r)
        {
            return l - r;
        }
        /// <summary>
        /// Multiplies two linear filters.
        /// </summary>
        /// <param name="l">The left side filter.</param>
        /// <param name="r">The right side filter.</param>
        /// <returns>The product of the two filters.</returns>
        public static BFilter Multiply(BFilter l, BFilter r)
        {
            return l * r;
        }
        /// <summary>
        /// Divide one filter by another.
        /// </summary>
        /// <param name="l">The left side filter.</param>
        /// <param name="r">The right side filter</param>
        /// <returns>The division of one filter by another.</returns>
        /// <exception cref="PolynomialException">If <b>l</b> is not cleanly divisible by <b>r</b>.</exception>
        public static BFilter Divide(BFilter l, BFilter r)
        {
            return l / r;
        }
        /// <summary>
        /// Divide one filter by another.
        /// </summary>
        /// <param name="l">The left side filter.</param>
        /// <param name="r">The right side filter</param>
        /// <returns>The division of one filter by another.</returns>
        /// <exception cref="PolynomialException">If <b>l</b> is not cleanly divisible by <b>r</b>.</exception>
        public static BFilter operator /(BFilter l, BFilter r)
        {
            Polynomial.Division d = new Polynomial.Division();

            d.Divide(l.m_p, r.m_p);

            // Only exact division is accepted. A non-null remainder throws instead of being
            // dropped.
            if (!d.Remainder.IsNull)
            {
                throw new PolynomialException("p_err_div");
            }

            return Promote(d.Quotient);
        }
        /// <summary>
        /// Multiply a finite filter by a scalar.
        /// </summary>
        /// <param name="l">The filter</param>
        /// <param name="d">The scalar</param>
        /// <returns>A finite linear filter <i>similar</i> to <c>l</c> but with all weights multiplyied 
        /// by <c>d</c>.</returns>
        public static BFilter operator *(BFilter l, double d)
        {
            Polynomial p = l.m_p * d;
            return Promote(p);
        }
        /// <summary>
        /// Multiply a finite filter by a scalar.
        /// </summary>
        /// <param name="l">The filter</param>
        /// <param name="d">The scalar</param>
        /// <returns>A finite linear filter <i>similar</i> to <c>l</c> but with all weights multiplyied 
        /// by <c>d</c>.</returns>
        public static BFilter operator *(double d, BFilter l)
        {
            Polynomial p = l.m_p * d;
            return Promote(p);
        }
        /// <summary>
        /// Adds a scalar to a finite filter.
        /// </summary>
        /// <param name="l">The filter</param>
        /// <param name="d">The scalar</param>
        /// <returns>A finite filter whose only change is the constant weight.</returns>
        /// <remarks>
        /// <para>The constant weight is the weight corresponding to lag zero.</para>
        /// </remarks>
        public static BFilter operator +(BFilter l, double d)
        {
            Polynomial p = l.m_p + d;
            return Promote(p);
        }
        /// <summary>
        /// Subtracts a scalar from a finite filter.
        /// </summary>
        /// <param name="l">The filter</param>
        /// <param name="d">The scalar</param>
        /// <returns>A finite filter whose only change is the constant weight.</returns>
        /// <remarks>
        /// <para>The constant weight is the weight corresponding to lag zero.</para>
        /// <para>The result of <c>f - d</c> is the same as calculating the subtraction of
        /// the two finite filters represented by the polynomials: <c>f - d = BFilter(p) - BFilter(d) = BFilter(p - d)</c>.</para> 
        /// </remarks>
        public static BFilter operator -(BFilter l, double d)
        {
            Polynomial p = l.m_p - d;
            return Promote(p);
        }
        /// <summary>
        /// Adds a finite filter to a scalar.
        /// </summary>
        /// <param name="l">The filter</param>
        /// <param name="d">The scalar</param>
        /// <returns>A finite filter whose only change is the constant weight.</returns>
        /// <remarks>
        /// <para>The constant weight is the weight corresponding to lag zero</para>
        /// <para>The result of <c>d + f</c> is the same as <c>f + d</c></para> 
        /// </remarks>
        public static BFilter operator +(double d, BFilter l)
        {
            Polynomial p = l.m_p + d;
            return Promote(p);
        }

        /// <summary>
        /// Negates a filter.
        /// </summary>
        /// <param name="l">The filter</param>
        /// <returns>A BFilter equal to -(l)</returns>
        public static BFilter operator -(BFilter l)
        {
            Polynomial p = -l.m_p;
            return Promote(p);
        }
        /// <summary>
        /// Add a scalar to a finite linear filter.
        /// </summary>
        /// <param name="f">The filter</param>
        /// <param name="d">The scalar to add</param>
        /// <returns>The linear filter resulting from adding a constant to the weight with
        /// lag 0.</returns>
        public static BFilter Add(BFilter f, double d)
        {
            return f + d;
        }
        /// <summary>
        /// Subtract a scalar from a finite filter.
        /// </summary>
        /// <param name="f">The filter</param>
        /// <param name="d">The scalar</param>
        /// <returns>A finite filter whose only change is the constant weight.</returns>
        /// <remarks>
        /// <para>The constant weight is the weight corresponding to lag zero</para>
        /// <para>The result of <c>f - d</c> is the same as calculating the subtraction of
        /// the two finite filters represented by the polynomials: <c>f - d = BFilter(p) - BFilter(d) = BFilter(p - d)</c>.</para> 
        /// </remarks>
        public static BFilter Subtract(BFilter f, double d)
        {
            return f - d;
        }
        /// <summary>
        /// Multiply a finite linear filter by a scalar.
        /// </summary>
        /// <param name="f">The filter</param>
        /// <param name="d">The scalar to multiple by</param>
        /// <returns>A linear filter resulting from multiplying all the filter weights by a scalar.</returns>
        public static BFilter Multiply(BFilter f, double d)
        {
            return f * d;
        }
        /// <summary>
        /// Add a scalar to a finite linear filter.
        /// </summary>
        /// <param name="d">The scalar to add</param>
        /// <param name="f">The filter</param>
        /// <returns>The linear filter resulting from adding a constant to the weight with
        /// lag 0.
        /// </returns>
        public static BFilter Add(double d, BFilter f)
        {
            return f + d;
        }        
        /// <summary>
        /// Multiply a finite filter by a scalar.
        /// </summary>
        /// <param name="d">The scalar to multiple by</param>
        /// <param name="f">The filter</param>
        /// <returns>A linear filter resulting from multiplying all the filter weights by a scalar.</returns>
        public static BFilter Multiply(double d, BFilter f)
        {
            return f * d;
        }
        /// <summary>
        /// Negate a finite filter.
        /// </summary>
        /// <param name="f">The finite filter to negate</param>
        /// <returns>The negated linear filter</returns>
        /// <remarks>
        /// The result is the same as <c>-f</c> operator.
        /// </remarks>
        public static BFilter Negate(BFilter f)
        {
            return -f;
        }
        /// <summary>
        /// Multiply in place a finite linear filter by another finite linear filter.
        /// </summary>
        /// <param name="r">The second finite linear filter in the multiplication.</param>
        /// <remarks>
        /// <para>
        /// Returns nothing. The first finite linear filter is multiplied 
        /// by the parameter. This method must be used with caution because the actual object is used.
        /// </para>
        /// </remarks>
		public void Mul (BFilter r)
		{
			// This replaces this filter's polynomial with the product. Other references to this
			// BFilter see the change.
			m_p *= r.m_p;
		}
        /// <summary>
        /// Returns a string representation of the filter.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return m_p.ToString('B', true);
        }
        /// <summary>
        /// Normalize the filter such that its first non-zero coefficient is unitary.
        /// </summary>
        /// <returns>The first non-zero coefficient the filter was divided by.</returns>
        /// <remarks>
        /// <para>Leading zero coefficients are removed before the normalization.</para>
        /// </remarks>
        public double Normalize()
        {
            int offset = 0;
            double[] coeffs = m_p.Coefficients;

            // This finds the first non-zero coefficient. An all-zero filter has none, and the
            // method throws.
            for (; offset < coeffs.Length && coeffs[offset] == 0; ++offset) ;
            
            if (offset == coeffs.Length)
            {
                throw new InvalidOperationException();
            }
            
            double[] sub;

            if (offset != 0)
            {
                // Dropping leading zeros divides by B^offset. For example, {0,2,4} becomes {2,4},
                // then {1,2}, and 2 is returned.
                sub = new double[coeffs.Length - offset];

                for (int i = 0; i < sub.Length; i++)
                {
                    sub[i] = coeffs[offset + i];
                }

                m_p = Polynomial.Promote(sub);
            }

            double d = m_p[0];

            if (d != 1)
            {
                m_p.Mul(1 / d);
            }

            return d;
        }
        /// <summary>
        /// Filter an input real column vector to an output real column vector.
        /// </summary>
        /// <param name="inrc">The input vector</param>
        /// <param name="outrc">The output vector</param>
        /// <remarks>
        /// The length of <c>inc</c> must be greater or equal to the degree of the filter.
        /// </remarks>
        public void Filter(RC inrc, RC outrc)
        {
            // The output has inrc length minus the degree, since the first p inputs only serve as
            // lags. For example, with p = 1, out[k] = in[k+1] + c1*in[k].
            int p = Degree;
            RC a = inrc.Drop(p, 0);
            outrc.Copy(a);

            for (int i = 1; i <= p; ++i)
            {
                // Each step shifts the window one period into the past, to pair lag i with
                // coefficient i.
                a.Move(-1);
                outrc.AddAY(m_p[i], a);
            }
        }
        /// <summary>
        /// Filter a real array: out[k] = sum of c[i] * in[k + p - i], p being the degree.
        /// </summary>
        /// <param name="data">The input data</param>
        /// <returns>The filtered data, with p values less than the input.</returns>
        public double[] Filter(double[] data)
        {
            int p = Degree;
            double[] res = new double[Math.Max(0, data.Length - p)];
            for (int k = 0; k < res.Length; ++k)
            {
                double s = 0;
                for (int i = 0; i <= p; ++i)
                    s += m_p[i] * data[k + p - i];
                res[k] = s;
            }
            return res;
        }

        #region IEquatable<BFilter> Members

        public bool Equals(BFilter other)
        {
            if (other == null)
            {
                return false;
            }

            return m_p.Equals(other.m_p);
        }

        #endregion

        #region BFilter Simplifying Tool
        /// <summary>
        /// A tool to indentify unit roots and move them to the undifferencing factor.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This tool is designed to help decomposing a stationary and an undifferencing, or partialy
        /// undifferencing, linear filter when the starting point are two arbitrary
        /// linear filters.
        /// </para>
        /// <para>
        /// A decomposition into a stationary and an undifferencing linear filters,
        /// is a decomposition of a linear filter by a <a href="">quasi-filter</a>. When
        /// its possible to do so cleanly, the decomposition takes more sense. In a general
        /// case this is not the case.
        /// </para>
        /// <para>
        /// The Tool Simplifying is based on factoring out the stationary and undifferencing
        /// filters from two arbitrary filters, generating the common factor (i.e. the gcd),
        /// such that the quotient factors of the two filters have no roots in common.
        /// </para>
        /// <para>
        /// If the filter returned by the <see cref="Simplify"/> method has a common part
        /// (<see cref="Simplifying{TFilter}.Common"/>) and the factored out filters, one may need to evaluate the undifferencing
        /// part of the factorization to see if the remaining parts of the factors have roots in it, if that is the
        /// case, move the undifferencing roots out of the left and right factors and place them into the common factor. All
        /// of that is done by default in BFilter above.
        /// </para>
        /// </remarks>
        public class SimplifyingTool : Simplifying<BFilter>
        {
            bool m_sur;

            /// <summary>
            /// Construct simplifying tool.
            /// </summary>
            /// <param name="simplifyUR">
            ///  Whether to try to compensate the roots of greater modulo.
            /// </param>
            public SimplifyingTool(bool simplifyUR)
            {
                this.m_sur = simplifyUR;
            }

            /// <summary>
            /// Identify the common roots bewteen two linear filters.
            /// </summary>
            /// <param name="left">The left side linear filter</param>
            /// <param name="right">The right side linear filter</param>
            /// <returns>
            /// The simplified linear filters, their common part, or <b>false</b> if
            /// there is no common root.
            /// </returns>
            public override bool Simplify(BFilter left, BFilter right)
            {
                clear();

                // A degree-zero filter has no roots, so nothing can be shared.
                if (left.Length == 1 || right.Length == 1)
                {
                    return false;
                }

                Polynomial pfl = left.m_p, pfr = right.m_p;
                Polynomial m;
                // The lag-zero gains are saved so the simplified factors can be rescaled to keep
                // them.
                double gainl = pfl[0], gainr = pfr[0];

                Polynomial.SimplifyingTool s = new Polynomial.SimplifyingTool();

                if (s.Simplify(pfl, pfr))
                {
                    pfl = s.Left;
                    pfr = s.Right;
                    // Each factor is rescaled so its lag-zero coefficient equals the original one.
                    pfl.Mul(gainl / pfl[0]);
                    pfr.Mul(gainr / pfr[0]);
                    m = s.Common;
                    // The common factor is normalized to 1 at lag zero, so the gains stay entirely
                    // in left and right.
                    m.Mul(1 / m[0]);

                    // With unit-root simplification on, or a trivial common factor, the whole
                    // common part is kept.
                    if (m_sur || m.Degree == 0)
                    {
                        m_common = Promote(m);
                        m_left = Promote(pfl);
                        m_right = Promote(pfr);
                        return true;
                    }

                    // Otherwise the roots picked by the selector are multiplied back into both
                    // left and right, and only the unselected roots stay in the common factor.
                    UnitRootSelector surt = new UnitRootSelector();

                    if (surt.Select(m))
                    {
                        Polynomial out_sel = surt.OutofSelection;
                        Polynomial sel = surt.Selection;
                        sel.Mul(1 / sel[0]);
                        out_sel.Mul(1 / out_sel[0]);
                        m_common = Promote(out_sel);
                        m_left = Promote(pfl * sel);
                        m_right = Promote(pfr * sel);
                        return true;
                    }
                    else
                    {
                        m_common = Promote(m);
                        m_left = Promote(pfl);
                        m_right = Promote(pfr);
                        return true;
                    }
                }

                return false;
            }
        }
        #endregion
    }
    #endregion
}
