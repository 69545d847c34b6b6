/*
 * Roles a series can take, numbered implicitly from Undefined at 0, so Series is 1 and
 * CalendarEffect is 6.
 */
using System;

namespace CylaTec.TimeSeries.SimpleTS.Data
{
    [Serializable()]
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum ComponentType
    {
        Undefined = 0,
        Series,
        Trend, 
        Seasonal,
        SeasonallyAdjusted,
        Irregular, 
        CalendarEffect
    }
}
