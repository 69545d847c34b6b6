/*
 * Holds an ordered list of seasonal-adjustment items with metadata, a moniker and a dirty flag.
 * Items are identified by Key for Contains, Search and Add, and by reference in Replace. The
 * Refresh overloads rebuild unlocked items with a new specification from SAManager.Instance,
 * either under a given estimation policy or under the last-outliers policy with a restricted
 * domain. Every mutating member sets m_dirty, and IsDirty also asks each item, so ResetDirty
 * clears both levels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace CylaTec.SeasonalAdjustment.SAProcessing
{
    public class SAProcessing : IDocumented, ITSIdentified,ICloneable
    {
        /// <summary>
        /// Order matters: Refresh writes replacements back at the index found by Search, and the
        /// indexer and Remove(int) are positional.
        /// </summary>
        List<SAItem> m_items = new List<SAItem>();
        MetaData m_metadata = new MetaData();
        /// <summary>
        /// Collection-level change flag; items carry their own dirty state as well.
        /// </summary>
        bool m_dirty;

        TSMoniker m_moniker;
        
        public const string TIMESTAMP = "TimeStamp";
        public const string OWNER = "Owner";

        public SAProcessing()
        {
            
            m_moniker = new TSMoniker();
        }

        public SAProcessing(TSMoniker moniker)
        {
            
            m_moniker = moniker;
        }

        /// <summary>
        /// Copies the items through the SAItem copy constructor but starts with a fresh moniker and
        /// fresh metadata, so IsNew is true for the copy. The copy is dirty only when it has items.
        /// </summary>
        public SAProcessing(SAProcessing processing)
        {
            m_moniker = new TSMoniker();
            foreach (SAItem item in processing.m_items)
            {
                m_items.Add(new SAItem(item));
            }
            m_dirty = m_items.Count > 0;
        }

        /// <summary>
        /// Builds a new processing with fresh metadata and moniker, in which each item is
        /// re-specified under the policy; SAManager supplies each specification.
        /// </summary>
        public static SAProcessing New(SAProcessing oldprocessing, EstimationPolicyType policy)
        {
            SAProcessing newprocessing = new SAProcessing();
            ISASpecification specification;
            foreach (SAItem item in oldprocessing.m_items)
            {
                specification = SAManager.Instance.CreateSpecification(item, policy, null);
                newprocessing.m_items.Add(item.NewSpecification(specification, policy));
            }
            return newprocessing;
        }

        /// <summary>
        /// Marks the processing dirty even when the item list is empty.
        /// </summary>
        public static void Update(SAProcessing curprocessing)
        {
            foreach (SAItem item in curprocessing.m_items)
            {
                SAManager.Instance.Update(item, SAManager.Instance.Result(item));
            }
            curprocessing.m_dirty = true;
        }

        #region Methods

        /// <summary>
        /// Locked items get no entry in the result, and items not found by Key get a null. With
        /// items {A locked, B absent, C}, for example, the result is {null, newC}.
        /// </summary>
        public IList<SAItem> Refresh(IList<SAItem> items, EstimationPolicyType policy)
        {
            if (policy == EstimationPolicyType.LastOutliers) return Refresh(items, (TSPeriodSelector)null);
            else
            {
                List<SAItem> result = new List<SAItem>();
                foreach (SAItem item in items)
                {
                    if (item.IsLocked) continue;
                    int index = Search(item);
                    if (index < 0) result.Add(null);
                    else
                    {
                        // The series is unfrozen before the new specification is built, so the
                        // refreshed item works on the unfrozen series.
                        TS ts = item.Series.Unfreeze();
                        ISASpecification spec = SAManager.Instance.CreateSpecification(item, policy, null);
                        SAItem newitem = item.NewSpecification(ts, spec, policy);
                        result.Add(newitem);
                        m_items[index] = newitem;
                        m_dirty = true;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// An item whose series has no data is added to the result unchanged and not replaced in
        /// the collection.
        /// </summary>
        public IList<SAItem> Refresh(IList<SAItem> items, TSPeriodSelector outliersCutoff)
        {
            List<SAItem> result = new List<SAItem>();
            foreach (SAItem item in items)
            {
                if (item.IsLocked) continue;
                int index = Search(item);
                if (index < 0) result.Add(null);
                else
                {
                    if (item.Series.TSData == null) { result.Add(item); continue; }
                    TSDomain dm = item.Series.TSData.Domain;
                    // A null cutoff falls back to the data domain reduced by one year's worth of
                    // periods via Drop(0, Frequency), for example 12 for monthly data.
                    if (outliersCutoff != null) dm = dm.Select(outliersCutoff);
                    else dm = dm.Drop(0, dm.Frequency);
                    TS ts = item.Series.Unfreeze();
                    ISASpecification spec = SAManager.Instance.CreateSpecification(item, EstimationPolicyType.LastOutliers, dm);
                    SAItem newitem = item.NewSpecification(ts, spec, EstimationPolicyType.LastOutliers);
                    result.Add(newitem); 
                    m_items[index] = newitem;
                    m_dirty = true;

                }
            }
            return result;
        }

        /// <summary>
        /// Same as the list overload, but walks the whole collection in place and returns nothing.
        /// </summary>
        public void Refresh(EstimationPolicyType policy)
        {
            if (policy == EstimationPolicyType.LastOutliers)
            {
                Refresh((TSPeriodSelector)null);
                return;
            }
            int count = m_items.Count;
            for (int i = 0; i < count; i++)
            {
                SAItem item = m_items[i];
                if (item.IsLocked) continue;
                {
                    TS ts = item.Series.Unfreeze();
                    ISASpecification spec = SAManager.Instance.CreateSpecification(item, policy, null);
                    SAItem newitem = item.NewSpecification(ts, spec, policy);
                    m_items[i] = newitem;
                    m_dirty = true;
                }
            }
        }
       
        /// <summary>
        /// Items whose series has no data are skipped here, as in the list overload.
        /// </summary>
        public void Refresh(TSPeriodSelector outliersCutoff)
        {
            // The count is read once; the loop only replaces entries, so the length does not
            // change during iteration.
            int count = m_items.Count;
            for (int i = 0; i < count; i++)
            {

                SAItem item = m_items[i];
                if (item.IsLocked) continue;
                if (item.Series.TSData == null) continue;  
                TSDomain dm = item.Series.TSData.Domain;
                if (outliersCutoff != null) dm = dm.Select(outliersCutoff);
                else dm = dm.Drop(0, dm.Frequency);
                TS ts = item.Series.Unfreeze();
                ISASpecification spec = SAManager.Instance.CreateSpecification(item, EstimationPolicyType.LastOutliers, dm);
                SAItem newitem = item.NewSpecification(ts, spec, EstimationPolicyType.LastOutliers);
                m_items[i] = newitem;
                m_dirty = true;

            }
        }

        #region UI methods

        public void SetContext(TSContext context)
        {
            foreach (SAItem item in m_items)
            {
                item.SetContext(context);
            }
        }
        #endregion
        #endregion

        #region implement methods

        /// <summary>
        /// Membership is by Key, not by reference.
        /// </summary>
        public bool Contains(SAItem item)
        {
            foreach (SAItem current in m_items)
            {
                if (item.Key == current.Key)
                    return true;
            }
            return false;
        }

        public int Search(SAItem item)
        {
            for (int i = 0, ie = m_items.Count; i < ie; i++)
            {
                if (m_items[i].Key == item.Key)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Duplicates by Key are ignored silently, and the dirty flag is left untouched in that
        /// case.
        /// </summary>
        public void Add(SAItem item)
        {
            if (Contains(item))
                return;
            m_items.Add(item);
            m_dirty = true;
        }

        public void AddRange(IEnumerable<SAItem> items)
        {
            foreach (SAItem item in items)
            {
                if (!Contains(item))
                {
                    m_items.Add(item);
                    m_dirty = true;
                }
            }
        }

        /// <summary>
        /// Wraps each series in a new item with the default specification, without any duplicate
        /// check; the flag is set even when the sequence is empty.
        /// </summary>
        public void AddRange(ISASpecification defspec, IEnumerable<TS> ts)
        {
            foreach (TS item in ts)
            {
                m_items.Add(new SAItem(defspec, item));
            }
            m_dirty = true;
        }

        public void Remove(int idx)
        {
            m_items.RemoveAt(idx);
            m_dirty = true;
        }

        public void RemoveRange(int start, int count)
        {
            m_items.RemoveRange(start, count);
            m_dirty = true;
        }

        /// <summary>
        /// Sets the dirty flag even when the item was not in the list.
        /// </summary>
        public void Remove(SAItem item)
        {
            m_items.Remove(item);
            m_dirty = true;
        }

        /// <summary>
        /// Matches by reference, unlike Contains and Search; returns false for a locked old item or
        /// when no match is found.
        /// </summary>
        public bool Replace(SAItem olditem, SAItem newitem)
        {
            if (olditem.IsLocked)
                return false;
            for (int i = 0; i < m_items.Count; i++)
            {
                if (m_items[i] == olditem)
                {
                    m_items[i] = newitem;
                    m_dirty = true;
                    return true;
                }
            }
            return false;
        }

        public int Count
        {
            get { return m_items.Count; }
        }

        public SAItem this[int idx]
        {
            get 
            { 
                return m_items[idx]; 
            }
            // Assigning over a locked item is ignored without any error.
            set 
            {
                if (!m_items[idx].IsLocked)
                {
                   m_items[idx] = value;
                   m_dirty = true;
                }
            }
        }
    
        /// <summary>
        /// True for an empty collection.
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                foreach (SAItem item in m_items)
                {
                    if (item.EstimationSpecification == null || item.Series == null)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// An item counts as processed only when its status is past Unprocessed and SAManager
        /// reports it computed; an empty collection is processed.
        /// </summary>
        public bool IsProcessed
        {
            get
            {
                foreach (SAItem item in m_items)
                {
                    if (item.Status == SAItemStatus.Unprocessed || !SAManager.Instance.IsComputed(item))
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// A processing is new until its metadata holds a non-empty TimeStamp entry.
        /// </summary>
        public bool IsNew
        {
            get
            {
                string t = m_metadata.Get(TIMESTAMP);
                return string.IsNullOrEmpty(t);
            }
        }

        /// <summary>
        /// Returns the live internal list; changes made through it bypass the dirty flag.
        /// </summary>
        public IList<SAItem> Items()
        {
            return m_items;
        }

        public bool IsDirty
        {
            get
            {
                if (m_dirty)
                    return true;
                foreach (SAItem item in m_items)
                {
                    if (item.IsDirty)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Clears the collection flag and each item's flag, so IsDirty becomes false until the next
        /// change.
        /// </summary>
        public void ResetDirty()
        {
            m_dirty = false;

            foreach (SAItem item in m_items)
            {
                item.ResetDirty();
            }
        }

        public MetaData MetaData
        {
            get { return m_metadata; }
        }

        public TSMoniker Moniker
        {
            get { return m_moniker; }
            set 
            { 
                m_moniker = value;
            }
        }
        #region ICloneable Members
        /// <summary>
        /// Goes through the copy constructor, so the clone has a new moniker and empty metadata.
        /// </summary>
        public object Clone()
        {
            return new SAProcessing(this);
        }
    #endregion
    #endregion
    }
}
