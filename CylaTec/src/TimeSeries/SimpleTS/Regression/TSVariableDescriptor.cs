/*
 * Describes a regression variable by name, an optional lag slot and a component effect, and
 * resolves it through a TSVariableManager into a plain, single-lagged or multi-lagged time series
 * variable. Lags 0 to 0 mean no slot. ToString renders the description, for example "x" with no
 * slot, "x[2]" for a single lag of 2, and "x[1 : 3]" for lags 1 to 3.
 */
using System;
using System.Linq;
using System.Text;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    public class TSVariableDescriptor : ICloneable, IEquatable<TSVariableDescriptor>
    {
        public TSVariableDescriptor() { }

        public TSVariableDescriptor(string name)
        {
            m_name = name;
        }

        public override string ToString()
        {
            // A descriptor without a name renders as an empty string even when lags are set.
            if (m_name == null)
                return string.Empty;

            StringBuilder txt = new StringBuilder();
            txt.Append(m_name);
            if (m_firstlag != 0 || m_lastlag != 0)
            {
                txt.Append('[').Append(m_firstlag);
                if (m_firstlag != m_lastlag)
                    txt.Append(" : ").Append(m_lastlag);
                txt.Append(']');
            }
            return txt.ToString();
        }


        /// <summary>
        /// Returns null when the manager has no provider for the name or the provider makes no
        /// data. The data are wrapped as a TSVariable labelled with the name, with an unset effect
        /// (0) replaced by ComponentType.Series.
        /// </summary>
        public ITSVariable ToTSVariable(TSVariableManager mgr)
        {
            // building the main ITSVariable
            ITSVariableProvider prov = mgr[m_name];
            if (prov == null)
                return null;

            TSData data = prov.Make();
            if (data == null)
                return null;

            TSVariable main = new TSVariable(data, m_effect == 0 ? ComponentType.Series : m_effect);
            main.SetDescription(m_name);
            if (m_firstlag == 0 && m_lastlag == 0)
                return main;

            // Equal non-zero lags give one lagged variable; a range such as 1 to 3 gives a set of
            // lagged variables.
            if (m_firstlag == m_lastlag)
                return new LaggedTSVariable(main, m_firstlag);
            return new LaggedTSVariables(main, m_firstlag, m_lastlag);

        }

        #region Properties

        /// <summary>
        /// Name of the variable
        /// </summary>
        public string Name { get { return m_name; } set { m_name = value; } }

        /// <summary>
        /// Size of the first lag of the slot. 0 of no slot used.
        /// </summary>
        public int FirstLag { get { return m_firstlag; } }

        /// <summary>
        /// Size of the last lag of the slot. 0 of no slot used.
        /// </summary>
        public int LastLag { get { return m_lastlag; } }

        /// <summary>
        /// Equal bounds are allowed and mean a single lag, and setting 0 and 0 removes the slot; a
        /// start after the end throws TSException and leaves the lags unchanged.
        /// </summary>
        public void SetLags(int start, int end)
        {
            if (start > end)
                throw new TSException("Invalid lags");
            m_firstlag = start;
            m_lastlag = end;
        }

        /// <summary>
        /// TSVariable effect
        /// </summary>
        public ComponentType Effect { get { return m_effect; } set { m_effect = value; } }

        #endregion Properties

        #region ICloneable Members

        /// <summary>
        /// Copies the name, both lags and the effect into a new descriptor.
        /// </summary>
        public object Clone()
        {
            TSVariableDescriptor res = new TSVariableDescriptor(m_name);
            res.m_firstlag = m_firstlag;
            res.m_lastlag = m_lastlag;
            res.m_effect = m_effect;
            return res;
        }

        #endregion

        private ComponentType m_effect;

        #region IEquatable<TSVariableDescriptor> Members

        /// <summary>
        /// Compares the lags and the name but not the effect, so descriptors that differ only in
        /// effect are equal; a null argument throws.
        /// </summary>
        public bool Equals(TSVariableDescriptor other)
        {
            return
                other.m_firstlag == m_firstlag &&
                other.m_lastlag == m_lastlag &&
                other.m_name == m_name;
        }

        #endregion
        #region Fields
        private string m_name;
        // Slot
        private int m_firstlag;
        private int m_lastlag;
        #endregion
    }
}
