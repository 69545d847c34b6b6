/*
 * Converts regression parameters between the COM IParameter form and the toolkit Parameter, one at
 * a time or as arrays. It also wraps a toolkit Parameter so COM clients can read and edit its
 * type, value and standard error. The static Create methods build new objects from the source's
 * values. The constructor that takes a toolkit Parameter keeps that same object, so property
 * setters change it in place.
 */
using System;
using CylaTec.TimeSeries.SimpleTS.Regression;
using System.Runtime.InteropServices;

namespace TSSCom
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IParameter))]
	public class Parameter : IParameter
	{

        /// <summary>
        /// The wrapped toolkit parameter. Every IParameter member reads or writes it directly and
        /// keeps no local copy.
        /// </summary>
        private CylaTec.TimeSeries.SimpleTS.Regression.Parameter m_instance;
        /// <summary>
        /// The standard error is set after construction because the constructor takes only value
        /// and type.
        /// </summary>
        public static CylaTec.TimeSeries.SimpleTS.Regression.Parameter Create(IParameter x)
        {
            if (x == null)
                return null;
            // Reads only through the IParameter getters, so any IParameter implementation can be
            // converted, not only this class.
            CylaTec.TimeSeries.SimpleTS.Regression.Parameter y = new CylaTec.TimeSeries.SimpleTS.Regression.Parameter(x.Value, x.Type);
            y.Stde = x.StdError;
            return y;
        }
        /// <summary>
        /// Null elements map to null through the single-item Create.
        /// </summary>
        public static CylaTec.TimeSeries.SimpleTS.Regression.Parameter[] Create(IParameter[] x)
        {
            if (x == null)
                return null;
            // The result keeps the length and order of x, so index i in one matches index i in the
            // other.
            CylaTec.TimeSeries.SimpleTS.Regression.Parameter[] p = new CylaTec.TimeSeries.SimpleTS.Regression.Parameter[x.Length];
            for (int i = 0; i < x.Length; i++)
                p[i] = Create(x[i]);
            return p;
        }
        /// <summary>
        /// Null entries stay null in the result array.
        /// </summary>
        public static IParameter[] Create(CylaTec.TimeSeries.SimpleTS.Regression.Parameter[] p)
        {
            if (p == null)
                return null;
            IParameter[] v = new IParameter[p.Length];
            for (int i = 0; i < p.Length; i++)
                if (p[i] != null)
                    v[i] = new Parameter(p[i]);
            return v;
        }

        public Parameter()
        {
            m_instance = new CylaTec.TimeSeries.SimpleTS.Regression.Parameter();
        }
        public Parameter(CylaTec.TimeSeries.SimpleTS.Regression.Parameter p)
        {
            m_instance = p;
        }

        #region IParameter Members

        ParameterType IParameter.Type
        {
            get
            {
                return m_instance.Type;
            }
            set
            {
                m_instance.Type = value;
            }
        }

        double IParameter.Value
        {
            get
            {
                return m_instance.Value;
            }
            set
            {
                m_instance.Value = value;
            }
        }

        double IParameter.StdError
        {
            get
            {
                return m_instance.Stde;
            }
            set
            {
                m_instance.Stde = value;
            }
        }

        /// <summary>
        /// Computed again on every read from the current Value and Stde, so it follows later setter
        /// changes.
        /// </summary>
        double IParameter.TStat
        {
            get 
            {
                // A zero standard error gives 0. Example: value 4 and stderr 2 give 2.
                return m_instance.Stde != 0.0 ? m_instance.Value / m_instance.Stde : 0;
            }
        }

        #endregion
    }
}
