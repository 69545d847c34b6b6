/*
 * Collects the roots of a polynomial from a sequence of searchers. Factorize passes the polynomial
 * through each added searcher in order, replacing it with that searcher's remainder whenever one
 * succeeds. Any part still of positive degree goes to a fallback solver. Roots accumulate in the
 * order they are found, and Roots and Remainder return null until a call succeeds.
 */
using System.Collections.Generic;

namespace CylaTec.Maths.Polynomials
{
    /// <summary>
    /// Runs the added searchers one after the other, each on the remainder left by the previous
    /// ones; what remains at the end is factorized by a general roots searcher.
    /// </summary>
    public class ChainedRootsSearcher : IRootsSearcher
    {
        private List<IRootsSearcher> m_searchers = new List<IRootsSearcher>();
        private IRootsSearcher m_last = new GrantHitchinsSolver();
        private Complex[] m_roots;
        private Polynomial m_remainder;

        public ChainedRootsSearcher()
        {
        }

        public void Add(IRootsSearcher searcher)
        {
            m_searchers.Add(searcher);
        }

        public bool Factorize(Polynomial p)
        {
            Clear();
            Polynomial cur = p;
            List<Complex> roots = new List<Complex>();
            foreach (IRootsSearcher s in m_searchers)
            {
                // Stops early once the remainder is constant, since there is nothing left to
                // factor.
                if (cur.UsedDegree == 0)
                    break;
                if (s.Factorize(cur))
                {
                    Complex[] r = s.Roots();
                    if (r != null)
                        roots.AddRange(r);
                    cur = s.Remainder();
                }
                // Each searcher is cleared whether or not it succeeded; its roots and remainder
                // were already taken.
                s.Clear();
            }
            if (cur.UsedDegree > 0)
            {
                // If the fallback fails, the whole call fails and roots found earlier are
                // discarded.
                if (!m_last.Factorize(cur))
                {
                    m_last.Clear();
                    return false;
                }
                roots.AddRange(m_last.Roots());
                cur = m_last.Remainder();
                m_last.Clear();
            }
            // A constant p with no roots found gives false, and Roots stays null.
            if (roots.Count == 0)
                return false;
            m_roots = roots.ToArray();
            m_remainder = cur;
            return true;
        }

        public Complex[] Roots()
        {
            return m_roots;
        }

        public Polynomial Remainder()
        {
            return m_remainder;
        }

        public void Clear()
        {
            m_roots = null;
            m_remainder = null;
        }
    }
}
