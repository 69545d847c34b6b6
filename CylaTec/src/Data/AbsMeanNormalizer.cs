using System;

namespace CylaTec.Data
{
    /// <summary>
    /// Scales data by the inverse of their mean absolute value, so that the normalized data have
    /// a mean absolute value of 1. Missing values (NaN) are ignored in the mean and kept.
    /// </summary>
    public class AbsMeanNormalizer : IDataNormalizer
    {
        private double m_factor = 1;
        private double[] m_data;

        public AbsMeanNormalizer()
        {
        }

        /// <summary>
        /// Returns false (and leaves the data unscaled, with factor 1) when the data contain no
        /// non-zero value.
        /// </summary>
        public bool Process(IDataSet data)
        {
            int n = data.Length;
            m_data = new double[n];
            data.CopyTo(m_data, 0);
            m_factor = 1;
            double s = 0;
            int m = 0;
            for (int i = 0; i < n; ++i)
            {
                double x = m_data[i];
                if (!Double.IsNaN(x))
                {
                    s += Math.Abs(x);
                    ++m;
                }
            }
            if (m == 0 || s == 0)
                return false;
            m_factor = m / s;
            for (int i = 0; i < n; ++i)
                m_data[i] *= m_factor;
            return true;
        }

        public bool Process(double[] data)
        {
            return Process(new RC(data));
        }

        /// <summary>
        /// The factor applied to the data (normalized data = data * Factor).
        /// </summary>
        public double Factor
        {
            get { return m_factor; }
        }

        public double[] NormalizedData
        {
            get { return m_data; }
        }
    }
}
