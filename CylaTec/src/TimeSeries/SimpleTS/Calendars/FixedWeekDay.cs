using System;
using System.Collections;
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Calendars
{
    /// <summary>
    /// A day defined by its week (0-based: 0 is the first week), its day of the week and its
    /// month; for example the third (2) Monday of January. In the years where the month has no
    /// such day, there is no special day.
    /// </summary>
    public class FixedWeekDay : ISpecialDay, IEquatable<ISpecialDay>
    {
        private int m_week;
        private DayOfWeek m_day;
        private Month m_month;

        public FixedWeekDay(int week, DayOfWeek day, Month month)
        {
            m_week = week;
            m_day = day;
            m_month = month;
        }

        public int Week
        {
            get { return m_week; }
        }

        public DayOfWeek DayOfWeek
        {
            get { return m_day; }
        }

        public Month Month
        {
            get { return m_month; }
        }

        /// <summary>
        /// The day in the given year, or false when the month has no such day.
        /// </summary>
        public bool CalcDay(int year, out Day day)
        {
            day = CalendarUtilities.FirstWeekDay(m_day, year, m_month) + 7 * m_week;
            return day.Month == m_month;
        }

        public IDayInfoIterator Iterator(int freq, Day start, Day end)
        {
            List<IDayInfo> days = new List<IDayInfo>();
            int y1 = end.Year;
            for (int y = start.Year; y <= y1; ++y)
            {
                Day day;
                if (CalcDay(y, out day) && day >= start && day <= end)
                    days.Add(new FixedWeekDayInfo(day, freq));
            }
            return new FixedWeekDayIterator(days);
        }

        /// <summary>
        /// The day always falls on the same day of the week, in the period of its month.
        /// </summary>
        public double[][] LongTermMeanEffect(int freq)
        {
            double[][] lte = new double[freq][];
            if (m_day == DayOfWeek.Sunday)
                return lte;
            double[] cur = new double[6];
            cur[(int)m_day - 1] = 1;
            lte[(int)m_month / (12 / freq)] = cur;
            return lte;
        }

        public bool Equals(ISpecialDay other)
        {
            FixedWeekDay fwd = other as FixedWeekDay;
            return fwd != null && fwd.m_week == m_week && fwd.m_day == m_day && fwd.m_month == m_month;
        }

        class FixedWeekDayInfo : IDayInfo
        {
            private Day m_day;
            private TSPeriod m_period;

            internal FixedWeekDayInfo(Day day, int freq)
            {
                m_day = day;
                m_period = new TSPeriod(freq);
                m_period.Set(day);
            }

            public Day Day
            {
                get { return m_day; }
            }

            public TSPeriod Period
            {
                get { return m_period; }
            }

            public DayOfWeek DayOfWeek
            {
                get { return m_day.DayOfWeek; }
            }
        }

        class FixedWeekDayIterator : IDayInfoIterator
        {
            private List<IDayInfo> m_days;
            private int m_cur = -1;

            internal FixedWeekDayIterator(List<IDayInfo> days)
            {
                m_days = days;
            }

            public int Count
            {
                get { return m_days.Count; }
            }

            public IDayInfo Current
            {
                get { return m_days[m_cur]; }
            }

            object IEnumerator.Current
            {
                get { return Current; }
            }

            public bool MoveNext()
            {
                if (m_cur + 1 >= m_days.Count)
                    return false;
                ++m_cur;
                return true;
            }

            public void Reset()
            {
                m_cur = -1;
            }

            public void Dispose()
            {
            }
        }
    }
}
