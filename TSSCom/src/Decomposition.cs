/*
 * Read-only COM view over a seasonal adjustment decomposition: it reports the decomposition mode
 * and returns each requested component series, selected by component type and information kind, as
 * a COM time series.
 */
using System.Runtime.InteropServices;

using CylaTec.SeasonalAdjustment;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace TSSCom
{
    [ComVisible(true),
    ComDefaultInterface(typeof(IDecomposition)),
    ClassInterface(ClassInterfaceType.None)]
    public class Decomposition : IDecomposition
    {
        private CylaTec.SeasonalAdjustment.Decomposition m_instance;

        public Decomposition(CylaTec.SeasonalAdjustment.Decomposition cmps)
        {
            m_instance = cmps;
        }

        public DecompositionMode Mode
        {
            get { return m_instance.Mode; }
        }

        /// <summary>
        /// Returns null when the decomposition has no series for that pair.
        /// </summary>
        public ITSData Series(ComponentType cmp, ComponentInformation info)
        {
            CylaTec.TimeSeries.SimpleTS.Data.TSData d = m_instance.Series(cmp, info);
            if (d != null)
                return new TSData(d);
            return null;
        }
    }
}
