/*
 * Callback for a TSCollection update, carrying the information type and an untyped source object.
 */
using System;

namespace CylaTec.TimeSeries.SimpleTS.Series
{
    public delegate void TSCollectionUpdate(TSCollection s, TSInformationType type, Object source);
}
