using System;
using System.Collections.Generic;

namespace CylaTec.Maths.Polynomials
{
    /// <summary>
    /// Finds the roots of unity of a polynomial. With a frequency f, only the roots of 1 - x^f are
    /// looked for; without one, the roots of unity of every order up to the degree of the
    /// polynomial (at least 12). The unit roots found are kept as a UnitRoots object (a product of
    /// cyclotomic factors with constant term 1), and the remainder is the quotient of the
    /// polynomial by their product.
    /// </summary>
    public class UnitRootsSearcher : IRootsSearcher
    {
        /// <summary>
        /// Relative tolerance under which a remainder is null, as in UnitRoots.
        /// </summary>
        private const double g_epsilon = 1.0e-6;

        private int m_freq;
        private UnitRoots m_ur;
        private Polynomial m_remainder;

        public UnitRootsSearcher()
        {
        }

        public UnitRootsSearcher(int freq)
        {
            m_freq = freq;
        }

        /// <summary>
        /// Looks for the unit roots of p; true when at least one is found.
        /// </summary>
        public bool Factorize(Polynomial p)
        {
            Clear();
            m_ur = new UnitRoots();
            Polynomial cur = new Polynomial(p);
            cur.AdjustDegree();
            m_remainder = cur;
            int deg = cur.Degree;
            if (deg == 0)
                return false;
            List<int> orders = new List<int>();
            if (m_freq > 0)
            {
                for (int d = m_freq; d >= 1; --d)
                    if (m_freq % d == 0)
                        orders.Add(d);
            }
            else
            {
                int dmax = Math.Max(deg, 12);
                for (int d = dmax; d >= 1; --d)
                    orders.Add(d);
            }
            bool found = false;
            Polynomial.Division div = new Polynomial.Division();
            foreach (int d in orders)
            {
                if (phi(d) > cur.Degree)
                    continue;
                UnitRoots cyclo = Cyclotomic(d);
                Polynomial c = cyclo.ToPolynomial();
                while (cur.Degree >= c.Degree)
                {
                    if (!divide(div, cur, c))
                        break;
                    cur = div.Quotient;
                    cur.AdjustDegree();
                    m_ur.Add(cyclo);
                    found = true;
                }
            }
            m_remainder = cur;
            return found;
        }

        /// <summary>
        /// The unit roots found.
        /// </summary>
        public Complex[] Roots()
        {
            return m_ur == null ? null : m_ur.Roots();
        }

        /// <summary>
        /// The polynomial divided by the unit roots found.
        /// </summary>
        public Polynomial Remainder()
        {
            return m_remainder;
        }

        public void Clear()
        {
            m_ur = null;
            m_remainder = null;
        }

        /// <summary>
        /// The unit roots found, as a product of cyclotomic factors.
        /// </summary>
        public UnitRoots UnitRoots
        {
            get { return m_ur; }
        }

        /// <summary>
        /// The factor whose roots are the primitive d-th roots of unity, with constant term 1:
        /// the product of (1 - x^k)^mu(d/k) over the divisors k of d.
        /// </summary>
        public static UnitRoots Cyclotomic(int d)
        {
            UnitRoots ur = new UnitRoots();
            for (int k = 1; k <= d; ++k)
            {
                if (d % k != 0)
                    continue;
                int mu = moebius(d / k);
                if (mu == 1)
                    ur.Add(k);
                else if (mu == -1)
                    ur.Remove(k);
            }
            return ur;
        }

        private static bool divide(Polynomial.Division div, Polynomial p, Polynomial c)
        {
            div.Divide(p, c);
            // the remainder must be null at the precision of the coefficients of p
            double scale = 0;
            double[] pc = p.Coefficients;
            for (int i = 0; i < pc.Length; ++i)
                scale = Math.Max(scale, Math.Abs(pc[i]));
            double[] r = div.Remainder.Coefficients;
            for (int i = 0; i < r.Length; ++i)
                if (Math.Abs(r[i]) > g_epsilon * scale)
                    return false;
            return true;
        }

        private static int moebius(int n)
        {
            int mu = 1;
            for (int p = 2; p * p <= n; ++p)
            {
                if (n % p == 0)
                {
                    n /= p;
                    if (n % p == 0)
                        return 0;
                    mu = -mu;
                }
            }
            if (n > 1)
                mu = -mu;
            return mu;
        }

        private static int phi(int n)
        {
            int r = n;
            for (int p = 2; p * p <= n; ++p)
            {
                if (n % p == 0)
                {
                    while (n % p == 0)
                        n /= p;
                    r -= r / p;
                }
            }
            if (n > 1)
                r -= r / n;
            return r;
        }
    }
}
