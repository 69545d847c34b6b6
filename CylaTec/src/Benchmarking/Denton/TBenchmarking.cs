/*
 * Supplies two IPenaltyFunction forms that give a first-difference matrix A and the inverse of A'A
 * entry by entry, so no matrix has to be built. The additive form has 1 on the diagonal and -1
 * just below it. The multiplicative form scales column j by 1/z[j]. InvA returns 1 + min(i, j),
 * times z[i]·z[j] in the multiplicative case; for example i = 2, j = 4 gives 3.
 */
using System;
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.Benchmarking.Denton
{
    #region Additive penatly function
    public class AdditivePenaltyFunction : IPenaltyFunction
    {
        #region Private Members
        private int m_n;
        private int m_d;
        #endregion

        public AdditivePenaltyFunction(int n, int d)
        {
            m_n = n;
            m_d = d;
        }

        public double A(int i, int j)
        {
            if (i == j)
                return 1;
            if (i == j + 1)
                return -1;
            return 0;
        }

        public double InvA(int i, int j)
        {
            if (i > j)
                return 1 + j;
            return 1 + i;
        }

        public double Penalty(CylaTec.Data.RC r)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public int Dim
        {
            get { return m_n; }
        }
    }
    #endregion

    #region Multiplicative penalty function
    public class MultiplicativePenaltyFunction : IPenaltyFunction
    {
        #region Private Members
        private int m_d;
        private double[] m_z;
        #endregion

        public MultiplicativePenaltyFunction(CylaTec.Data.RC z, int d)
        {
            // z is copied before it is inverted in place, so the caller's values stay unchanged. A
            // zero in z becomes an infinite weight.
            m_z = new double[z.Length];
            z.CopyTo(m_z, 0);
            for (int i = 0; i < m_z.Length; ++i)
                m_z[i] = 1/m_z[i];
            m_d = d;
        }

        public double A(int i, int j)
        {
            if (i == j)
                return m_z[j];
            if (i == j + 1)
                return -m_z[j];
            return 0;
        }

        public double InvA(int i, int j)
        {
            if (i > j)
                return (1 + j) / m_z[i] / m_z[j];
            return (1 + i) / m_z[i] / m_z[j];
        }

        public double Penalty(CylaTec.Data.RC r)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public int Dim
        {
            get { return m_z.Length; }
        }
    }
    #endregion
}
