/*
 * Equatable provider of calendar regressors for a TSDomain, chosen by a DayOfWeekType and a
 * LengthOfPeriodType. Dim, TDCount and LPCount give counts for those types, and GetDescription
 * gives their text.
 */
using System;
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Data;

namespace CylaTec.TimeSeries.SimpleTS.Calendars
{
    public interface ICalendarProvider : IEquatable<ICalendarProvider>
    {
        /// <summary>
        /// Writes into the caller's buffer list, beginning at index start, rather than returning
        /// new storage.
        /// </summary>
        void CalendarData(DayOfWeekType dtype, LengthOfPeriodType ltype, TSDomain domain, IList<RC> buffer, int start);
        IList<RC> Holidays(DayOfWeekType dtype, TSDomain domain);
        int Dim(DayOfWeekType dtype, LengthOfPeriodType ltype);
        int TDCount(DayOfWeekType type);
        int LPCount(LengthOfPeriodType type);
        string GetDescription(DayOfWeekType dtype, int idx);
        string GetDescription(LengthOfPeriodType dtype);
    }
}
