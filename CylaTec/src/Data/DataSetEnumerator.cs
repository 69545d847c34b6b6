/*
 * Enumerates an IDataSet by index, reading each element through its indexer only when Current is
 * read, so it sees the values the data set holds at that moment.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace CylaTec.Data
{
    public class DataSetEnumerator : IEnumerator<double>
    {
        #region IEnumerator<double> Members

        public DataSetEnumerator(IDataSet data)
        {
            m_data = data;
        }

        public double Current
        {
            get { return m_data[m_pos]; }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion

        #region IEnumerator Members

        object IEnumerator.Current
        {
            get { return m_data[m_pos]; }
        }

        public bool MoveNext()
        {
            return (++m_pos < m_data.Length);
        }

        public void Reset()
        {
            m_pos = -1;
        }

        #endregion

        #region Private Data
        private IDataSet m_data;
        /// <summary>
        /// Starts before the first element. MoveNext increments before comparing with Length, so
        /// the first call lands on index 0, and an empty set returns false at once.
        /// </summary>
        private int m_pos = -1;
        #endregion
    }
}
