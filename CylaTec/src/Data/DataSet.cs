using System;
using System.Collections.Generic;

namespace CylaTec.Data
{
    /// <summary>
    /// A simple non-mutable data container
    /// </summary>
    public class DataSet : IDataSet
    {
        
        /// <summary>
        /// May be null after the empty constructor; Length, CopyTo and the missing-value counts
        /// treat null as empty, but the indexer throws.
        /// </summary>
        private double[] m_data;

        /// <summary>
        /// Is this a finite value
        /// </summary>
        /// <param name="d">The value to test</param>
        /// <returns>True if the value is neither NaN nor infinite</returns>
        public static bool IsFinite(double d)
        {
            // NaN and both infinities count as missing values throughout this class.
            return !(Double.IsNaN(d) || Double.IsInfinity(d));
        }

        /// <summary>
        /// Empty constructor
        /// </summary>
        public DataSet()
        {
        }

        /// <summary>
        /// Constructor for preset length
        /// </summary>
        /// <param name="n">The number of values</param>
        public DataSet(int n)
        {
            m_data = new double[n];
        }

        /// <summary>
        /// Constructor. Used for creating specific data sets
        /// </summary>
        /// <param name="data">The array of data</param>
        public DataSet(double[] data)
        {
            // The caller's array is kept, not copied, so changes the caller makes to it show up in
            // this data set.
            m_data = data;
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="data">The DataSet to be copied</param>
        public DataSet(DataSet data)
        {
            // The array is shared with the source object rather than duplicated.
            m_data = data.m_data;
        }


        /// <summary>
        /// Clone interface
        /// </summary>
        /// <returns>A copy of this data set</returns>
        public object Clone()
        {
            // Because of the copy constructor, the clone shares its array with this instance.
            return new DataSet(this);
        }

        /// <summary>
        /// Index access to data series
        /// </summary>
        /// <param name="idx">The index of the data value to be returned</param>
        /// <returns>The required value</returns>
        public double this[int idx]
        {
            get { return m_data[idx]; }
        }

        /// <summary>
        /// The number of items in the series
        /// </summary>
        public int Length
        {
            get { return m_data == null ? 0 : m_data.Length; }
        }

        /// <summary>
        /// Copies the data to the specified buffer beginning at the given index
        /// </summary>
        /// <param name="buffer">The destination buffer</param>
        /// <param name="start">The destination start index</param>
        public void CopyTo(double[] buffer,int start)
        {
            if (m_data == null)
                return;
            // The buffer must hold at least start + Length elements, otherwise Array.Copy throws.
            Array.Copy(m_data, 0, buffer, start, m_data.Length);
        }
        /// <summary>
        /// Determine if any missing values in this data series
        /// </summary>
        public bool HasMissingValues
        {
            get
            {
                if (m_data == null)
                    return false;

                for (int i = 0; i < m_data.Length; ++i)
                    if (!IsFinite(m_data[i]))
                        return true;
                return false;
            }
        }

        /// <summary>
        /// Calculates the number of missing values in this data set
        /// </summary>
        public int MissingValuesCount
        {
            get
            {
                if(m_data == null)
                return 0;
                int cnt = 0;
                for (int i = 0; i < m_data.Length; ++i)
                    if (!IsFinite(m_data[i]))
                        ++cnt;
                return cnt;
            }
        }


        #region IEnumerable<double> Members

        /// <summary>
        /// The enumerator of the data set
        /// </summary>
        /// <returns>The data enumerator</returns>
        public IEnumerator<double> GetEnumerator()
        {
            return new DataSetEnumerator(this);
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return new DataSetEnumerator(this);
        }

        #endregion
    }
}
