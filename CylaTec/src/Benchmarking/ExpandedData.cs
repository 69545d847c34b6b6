/*
 * Presents coarse observations as a state-space series at a finer frequency in which only every
 * conv-th position carries data. Position t is observed only when t+1 is a multiple of conv, and
 * it then reads data[t / conv]. All other positions, and positions beyond the data, read as NaN
 * and report missing. Count is the data length times conv unless it is set explicitly, and
 * InitialState hands out a new array built from a0.
 */
using System;
using System.Collections.Generic;

using CylaTec.Data;
using CylaTec.Ssf;


namespace CylaTec.Benchmarking
{
    /// <summary>
    /// Declares a partially missing data
    /// </summary>
    public class ExpandedData : ISsfData, ICloneable
    {
        private RC m_data;
        private RC m_a0;
        private int m_conv;
        private int m_n;
        
        public ExpandedData(RC data, RC a0, int conv)
        {
            m_data = data;
            m_a0 = a0;
            m_conv = conv;
            // Count covers every fine position of the data, e.g. 10 values with conv 4 give 40.
            m_n = data.Length * m_conv;
        }

        public ExpandedData(RC data, int n, RC a0, int conv)
        {
            m_data = data;
            m_a0 = a0;
            m_conv = conv;
            // Lets Count differ from the data length times conv; positions past the last value
            // read as NaN.
            m_n = n;
        }

        public ExpandedData(ExpandedData data)
        {
            // Copies the four fields as they are; no element-wise copy of the data is made here.
            m_a0 = data.m_a0;
            m_data = data.m_data;
            m_conv = data.m_conv;
            m_n = data.m_n;
        }

        public object Clone()
        {
            return new ExpandedData(this);
        }

        #region ISsfData Members

        public bool HasMissingValues
        {
            get { return true; }
        }

        public bool HasData
        {
            get
            {
                return true;
            }
        }

        public bool IsMissing(int t)
        {
            // With conv = 3, t = 2 reads data[0] and t = 5 reads data[1], while t = 0, 1, 3 and 4
            // are missing.
            if ((t + 1) % m_conv != 0)
                return true;
            else
            {
                int n = t / m_conv;
                // A stored NaN is also missing, as is an index past the data when Count was set
                // larger.
                return (n >= m_data.Length) || double.IsNaN(m_data[n]);
            }
        }

        public int Count
        {
            get
            {
                return m_n;
            }
        }

        public int ObsCount
        {
            get 
            {
                // Counts only the coarse values, so the result does not depend on conv or Count.
                int obs = 0;
                for (int i = 0; i < m_data.Length; i++)
                {
                    if (!double.IsNaN(m_data[i]))
                        obs++;
                }
                return obs;

            }
        }


        public double this[int n]
        {
            get 
            {
                if ((n + 1) % m_conv != 0)
                    return double.NaN;
                else
                {
                    int ix = n / m_conv;
                    if (ix < m_data.Length)
                        return m_data[ix];
                    else
                        return double.NaN;
                }
            }
        }

        public double[] InitialState
        {
            get
            {
                // An empty a0 means no initial state and yields null; otherwise the values are
                // copied into a new array.
                if (m_a0.Length == 0)
                    return null;
                double[] ret = new double[m_a0.Length];
                m_a0.CopyTo(ret, 0);
                return ret;

            }
        }

        #endregion
    }
}
