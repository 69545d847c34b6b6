/*
 * A time series identified by a moniker, whose data and metadata are loaded on demand through the
 * TSFactory singleton. m_info records which parts the factory has supplied, and the guarded reads
 * and writes lock on the moniker. Freeze makes a user-defined copy that stores the source moniker
 * in its metadata, and Unfreeze rebuilds a factory-backed series from those entries. Set works
 * only on user-defined series and notifies the factory, while Update merges information coming
 * from the factory.
 */
using System;
using System.Collections.Generic;

namespace CylaTec.TimeSeries.SimpleTS.Series
{
    /// <summary>
    /// A time series identified by its moniker, with its metadata and data.
    /// </summary>
    public class TS : IDocumented, ITSIdentified
    {
        #region Variables
        /// <summary>
        /// Readonly because it also serves as the lock object for the mutable fields.
        /// </summary>
        private readonly TSMoniker m_moniker;
        private MetaData m_metadata = null;
        private Data.TSData m_data = null;
        /// <summary>
        /// Volatile because Load, Query and the Set methods read it without taking the lock.
        /// </summary>
        private volatile TSInformationType m_info;

        /// <summary>
        /// Metadata keys in which Freeze records the source, the id and the time of freezing.
        /// </summary>
        private const string SOURCE = "tsmoniker.source";
        private const string ID = "tsmoniker.id";
        private const string DATE = "timestamp";

        #endregion

        #region Construction

        internal TS()
        {
            m_moniker = new TSMoniker();
            m_info = TSInformationType.UserDefined;
        }
        internal TS(TSMoniker moniker)
        {
            m_moniker = moniker;
            // Only a moniker without a source marks the series as user-defined; otherwise m_info
            // keeps its default value until Update.
            if (moniker.Source == null)
                m_info = TSInformationType.UserDefined;
        }
        internal TS(TSMoniker moniker, MetaData md, Data.TSData d)
        {
            m_moniker = moniker;
            m_metadata = md;
            m_data = d;
            m_info = TSInformationType.UserDefined;
        }
        #endregion //Construction

        #region Properties and Methods

        #region IDocumented Members

        public MetaData MetaData
        {
            get
            {
                
                lock (m_moniker)
                {
                    return m_metadata;
                    
                }
            }
        }
        #endregion

        #region ITSIdentified Members

        public TSMoniker Moniker
        {
            get { return m_moniker; }
        }

        #endregion

        public Data.TSData TSData
        {
            get
            {
                
                lock (m_moniker)
                {
                    return m_data;
                    
                }
            }
        }
        
        public TS Freeze()
        {
            // An already frozen series is returned as is.
            if (IsFrozen)
                return this;
            Data.TSData td;
            MetaData md;
            TSMoniker mr;
            TS ts;
            lock (m_moniker)
            {
                // Loads everything first so the copy includes both data and metadata. Update locks
                // the same monitor, which is re-entrant for this thread.
                Load(TSInformationType.All);
                td = m_data == null ? null : new Data.TSData(this.m_data);
                lock (m_moniker)
                {
                    md = new MetaData();
                    if (m_metadata != null)
                        md = new MetaData(m_metadata);
                    if (m_moniker.Source != null)
                        md.Set(SOURCE, m_moniker.Source);
                    if (m_moniker.Id != null)
                        md.Set(ID, m_moniker.Id);
                    // Stamps the freezing time, formatted with the invariant culture.
                    md.Set(DATE, DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    // The copy's moniker keeps only the name. IsFrozen needs both the SOURCE and
                    // ID keys, so freezing a series without a source or id gives a copy that is
                    // not seen as frozen.
                    mr = new TSMoniker(null, null, m_moniker.Name);
                    ts = TSFactory.Instance.CreateTS(mr, md, td);
                }
            }
            return ts;
        }
        public bool IsFrozen
        {
            get
            {
                
                lock (m_moniker)
                {
                    // Frozen means the moniker has no source or id, and the metadata holds both
                    // the SOURCE and ID keys.
                    if (m_moniker.Source != null || m_moniker.Id != null)
                        return false;
                    if (m_metadata == null)
                        return false;
                    if (m_metadata.Dictionary.ContainsKey(SOURCE) && m_metadata.Dictionary.ContainsKey(ID))
                        return true;
                    return false;
                    
                }
            }
        }
        public TS Unfreeze()
        {
            lock (m_moniker)
            {
                if (m_moniker.Source != null || m_moniker.Id != null)
                    return this;
                if (m_metadata == null)
                    return this;
                string source;
                string id;
                // Both keys are needed to rebuild the moniker; if either is absent, the series is
                // returned unchanged.
                if (!(m_metadata.Dictionary.TryGetValue(SOURCE, out source) && m_metadata.Dictionary.TryGetValue(ID, out id)))
                    return this;
                TSMoniker mr = new TSMoniker(source, id, m_moniker.Name);
                // The rebuilt series starts with no information, so its data is loaded later on
                // demand.
                return TSFactory.Instance.CreateTS(mr, TSInformationType.None);
            }
        }
        public bool Load(TSInformationType type)
        {
            // Calls the factory only when the parts already held do not cover the requested type.
            if (TSFactory.Encompass(m_info, type))
                return true;
            return TSFactory.Instance.Load(this, type);
        }
        public bool Query(TSInformationType type)
        {
            if (TSFactory.Encompass(m_info, type))
                return true;
            return TSFactory.Instance.Query(this, type);
        }
        public bool Reload(TSInformationType type)
        {
            // Always calls the factory, even when the parts are already held.
            return TSFactory.Instance.Load(this, type);
        }
        public TSInformationType InformationType
        {
            get
            {
                
                lock (m_moniker)
                {
                    return m_info;
                    
                }
            }
        }
        public TSStatus HasData
        {
            get
            {
                
                lock (m_moniker)
                {
                    // Invalid means the data should be present but is null; Undefined means it was
                    // never requested.
                    if (m_info == TSInformationType.All || m_info == TSInformationType.Data || m_info == TSInformationType.UserDefined)
                        return m_data == null ? TSStatus.Invalid : TSStatus.Valid;
                    return TSStatus.Undefined;
                    
                }
            }
        }
        public TSStatus HasMetaData
        {
            get
            {
                lock (m_moniker)
                {
                    if (m_info == TSInformationType.All || m_info == TSInformationType.MetaData || m_info == TSInformationType.UserDefined)
                        return m_metadata == null ? TSStatus.Invalid : TSStatus.Valid;
                    return TSStatus.Undefined;
                    
                }
            }
        }
        #region Internal Implementation
        internal void Update(TSInformation info)
        {
            
            lock (m_moniker)
            {
                // Replaces only the parts that info carries, then widens m_info to the union of
                // the old and new types.
                if (info.HasData)
                    m_data = info.Data;
                if (info.HasMetaData)
                    m_metadata = info.MetaData;
                m_info = TSFactory.Union(m_info, info.Type);
            
	        }
        }

        public bool Set(Data.TSData data)
        {
            // Only user-defined series accept new data; any other series returns false unchanged.
            if (m_info != TSInformationType.UserDefined)
                return false;
            m_data = data;
            TSFactory.Instance.Notify(this, TSInformationType.Data, this);
            return true;
        }

        public bool Set(MetaData md)
        {
            if (m_info != TSInformationType.UserDefined)
                return false;
            m_metadata = md;
            TSFactory.Instance.Notify(this, TSInformationType.MetaData, this);
            return true;
        }
        
        /// <summary>
        /// Replaces both parts and notifies the factory with the All type.
        /// </summary>
        public bool Set(Data.TSData data, MetaData md)
        {
            if (m_info != TSInformationType.UserDefined)
                return false;
            m_data = data;
            m_metadata = md;
            TSFactory.Instance.Notify(this, TSInformationType.All, this);
            return true;
        }
        #endregion
        #endregion
    }

}
