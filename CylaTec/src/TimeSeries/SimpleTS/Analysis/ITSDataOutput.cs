/*
 * Keyed output: TSOutput returns a TSData and Output a double for a string key, alongside the
 * TSContent and Content string lists and a TSDomain.
 */
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Analysis
{
    public interface ITSDataOutput
    {
        IList<string> TSContent { get; }
        IList<string> Content { get; }
        TSData TSOutput(string key);
        double Output(string key);
        TSDomain Domain { get; }
    }
}
