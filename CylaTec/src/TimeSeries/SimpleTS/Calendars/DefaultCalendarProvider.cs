/*
 * Builds calendar regressors: trading-day contrasts, a single working-day contrast, and a
 * leap-year or length-of-period row. The static Count and Description helpers give the row counts
 * and labels, and the instance members delegate to them or repeat the same rules. CalendarData
 * writes the day-of-week rows first and the length-of-period row right after them, so callers must
 * size the buffer from Dim or Count.
 */
using System;
using System.Collections.Generic;
using CylaTec.Data;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Calendars
{
    ///
    ///\ingroup tsCalendars
    /// <summary>
    /// Basic calendar provider. Handles trading days regressors and length of period (in years for flow data, in months fro stock data).
    ///\par Trading days regressors
    ///Output for trading days:+ 6 regressors: number of days from Monday to Saturday, minus 1x Sunday
    ///Output for working days: 1 regressor: (Number of weekdays) minus 2.5 (number of Saturdays and Sundays).
    ///\par Calendar effect
    ///Length of the period.
    /// </summary>
    public class DefaultCalendarProvider : ICalendarProvider, IEquatable<ICalendarProvider>
    {
        public DefaultCalendarProvider()
        {
        }

        /// <summary>
        /// Any type other than the two handled ones adds no rows.
        /// </summary>
        public static int Count(DayOfWeekType type)
        {
            switch (type)
            {
                case DayOfWeekType.TradingDays:
                    return 6;
                case DayOfWeekType.WorkingDays:
                    return 1;
            }
            return 0;
        }

        public static int Count(LengthOfPeriodType type)
        {
            if (type != LengthOfPeriodType.None) return 1;
            return 0;
        }

        /// <summary>
        /// For example, TradingDays with LeapYear gives 6 + 1 = 7 rows.
        /// </summary>
        public static int Count(DayOfWeekType dtype, LengthOfPeriodType ltype)
        {
            return Count(dtype) + Count(ltype);
        }

        /// <summary>
        /// Returns null for None and for any unhandled value.
        /// </summary>
        public static string Description(LengthOfPeriodType lp)
        {
            switch (lp)
            {
                case LengthOfPeriodType.LeapYear:
                    return "Leap year";
                case LengthOfPeriodType.LengthofPeriod:
                    return "Length of period";
            }
            return null;
        }

        /// <summary>
        /// For trading days, idx 0 maps to Monday and idx 5 to Saturday, through the DayOfWeek enum
        /// shifted by one. For working days, only idx 0 has a label.
        /// </summary>
        public static string Description(DayOfWeekType dw, int idx)
        {
            if (dw == DayOfWeekType.WorkingDays)
            {
                if (idx > 0)
                    return "";
                else return "Week days";
            }
            else
            {
                if (idx > 6) return "";
                else
                    return ((DayOfWeek)(idx + 1)).ToString();
            }
        }

        public int Dim(DayOfWeekType dtype, LengthOfPeriodType ltype)
        {
            int n = 0;
            switch (dtype)
            {
                case DayOfWeekType.TradingDays:
                    n += 6;
                    break;
                case DayOfWeekType.WorkingDays:
                    ++n;
                    break;
            }

            if (ltype != LengthOfPeriodType.None) ++n;

            return n;

        }

        /// <summary>
        /// Writes rows start onward, each as long as the domain. idx is the offset of the
        /// length-of-period row: with TradingDays, LengthofPeriod and start 2, rows 2–7 hold the
        /// day contrasts and row 8 the period length. With no day-of-week type, that row lands at
        /// start itself.
        /// </summary>
        public virtual void CalendarData(DayOfWeekType dtype, LengthOfPeriodType ltype, TSDomain domain, IList<RC> buffer, int start)
        {
            int idx = 0;
            switch (dtype)
            {
                case DayOfWeekType.TradingDays:
                    idx = 6;
                    TradingDays(domain, buffer, start);
                    break;
                case DayOfWeekType.WorkingDays:
                    idx = 1;
                    WorkingDays(domain, buffer[start]);
                    break;
            }

            switch (ltype)
            {
                case LengthOfPeriodType.LeapYear:
                    // Both calendar helpers receive only the domain's first period and the target
                    // row.
                    CalendarUtilities.LeapYear(domain.Start, buffer[start + idx]);
                    break;
                case LengthOfPeriodType.LengthofPeriod:
                    CalendarUtilities.LengthOfPeriod(domain.Start, buffer[start + idx]);
                    break;
            }
        }

        /// <summary>
        /// No holiday regressors are produced here, so callers get null.
        /// </summary>
        public virtual IList<RC> Holidays(DayOfWeekType dtype, TSDomain domain)
        {
            return null;
        }

        /// <summary>
        /// Gives the same counts as the static Count(DayOfWeekType).
        /// </summary>
        public int TDCount(DayOfWeekType type)
        {
            switch (type)
            {
                case DayOfWeekType.TradingDays:
                    return 6;
                case DayOfWeekType.WorkingDays:
                    return 1;
            }
            return 0;
        }

        public int LPCount(LengthOfPeriodType type)
        {
            if (type != LengthOfPeriodType.None) return 1;
            return 0;
        }

        public string GetDescription(DayOfWeekType dtype, int idx)
        {
            return Description(dtype, idx);
        }

        public string GetDescription(LengthOfPeriodType dtype)
        {
            return Description(dtype);
        }

        /// <summary>
        /// td is indexed by day row and then by period. The first five rows are summed and compared
        /// with 2.5 times the sum of rows 5 and 6. For example, 22 against 8 gives 22 − 20 = 2.
        /// </summary>
        protected virtual void WorkingDays(TSDomain domain, RC buffer)
        {
            int n = domain.Length;
            int[][] td = CalendarUtilities.TradingDays(domain);
            for (int i = 0; i < n; ++i)
            {
                int s = 0;
                for (int j = 0; j < 5; j++)
                    s += td[j][i];

                int t = td[5][i] + td[6][i];
                double x = s - 2.5 * t;
                buffer[i] = x;
            }
        }

        /// <summary>
        /// Each of day rows 0–5 is contrasted with row 6. For example, 5 occurrences against 4
        /// gives 1. Results go to buffer[start] through buffer[start+5].
        /// </summary>
        protected virtual void TradingDays(TSDomain domain, IList<RC> buffer, int start)
        {
            int n = domain.Length;
            int[][] td = CalendarUtilities.TradingDays(domain);
            for (int i = 0; i < 6; i++)
            {
                RC aed = buffer[i + start];
                
                for (int j = 0; j < n; j++)
                    aed[j] = td[i][j] - td[6][j];
            }
        }

        /// <summary>
        /// The class holds no fields, so any two instances of exactly this type compare equal. A
        /// subclass instance is equal only to itself.
        /// </summary>
        public virtual bool Equals(ICalendarProvider other)
        {
            if (object.ReferenceEquals(this, other)) return true;
            return other == null || object.ReferenceEquals(other.GetType(), typeof(DefaultCalendarProvider));
        }

        /// <summary>
        /// When l is null, the comparison is delegated to r; two nulls are equal by the reference
        /// check.
        /// </summary>
        public static bool Equals(ICalendarProvider l, ICalendarProvider r)
        {
            if (object.ReferenceEquals(l, r)) return true;
            if(l!=null) return l.Equals(r);
            return r.Equals(l);
        }
    }
}
