/*
 * Fills every non finite value of a series with one constant and records the position of each
 * value it replaced.
 */
using System.Collections.Generic;

using CylaTec.Data;
using CylaTec.TimeSeries.SimpleTS.Data;


namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    /// <summary>
    /// A missing value interpolator. Fills missings with a constant value
    /// </summary>
    public class ConstInterpolator : ITSDataInterpolator
    {
        private double m_val;

        public ConstInterpolator()
        {
            m_val = 1e10;
        }

        public ConstInterpolator(double val)
        {
            m_val = val;
        }

        /// <summary>
        /// Access the value of the interpolator
        /// </summary>
        public double Value
        {
            get
            {
                return m_val;
            }

            set
            {
                m_val = value;
            }
        }

        public bool Interpolate(TSData data, List<int> missingpos)
        {
            double[] d = data.Values.InternalStorage();
            for (int i = 0; i < d.Length; i++)
                if (!DescriptiveStatistics.IsFinite(d[i]))
                {
                    // missingpos must not be null; positions are appended in ascending order after
                    // whatever the list already holds.
                    missingpos.Add(i);
                    d[i] = this.m_val;
                }

            // Always true, even for an empty or all missing series, because a constant fill needs
            // no surrounding observations.
            return true;
        }
    }
}
