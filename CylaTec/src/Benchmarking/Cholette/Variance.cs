/*
 * Supplies covariance functions V(i, j) that depend only on the distance |i - j|. ARVariance
 * returns ro raised to that distance, read from a cached table of powers, and RWVariance returns
 * the distance plus one.
 */
using System;
using System.Collections.Generic;

namespace CylaTec.Benchmarking.Cholette
{
    public class ARVariance : IVariance
    {
        double m_ro;
        /// <summary>
        /// m_powro[p] holds ro to the power p; the constructor fills the first g_min entries and
        /// extendtop appends more when a larger distance is requested.
        /// </summary>
        List<double> m_powro = new List<double>();

        public ARVariance(double ro)
        {
            m_ro = ro;
            m_powro.Capacity = g_min;
            m_powro.Add(1.0);
            double rop = m_ro;
            m_powro.Add(rop);

            do
            {
                rop *= m_ro;
                m_powro.Add(rop);
            }
            while (m_powro.Count < g_min);
        }

        private double rop(int p)
        {
            if (p >= m_powro.Count)
                extendtop(p);
            return m_powro[p];
        }

        /// <summary>
        /// Multiplies the last cached power by ro until index p exists.
        /// </summary>
        private void extendtop(int p)
        {
            double rop = m_powro[m_powro.Count - 1];
            do
            {
                rop *= m_ro;
                m_powro.Add(rop);
            }
            while (m_powro.Count <= p);
        }

        #region IVariance Members

        /// <summary>
        /// For ro = 0.5, V(2, 5) looks up distance 3 and returns 0.125; V(i, i) is always 1, the
        /// entry at index 0.
        /// </summary>
        public double V(int i, int j)
        {
            return rop(Math.Abs(i - j));
        }

        static int g_min = 100;
        #endregion
    }

    public class RWVariance : IVariance
    {
        #region IVariance Members

        /// <summary>
        /// V(2, 5) gives 4 and V(i, i) gives 1.
        /// </summary>
        public double V(int i, int j)
        {
            return (double)(Math.Abs(i - j) + 1);
        }

        #endregion
    }
}
