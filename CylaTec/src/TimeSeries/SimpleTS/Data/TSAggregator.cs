using System.Collections.Generic;
using System.Linq;
using CylaTec.Data;

namespace CylaTec.TimeSeries.SimpleTS.Data
{
    /// <summary>
    /// This class abstracts the aggregation of multiple time series.
    /// </summary>
    public class TSAggregator
    {
        /// <summary>
        /// When true, Sum works on the union of the item domains.
        /// </summary>
        private bool m_zero;
        private bool m_normalize;

        private List<WeightedItem<TSData>> m_items = new List<WeightedItem<TSData>>();

        /// <summary>
        /// Constructor, no parameters.
        /// </summary>
        public TSAggregator()
        {
        }

        /// <summary>
        /// Compute the sum for the given weighted items and the current normalize
        /// and missing to zero flags. Return the result.
        /// </summary>
        public TSData Sum()
        {
            // No items gives null; a single item is returned with only its weight applied,
            // whatever the flags.
            int count = m_items.Count;
            if (count == 0)
                return null;
            if (count == 1)
                return witem(0);

            TSDomain dom = null;
            // Either flag makes the result cover the union of domains; otherwise only periods
            // shared by every item are kept.
            if (m_zero || m_normalize)
                dom = UnionDomain;
            else
                dom = IntersectionDomain;

            TSData total = new TSData(dom); // values set to zero by default
            total.Values.Set(0);


            // Normalize takes precedence over the missing-to-zero flag when both are set.
            if (m_normalize)
                nwsum(total);
            else
                sum(total);

            return total;
        }

        /// <summary>
        /// Compute the sum of all weighted items with normalized weights.
        /// </summary>
        /// <param name="total">The total time series (allocated and with zero for the values).</param>
        private void nwsum(TSData total)
        {
            TSDomain dom = total.Domain;
            int count = m_items.Count;
            int len = dom.Length;

            for (int i = 0; i < len; i++)
            {
                double sum = 0, sumweights = 0;
                for (int j = 0; j < count; j++)
                {
                    WeightedItem<TSData> mitem = m_items[j];
                    TSData item = mitem.Item;
                    // Items with no value at this period are left out of both the sum and the
                    // weight total.
                    int idx = item.Domain.Search(dom[i]);
                    if (idx >= 0)
                    {
                        double weight = mitem.Weight;
                        sum += weight * item[idx];
                        sumweights += weight;
                    }
                }
                // if we have a valid sum set it.
                if (sumweights > 0)
                    total[i] = sum / sumweights;
            }
        }

        /// <summary>
        /// Compute the union domain for all weighted items.
        /// </summary>
        public TSDomain UnionDomain
        {
            get
            {
                int count = m_items.Count;
                if (count == 0)
                    return null;

                // search for first non-null domain.
                TSDomain dom = m_items[0].Item.Domain;
                // A null result from any union ends the loop and makes the whole property null.
                for (int i = 1; i < count; i++)
                {
                    dom = dom.Union(m_items[i].Item.Domain);
                    if (dom == null)
                        return null;
                }

                return dom;
            }
        }

        /// <summary>
        /// Compute the sum of all weighted items with weights a fixed.
        /// </summary>
        /// <param name="total">The total time series (allocated and with zero for the values).</param>
        private void sum(TSData total)
        {
            TSDomain total_domain = total.Domain;
            int count = m_items.Count;

            double[] total_values = total.Values.InternalStorage();
            //Calculate intersection of total domain with current domain
            // then aggregate

            foreach (WeightedItem<TSData> mitem in m_items)
            {
                // Items with zero weight are skipped and add nothing.
                if (mitem.Weight != 0)
                {
                    TSData item = mitem.Item;
                    TSDomain item_domain = item.Domain;
                    TSDomain dom = item_domain.Intersection(total_domain);
                    // Offsets of the shared stretch inside the item and inside the total; with a
                    // union domain the item lies inside the total, so toidx is never negative.
                    int idx = dom.Start - item_domain.Start;
                    int toidx = dom.Start - total_domain.Start;

                    int len = dom.Length;

                    // Adds weight times the overlapping item values straight into the total's
                    // storage.
                    new RC(total_values, toidx, toidx+len, 1).AddAY(mitem.Weight, new RC(item.Values.InternalStorage(), idx, idx+len, 1));
                }
            }
        }

        /// <summary>
        /// Compute the intersection domain for all weighted items.
        /// </summary>
        public TSDomain IntersectionDomain
        {
            get
            {
                int count = m_items.Count;
                if (count == 0)
                    return null;

                // search for first non-null domain.
                TSDomain dom = m_items[0].Item.Domain;
                // A null intersection ends the loop and makes the whole property null.
                for (int i = 1; i < count; i++)
                {
                    dom = dom.Intersection(m_items[i].Item.Domain);
                    if (dom == null)
                        return null;
                }

                return dom;
            }
        }

        /// <summary>
        /// Returns the IsRescalingWeights flag.
        /// </summary>
        public bool IsRescalingWeights
        {
            get { return m_normalize; }
            set { this.m_normalize = value; }
        }

        /// <summary>
        /// Returns the IsSettingMissingToZero flag.
        /// </summary>
        public bool IsSettingMissingToZero
        {
            get { return m_zero; }
            set { this.m_zero = value; }
        }

        /// <summary>
        /// Clear all weighted items.
        /// </summary>
        public void Clear()
        {
            m_items.Clear();
        }

        /// <summary>
        /// Adds a single weighted item to the sum with the listed weight.
        /// </summary>
        /// <param name="s">time series for the weight</param>
        /// <param name="weight">weight for time series.</param>
        public void Add( TSData s, double weight )
        {
            m_items.Add( new WeightedItem<TSData>( s, weight ));
        }

        public void Add( TSData s )
        {
            m_items.Add( new WeightedItem<TSData>( s ) );
        }

        /// <summary>
        /// Add a range of time series.
        /// </summary>
        /// <param name="s">Enumeration of time series to add</param>
        public void AddRange( IEnumerable<TSData> s )
        {
            foreach (TSData item in s)
                m_items.Add(new WeightedItem<TSData>(item));
        }

        /// <summary>
        /// Weighted item count.
        /// </summary>
        public int Count { get { return m_items.Count; } }

        /// <summary>
        /// Create a time series that represents the time series with the given
        /// index in the weigthed item list.
        /// </summary>
        /// <param name="idx">index of item</param>
        /// <returns>time series</returns>
        private TSData witem(int idx)
        {
            WeightedItem<TSData> mitem = m_items[idx];
            // A weight of exactly 1 hands back the stored series itself rather than a scaled copy.
            if (mitem.Weight == 1)
                return mitem.Item;
            
            // apply the weight
            return mitem.Item*mitem.Weight;
        }
    }
}
