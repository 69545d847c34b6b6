/*
 * Information on one day: its Day value, the TSPeriod it maps to, and its System.DayOfWeek.
 */
using System;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Calendars
{
    public interface IDayInfo
    {
        Day Day { get; }
        TSPeriod Period { get; }
        System.DayOfWeek DayOfWeek { get; }
    }
}
