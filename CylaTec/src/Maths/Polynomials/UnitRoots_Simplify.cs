using System;
using System.Collections.Generic;

namespace CylaTec.Maths.Polynomials
{
    public partial class UnitRoots
    {
        public class SimplifyingTool:Simplifying<UnitRoots>
        {
            public SimplifyingTool()
                : base()
            {
            }

            /// <summary>
            /// Splits out a common factor of left and right into m_common and returns true only
            /// when a non-trivial common part is found; the inputs are copied and never changed.
            /// </summary>
            public override bool Simplify(UnitRoots left, UnitRoots right)
            {
                m_left = left;
                m_right = right;
                m_common = new UnitRoots();
                if (left == null || right == null)
                    return false;
                if (!left.IsValid || !right.IsValid)
                    return false;
                if (left.IsIdentity || right.IsIdentity)
                    return false;

                // avoid changing the original polynomials
                m_left = new UnitRoots(left);
                m_right = new UnitRoots(right);

                // simplify denonimator and numerator and calculate mappings
                m_left.simplify();
                m_right.simplify();

                // Differences in factor counts are taken before step1 changes the counts and are
                // later used to balance the (1 - x) powers.
                int ldelta = m_left.m_n.Size - m_left.m_d.Size;
                int rdelta = m_right.m_n.Size - m_right.m_d.Size;

                m_left.calcmaps();
                m_right.calcmaps();
                // then move the contents of the denominator/numerator
                // to the numerator/denominator of another polynomial whenever
                // they are mutually divisible using the cached calculated mappings
                step1();

                // If one polynomial has all positive powers and the other all
                // negative, and if m_l and m_r run out of same powers they can
                // simplify the total power of (x-1) which will go to the result
                return (step2(ldelta, rdelta) && !m_common.IsIdentity);
            }

            private void step1()
            {
                int ln = 0;
                int rn = 0;
                while (true)
                {
                    int lnum = 0;
                    int rnum = 0;
                    int common = 0;

                    // walk both numerators looking for a pair of powers with a common divisor
                    while (lnum < m_left.m_n.Size && rnum < m_right.m_n.Size)
                    {
                        ln = m_left.m_n[lnum];
                        rn = m_right.m_n[rnum];
                        common = IntUtilities.gcd(ln, rn);
                        // A power of 1 also ends the scan, since (1 - x) divides every factor.
                        if (common > 1 || ln == 1 || rn == 1)
                            break;
                        if (ln > rn)
                            lnum++;
                        else
                            rnum++;
                    }

                    // no mutual power left
                    if (common <= 1)
                        break;

                    // gather all denumerators in m_l and m_r dependent
                    // on ln and rn
                    List<int> candidates = new List<int>();
                    for (int i = 0; i < m_left.m_dp.Length; i++)
                    {
                        if (m_left.m_dp[i] == lnum)
                        {
                            int tm = IntUtilities.gcd(m_left.m_d[i], ln);
                            if (!candidates.Contains(tm))
                                candidates.Add(tm);
                        }
                    }
                    for (int i = 0; i < m_right.m_dp.Length; i++)
                    {
                        if (m_right.m_dp[i] == rnum)
                        {
                            int tm = IntUtilities.gcd(m_right.m_d[i], rn);
                            if (!candidates.Contains(tm))
                                candidates.Add(tm);
                        }
                    }

                    // if the mapped dependants have another common
                    // then it will be the one to be moved to the result
                    // and not the current denominator common
                    int newcommon = 1;
                    foreach (int x in candidates)
                        newcommon *= x;
                    // If the dependent denominators need more than the common divisor, or one of
                    // them is that divisor (the move would change nothing), step1 stops and keeps
                    // what it has moved so far.
                    if (common % newcommon != 0 || candidates.Contains(common))
                        return;

                    // tell m_common the new divisor and remove both the
                    m_common.Add(common);
                    // Moving common into the result divides it out of both sides; the candidates
                    // are then restored so that factors already accounted for by denominators are
                    // not removed twice.
                    m_right.Remove(common);
                    m_left.Remove(common);
                    // mapped dependent divisors and the common divisor from
                    // the new m_l and m_r.
                    foreach (int x in candidates)
                    {
                        m_left.Add(x);
                        m_right.Add(x);
                        m_common.Remove(x);
                    }

                    // The maps are rebuilt after every move because the indices in m_dp no longer
                    // match the changed factor lists.
                    m_left.simplify();
                    m_left.calcmaps();
                    m_right.simplify();
                    m_right.calcmaps();
                    m_common.simplify();
                }
            }

            private bool step2(int ldiff, int rdiff)
            {
                // The smaller count difference bounds how many (1 - x) factors both sides can give
                // up.
                int inval = ldiff < rdiff ? ldiff : rdiff;

                int commondiff = m_common.m_n.Size - m_common.m_d.Size;
                if (commondiff < inval)
                {
                    // Each (1 - x) moved into the common part is removed from both sides, which
                    // keeps left and right equal to common times their remainders.
                    for (int i = commondiff; i < inval; i++)
                    {
                        m_common.Add(1);
                        m_left.Remove(1);
                        m_right.Remove(1);
                    }
                    return true;
                }
                else if (commondiff > inval)
                {
                    for (int i = inval; i < commondiff; i++)
                    {
                        m_common.Remove(1);
                        m_left.Add(1);
                        m_right.Add(1);
                    }
                }
                return true;
            }
        }
    }
}
