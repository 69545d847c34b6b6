/*
 * Collects dated values in any order and turns them into a regular TSData series. NaN or a value
 * equal to MissingValue is stored as NaN. Make sorts by date only when needed, maps each date to a
 * TSPeriod id at the requested frequency, and merges observations that share a period according to
 * the aggregation type. Each result goes at its offset from the first period, and periods without
 * data are filled with NaN. With frequency 0, it picks the first of 1, 2, 3, 4, 6 and 12 at which
 * no two observations share a period.
 */
using System;
using System.Collections.Generic;

namespace CylaTec.TimeSeries.SimpleTS.Data
{
    public class TSDataCollector
    {
        /// <summary>
        /// One dated value, where NaN marks a missing observation.
        /// </summary>
        internal struct DateObservation
        {
            internal DateTime Date;
            internal double Value;
            public DateObservation(DateTime d, double v)
            {
                Date = d; Value = v;
            }
            public DateObservation(DateTime d)
            {
                Date = d; Value = double.NaN;
            }
        };
        /// <summary>
        /// Compared by exact equality in AddObservation only, so change it before adding data;
        /// stored values are not checked again.
        /// </summary>
        private double m_missing = -99999;
        public double MissingValue { get { return m_missing; } set { m_missing = value; } }
        List<DateObservation> m_obs = new List<DateObservation>();
        /// <summary>
        /// Cleared by every add, so Make and Data sort again only after new observations arrive.
        /// </summary>
        bool m_bIsSorted = false;
        public TSDataCollector()
        {
        }
        public void AddObservation(DateTime date, double Value)
        {
            if (double.IsNaN(Value) || Value == m_missing)
            {
                m_obs.Add(new DateObservation(date));
            }
            else
            {
                m_obs.Add(new DateObservation(date, Value));
            }
            m_bIsSorted = false;
        }
        public void AddMissingValue(DateTime date)
        {
            m_obs.Add(new DateObservation(date));
            m_bIsSorted = false;
        }
        public void Clear()
        {
            m_obs.Clear();
        }
        public int Count
        {
            get
            {
                return m_obs.Count;
            }
        }
        /// <summary>
        /// List.Sort is not stable, so observations with the same date may come out in any order.
        /// That matters for First and Last aggregation.
        /// </summary>
        private void Sort()
        {
            if (!m_bIsSorted)
            {
                m_obs.Sort(new ObsComparator());
                m_bIsSorted = true;
            }
        }
        private class ObsComparator : IComparer<DateObservation>
        {
            #region IComparer Members

            public int Compare(DateObservation x, DateObservation y)
            {
                return x.Date.CompareTo(y.Date);
            }

            #endregion
        }
        /** Returns double array of data in the collection in date order.
         */
        public double[] Data
        {
            get
            {
                // Sorting reorders the stored list in place; the returned array is a fresh copy in
                // date order, with NaN for missing values.
                Sort();
                double[] d=new double[m_obs.Count];
                for(int i=0;i<m_obs.Count;i++)
                {
                    d[i] = m_obs[i].Value;
                }
                return d;
            }
        }
        public TSData Make(int frequency, TSAggregationType convMode)
        {
            // Frequency 0 can only be guessed without aggregation; asking for both throws
            // ArgumentException.
            if (frequency == 0)
            {
                if (convMode != TSAggregationType.None)
                {
                    throw new ArgumentException();
                }
                else
                {
                    return this.MakeFromUnknownFrequency();
                }
            }
            int n = m_obs.Count;
            if (n == 0)
            {
                // An empty collector yields null rather than an empty series.
                return null;
            }
            Sort();
            double[] data = new double[n];
            int[] ids = new int[n];

            // Start and end periods come from the first and last dates after sorting. The output
            // length endId - startId + 1 treats ids as consecutive period indices.
            TSPeriod st = new TSPeriod(frequency, m_obs[0].Date);
            int startId = st.Id;

            TSPeriod en = new TSPeriod(frequency, m_obs[n - 1].Date);
            int endId = en.Id;
            int nSum = 0;
            // Index of the last filled slot in data and ids, where -1 means none yet; slots are
            // filled in period order because the list is sorted.
            int nactual = -1;
            for (int i = 0; i < n; i++)
            {
                DateObservation o = m_obs[i];
                TSPeriod p = new TSPeriod(frequency, o.Date);
                int j=p.Id;
                switch (convMode)
                {
                    case TSAggregationType.Average:
                        // Every aggregating mode skips non-finite values, so a period holding only
                        // missing values gets no slot and ends up NaN in the output.
                        if (!CylaTec.Data.DescriptiveStatistics.IsFinite(o.Value))
                        {
                            continue;
                        }
                        // A new period closes the previous one by dividing its sum by its count.
                        // E.g. monthly values 2 and 4 in January then 6 in February: January
                        // becomes 6/2 = 3 when February starts.
                        if (nactual < 0 || j != ids[nactual])
                        {
                            if (nactual >= 0)
                            {
                                data[nactual] /= nSum;
                            }
                            data[++nactual] = o.Value;
                            ids[nactual] = j;
                            nSum = 1;
                        }
                        else
                        {
                            data[nactual] += o.Value;
                            ++nSum;
                        }
                        break;
                    case TSAggregationType.Sum:
                        if (!CylaTec.Data.DescriptiveStatistics.IsFinite(o.Value))
                        {
                            continue;
                        }
                        if (nactual < 0 || j != ids[nactual])
                        {
                            data[++nactual] = o.Value;
                            ids[nactual] = j;
                        }
                        else
                        {
                            data[nactual] += o.Value;
                        }
                        break;
                    case TSAggregationType.First:
                        if (!CylaTec.Data.DescriptiveStatistics.IsFinite(o.Value))
                        {
                            continue;
                        }
                        // Keeps only the first finite value of each period; later ones in the same
                        // period are ignored.
                        if (nactual >= 0 && j == ids[nactual])
                        {
                            continue;
                        }
                        data[++nactual] = o.Value;
                        ids[nactual] = j;
                        break;
                    case TSAggregationType.Last:
                        if (!CylaTec.Data.DescriptiveStatistics.IsFinite(o.Value))
                        {
                            continue;
                        }
                        if (nactual < 0 || j != ids[nactual])
                        {
                            ids[++nactual] = j;
                        }
                        // Always overwrites, so the slot ends up holding the period's last finite
                        // value.
                        data[nactual] = o.Value;
                        break;
                    case TSAggregationType.Max:
                        if (!CylaTec.Data.DescriptiveStatistics.IsFinite(o.Value))
                        {
                            continue;
                        }
                        if (nactual < 0 || j != ids[nactual])
                        {
                            data[++nactual] = o.Value;
                            ids[nactual] = j;
                        }
                        else
                        {
                            double v = o.Value;
                            if (v > data[nactual])
                            {
                                data[nactual] = v;
                            }
                        }
                        break;
                    case TSAggregationType.Min:
                        if (!CylaTec.Data.DescriptiveStatistics.IsFinite(o.Value))
                        {
                            continue;
                        }
                        if (nactual < 0 || j != ids[nactual])
                        {
                            data[++nactual] = o.Value;
                            ids[nactual] = j;
                        }
                        else
                        {
                            double v = o.Value;
                            if (v < data[nactual])
                            {
                                data[nactual] = v;
                            }
                        }
                        break;
                    default:
                        // With no aggregation, two observations in the same period make the whole
                        // result null. Missing values are not skipped in this mode and are kept as
                        // NaN.
                        if (nactual >= 0 && j == ids[nactual])
                        {
                            return null;
                        }
                        data[++nactual] = o.Value;
                        ids[nactual] = j;
                        break;
                }
            }
            // The last period's average is never closed inside the loop, so it is divided here.
            if (convMode == TSAggregationType.Average && nactual>=0)
            {
                data[nactual] /= nSum;
            }
            int m = endId - startId + 1;
            // When every period from start to end has exactly one observation, no gap or merge
            // happened and data is already in place.
            if (m == n && nactual + 1 == n)
            {
                return new TSData(st, data, false);
            }
            // Otherwise the slots are spread over the full period range. E.g. monthly January and
            // March give m 3 and the result [Jan, NaN, Mar].
            double[] d = new double[m];
            for (int i = 0; i < m; i++)
            {
                d[i] = double.NaN;
            }
            for (int i = 0; i <= nactual; ++i)
            {
                d[ids[i] - startId] = data[i];
            }
            return new TSData(st, d, false);
        }
        private TSData MakeFromUnknownFrequency()
        {
            int n = m_obs.Count;
            if (n == 0)
            {
                return null;
            }
            Sort();
            // Tried from lowest to highest frequency, so the coarsest frequency with no shared
            // period wins.
            int[] all_freq = new int[] { 1, 2, 3, 4, 6, 12 };
            int k = 0;
            int[] ids = new int[n];
            for (; k < all_freq.Length; ++k)
            {
                if (MakeIdsFromFrequency(all_freq[k], ids))
                {
                    break;
                }
            }
            if (k == all_freq.Length)
            {
                // Even monthly periods collide, for instance two observations in one month, so no
                // series is produced.
                return null;
            }

            // A failed try may leave ids partly overwritten, but the winning try rewrote all n
            // entries, so ids matches all_freq[k].
            TSPeriod p = new TSPeriod(all_freq[k], ids[0]);
            double[] x = new double[ids[n - 1] - ids[0] + 1];
            for (int i = 0; i < x.Length; ++i)
            {
                x[i] = double.NaN;
            }
            for (int i = 0; i < n; i++)
            {
                DateObservation o = m_obs[i];
                // Values are copied as stored, missing ones as NaN, and no aggregation is needed
                // because all ids are distinct.
                x[ids[i] - ids[0]] = o.Value;
            }
            return new TSData(p, x, false);
        }
        /// <summary>
        /// Needs a sorted, non-empty list: duplicates then sit next to each other, so comparing
        /// each id with the previous one finds any collision. It stops at the first one.
        /// </summary>
        private bool MakeIdsFromFrequency(int frequency, int[] ids)
        {
            TSPeriod p = new TSPeriod(frequency, m_obs[0].Date);
            ids[0] = p.Id;
            for (int i = 1; i < ids.Length; ++i)
            {
                p = new TSPeriod(frequency, m_obs[i].Date);
                ids[i] = p.Id;
                if (ids[i] == ids[i - 1])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
