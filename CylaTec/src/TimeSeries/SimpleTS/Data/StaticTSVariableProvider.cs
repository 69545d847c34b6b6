/*
 * Provides a variable that holds a fixed copy of a series taken at construction. Refresh changes
 * nothing, and equality compares only the stored data.
 */
using System;

namespace CylaTec.TimeSeries.SimpleTS.Data
{
    public class StaticTSVariableProvider : ITSVariableProvider, IEquatable<ITSVariableProvider>
    {
        TSData m_data;
        string m_desc = String.Empty;

        #region Construction
        public StaticTSVariableProvider(TSData data)
        {
            // Copies the series so that later changes by the caller do not reach this provider.
            m_data = new TSData(data);
        }
        #endregion

        #region ITSVariableProvider Members

        public TSData Make()
        {
            // Returns the stored instance itself, so a caller who modifies it changes what every
            // later call returns.
            return m_data;
        }

        public string Description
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

        public void Refresh()
        {
        }

        #endregion

        #region IEquatable<ITSVariableProvider> Members

        public bool Equals(ITSVariableProvider other)
        {
            StaticTSVariableProvider s = other as StaticTSVariableProvider;
            if (s == null)
                return false;
            // Description takes no part in equality, and providers of any other type never compare
            // equal.
            return m_data.Equals(s.m_data);
        }

        #endregion
    }
}
