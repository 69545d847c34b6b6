/*
 * Turns a real series into a 0/1 series with a fixed cutoff: values below Threshold map to 0, and
 * values at or above it map to 1.
 */
namespace CylaTec.TimeSeries.SimpleTS.Data
{
    public class ThresholdTSTransformation : IDiscreteTSTransformation
    {
        private double m_threshold;

        public ThresholdTSTransformation (double threshold)
        {
            m_threshold = threshold;
        }

        /// <summary>
        /// Each Transform reads the current value, so the cutoff can change between calls.
        /// </summary>
        public double Threshold
        {
            get
            {
                return m_threshold;
            }
            set
            {
                m_threshold = value;
            }
        }


        #region IDiscreteTSTransformation Members

        public DiscreteTSData Transform(TSData s)
        {
            DiscreteTSData dst = new DiscreteTSData (s.Start, s.Length);

            for (int i = 0; i < dst.Length; ++i)
            {
                double x = s[i];
                // A single missing value rejects the whole series with null rather than returning
                // a partly filled result.
                if (double.IsNaN(x))
                    return null;
                dst [i] = (x<m_threshold)?0:1;
            }
            return dst;
        }

        #endregion
    }
}
