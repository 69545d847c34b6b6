using System;
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace CylaTec.SeasonalAdjustment.SAProcessing
{
    /// <summary>
    /// The items of a batch, handed out in bundles of a fixed size (a size of 0 gives a single
    /// bundle with every item).
    /// </summary>
    public class SABatchInformation : ISABatchInformation
    {
        private readonly int m_bundle;
        private IList<SAItem> m_items;
        private TSMoniker m_moniker;
        private TSContext m_context;

        public SABatchInformation(int bundle)
        {
            m_bundle = bundle;
        }

        /// <summary>
        /// Number of items per bundle; 0 means all the items in one bundle.
        /// </summary>
        public int BundleSize
        {
            get { return m_bundle; }
        }

        public IList<SAItem> Items
        {
            get { return m_items; }
            set { m_items = value; }
        }

        /// <summary>
        /// Moniker of the processing the items come from; passed to the outputs.
        /// </summary>
        public TSMoniker Moniker
        {
            get { return m_moniker; }
            set { m_moniker = value; }
        }

        #region ISABatchInformation Members

        /// <summary>
        /// Fails when no items are set.
        /// </summary>
        public bool Open()
        {
            return m_items != null;
        }

        public TSContext Context
        {
            get { return m_context; }
            set { m_context = value; }
        }

        public IEnumerator<ISABundle> Start()
        {
            int n = m_items.Count;
            int size = m_bundle > 0 ? m_bundle : n;
            for (int i = 0; i < n; i += size)
            {
                int len = Math.Min(size, n - i);
                List<SAItem> items = new List<SAItem>(len);
                for (int j = 0; j < len; ++j)
                    items.Add(m_items[i + j]);
                yield return new SABundle(items);
            }
        }

        public void Close()
        {
        }

        #endregion

        /// <summary>
        /// A bundle of items; flushing it drops their results from the manager's cache.
        /// </summary>
        private class SABundle : ISABundle
        {
            private readonly List<SAItem> m_items;

            internal SABundle(List<SAItem> items)
            {
                m_items = items;
            }

            public IEnumerable<SAItem> Items
            {
                get { return m_items; }
            }

            public void Flush()
            {
                SAManager.Instance.Remove(m_items);
            }
        }
    }
}
