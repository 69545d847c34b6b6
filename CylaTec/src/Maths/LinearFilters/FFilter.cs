using System;
using CylaTec.Maths.Polynomials;

namespace CylaTec.Maths.LinearFilters
{
    /// <summary>
    /// A linear filter that forward shifts a time series: the polynomial in F (F x(t) = x(t+1))
    /// whose coefficient i is the weight of x(t+i). It is the mirror of a BFilter.
    /// </summary>
    public class FFilter : AbstractFiniteFilter, IEquatable<FFilter>
    {
        private Polynomial m_p;

        /// <summary>
        /// Construct a null FFilter.
        /// </summary>
        public FFilter()
        {
            m_p = Polynomial.NullPolynomial();
        }

        /// <summary>
        /// Construct the identity FFilter with maximum lead n.
        /// </summary>
        public FFilter(int n)
        {
            m_p = new Polynomial(n);
        }

        /// <summary>
        /// Construct a FFilter from a copy of the polynomial.
        /// </summary>
        public FFilter(Polynomial p)
        {
            m_p = new Polynomial(p);
        }

        /// <summary>
        /// Deep copy.
        /// </summary>
        public FFilter(FFilter f)
        {
            m_p = new Polynomial(f.m_p);
        }

        /// <summary>
        /// Promote a polynomial to a FFilter (no copy).
        /// </summary>
        public static FFilter Promote(Polynomial p)
        {
            FFilter ff = new FFilter();
            ff.m_p = p;
            return ff;
        }

        /// <summary>
        /// Promote a real array to a FFilter (no copy).
        /// </summary>
        public static FFilter Promote(double[] w)
        {
            FFilter ff = new FFilter();
            ff.m_p = Polynomial.Promote(w);
            return ff;
        }

        /// <summary>
        /// The backward filter with the same coefficients.
        /// </summary>
        public BFilter Mirror()
        {
            return new BFilter(m_p);
        }

        /// <summary>
        /// Removes the unit roots of the filter; they are multiplied into ur (in place) and the
        /// remaining stationary filter is returned.
        /// </summary>
        public FFilter DoStationary(FFilter ur)
        {
            return DoStationary(ur, 0);
        }

        /// <summary>
        /// Same as DoStationary(ur), with the unit roots searched at the given frequency (0 for
        /// all frequencies).
        /// </summary>
        public FFilter DoStationary(FFilter ur, int freq)
        {
            UnitRootsSearcher s = freq == 0 ? new UnitRootsSearcher() : new UnitRootsSearcher(freq);
            s.Factorize(m_p);
            ur.Mul(Promote(s.UnitRoots.ToPolynomial()));
            return Promote(s.Remainder());
        }

        public int Degree
        {
            get { return m_p.Degree; }
        }

        /// <summary>
        /// The coefficients, from lead 0 up (the internal array).
        /// </summary>
        public double[] Coefficients
        {
            get { return m_p.Coefficients; }
        }

        /// <summary>
        /// The weights from lead 0 to lead Degree (a copy).
        /// </summary>
        public override double[] Weights
        {
            get { return (double[])m_p.Coefficients.Clone(); }
        }

        public override int LBound
        {
            get { return 0; }
        }

        public override int UBound
        {
            get { return m_p.Degree; }
        }

        public override int Length
        {
            get { return m_p.Degree + 1; }
        }

        public override double Weight(int pos)
        {
            return m_p[pos];
        }

        /// <summary>
        /// Multiply in place by another forward filter.
        /// </summary>
        public void Mul(FFilter r)
        {
            m_p *= r.m_p;
        }

        public static FFilter operator *(FFilter l, FFilter r)
        {
            return Promote(l.m_p * r.m_p);
        }

        public override string ToString()
        {
            return m_p.ToString('F', true);
        }

        public bool Equals(FFilter other)
        {
            if (other == null)
                return false;
            return m_p.Equals(other.m_p);
        }
    }
}
