/*
 * Contract that exposes a read-only ITSDocument through its Document property.
 */
using CylaTec.TimeSeries.SimpleTS.Series;

namespace Demetra
{
    internal interface ISADocument
    {
        ITSDocument Document { get; }
    }
}
