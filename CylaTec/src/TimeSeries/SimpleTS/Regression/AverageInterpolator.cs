using System.Collections.Generic;

using CylaTec.Data;
using CylaTec.TimeSeries.SimpleTS.Data;


namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    public class AverageInterpolator : ITSDataInterpolator
    {
        public AverageInterpolator()
        {
        }

        /// <summary>
        /// Replaces non finite values by the average of the surrounding observations.
        /// Leading and trailing missings take the nearest available value.
        /// Returns false if the series contains no finite value.
        /// </summary>
        public static bool CleanMissings(double[] y, List<int> missings)
        {
            // interpolate linearly
            int ny = y.Length;
            int i1 = -1;
            int i2 = -1;

            // Scans backward. i2 is the first finite index after the current run of missings, or
            // ny when the run reaches the end; i1 ends one before the run.
            for (int i = ny - 1; i >= 0; i--)
            {
                if (!DescriptiveStatistics.IsFinite(y[i]))
                {
                    // Fix the right bound only on the first missing of a run, because the scan
                    // meets the right end of the run first.
                    if (i2 == -1)
                        i2 = i + 1;
                    i1 = i - 1;
                    if (missings != null)
                        missings.Add(i);
                }
                else if (i1 != -1)
                {
                    // Every missing in an inner gap gets the mean of the two neighbours, not a
                    // linear ramp. For example, 1, NaN, NaN, 5 becomes 1, 3, 3, 5. A trailing gap
                    // copies the last finite value.
                    double av = (i2 < ny) ?
                        (y[i2] + y[i1]) / 2.0 : // between i1 and i2
                        y[i1]; // at the end

                    for (int j = i1 + 1; j < i2; j++)
                        y[j] = av;

                    // Reset so that the next run of missings starts fresh.
                    i1 = i2 = -1;
                }
            }

            // A run still open here reaches index 0: the leading missings copy the first finite
            // value.
            if (i2 > 0)
            {
                // i2 equal to ny means the whole series was non-finite, so no value can be copied
                // in and the series is left unchanged.
                if (i2 >= ny)
                    return false;

                for (int i = 0; i < i2; i++)
                    y[i] = y[i2];
            }

            return true;
        }

        /// <summary>
        /// Clean Missings by calling other version
        /// </summary>
        public static int[] CleanMissings(double[] y)
        {
            List<int> mp = new List<int>();
            if (!CleanMissings(y, mp))
                throw new BaseException("Empty series");

            // Returns null rather than an empty array when nothing was missing.
            if (mp.Count == 0)
                return null;

            return mp.ToArray();
        }

        /// <summary>
        /// Fill missing values based on surrounding
        /// </summary>
        /// <param name="data">The time series to search</param>
        /// <param name="missingpos">List containing positions of missings</param>
        public bool Interpolate(TSData data, List<int> missingpos)
        {
            // Writes straight into the series' storage, so the passed data is changed in place.
            return CleanMissings(data.Values.InternalStorage(), missingpos);
        }
    }
}
