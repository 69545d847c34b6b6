/*
 * Keeps an ordered list of TS series, identified by their monikers, together with optional
 * metadata and a record of which information has been loaded. Every read or write of the list, the
 * metadata and the moniker cache is guarded by a lock on m_moniker. Mutators do nothing when the
 * collection is tied to a source, drop the cached moniker set so Contains rebuilds it, and notify
 * TSFactory only after the lock is released. TSFactory pushes loaded information back in through
 * Update. Load and Query skip the factory when the loaded information already covers the request.
 */
#region Using directives
using System;
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;

#endregion

namespace CylaTec.TimeSeries.SimpleTS.Series
{
    public class TSCollection : ITSIdentified, IDocumented, IEnumerable<TS>
    {
        #region Private Members

        /// <summary>
        /// This object is also the lock for all mutable state. It is readonly, so the lock's
        /// identity never changes.
        /// </summary>
        private readonly TSMoniker m_moniker;

        /// <summary>
        /// Add, Insert and both Append overloads skip series whose moniker is already present.
        /// Replace(IEnumerable) and Update add their series without that check.
        /// </summary>
        private readonly List<TS> m_ts = new List<TS>();

        private MetaData m_metadata;

        /// <summary>
        /// This is volatile because Load, Query, HasMetaData and Set read it without taking the
        /// lock.
        /// </summary>
        private volatile TSInformationType m_info;
        #endregion

        #region Constructors

        internal TSCollection() : base()
        {
            m_moniker = new TSMoniker();
            // The UserDefined state is what lets Set accept metadata on a collection made here.
            m_info = TSInformationType.UserDefined;
        }

        /// <summary>
        /// A moniker with a source starts with nothing loaded, so the first Load goes to the
        /// factory, and IsLocked is true from the start.
        /// </summary>
        internal TSCollection(TSMoniker moniker) : base()
        {
            m_moniker = moniker;
            if (m_moniker.Source == null)
                m_info = TSInformationType.UserDefined;
            else
                m_info = TSInformationType.None;
        }

        /// <summary>
        /// The series list is copied into m_ts, but the metadata object is held as given, not
        /// cloned.
        /// </summary>
        internal TSCollection(TSMoniker moniker, MetaData md,IList<TS> ts)
            : base()
        {
            m_moniker = moniker;
            m_metadata = md;
            if (ts != null)
                m_ts.AddRange(ts);
            m_info = TSInformationType.UserDefined;
        }
        #endregion

        #region TS Management

        public int Count
        {
            get
            {
                int cnt ;
                lock (m_moniker)
                {
                    cnt = m_ts.Count;
                }
                return cnt;
            }
        }

        /// <summary>
        /// The moniker is checked rather than the object reference, so a different TS with an equal
        /// moniker is refused. Contains takes the same lock again, which is allowed because Monitor
        /// locks are reentrant.
        /// </summary>
        public bool Add(TS ts)
        {
            if (IsLocked)
                return false;

            lock (m_moniker)
            {
                if (Contains(ts))
                    return false;
                m_ts.Add(ts);
                m_set = null;

            }

            TSFactory.Instance.Notify(this, TSInformationType.Definition, this);

            return true;
        }

        /// <summary>
        /// The duplicate check runs first, so a bad pos throws from List.Insert only for a series
        /// that is not already present.
        /// </summary>
        public bool Insert(int pos,TS ts)
        {
            if (IsLocked)
                return false;

            lock (m_moniker)
            {
                if (Contains(ts))
                    return false;

                m_ts.Insert(pos, ts);
                m_set = null;
            }
            TSFactory.Instance.Notify(this, TSInformationType.Definition, this);

            return true;
        }

        /// <summary>
        /// Series whose status is Undefined are loaded on demand here, which can be slow. A snapshot
        /// of the list is iterated, so the lock is not held while loading.
        /// </summary>
        public TSCollection Clean(bool empty)
        {
            // Invalid series are dropped. The result is a new collection with a fresh moniker and
            // no metadata. It is null when nothing is valid and empty is false, and otherwise it
            // may contain no series.
            List<TS> valid = new List<TS>();
            foreach (TS s in ToArray())
            {
                if (s.HasData == TSStatus.Valid)
                {
                    valid.Add(s);
                    continue;
                }

                if (s.HasData == TSStatus.Undefined )
                {
                    s.Load(TSInformationType.Data);
                    if (s.HasData == TSStatus.Valid)
                        valid.Add(s);
                }
            }

            if (valid.Count == 0 && !empty)
                return null;
            else
                return TSFactory.Instance.CreateTSCollection(new TSMoniker(), null,valid);
        }
        
        /// <summary>
        /// A series is kept if at least one value is neither NaN nor exactly cntVal. For example,
        /// with cntVal 0, [NaN,0,0] is dropped and [0,3] is kept. If cntVal is NaN, x != cntVal is
        /// always true, so only the NaN test filters.
        /// </summary>
        public TSCollection Clean(double cntVal,bool empty)
        {
            List<TS> valid = new List<TS>();
            foreach (TS s in ToArray())
            {
                if (s.HasData == TSStatus.Undefined )
                    s.Load(TSInformationType.Data);
                
                if (s.HasData == TSStatus.Valid)
                {
                    TSData d = s.TSData;
                    for (int j = 0; j < d.Length; ++j)
                    {
                        double x = d[j];
                        if (!double.IsNaN(x) && x != cntVal)
                        {
                            valid.Add(s);
                            break;
                        }
                    }
                }
            }

            if (valid.Count == 0 && !empty)
                return null;
            else
                return TSFactory.Instance.CreateTSCollection(new TSMoniker(), null, valid);
        }

        /// <summary>
        /// This is append to an existing collection
        /// only additions of new TS are honoured.
        /// </summary>
        public int Append(TSCollection c)
        {
            if (IsLocked)
                return 0;

            int cnt = 0;
            // The snapshot of c is taken before this lock is acquired, so the two collections'
            // locks are never held together.
            TS[] items = c.ToArray();
            lock (m_moniker)
            {
                List<TS> toAdd = new List<TS>();
                foreach(TS s in items)
                {
                    if (!Contains(s))
                        toAdd.Add(s);
                }
                if (toAdd.Count > 0)
                {
                    m_ts.AddRange(toAdd);
                    m_set = null;
                    cnt = toAdd.Count;
                }
            }

            if (cnt > 0)
                TSFactory.Instance.Notify(this, TSInformationType.Definition, this);

            return cnt;
        }

        /// <summary>
        /// This is append to an existing collection
        /// only additions of new TS are honoured.
        /// </summary>
        public int Append(IEnumerable<TS> c)
        {
            if (IsLocked)
                return 0;

            int cnt = 0;
            lock (m_moniker)
            {
                List<TS> toAdd = new List<TS>();
                foreach (TS s in c)
                {
                    if (!Contains(s) && !toAdd.Contains(s))
                        toAdd.Add(s);
                }
                if (toAdd.Count > 0)
                {
                    m_ts.AddRange(toAdd);
                    m_set = null;
                    cnt = toAdd.Count;
                }
            }

            if (cnt > 0)
                TSFactory.Instance.Notify(this, TSInformationType.Definition, this);

            return cnt;
        }

        /// <summary>
        /// Replaces the collections with the new list
        /// </summary>
        public bool Replace(IEnumerable<TS> c)
        {
            if (IsLocked)
                return false;

            lock (m_moniker)
            {
                m_ts.Clear();
                m_ts.AddRange(c);
                m_set = null;
            }
            TSFactory.Instance.Notify(this, TSInformationType.Definition, this);

            return true;
        }

        public bool Replace(TS s)
        {
            if (IsLocked)
                return false;
            
            lock (m_moniker)
            {
                // Returns true without any notification when s's moniker is already the only
                // entry.
                if (m_ts.Count == 1 && m_ts[0].Moniker.Equals(s.Moniker))
                    return true;

                m_ts.Clear();
                m_ts.Add(s);
                m_set = null;
            }
            TSFactory.Instance.Notify(this, TSInformationType.Definition, this);

            return true;
        }

        /// <summary>
        /// Only series that are present are removed, each one once. The return value is that count.
        /// </summary>
        public int Remove(IEnumerable<TS> c)
        {
            if (IsLocked)
                return 0;

            int cnt = 0;
            lock (m_moniker)
            {
                List<TS> toRemove = new List<TS>();
                foreach (TS s in c)
                {
                    if (Contains(s) && !toRemove.Contains(s))
                        toRemove.Add(s);
                }
                if (toRemove.Count > 0)
                {
                    foreach (TS s in toRemove)
                    {
                        m_ts.Remove(s);
                    }
                    m_set = null;
                    cnt = toRemove.Count;
                }
            }

            if (cnt > 0)
                TSFactory.Instance.Notify(this, TSInformationType.Definition, this);

            return cnt;
        }
        #endregion

        #region Member accessors
        /// <summary>
        /// An index outside the list throws from List, because there is no range check here.
        /// </summary>
        public TS this[int idx]
        {
            get
            {
                TS s;
                lock (m_moniker)
                {
                    s = m_ts[idx];
                }
                return s;
            }
        }

        public void Clear()
        {
            if (IsLocked)
                return ;
            lock (m_moniker)
            {
                // Clearing an empty collection returns early and sends no notification.
                if (m_ts.Count == 0)
                    return ;
                m_ts.Clear();
                m_set = null;
            }
            TSFactory.Instance.Notify(this, TSInformationType.Definition, this);
        }


        public bool Remove(TS s)
        {
            if (IsLocked)
                return false;

            lock (m_moniker)
            {
                if (!Contains(s))
                    return false;

                m_ts.Remove(s);
                m_set = null;
            }
            TSFactory.Instance.Notify(this, TSInformationType.Definition, this);
            
            return true;
        }
        /// <summary>
        /// There is no range check, so a bad pos throws from List.RemoveAt before any notification.
        /// </summary>
        public void RemoveAt(int pos)
        {
            if (IsLocked)
                return ;

            lock (m_moniker)
            {
                m_ts.RemoveAt(pos);
                m_set = null;
            }

            TSFactory.Instance.Notify(this, TSInformationType.Definition, this);
        }
        public void RemoveRange(int start, int n)
        {
            if (IsLocked)
                return;

            lock (m_moniker)
            {
                m_ts.RemoveRange(start, n);
                m_set = null;
            }

            TSFactory.Instance.Notify(this, TSInformationType.Definition, this);
        }

        /// <summary>
        /// This snapshot lets callers iterate without holding the lock while other threads change
        /// the list.
        /// </summary>
        public TS[] ToArray()
        {
            TS[] a;
            lock (m_moniker)
            {
                a = m_ts.ToArray();
            }
            return a;
        }

        /// <summary>
        /// The moniker set is rebuilt lazily after any change, so the first call after a change
        /// costs one pass over the list and later calls are hash lookups.
        /// </summary>
        public bool Contains(TS s)
        {
            bool contains;

            lock (m_moniker)
            {
                if (m_set == null)
                    buildSet();

                contains = m_set.Contains(s.Moniker);
            }
            return contains;
        }

        /// <summary>
        /// Both Search overloads iterate over a snapshot and return the first match.
        /// </summary>
        public TS Search(TSMoniker moniker)
        {
            foreach (TS s in ToArray())
            {
                if (s.Moniker.Equals(moniker))
                    return s;
            }
            return null;
        }

        /// <summary>
        /// Names are compared with ordinal, case-sensitive ==, and the first match in list order
        /// wins.
        /// </summary>
        public TS Search(String name)
        {
            foreach (TS s in ToArray())
            {
                if (s.Moniker.Name == name)
                    return s;
            }
            return null;
        }
        #endregion

        #region MetaData accessors
        public MetaData MetaData
        {
            get
            {
                MetaData md;
                lock (m_moniker)
                {
                    md = m_metadata;
                }
                return md;
            }
        }
        #endregion

        #region ITSIdentified Members

        public TSMoniker Moniker
        {
            get { return m_moniker; }
        }
        #endregion

        #region ITSC Members

        /// <summary>
        /// Returns an array typed as IList, so the caller gets a fixed-size snapshot, and Add or
        /// Remove on it throws NotSupportedException.
        /// </summary>
        public IList<TS> Elements()
        {
            IList<TS> list;
            lock (m_moniker)
            {
                list = m_ts.ToArray();
            }
            return list;
        }

        /// <summary>
        /// The copy holds the same TS objects, a cloned metadata object and the same name. Its
        /// information type comes from the factory and is not copied from this collection.
        /// </summary>
        public TSCollection MakeCopy()
        {
            TSCollection tsc = TSFactory.Instance.CreateTSCollection();

            lock (m_moniker)
            {
                if (m_metadata != null)
                    tsc.m_metadata = (MetaData)m_metadata.Clone();
                tsc.m_ts.AddRange(m_ts);
            }

            tsc.m_moniker.Name = m_moniker.Name;

            return tsc;
        }

        #region Information Management
        /// <summary>
        /// Load no matter what we have
        /// </summary>
        public bool Reload(TSInformationType type)
        {
            return TSFactory.Instance.Load(this, type);
        }

        /// <summary>
        /// If TSFactory.Encompass says the loaded information already covers type, this returns
        /// true without calling the factory.
        /// </summary>
        public bool Load(TSInformationType type)
        {
            if ( TSFactory.Encompass(m_info, type) )
                return true;
            else
                return TSFactory.Instance.Load(this, type);
        }

        public bool Query(TSInformationType type)
        {
            if ( TSFactory.Encompass(m_info, type) )
                return true;
            else
                return TSFactory.Instance.Query(this, type);
        }

        public TSInformationType InformationType
        {
            get
            {
                TSInformationType v;
                lock (m_moniker)
                {
                    v = m_info;
                }
                return v;
            }
        }

        /// <summary>
        /// Gives Undefined unless the information type is All, MetaData or UserDefined. Within
        /// those types, the result depends only on whether metadata is present.
        /// </summary>
        public TSStatus HasMetaData
        {
            get
            {
                if (m_info == TSInformationType.All || m_info == TSInformationType.MetaData || m_info == TSInformationType.UserDefined)
                {
                    if (m_metadata != null)
                    {
                        return TSStatus.Valid;
                    }
                    else
                    {
                        return TSStatus.Invalid;
                    }
                }
                else
                {
                    return TSStatus.Undefined;
                }
            }
        }
        #endregion Information Management

        /// <summary>
        /// This is thread safe and atomic.
        /// </summary>
        internal void Update(TSCollectionInformation info,IList<TS> updated)
        {
            lock (m_moniker)
            {
                // The metadata is replaced only when the incoming information carries metadata.
                if (info.HasMetaData)
                    m_metadata = info.MetaData;

                // Existing series are updated in place and reported through updated. Newly created
                // ones are not reported. m_set is reset so that Contains rebuilds it.
                if (info.HasDefinition)
                {
                    // The whole list is rebuilt from info.Items in their order, so series missing
                    // from the update are dropped.
                    m_ts.Clear();
                    m_set = null;
                    foreach (TSInformation ti in info.Items)
                    {
                        // Reusing the factory's existing TS object means any other holder of that
                        // object also sees this update.
                        TS s = TSFactory.Instance.GetTS(ti.Moniker);
                        if (s != null)
                        {
                            s.Update(ti);
                            if (updated != null)
                                updated.Add(s);
                        }
                        else
                        {
                            s = TSFactory.Instance.CreateTS(ti);
                        }
                        m_ts.Add(s);
                    }
                }
                // Information types build up through Union, so a Definition load followed by a
                // MetaData load keeps both.
                m_info = TSFactory.Union(m_info, info.Type);
            }
        }

        public bool Set(MetaData md)
        {
            // Only user-defined collections accept metadata, and this check is made before the
            // lock is taken.
            if (m_info != TSInformationType.UserDefined)
                return false;

            lock (m_moniker)
            {
                m_metadata = md;
            }

            TSFactory.Instance.Notify(this, TSInformationType.MetaData, this);

            return true;
        }

        public bool IsLocked
        {
            get
            {
                // A collection tied to a source refuses every mutator. Only the factory's Update
                // can change it.
                return m_moniker.Source != null;
            }
        }
        #endregion

        #region Auxiliaries
        /// <summary>
        /// Holds the monikers of m_ts for fast membership tests. Null marks it stale, and every
        /// mutator sets it to null.
        /// </summary>
        private volatile HashSet<TSMoniker> m_set;

        private void buildSet()
        {
            m_set = new HashSet<TSMoniker>();
            foreach (TS s in m_ts)
            {
                m_set.Add(s.Moniker);
            }
        }
        #endregion
        #region IEnumerable<TS> Members

        /// <summary>
        /// Enumerates a snapshot, so changes made during a foreach do not break the iteration and
        /// are not seen by it.
        /// </summary>
        public IEnumerator<TS> GetEnumerator()
        {
            return this.Elements().GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
