/*
 * Exposes a temporal disaggregation expander to COM clients. Callers set constant, trend,
 * aggregation type, model, parameter and whether to estimate it on the wrapped engine, then Expand
 * turns a series into one of a higher frequency over a target domain computed from the input.
 */
using System;
using System.Runtime.InteropServices;

using CylaTec.Benchmarking.TemporalDisaggregation;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace TSSCom
{
    [ComVisible(true),
    ComDefaultInterface(typeof(ITSExpander)),
    ClassInterface(ClassInterfaceType.None)]
    public class TSExpander : ITSExpander
    {
        private CylaTec.Benchmarking.TemporalDisaggregation.TSExpander m_impl;

        public TSExpander()
        {
            m_impl = new CylaTec.Benchmarking.TemporalDisaggregation.TSExpander();
        }

        bool ITSExpander.UseConst
        {
            get { return m_impl.UseConst; }
            set { m_impl.UseConst = value; }
        }

        bool ITSExpander.UseTrend
        {
            get { return m_impl.UseTrend; }
            set { m_impl.UseTrend = value; }
        }

        TSAggregationType ITSExpander.AggregationType
        {
            get { return m_impl.Type; }
            set { m_impl.Type = value; }
        }

        Model ITSExpander.Model
        {
            get { return m_impl.Model; }
            set { m_impl.Model = value; }
        }

        ITSData ITSExpander.Expand(ITSData data, int nfreq, int nfcasts)
        {
            CylaTec.TimeSeries.SimpleTS.Data.TSData dt = TSData.Create(data);
            if (dt == null)
                return null;
            // nfreq must be a whole multiple of the input frequency; otherwise null is returned
            // and the engine is not called.
            if (nfreq % dt.Frequency != 0)
                return null;
            // Example: quarterly input (frequency 4) starting at position 1 with 8 values and
            // nfreq 12 gives nexpand 3, so the new domain starts at position 3 of the same year
            // and spans 24 + nfcasts periods.
            int nexpand = nfreq / dt.Frequency;
            CylaTec.TimeSeries.SimpleTS.Data.TSDomain nzdom = new CylaTec.TimeSeries.SimpleTS.Data.TSDomain(
                nfreq,
                dt.Start.Year,
                dt.Start.Position * nexpand,
                dt.Length * nexpand + nfcasts);
            CylaTec.TimeSeries.SimpleTS.Data.TSData r = m_impl.Expand(dt, nzdom);
            // A null engine result is passed on as null instead of being wrapped.
            if (r == null)
                return null;
            return new TSData(r);
        }

        bool ITSExpander.EstimateParameter
        {
            get { return m_impl.EstimateParameter; }
            set { m_impl.EstimateParameter = value; }
        }

        double ITSExpander.Parameter
        {
            get { return m_impl.Parameter; }
            set { m_impl.Parameter = value; }
        }
    }
}
