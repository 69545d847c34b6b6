using System;
using CylaTec.Maths.Polynomials;

namespace CylaTec.Maths.LinearFilters
{
    /// <summary>
    /// Rational backward filter N(B)/D(B): the weight at position -k is the coefficient k of the
    /// expansion of the rational function. It is the mirror of RFFilter.
    /// </summary>
    public class RBFilter : IRFilter
    {
        private RationalFunction m_rfe;

        /// <summary>
        /// The identity filter (1/1).
        /// </summary>
        public RBFilter()
        {
            m_rfe = new RationalFunction();
        }

        /// <summary>
        /// The filter num/denom.
        /// </summary>
        public RBFilter(BFilter num, BFilter denom)
        {
            m_rfe = new RationalFunction(num.Coefficients, denom.Coefficients);
        }

        /// <summary>
        /// The filter on the given rational function (no copy).
        /// </summary>
        public RBFilter(RationalFunction rfe)
        {
            m_rfe = rfe;
        }

        public RationalFunction RationalFunction
        {
            get { return m_rfe; }
        }

        public IFiniteFilter Numerator
        {
            get { return BFilter.Promote(new Polynomial(m_rfe.Numerator)); }
        }

        public IFiniteFilter Denominator
        {
            get { return BFilter.Promote(new Polynomial(m_rfe.Denominator)); }
        }

        /// <summary>
        /// A lower bound exists only when the expansion is finite.
        /// </summary>
        public bool HasLBound
        {
            get { return m_rfe.IsFinite; }
        }

        public bool HasUBound
        {
            get { return true; }
        }

        public int LBound
        {
            get { return m_rfe.IsFinite ? -m_rfe.Numerator.Degree : int.MinValue; }
        }

        public int UBound
        {
            get { return 0; }
        }

        public double Weight(int pos)
        {
            return m_rfe[-pos];
        }

        /// <summary>
        /// The n first weights, from lag 0 up.
        /// </summary>
        public double[] Weights(int n)
        {
            return m_rfe.Coefficients(n);
        }

        public Complex FrequencyResponse(double freq)
        {
            double[] n = (double[])m_rfe.Numerator.Coefficients.Clone();
            double[] d = (double[])m_rfe.Denominator.Coefficients.Clone();
            Array.Reverse(n);
            Array.Reverse(d);
            Complex v1 = Utilities.FrequencyResponse(n, 1 - n.Length, freq);
            Complex v2 = Utilities.FrequencyResponse(d, 1 - d.Length, freq);
            return v1 / v2;
        }

        /// <summary>
        /// Computes the n first weights in advance.
        /// </summary>
        public void Prepare(int n)
        {
            m_rfe.Prepare(n);
        }

        /// <summary>
        /// The forward filter with the same rational function.
        /// </summary>
        public RFFilter Mirror()
        {
            return new RFFilter(m_rfe);
        }
    }
}
