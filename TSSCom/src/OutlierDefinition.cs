/*
 * Holds an outlier's period and type for COM callers, and converts them to the library outlier
 * definition through the static Create. The default constructor leaves the period unset, so
 * Position reads as null until it is assigned.
 */
using System;
using CylaTec.TimeSeries.SimpleTS.Regression;
using System.Runtime.InteropServices;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace TSSCom
{
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IOutlierDefinition))]
    [ClassInterface(ClassInterfaceType.None)]
    public class OutlierDefinition : IOutlierDefinition
    {
        private CylaTec.TimeSeries.SimpleTS.Data.TSPeriod m_pos;
        private OutlierType m_type;

        public static CylaTec.TimeSeries.SimpleTS.Regression.OutlierDefinition Create(IOutlierDefinition def)
        {
            // def must not be null; its Position is converted with TSPeriod.Create.
            return new CylaTec.TimeSeries.SimpleTS.Regression.OutlierDefinition(TSPeriod.Create(def.Position), def.Type);
        }

        public OutlierDefinition()
        {
        }

        public OutlierDefinition(CylaTec.TimeSeries.SimpleTS.Regression.OutlierDefinition def)
        {
            this.m_pos = def.Position;
            this.m_type = def.Type;
        }

        #region IOutlierDefinition Members

        ITSPeriod IOutlierDefinition.Position
        {
            get
            {
                // An unset period gives null; otherwise a new COM wrapper is made on each read.
                if (m_pos != null)
                    return new TSPeriod(m_pos);
                else
                    return null;
            }
            set
            {
                this.m_pos = TSPeriod.Create(value);
            }
        }

        OutlierType IOutlierDefinition.Type
        {
            get
            {
                return this.m_type;
            }
            set
            {
                this.m_type = value;
            }
        }

        string IOutlierDefinition.Code
        {
            get
            {
                // Code is the enum member's name, that is, the text of the stored OutlierType
                // value.
                return this.m_type.ToString();
            }
        }

        #endregion
    }
}
