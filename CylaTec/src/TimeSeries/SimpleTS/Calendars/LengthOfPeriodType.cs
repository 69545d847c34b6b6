/*
 * Serializable, COM-visible choice of length adjustment: None, LeapYear or LengthofPeriod.
 */
using System;

namespace CylaTec.TimeSeries.SimpleTS.Calendars
{
    [Serializable()]
    [System.Runtime.InteropServices.ComVisible(true)] 
    public enum LengthOfPeriodType
    {
        None = 0,
        LeapYear = 1,
        LengthofPeriod = 2
    }
}
