/*
 * Turns a real series into a 0/1 series by comparing each value with an empirical quantile picked
 * from the sorted observations.
 */
using CylaTec.Stats;

namespace CylaTec.TimeSeries.SimpleTS.Data
{
    public class QuantileTSTransformation : IDiscreteTSTransformation
    {
        private double m_quantile;
        private bool m_lower;

        public QuantileTSTransformation(double quantile, bool lower)
        {
            m_quantile = quantile;
            m_lower = lower;
        }


        public DiscreteTSData Transform(TSData s)
        {
            BasicStatistics bs = new BasicStatistics (s.Values);
            // The index truncates toward zero: quantile 0.25 on 10 points gives idx 2, the third
            // sorted value. Quantile 1.0 gives idx == n and is rejected below.
            int n = bs.ObsCount;
            int idx = (int) (m_quantile * n);
            // Negative quantiles also fail here. With no observations, every quantile fails, since
            // idx >= 0 = n.
            if (idx < 0 || idx >= n)
                return null;
            double quantile = bs.SortedObservations[idx];
            // With lower set, values below the quantile map to 1 and the rest to 0; without lower,
            // the mapping is reversed.
            int val_low = m_lower ? 1 : 0;
            int val_high = m_lower ? 0 : 1;

            DiscreteTSData ds = new DiscreteTSData (s.Start, s.Length);

            for (int i = 0; i < ds.Length; ++i)
            {
                // Missing values become 0 whichever side lower selects.
                if (double.IsNaN(s[i]))
                    ds [i] = 0;
                else if (s [i] < quantile)
                    ds [i] = val_low;
                else
                    ds [i] = val_high;
            }

            return ds;
        }
    }
}
