using System;
using CylaTec.TimeSeries.SimpleTS.Data;
namespace CylaTec.TimeSeries.SimpleTS.Series
{
    /// <summary>
    /// this class is a TSData factory that uses an internal moniker
    /// to create a data block on demand. This is useful for creating
    /// compact object designs. This class is meant to be used in concert
    /// with ITSVariableProvider, where you use this class to equip
    /// an ITSVariable object with a data source.
    ///<p>
    /// Like a lot of Java objects, you can persist a TS moniker compactly
    /// by saving its source and id strings.
    ///</p>
    /// </summary>
    public class DynamicTSVariableProvider : ITSVariableProvider, IEquatable<ITSVariableProvider>
    {
        #region data members
        private readonly TSMoniker m_moniker;
        private String m_desc;
        private TSData m_data;
        #endregion

        #region constructors
        public DynamicTSVariableProvider(TSMoniker moniker, TSData data)
        {
            m_moniker = moniker;
            m_data = data;
            // moniker must not be null. Passing data here means Make returns it without loading.
            m_desc = moniker.Name;
        }
        #endregion

        #region properties
        public TSMoniker Moniker
        {
            get
            {
                return m_moniker;
            }
        }
        public TSData CurrentData
        {
            get
            {
                return m_data;
            }
        }
        #endregion

        /// <summary>
        /// get a description of the variable provider suitable for display
        /// </summary>
        public String Description
        {
            get
            {
                return m_desc;
            }
            set
            {
                m_desc = value;
            }
        }

        /// <summary>
        /// purge the data associated with this object, so the next call to Make()
        /// will reload the TSData block
        /// </summary>
        public void Refresh()
        {
            m_data = null;
        }

        /// <summary>
        /// make a TSData object from this object
        /// </summary>
        /// <returns></returns>
        public TSData Make()
        {
            // Loads only when nothing is cached. A null result is not cached, so the next call
            // tries again.
            if (m_data == null)
            {
                TS ts = TSFactory.Instance.CreateTS(m_moniker, TSInformationType.Data);
                // Loads only if the series does not already report a data state.
                if (ts != null && ts.HasData == TSStatus.Undefined)
                {
                    ts.Load(TSInformationType.Data);
                }
                m_data = ts != null ? ts.TSData : null;
            }
            return m_data;
        }

        /// <summary>
        /// see if this dynamic TS variable is equal to others
        /// </summary>
        public Boolean Equals(ITSVariableProvider other)
        {
            DynamicTSVariableProvider o = other as DynamicTSVariableProvider;
            if (o == null)
            {
                return false;
            }
            // Providers are equal when their monikers are equal; data and description are not
            // compared.
            return m_moniker.Equals(o.m_moniker);
        }
    }
}
