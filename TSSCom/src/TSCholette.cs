/*
 * Exposes a Cholette benchmarking engine to COM clients. Callers set bias correction, aggregation
 * type, Ro and Lambda on the wrapped engine, then Process passes a data series and a constraint
 * series to it and returns the engine's output as a COM series.
 */
using System.Runtime.InteropServices;

using CylaTec.Benchmarking;
using CylaTec.Benchmarking.Cholette;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace TSSCom
{
    [ComVisible(true), 
     ComDefaultInterface(typeof(ITSCholette)),
     ClassInterface(ClassInterfaceType.None)]
    public class TSCholette : ITSCholette
    {
        private CylaTec.Benchmarking.Cholette.TSCholette m_instance = new CylaTec.Benchmarking.Cholette.TSCholette();

        public TSCholette()
        { }

        /// <summary>
        /// Both directions cast by underlying value between the COM enum and the engine's nested
        /// BiasCorrection enum, so the two enums must keep the same numbering.
        /// </summary>
        BenchmarkingBiasCorrection ITSCholette.Bias
        {
            get { return (BenchmarkingBiasCorrection)m_instance.Bias; }
            set { m_instance.Bias = (CylaTec.Benchmarking.Cholette.TSCholette.BiasCorrection)value; }
        }

        TSAggregationType ITSCholette.AggregationType
        {
            get { return m_instance.AggregationType; }
            set { m_instance.AggregationType = value; }
        }

        ITSData ITSCholette.Process(ITSData data, ITSData constraints)
        {
            // Returns null without calling the engine if either series converts to null, and also
            // when the engine produces no result.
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

        double ITSCholette.Ro
        {
            get { return m_instance.Ro; }
            set 
            {
                // Accepts Ro in (-1, 1]: 1 is accepted, while -1 or 1.5 throws a TSException.
                if (value > 1 || value <= -1)
                    throw new TSException("Invalid parameter in Cholette");
                m_instance.Ro = value; 
            }
        }

        double ITSCholette.Lambda
        {
            get { return m_instance.Lambda; }
            set { m_instance.Lambda = value; }
        }
    }
}
