/*
 * Exposes a Denton benchmarking engine to COM clients. Callers choose whether adjustment is
 * multiplicative and set the aggregation type, then Process hands a data series and a constraint
 * series to the wrapped engine and wraps its output as a COM series.
 */
using System.Runtime.InteropServices;

using CylaTec.Benchmarking.Denton;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace TSSCom
{
    [ComVisible(true),
    ComDefaultInterface(typeof(ITSDenton)),
    ClassInterface(ClassInterfaceType.None)]
    public class TSDenton : ITSDenton
    {
        private CylaTec.Benchmarking.Denton.TSDenton m_instance = new CylaTec.Benchmarking.Denton.TSDenton();

        public TSDenton()
        {}

        bool ITSDenton.IsMultiplicative
        {
            get { return m_instance.IsMultiplicative; }
            set { m_instance.IsMultiplicative = value; }
        }

        TSAggregationType ITSDenton.AggregationType
        {
            get { return m_instance.AggregationType; }
            set { m_instance.AggregationType = value; }
        }

        ITSData ITSDenton.Process(ITSData data, ITSData constraints)
        {
            // Stops with null before calling the engine if either input converts to null, and
            // returns null when the engine yields no result.
            CylaTec.TimeSeries.SimpleTS.Data.TSData d = TSData.Create(data);
            if (d == null)
                return null;
            CylaTec.TimeSeries.SimpleTS.Data.TSData c = TSData.Create(constraints);
            if (c == null)
                return null;

            CylaTec.TimeSeries.SimpleTS.Data.TSData r = m_instance.Process(d, c);
            if (r != null)
                return new TSData(r);
            return null;
        }
    }
}
