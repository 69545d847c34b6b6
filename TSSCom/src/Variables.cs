/*
 * Provides COM wrappers for three kinds of regression variable: outliers, user time series
 * variables and Easter effects. Each holds a library object and a position m_pos, which stays -1
 * unless the constructor taking a position sets it. Static Create methods go the other way,
 * building library objects from any implementation of the COM interface and returning null where
 * the input cannot be converted. Each wrapper reports Dim 1, and ItemDescription ignores its index
 * and returns the same text as Description.
 */
using System;

using System.Runtime.InteropServices;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace TSSCom
{
    [ComVisible(true)] 
   [ClassInterface(ClassInterfaceType.None)] 
  [ComDefaultInterface(typeof(IOutlier))] 
    public class Outlier :IOutlier
    {
        /// <summary>
        /// The period is converted first, and null is returned if that fails. Otherwise an outlier
        /// definition of that period and type is made by the default factory. var must not be null,
        /// since its properties are read directly.
        /// </summary>
        internal static CylaTec.TimeSeries.SimpleTS.Regression.IOutlierVariable Create(IOutlier var)
        {
            CylaTec.TimeSeries.SimpleTS.Data.TSPeriod p = TSPeriod.Create(var.Period);
            if (p == null)
                return null;
            CylaTec.TimeSeries.SimpleTS.Regression.OutlierDefinition def = new CylaTec.TimeSeries.SimpleTS.Regression.OutlierDefinition(p, var.Type);
            return OutliersFactory.Default.Make(def);
        }
        /// <summary>
        /// Null for an outlier made by the public constructor until Set succeeds.
        /// </summary>
        IOutlierVariable m_instance;
        int m_pos = -1;
        internal Outlier(IOutlierVariable var, int pos)
        {
            m_instance = var;
            m_pos = pos;
        }
        public Outlier()
        {
        }
        #region IOutlier Members

        /// <summary>
        /// An empty outlier reports AO as its type.
        /// </summary>
        OutlierType IOutlier.Type
        {
            get { 
                if (m_instance != null) 
                    return m_instance.Type;

                return OutlierType.AO;
            }
        }

      
        ITSPeriod  IOutlier.Period
        {
            get { 
                if (m_instance != null)
                    return new TSPeriod(m_instance.Position);
                return null;
            }
        }

        /// <summary>
        /// Reads false and ignores writes while the outlier is empty.
        /// </summary>
        bool IOutlier.IsPreSpecified
        {
            get{
                return m_instance != null && m_instance.IsPrespecified;
            }
            set{
                if (m_instance != null)
                    m_instance.IsPrespecified = value;
            }
        }

        /// <summary>
        /// If the period cannot be converted, the current outlier is left as it was. Otherwise it
        /// is replaced by a new one from the factory, and its prespecified flag is whatever the
        /// factory sets.
        /// </summary>
        void IOutlier.Set(OutlierType type, ITSPeriod iperiod)
        {
            CylaTec.TimeSeries.SimpleTS.Data.TSPeriod tsp = TSPeriod.Create(iperiod);
            if (tsp != null){
                CylaTec.TimeSeries.SimpleTS.Regression.OutlierDefinition o_def = new CylaTec.TimeSeries.SimpleTS.Regression.OutlierDefinition(tsp, type);
                m_instance = OutliersFactory.Default.Make(o_def);
            }
        }

        #endregion

        #region IOutlier Members


        /// <summary>
        /// The type's enum name, such as "AO". Like Description, this reads m_instance without a
        /// null check, so the outlier must have been set first.
        /// </summary>
        string IOutlier.Code
        {
            get { return m_instance.Type.ToString(); }
        }

        #endregion

        #region IRegressionItem Members

        int IRegressionItem.Position
        {
            get { return m_pos; }
        }

        int IRegressionItem.Dim
        {
            get { return 1; }
        }

        string IRegressionItem.Description
        {
            get { return m_instance.Description ; }
        }

        string IRegressionItem.ItemDescription(int idx)
        {
            return m_instance.Description;
        }

        #endregion
    }



    [ComVisible(true)] 
   [ClassInterface(ClassInterfaceType.None)] 
  [ComDefaultInterface(typeof(ITSVariable))] 
    public class TSVariable :ITSVariable
    {
        /// <summary>
        /// Returns null for a null variable or for data that cannot be converted. Only the data and
        /// the effect reach the library object; the name does not.
        /// </summary>
        public static CylaTec.TimeSeries.SimpleTS.Regression.TSVariable Create(ITSVariable var)
        {
            if (var == null)
                return null;
            CylaTec.TimeSeries.SimpleTS.Data.TSData td = TSData.Create(var.Data);
            if (td == null)
                return null;
            return new CylaTec.TimeSeries.SimpleTS.Regression.TSVariable(td, var.Effect);
        }
        CylaTec.TimeSeries.SimpleTS.Regression.TSVariable m_instance;
        /// <summary>
        /// The name is kept only in this wrapper; the constructor taking an instance leaves it
        /// empty.
        /// </summary>
        string m_name = string.Empty;
        int m_pos = -1;
        public TSVariable()
        {
        }
        public TSVariable(CylaTec.TimeSeries.SimpleTS.Regression.TSVariable instance, int pos)
        {
            m_instance = instance;
            m_pos = pos;
        }
        #region ITSVariable Members

        string ITSVariable.Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

        /// <summary>
        /// An empty variable reports component type Undefined.
        /// </summary>
        ComponentType ITSVariable.Effect
        {
            get
            {
                if (m_instance != null)
                    return m_instance.Component;
                return ComponentType.Undefined;
            }
        }

        /// <summary>
        /// Returns null for an empty variable; otherwise returns a new wrapper on the library data.
        /// </summary>
        ITSData ITSVariable.Data
        {
            get
            {
                if (m_instance == null)
                    return null;
                return new TSData(m_instance.TSData);
            }
        }
        #endregion

        #region IRegressionItem Members

        int IRegressionItem.Position
        {
            get { return m_pos; }
        }
        /// <summary>
        /// If conversion fails, the previous variable is kept. The name and position are never
        /// changed here.
        /// </summary>
        void ITSVariable.Set(ITSData data, ComponentType effect)
        {
            CylaTec.TimeSeries.SimpleTS.Data.TSData d = TSData.Create(data);
            if (d != null)
                m_instance = new CylaTec.TimeSeries.SimpleTS.Regression.TSVariable(d, effect);
        }
        #endregion

        #region IRegressionItem Members


        int IRegressionItem.Dim
        {
            get { return 1; }
        }

        /// <summary>
        /// Reads m_instance directly, so the variable must have been set first.
        /// </summary>
        string IRegressionItem.Description
        {
            get { return m_instance.Description; }
        }
  
        string IRegressionItem.ItemDescription(int idx)
        {
            return m_instance.Description;
        }

        #endregion
    }



    [ComVisible(true)] 
   [ClassInterface(ClassInterfaceType.None)] 
  [ComDefaultInterface(typeof(IEasterVariable))] 
    public class EasterVariable :IEasterVariable
    {
        /// <summary>
        /// Copies only Duration; the change of regime does not reach the library object. Returns
        /// null for a null argument.
        /// </summary>
        public static CylaTec.TimeSeries.SimpleTS.Regression.EasterVariable Create(IEasterVariable var)
        {
            if (var == null)
                return null;
            CylaTec.TimeSeries.SimpleTS.Regression.EasterVariable ev = new CylaTec.TimeSeries.SimpleTS.Regression.EasterVariable();
            ev.Duration = var.Duration;
            return ev;
        }

        CylaTec.TimeSeries.SimpleTS.Regression.EasterVariable m_instance;
        /// <summary>
        /// Optional change of regime; null means none.
        /// </summary>
        CylaTec.TimeSeries.SimpleTS.Regression.ChangeOfRegime m_regime;
        int m_pos = -1;
        /// <summary>
        /// Creates a library Easter variable with no change of regime.
        /// </summary>
        public EasterVariable()
        {
            m_instance = new CylaTec.TimeSeries.SimpleTS.Regression.EasterVariable();
        }
        public EasterVariable(CylaTec.TimeSeries.SimpleTS.Regression.EasterVariable easter, CylaTec.TimeSeries.SimpleTS.Regression.ChangeOfRegime regime, int pos)
        {
            m_instance = easter;
            m_regime = regime;
            m_pos = pos;
        }
        #region IEasterVariable Members

        int IEasterVariable.Duration
        {
            get
            {
                return m_instance.Duration;
            }
            set
            {
                m_instance.Duration = value;
            }
        }

        IChangeOfRegime IEasterVariable.ChangeOfRegime
        {
            get
            {
                if (m_regime != null)
                    return new ChangeOfRegime(m_regime);
                return null;
            }
            // Converts through ChangeOfRegime.Create, so the stored regime is whatever that
            // conversion returns.
            set
            {
                m_regime = ChangeOfRegime.Create(value);
            }
        }
        #endregion

        #region IRegressionItem Members

        int IRegressionItem.Position
        {
            get { return m_pos; }
        }
        #endregion

        #region IRegressionItem Members


        int IRegressionItem.Dim
        {
            get { return 1; }
        }

        /// <summary>
        /// Passes the regime and the Easter description to the library static helper, which
        /// receives m_regime even when it is null.
        /// </summary>
        string IRegressionItem.Description
        {
            get { return CylaTec.TimeSeries.SimpleTS.Regression.ChangeOfRegime.Description (m_regime,m_instance.Description );}
        }
 
        string IRegressionItem.ItemDescription(int idx)
        {
            return CylaTec.TimeSeries.SimpleTS.Regression.ChangeOfRegime.Description(m_regime, m_instance.Description);
        }

        #endregion
    }
}
