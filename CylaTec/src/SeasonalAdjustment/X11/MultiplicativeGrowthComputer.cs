/*
 * Measures period-to-period growth of a multiplicative series through ratios of consecutive
 * values. It gives the mean absolute deviation of those ratios from XBar, over the whole series or
 * per period, and the series of deviations itself. For lags from 1 to the frequency, it also gives
 * the mean, the mean absolute value and the standard deviation of the lagged growth rates.
 */
using System;

namespace CylaTec.SeasonalAdjustment.X11
{
    /// <summary>
    /// Computes the average growth for multiplicative time series
    /// </summary>
    public class MultiplicativeGrowthComputer : IGrowthComputer
    {
        /// <summary>
        /// Reference ratio subtracted from every ratio; the default 1.0 turns ratios into growth
        /// rates.
        /// </summary>
        private double m_xbar = 1.0;

        public double Growth(X11Series xs)
        {
            BlockIterator iter = xs.FullSeries();
            double s = 0;
            if (iter.Next())
            {
                IDataBlock block = iter.Current;
                for (int i = 1; i < block.Count; i++)
                {
                    s += Math.Abs(block[i] / block[i - 1] - m_xbar);
                }
                // E.g. 100, 110, 99 give ratios 1.1 and 0.9, so s = (0.1 + 0.1) / 2 = 0.1; with no
                // block s stays 0, and a single value gives 0 divided by 0, which is NaN.
                s /= (block.Count - 1);
            }
            return s;
        }




        public double[] MeanGrowth(X11Series xs)
        {
            double[] output = new double[xs.Frequency];
            // One block per period of the year; output[i] follows the iterator's order and the
            // array holds Frequency entries.
            BlockIterator iter = xs.SeriesByPeriod(false);
            int i = 0;
            while (iter.Next())
            {
                double s = 0;
                IDataBlock block = iter.Current;
                for (int j = 1; j < block.Count; j++)
                {
                    s += Math.Abs(block[j] / block[j - 1] - m_xbar);
                }
                output[i++] = s / (block.Count - 1);
            }
            return output;
        }










        public X11Series SeriesEvolution(X11Series xs)
        {
            BlockIterator iter = xs.FullSeries();
            if (iter.Next())
            {
                IDataBlock block = iter.Current;
                double[] outputData = new double[block.Count - 1];
                for (int i = 1; i < block.Count; i++)
                {
                    outputData[i - 1] = block[i] / block[i - 1] - m_xbar;
                }
                // The result is one value shorter than the input, so it starts one period later.
                return new X11Series(xs.m_frequency.Add(xs.FirstPeriod, 1), xs.Frequency, outputData);
            }
            return null;
        }


        public double XBar
        {
            get { return m_xbar; }
            set { m_xbar = value; }
        }



        public EvolutionStatistics LaggedEvolution(X11Series xs)
        {
            double[] avgOutput = new double[xs.Frequency];
            double[] avgGrowth = new double[xs.Frequency];
            double[] stdOutput = new double[xs.Frequency];
            BlockIterator iter = xs.FullSeries();
            if (!iter.Next())
            {
                throw new X11Exception("Invalid series iterator");
            }
            IDataBlock block = iter.Current;
            int i, j;
            double[] lg;
            for (i = 1; i <= xs.Frequency; i++)
            {
                lg = new double[xs.Count - i];
                for (j = i; j < block.Count; j++)
                {
                    // Growth over lag i always subtracts 1.0, not XBar, e.g. 110 over 100 gives
                    // 0.1.
                    lg[j - i] = block[j] / block[j - i] - 1.0;
                    avgOutput[i - 1] += Math.Abs(lg[j - i]);
                    avgGrowth[i - 1] += lg[j - i];
                }
                avgOutput[i - 1] /= (block.Count - i);
                avgGrowth[i - 1] /= (block.Count - i);

                for (j = i; j < block.Count; j++)
                {
                    stdOutput[i - 1] += (lg[j - i] - avgGrowth[i - 1]) * (lg[j - i] - avgGrowth[i - 1]);
                }
                // Divides by the number of lagged values rather than by one less.
                stdOutput[i - 1] = Math.Sqrt(stdOutput[i - 1] / (block.Count - i));
            }
            EvolutionStatistics output = new EvolutionStatistics();
            output.Average = avgGrowth;
            output.AbsoluteAverage = avgOutput;
            output.StdDev = stdOutput;
            return output;
        }



    }
}
