/*
 * Exposes a data RC and an initial-state RC as state-space input, with NaN marking missing values.
 * Both inputs are stored as given, not copied, and Clone passes the same stored values to the new
 * instance.
 */
using System;
using CylaTec.Data;

namespace CylaTec.Ssf
{
    public class SsfRefData : ISsfData, ICloneable
    {
        public SsfRefData(RC data, RC a0)
        {
            m_data = data;
            m_a0 = a0;
        }

        #region ICloneable Members

        public object Clone()
        {
            return new SsfRefData(m_data, m_a0);
        }

        #endregion

        #region ISsfData Members

        public bool HasData
        {
            get
            {
                return true;
            }
        }

        public bool HasMissingValues
        {
            get
            {
                for (int i = 0; i < m_data.Length; i++)
                {
                    if (Double.IsNaN(m_data[i]))
                        return true;
                }
                return false;
            }
        }

        public bool IsMissing(int pos)
        {
            // Any position at or beyond the end counts as missing, and the indexer returns NaN
            // there.
            return (pos >= m_data.Length) || Double.IsNaN(m_data[pos]);
        }

        public int Count
        {
            get
            {
                return m_data.Length;
            }
        }

        /// <summary>
        /// Counts the non-NaN values with a full scan on every read.
        /// </summary>
        public int ObsCount
        {
            get
            {
                int n = 0;
                for (int i = 0; i < m_data.Length; i++)
                {
                    if (!Double.IsNaN(m_data[i]))
                        ++n;
                }
                return n;
            }
        }

        public double this[int n]
        {
            get
            {
                if ( n < m_data.Length )
                    return m_data[n];
                else
                    return double.NaN;
            }
        }

        public double[] InitialState
        {
            get
            {
                // An empty a0 means there is no initial state and gives null; otherwise the caller
                // gets a fresh array.
                if (m_a0.Length == 0)
                    return null;
                double[] def = new double[m_a0.Length];
                m_a0.CopyTo(def, 0);
                return def;
            }
        }

        #endregion
        RC m_data;
        RC m_a0;
    }
}
