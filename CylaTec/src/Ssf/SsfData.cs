using System;

namespace CylaTec.Ssf
{
    /// <summary>
    /// In-memory state-space data, with NaN marking missing values. The data array and a0 are
    /// copied in the constructor and in Clone.
    /// </summary>
    public class SsfData : ISsfData, ICloneable
    {
        private double[] m_data;
        private double[] m_a0;

        #region ICloneable Members

        /// <summary>
        /// Clone the object including a clone of the data and the initial state
        /// </summary>
        /// <returns>The clone</returns>
        public object Clone()
        {
            return new SsfData(m_data, m_a0);
        }
        #endregion

        public SsfData(double[] data, double[] a0)
        {
            m_data = (double[])data.Clone();
            if (a0 != null)
                m_a0 = (double[])a0.Clone();
        }
        #region ISsfData Members

        /// <summary>
        /// True if the data are loaded
        /// </summary>
        /// <returns>Yes or No</returns>
        public bool HasData
        {
            get { return true; }
        }

        /// <summary>
        /// True if the data contain at least one missing value (NaN)
        /// </summary>
        /// <returns>Yes or No</returns>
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

        /// <summary>
        /// Return True if the observation at the given position is missing (NaN)
        /// </summary>
        /// <param name="pos">position of the observation</param>
        /// <returns>Yes or No</returns>
        public bool IsMissing(int pos)
        {
            // Positions past the end count as missing, and the indexer returns NaN for them. A
            // negative position throws.
            return pos >= m_data.Length || Double.IsNaN(m_data[pos]);
        }

        /// <summary>
        /// Number of observations (including missing) 
        /// </summary>
        /// <returns>Number of observations</returns>
        public int Count
        {
            get { return m_data.Length; }
        }

        /// <summary>
        /// Number of non missing observations 
        /// </summary>
        /// <returns>The number of non missing observations</returns>
        public int ObsCount
        {
            get
            {
                int count = 0;
                for (int i = 0; i < m_data.Length; i++)
                {
                    if (!double.IsNaN(m_data[i]))
                        count++;
                }
                return count;
            }
        }

        /// <summary>
        /// Return the value of the n-th observations or NaN is missing
        /// </summary>
        /// <param name="n">position of the observation</param>
        /// <returns>the value of the n-th item or NaN if missing.</returns>
        public double this[int n]
        {
            // Reads beyond Count yield NaN instead of throwing.
            get { return (n < m_data.Length) ? m_data[n] : double.NaN; }
        }


        /// <summary>
        /// Get the initial state vector
        /// </summary>
        public double[] InitialState
        {
            get { return m_a0; }
        }


        #endregion

    }
}
