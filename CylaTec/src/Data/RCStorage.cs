/*
 * Holds a run of fixed-size vectors in one flat array, with vector pos at elements pos*dim through
 * pos*dim+dim-1. Capacity is always a multiple of 16 and can only grow, through Resize, which
 * keeps the existing contents.
 */
using System;
using System.Collections.Generic;

namespace CylaTec.Data
{
    public class RCStorage
    {
        private const int g_atom = 16;
        private double[] m_data = null;
        private int m_n;
        private int m_dim;

        static public int CalcSize(int capacity)
        {
            // Rounds up to a multiple of 16: 1 and 16 give 16 and 17 gives 32; 0 also gives 16
            // because -1/16 truncates to 0.
            return (1 + (capacity - 1) / g_atom) * g_atom;
        }

        public RCStorage(int dim, int capacity)
        {
            m_n = CalcSize(capacity);
            m_dim = dim;
            m_data = new double[m_dim * m_n];
        }

        public int Capacity
        {
            get
            {
                return m_n;
            }
        }

        public int Dim
        {
            get
            {
                return m_dim;
            }
        }

        public void Save(int pos, double[] v)
        {
            // Copies exactly dim values from the start of v; pos is not checked against Capacity.
            Array.Copy(v, 0, m_data, pos * m_dim, m_dim);
        }

        public void Save(int pos, RC rc)
        {
            rc.CopyTo(m_data, pos * m_dim);
        }

        public RC RC(int pos)
        {
            int begin = m_dim * pos;
            return new RC(m_data, begin, begin + m_dim, 1);
        }

        public RC Storage(int start, int end)
        {
            int begin = m_dim * start;
            int ending = m_dim * end;
            return new RC(m_data, begin, ending, 1);
        }

        public void Resize(int ncapacity)
        {
            int n = CalcSize(ncapacity);
            // Never shrinks; growing allocates a new array and copies every old value into it.
            if (n <= m_n)
                return;
            
            double[] data = new double[m_dim * n];
            Array.Copy(m_data, data, m_data.Length);
            m_data = data;

            m_n = n;
        }

    }
}
