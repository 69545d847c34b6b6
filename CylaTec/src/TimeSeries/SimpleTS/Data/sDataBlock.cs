using System;

namespace CylaTec.TimeSeries.SimpleTS.Data
{
    /// <summary>
    /// A strided view on an array of doubles (element i is data[start + i*inc]), used by the X11
    /// iterators. Writes go through to the array.
    /// </summary>
    public class sDataBlock : CylaTec.SeasonalAdjustment.X11.IDataBlock
    {
        private double[] m_data;
        private int m_n, m_start, m_inc;

        public sDataBlock(double[] data, int n, int start, int inc)
        {
            m_data = data;
            m_n = n;
            m_start = start;
            m_inc = inc;
        }

        public double this[int idx]
        {
            get { return m_data[m_start + idx * m_inc]; }
            set { m_data[m_start + idx * m_inc] = value; }
        }

        public int Count
        {
            get { return m_n; }
        }

        /// <summary>
        /// The underlying array (not only the elements of the block)
        /// </summary>
        public double[] DataArray
        {
            get { return m_data; }
        }
    }
}
