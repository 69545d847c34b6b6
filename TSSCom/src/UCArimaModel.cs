/*
 * Wraps an unobserved components model for COM callers. The library UCModel holds the ARIMA
 * components, and m_names holds one name per component at the same index. Clear and Add keep the
 * two lists in step. Access by index or through the enumerator wraps each component in an
 * ArimaModel that carries its name. Lookups by name ignore case and return the first match, and
 * Model exposes the aggregate model as a wrapper named "Model".
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;
using CylaTec.Arima;
using CylaTec.UCArima;

namespace TSSCom
{
    /// <summary>
    /// An unobserved components model made of ARIMA components.
    /// </summary>

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IUCArimaModel))]
    public class UCArimaModel : IUCArimaModel
    {
        CylaTec.UCArima.UCModel m_instance;
        /// <summary>
        /// Entry i names component i. The indexer, the enumerator and the name lookups assume at
        /// least as many names as components.
        /// </summary>
        List<string> m_names = new List<string>();
        
        public UCArimaModel() {
            m_instance = new CylaTec.UCArima.UCModel();
        }
         
        /// <summary>
        /// Creates a new instance, using the names of the components
        /// </summary>
        public UCArimaModel(CylaTec.UCArima.UCModel ucm, IEnumerable<string> names)
        {
            m_instance = ucm;
            // Without names, defaults are numbered from 1, so three components get "Component-1"
            // through "Component-3".
            if (names != null)
                m_names.AddRange(names);
            else
                for (int i = 1; i <= ucm.ComponentsCount; i++)
                    m_names.Add("Component-" + i.ToString());
        }

        #region IUCArimaModel Members

        /// <summary>
        /// Builds a snapshot list up front, so components added later are not seen by an enumerator
        /// already obtained.
        /// </summary>
        IEnumerator IUCArimaModel.GetEnumerator()
        {
            List<ArimaModel> ams = new List<ArimaModel>();
            for (int i = 0; i < m_instance.ComponentsCount; i++)
            {
                ArimaModel ar = new ArimaModel(m_instance.Component(i), m_names[i]);
                ams.Add(ar);
            }
            return ams.GetEnumerator();
        }

        void IUCArimaModel.Clear()
        {
            m_instance.Clear();
            m_names.Clear();
        }

        /// <summary>
        /// Converts through ArimaModel.Create, so any IArimaModel works. Its name is appended as
        /// given, even when empty or already used; with a duplicate, name lookups find only the
        /// earlier component.
        /// </summary>
        void IUCArimaModel.Add(IArimaModel arima)
        {
            CylaTec.Arima.ArimaModel m = ArimaModel.Create(arima);
            m_instance.AddComponent(m);
            m_names.Add(arima.Name);
        }

        /// <summary>
        /// The index is checked by the library and by the name list.
        /// </summary>
        IArimaModel IUCArimaModel.this[int idx]
        {
            get {
                IArimaModel arima =  new ArimaModel ( m_instance.Component(idx)) ;
                arima.Name = m_names[idx];
                return arima;
            }
        }

        object IUCArimaModel.Model
        {
            get
            {
                // Copy-constructs from the aggregate model, so the returned wrapper does not share
                // it.
                CylaTec.Arima.ArimaModel mm = new CylaTec.Arima.ArimaModel(m_instance.Model);
                IArimaModel arima = new ArimaModel(mm);
                arima.Name = "Model";
                return arima;
            }
        }

        #endregion

        #region IUCArimaModel Members


        string[] IUCArimaModel.Components
        {
            get
            {
                return m_names.ToArray();
            }
        }

        /// <summary>
        /// name must not be null, since Equals is called on it. The comparison uses the invariant
        /// culture and ignores case, so "trend" matches "Trend". Returns null when nothing matches.
        /// </summary>
        IArimaModel IUCArimaModel.Component(string name)
        {
            for (int i = 0; i < m_names.Count; i++)
                if (name.Equals(m_names[i], StringComparison.InvariantCultureIgnoreCase))
                {
                    IArimaModel arima = new ArimaModel( m_instance.Component(i)) ;
                    arima.Name = m_names[i];
                    return arima;
                }
            return null;
        }

        /// <summary>
        /// Uses the same lookup but returns the library complement of the matched component, named
        /// with a " (complement)" suffix.
        /// </summary>
        IArimaModel IUCArimaModel.Complement(string name)
        {
            for (int i = 0; i < m_names.Count; i++)
                if (name.Equals(m_names[i], StringComparison.InvariantCultureIgnoreCase))
                {
                    IArimaModel arima = new ArimaModel( m_instance.Complement(i)) ;
                    arima.Name = m_names[i] + " (complement)";
                    return arima;
                }
            return null;
        }
        #endregion
    }
}
