/*
 * Enumerator of IDayInfo items that also exposes a Count.
 */
using System.Collections.Generic;

namespace CylaTec.TimeSeries.SimpleTS.Calendars
{
    public interface IDayInfoIterator : IEnumerator<IDayInfo>
    {
        int Count { get; }
    }
}
