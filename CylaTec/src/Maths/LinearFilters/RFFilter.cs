namespace CylaTec.Maths.LinearFilters
{
    using CylaTec.Maths.Polynomials;

    /// <summary>
    /// Rational function lag operator
    /// </summary>
    public class RFFilter : IRFilter
    {
        private RationalFunction m_rfe;

        /// <summary>
        /// Creates a default rational filter, weights {1,0}.
        /// </summary>
        public RFFilter()
        {
            this.m_rfe = new RationalFunction();
        }

        /// <summary>
        /// Creates rational filter given by ratio of two ffilters
        /// </summary>
        /// <param name="num"></param>
        /// <param name="denom"></param>
        public RFFilter(FFilter num, FFilter denom)
        {
            this.m_rfe = new RationalFunction(num.Coefficients, denom.Coefficients);
        }

        /// <summary>
        /// Returns product of two filters.
        /// </summary>
        /// <param name="l"></param>
        /// <param name="r"></param>
        /// <returns></returns>
        public static RFFilter Multiply(RFFilter l, RFFilter r)
        {
            return l * r;
        }

        /// <summary>
        /// Returns the product of two filters.
        /// </summary>
        /// <param name="l"></param>
        /// <param name="r"></param>
        /// <returns></returns>
        public static RFFilter operator *(RFFilter l, RFFilter r)
        {
            // Copies are made so that simplification and the products do not touch either
            // operand's rational function.
            Polynomial nl = new Polynomial(l.m_rfe.Numerator);
            Polynomial nr = new Polynomial(r.m_rfe.Numerator);
            Polynomial dl = new Polynomial(l.m_rfe.Denominator);
            Polynomial dr = new Polynomial(r.m_rfe.Denominator);

            Polynomial.SimplifyingTool st = new Polynomial.SimplifyingTool();
            // Common factors are cancelled between each numerator and the opposite denominator
            // before multiplying, which keeps the degrees down.
            if (st.Simplify(nl, dr))
            {
                nl = st.Left;
                dr = st.Right;
            }
            if (st.Simplify(nr, dl))
            {
                nr = st.Left;
                dl = st.Right;
            }

            Polynomial num = nl * nr;
            Polynomial denom = dl * dr;
            double a0 = denom[0];
            // Normalizes so the denominator's constant term is 1. A zero constant term would
            // divide by zero here.
            if (a0 != 1.0)
            {
                num.Mul(1.0 / a0);
                denom.Mul(1.0 / a0);
            }

            var rfe = RationalFunction.Promote(num.Coefficients, denom.Coefficients);
            return new RFFilter(rfe);
        }

        /// <summary>
        /// Drops nterms from the filter by leaving the same number of non-zero terms.
        /// </summary>
        /// <param name="nterms"></param>
        /// <returns></returns>
        public RFFilter Drop(int nterms)
        {
            var rfe = this.RationalFunction.Drop(nterms);
            return new RFFilter(rfe);
        }

        /// <summary>
        /// validates the existance of upper bound
        /// </summary>
        public bool HasUBound
        {
            // An upper bound exists only when the rational function has a finite expansion.
            get { return this.m_rfe.IsFinite; }
        }

        /// <summary>
        /// lower bound which always exist
        /// </summary>
        public bool HasLBound
        {
            get { return true; }
        }
        /// <summary>
        /// Lower bound of the filter.
        /// </summary>
        public int LBound
        {
            get { return 0; }
        }
        /// <summary>
        /// upper bound of rational filter of not a constant function, and int.MaxValue otherwise.
        /// </summary>
        public int UBound
        {
            get
            {
                // For a finite filter, the last weight sits at the numerator's degree.
                return this.m_rfe.IsFinite ? this.m_rfe.Numerator.Degree : int.MaxValue;
            }
        }
        /// <summary>
        /// Retruns a weight of the filter.
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public double Weight(int pos)
        {
            return this.m_rfe[pos];
        }

        /// <summary>
        /// Retruns a set of weight of n weights of the filter.
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public double[] Weights(int n)
        {
            return this.m_rfe.Coefficients(n);
        }
        /// <summary>
        /// Retruns filter response for the given frequency.
        /// </summary>
        /// <param name="freq"></param>
        /// <returns></returns>
        public Complex FrequencyResponse(double freq)
        {
            Complex v1 = Utilities.FrequencyResponse(this.m_rfe.Numerator.Coefficients, 0, freq);
            Complex v2 = Utilities.FrequencyResponse(this.m_rfe.Denominator.Coefficients, 0, freq);
            // The response is the numerator's response divided by the denominator's, both taken
            // from lag 0.
            return v1 / v2;
        }

        /// <summary>
        /// Numerator of rational filter.
        /// </summary>
        public IFiniteFilter Numerator
        {
            get
            {
                var poly = new Polynomial(m_rfe.Numerator);
                return FFilter.Promote(poly);
            }
        }
        /// <summary>
        /// Denominator of rational filter.
        /// </summary>
        public IFiniteFilter Denominator
        {
            get
            {
                var poly = new Polynomial(m_rfe.Denominator);
                return FFilter.Promote(poly);
            }
        }
        /// <summary>
        /// Prepares the filter for using it in future calculations.
        /// </summary>
        /// <param name="n"></param>
        public void Prepare(int n)
        {
            m_rfe.Prepare(n);
        }

        /// <summary>
        /// Internal representaion of the rational function.
        /// </summary>
        public RationalFunction RationalFunction
        {
            get
            {
                return m_rfe;
            }
        }
        public RBFilter Mirror
        {
            get { return new RBFilter(m_rfe); }
        }

        internal RFFilter(RationalFunction rfe)
        {
            m_rfe = rfe;
        }
    }
}
