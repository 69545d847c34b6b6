/*
 * Carries a set of named time-series variables as XML. Copy exports each name in the manager
 * through AbstractXmlTSVariable.Create. CopyTo clears a manager and converts each entry back under
 * its name, and Create wraps CopyTo around a fresh manager.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using TSSXml;
using CylaTec.Design;
using CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace TSSXml.Regression
{
    [XmlRoot("tsVariables", Namespace = "ec/tss.core")]
    [XmlType("tsVariablesType", Namespace = "ec/tss.core")]
    public class XmlVariables : IXmlConverter<TSVariableManager>, IXmlInfoConverter<TSVariableManager>
    {
        const string NAME = "tsVariablesType";
        const string RNAME = "tsVariables";
        /// <summary>
        /// The element names staticTSVariable and dynamicTSVariable record each entry's runtime
        /// type.
        /// </summary>
        [XmlElement("staticTSVariable", Type = typeof(XmlStaticTSVariable))]
        [XmlElement("dynamicTSVariable", Type = typeof(XmlDynamicTSVariable))]
        public AbstractXmlTSVariable[] vars;

        public bool IsEmpty
        {
            get
            {
                return vars == null || vars.Length == 0;
            }
        }

        public bool CopyTo(TSVariableManager manager)
        {
            // The manager is emptied first, so its previous variables are lost even when
            // conversion then fails.
            manager.Clear();
            if (vars == null)
                return true;
            bool r = true;
            for (int i = 0; i < vars.Length; ++i)
            {
                // An entry with no name, or whose Convert returns null, is skipped and makes the
                // result false, but the remaining entries are still added.
                if (vars[i].name == null)
                    r = false;
                else
                {
                    ITSVariableProvider p = vars[i].Convert();
                    if (p != null)
                        manager.Set(vars[i].name, p);
                    else
                        r = false;
                }
            }

            return r;
        }
        #region IXmlConverter<VariableManager> Membres

        public TSVariableManager Create()
        {
            TSVariableManager manager = new TSVariableManager();
            // A partial load is discarded: any failed entry makes Create return null.
            if (CopyTo(manager))
                return manager;
            return null;
        }

        #endregion

        #region IXmlInfoConverter<VariableManager> Membres

        public void Copy(TSVariableManager t)
        {
            string[] names = t.Names();
            // A null name list leaves vars unchanged.
            if (names == null)
                return;
            vars = new AbstractXmlTSVariable[names.Length];
            for (int i = 0; i < names.Length; ++i)
                vars[i] = AbstractXmlTSVariable.Create(names[i], t[names[i]]);
        }

        #endregion

    }
}
