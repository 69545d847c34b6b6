/*
 * Multiplicative normalizer for X11 series, working on the values in the first block of each
 * series' FullSeries iterator. The Normalize overloads divide one series by another, over the full
 * span or over a span trimmed at both ends. The Denormalize overloads rebuild a position as a
 * product of components where the tst series is exactly zero and keep the original value
 * elsewhere. MakeStationary divides out an exponential trend, and the single-series Normalize
 * scales deviations from 1 by their root mean square. Each call returns a new series.
 */
using System;
using System.Linq;
using CylaTec.Maths;

namespace CylaTec.SeasonalAdjustment.X11
{
    /// <summary>
    /// Manages the normalization of seasonal factors
    /// </summary>
    public class MultiplicativeNormalizer : INormalizer
    {
        public X11Series Normalize(X11Series xs1, X11Series xs2)
        {
            // Division is element by element, so both series need the same frequency, length and
            // first period.
            if (!xs1.Compatible(xs2))
            {
                throw new X11Exception("The series must have the same frequency, length and starting period");
            }
            double[] data = new double[xs1.Count];
            BlockIterator iter1 = xs1.FullSeries();
            BlockIterator iter2 = xs2.FullSeries();
            IDataBlock block;
            IDataBlock block2;
            int i;
            // Only the first block of each series is read; when either iterator is empty, the
            // result stays all zeros.
            if (iter1.Next() && iter2.Next())
            {
                block = iter1.Current;
                block2 = iter2.Current;
                for (i = 0; i < block.Count; i++)
                {
                    // E.g. 110 divided by a factor of 1.1 gives 100.
                    data[i] = block[i] / block2[i];
                }
            }
            X11Series output = new X11Series(xs1.FirstPeriod, xs1.Frequency, data);
            return output;
        }



        /// <summary>
        /// Calculate the original value of a symetric filter, 
        /// we extend the series at the end by the seasonal factors
        /// with missing values
        /// </summary>
        /// <param name="orig">Original series</param>
        /// <param name="xs1">Original series + one year seasonal factors with missing values</param>              
        /// <param name="xs2">Filter applied</param>
        /// <param name="xs3">Original series + seasonal factors</param>
        /// <param name="tst">TST series with missing seasonal factors</param>
        public X11Series Denormalize(X11Series orig, X11Series xs1, X11Series xs2, X11Series xs3, X11Series tst)
        {
            // Only xs1 and xs2 are compared; orig, xs3 and tst are read at xs1's indices and must
            // be at least as long.
            if (!xs1.Compatible(xs2))
            {
                throw new X11Exception("The series must have the same frequency, length and starting period");
            }
            double[] data = new double[xs1.Count];
            BlockIterator iter1 = xs1.FullSeries();
            BlockIterator iter2 = xs2.FullSeries();
            BlockIterator iter3 = xs3.FullSeries();
            BlockIterator iter4 = tst.FullSeries();
            BlockIterator iter5 = orig.FullSeries();
            IDataBlock b1;
            IDataBlock b2;
            IDataBlock b3;
            IDataBlock b4;
            IDataBlock b5;

            int i;
            if (iter1.Next() && iter2.Next() && iter3.Next() && iter4.Next() && iter5.Next())
            {
                b1 = iter1.Current;
                b2 = iter2.Current;
                b3 = iter3.Current;
                b4 = iter4.Current;
                b5 = iter5.Current;
                for (i = 0; i < b1.Count; i++)
                {
                    // An exact 0.0 in tst selects the product xs1 times xs2 times xs3, e.g. 100
                    // times 1.1 times 0.9 gives 99; any other tst value, NaN included, keeps orig.
                    if (b4[i] == 0.0)
                        data[i] = b1[i] * b2[i] * b3[i];
                    else
                        data[i] = b5[i];
                }
            }

            X11Series output = new X11Series(xs1.FirstPeriod, xs1.Frequency, data);
            return output;
        }

        /// <summary>
        /// Calculate the original value of the SI, we extend the series at the end
        /// by the seasonal factors with missing values
        /// </summary>
        /// <param name="orig">Original series</param>
        /// <param name="xs1">Original series + one year seasonal factors with missing values</param>              
        /// <param name="xs2">Filter applied</param>
        /// <param name="tst">TST series with missing seasonal factors</param>
        /// <returns>X11Series</returns>
        public X11Series Denormalize(X11Series orig, X11Series xs1, X11Series xs2, X11Series tst)
        {
            if (!xs1.Compatible(xs2))
            {
                throw new X11Exception("The series must have the same frequency, length and starting period");
            }
            double[] data = new double[xs1.Count];
            BlockIterator iter1 = xs1.FullSeries();
            BlockIterator iter2 = xs2.FullSeries();
            BlockIterator iter4 = tst.FullSeries();
            BlockIterator iter5 = orig.FullSeries();
            IDataBlock b1;
            IDataBlock b2;
            IDataBlock b4;
            IDataBlock b5;

            int i;
            if (iter1.Next() && iter2.Next() && iter4.Next() && iter5.Next())
            {
                b1 = iter1.Current;
                b2 = iter2.Current;
                b4 = iter4.Current;
                b5 = iter5.Current;
                for (i = 0; i < b1.Count; i++)
                {
                    // Two-component form of the same rule: xs1 times xs2 wherever tst is exactly
                    // zero.
                    if (b4[i] == 0.0)
                        data[i] = b1[i] * b2[i];
                    else
                        data[i] = b5[i];
                }
            }

            X11Series output = new X11Series(xs1.FirstPeriod, xs1.Frequency, data);
            return output;
        }

        public X11Series Normalize(X11Series xs1, int offset1, X11Series xs2, int offset2)
        {
            // Lengths are compared after offset values are removed from each end, e.g. 120 with
            // offset 6 and 110 with offset 1 both leave 108.
            if ((xs1.Frequency != xs2.Frequency) ||
                (xs1.Count - offset1 * 2 != xs2.Count - offset2 * 2))
            {
                throw new X11Exception("The series must have the same frequency and length");
            }
            int count = (xs1.Count - offset1 * 2);
            double[] data = new double[count];
            BlockIterator iter1 = xs1.FullSeries();
            BlockIterator iter2 = xs2.FullSeries();
            IDataBlock block;
            IDataBlock block2;
            int i;
            int index1;
            int index2;
            if (iter1.Next() && iter2.Next())
            {
                block = iter1.Current;
                block2 = iter2.Current;
                i = 0;
                index1 = offset1;
                index2 = offset2;
                while (i < count)
                {
                    data[i] = block[index1] / block2[index2];
                    i++;
                    index1++;
                    index2++;
                }
            }
            // The first period moves forward by offset1, so the dates match the trimmed data.
            X11Series output = new X11Series(xs1.m_frequency.Add(xs1.FirstPeriod, offset1),
                 xs1.Frequency, data);
            return output;
        }

        public X11Series MakeStationary(X11Series xs, double b, double a)
        {
            BlockIterator iter = xs.FullSeries();
            if (!iter.Next())
            {
                throw new X11Exception("Invalid series iterator");
            }
            IDataBlock block = iter.Current;
            double[] result = new double[block.Count];
            int i = 0, j = 1;
            while (i < block.Count)
            {
                // The value at 0-based index k is divided by exp((k+1) times b), e.g. b = 0.01
                // divides the first value by about 1.01005.
                result[i] = block[i] / Math.Exp(j * b);
                i++;
                j++;
            }
            X11Series output = new X11Series(xs.FirstPeriod, xs.Frequency, result);
            return output;
        }




        public X11Series Normalize(X11Series xs)
        {
            BlockIterator iter = xs.FullSeries();
            if (!iter.Next())
            {
                throw new X11Exception("Invalid series iterator");
            }
            IDataBlock block = iter.Current;
            double[] result = new double[xs.Count];
            double ra = 0;
            for (int i = 0; i < block.Count; i++)
            {
                // Works on deviations from 1, e.g. factors 1.1 and 0.9 give 0.1 and -0.1, whose
                // root mean square of 0.1 then scales them to 1 and -1.
                result[i] = block[i] - 1;
                ra += result[i] * result[i];
            }
            // The mean of the squares is taken over the block count, and its square root is the
            // root mean square.
            ra = Math.Sqrt(ra / block.Count);
            for (int i = 0; i < result.Length; i++)
            {
                result[i] /= ra;
            }
            return new X11Series(xs.FirstPeriod, xs.Frequency, result);
        }
    }
}
