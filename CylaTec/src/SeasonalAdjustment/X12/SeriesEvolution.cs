/*
 * Measures how a series changes over lags from 1 to its frequency, and turns those measures into
 * irregular-to-seasonal ratio tables. SeriesEvolution averages the plain and absolute changes
 * between values lag periods apart, using relative changes for a multiplicative series.
 * RMSTable.Create takes the absolute-change averages of a seasonal and an irregular
 * SeriesEvolution. It scales each by a correction that depends on the count of values in the
 * matching period group, and the table then reports per-entry and weighted global ratios.
 */
using System;
using CylaTec.Data;
using CylaTec.Maths;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.SeasonalAdjustment.X12
{
    public class SeriesEvolution
    {
        internal double[] gabsmean;
        internal double[] gmean;
        private TSData tsData;

        public SeriesEvolution(TSData s, bool mul)
        {
            this.tsData = s;
            var freq = s.Frequency;
            gmean = new double[freq];
            gabsmean = new double[freq];

            var len = s.Length;
            var values = s.Values.InternalStorage();
            for (var i = 1; i <= freq; i++)
            {
                var mean = 0.0;
                var absmean = 0.0;

                for (var j = i; j < len; j++)
                {
                    var delta = values[j] - values[j - i];
                    if (mul)
                        delta /= values[j - i];

                    mean += delta;
                    absmean += Math.Abs(delta);
                }

                // Averages over the len − lag available differences and stores the result at lag −
                // 1. Example: values 1, 2, 4 at lag 1 give changes 1 and 2 (mean 1.5), or relative
                // changes 1 and 1 when mul is set, measured against the earlier value.
                gabsmean[i - 1] = absmean / (len - i);
                gmean[i - 1] = mean / (len - i);
            }
        }

        public double AbsMeanVariation(int lag)
        {
            // lag is 1-based, from 1 to the frequency.
            return gabsmean[lag - 1];
        }

        public double MeanVariation(int lag)
        {
            return gmean[lag - 1];
        }

        public TSData TSData
        {
            get { return this.tsData; }
        }
    }

    public class RMSTable
    {
        //data
        private int m_freq;

        private double[] m_rs;
        private double[] m_ri;
        private int[] m_n;

        public static RMSTable Create(SeriesEvolution xs, SeriesEvolution xi, bool mul)
        {
            //this function adjusts the tables to correspond to the specific values of n and calls the constructor

            var rs = (double[])xs.gabsmean.Clone();
            // Both arrays are cloned, so the scaling below leaves each SeriesEvolution unchanged.
            var ri = (double[])xi.gabsmean.Clone();
            var freq = xs.TSData.Frequency;
            var ns = new int[freq];

            // The i-th period group of the seasonal series sets the correction factors and the
            // weight of entry i; its n is the group's value count minus one.
            var it = new PeriodIterator(xs.TSData);
            var i = 0;
            while (it.MoveNext())
            {
                var rc = it.Current.Data;
                //adjustment factor 
                rs[i] *= CS(rc.Length - 1);
                ri[i] *= FIS(rc.Length - 1);
                ns[i++] = rc.Length - 1;
            }

            return new RMSTable(freq, rs, ri, ns);
        }

        private RMSTable(int frequency, double[] rs, double[] ri, int[] n)
        {
            m_freq = frequency;
            m_rs = rs;
            m_ri = ri;
            if (n != null)
                m_n = n;
        }

        private readonly static double[] FIS_ct = new double[]
        { 90.0 / (Math.Sqrt(842.0) * 2.0 + Math.Sqrt(2.0) * 21.0),
          60.0 / (Math.Sqrt(894.0) + Math.Sqrt(211.0) * 2.0),
          25.0 * Math.Sqrt(3.0) / (Math.Sqrt(298.0) * 2.0 + Math.Sqrt(67.0)) };

        private readonly static double[] CS_ct = new double[]
        { 3.0,
          3.0 * Math.Sqrt(2.0) / (1.0 + Math.Sqrt(3.0)),
          5.0 * Math.Sqrt(6.0) / (8.0 + Math.Sqrt(2.0)) };

        //methods
        private static double FIS(int n)    //FABS for the irregular component
        {
            // n = 2 needs no correction, 3 to 5 use tabulated constants, and larger n uses the
            // closed form; for example, FIS(6) = 30√6/(6√149) ≈ 1.003.
            switch (n)
            {
                case 2: return 1.0;

                case 3: return FIS_ct[0];

                case 4: return FIS_ct[1];

                case 5: return FIS_ct[2];

                default:
                    return (5.0 * Math.Sqrt(6.0) * n) / (6.0 * Math.Sqrt(149.0) + 5.0 * Math.Sqrt(6.0) * (n - 6.0));
            }
        }

        private static double CS(int n) //FABS for the adjustment factor for sums
        {
            // Same scheme as FIS; for example, CS(6) = 6√3/(6√2) ≈ 1.22.
            switch (n)
            {
                case 2: return 1.0;

                case 3: return CS_ct[0];

                case 4: return CS_ct[1];

                case 5: return CS_ct[2];

                default:
                    return (Math.Sqrt(3.0) * n) / (6.0 * Math.Sqrt(2.0) + Math.Sqrt(3.0) * (n - 6.0));
            }
        }

        public double RMS(int idx)
        {
            // Irregular-to-seasonal ratio for entry idx.
            return m_ri[idx] / m_rs[idx];
        }

        public double GlobalRMS()
        {
            // Weights each entry by its n: ri = [1, 2], rs = [2, 2], n = [3, 1] give (3 + 2)/(6 +
            // 2) = 0.625. Create, the only caller of the constructor, always supplies n.
            var nRi = 0.0;
            var nRs = 0.0;
            for (var i = 0; i < m_freq; i++)
            {
                nRi += m_ri[i] * m_n[i];
                nRs += m_rs[i] * m_n[i];
            }
            return nRi / nRs;
        }

        public int Count
        {
            get { return m_freq; }
        }

        public double[] MeanIrregularEvolutions
        {
            // Returns the internal array, so changes made by a caller alter RMS and GlobalRMS.
            get { return m_ri; }
        }

        public double[] MeanSeasonalEvolutions
        {
            get { return m_rs; }
        }
    }
}
