/*
 * Converters between settings and stored forms. Regression converters load and save RegSection
 * lists. Internal spec converters load and save a string-keyed dictionary of doubles and build a
 * Spec for a domain and context.
 */
using System.Collections.Generic;
using CylaTec.SeasonalAdjustment.TramoSeats.C2Net;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace CylaTec.SeasonalAdjustment.TramoSeats
{
    public interface IRegConverter
    {
        bool Load(List<RegSection> regs);
        void Save(List<RegSection> regs);
    }

    internal interface ISpecConverter
    {
        bool Load(Dictionary<string, double> parameters);
        void Save(Dictionary<string, double> parameters, TSDomain domain, bool all);
        void BuildSpec(Spec spec, TSDomain domain, TSContext context);
    }
}
