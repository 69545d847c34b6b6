using System;
using System.Collections.Generic;
using CylaTec.Data;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Calendars
{
    /// <summary>
    /// Calendar provider for a national calendar: the holidays of the calendar that fall from
    /// Monday to Saturday are counted as Sundays in the trading days and working days regressors.
    /// With the long-term mean correction, the long-term mean number of holidays of each day of
    /// the week is removed from the holidays, so that the holidays do not change the mean
    /// (seasonal) level of the regressors.
    /// </summary>
    public class NationalCalendarProvider : DefaultCalendarProvider, IEquatable<ICalendarProvider>
    {
        private NationalCalendar m_calendar;
        private bool m_mean = true;

        public NationalCalendarProvider(NationalCalendar calendar)
        {
            m_calendar = calendar;
        }

        public IList<SpecialDayEvent> Events
        {
            get { return m_calendar.Events; }
        }

        public bool UseLongTermMeanCorrection
        {
            get { return m_mean; }
            set { m_mean = value; }
        }

        /// <summary>
        /// Number of holidays on each day of the week (0 = Monday, ..., 6 = Sunday) in each period
        /// of the domain, corrected by the long-term means (Monday to Saturday) if required.
        /// A day that is a holiday for several events is counted once.
        /// </summary>
        private double[][] HolidaysCount(TSDomain domain)
        {
            int n = domain.Length;
            double[][] h = new double[7][];
            for (int i = 0; i < 7; ++i)
                h[i] = new double[n];
            if (n == 0)
                return h;
            int freq = domain.Frequency;
            Day dstart = domain.Start.FirstDay, dend = domain.End.FirstDay;
            HashSet<Day> days = new HashSet<Day>();
            foreach (SpecialDayEvent ev in m_calendar.Events)
            {
                ValidityPeriod vp = ev.ValidityPeriod;
                IDayInfoIterator iter = ev.Day.Iterator(freq, dstart, dend);
                while (iter.MoveNext())
                {
                    Day day = iter.Current.Day;
                    if (vp != null && (day < vp.Start || day > vp.End))
                        continue;
                    int pos = domain.Search(day);
                    if (pos < 0 || !days.Add(day))
                        continue;
                    h[DayIndex(day.DayOfWeek)][pos] += 1;
                }
                if (m_mean)
                {
                    double[][] lte = ev.Day.LongTermMeanEffect(freq);
                    if (lte == null)
                        continue;
                    for (int j = 0; j < n; ++j)
                    {
                        TSPeriod p = domain[j];
                        double[] e = lte[p.Position];
                        if (e == null)
                            continue;
                        if (vp != null && (p.FirstDay < vp.Start || p.FirstDay > vp.End))
                            continue;
                        for (int i = 0; i < e.Length && i < 6; ++i)
                            h[i][j] -= e[i];
                    }
                }
            }
            return h;
        }

        private static int DayIndex(DayOfWeek dw)
        {
            return dw == DayOfWeek.Sunday ? 6 : (int)dw - 1;
        }

        /// <summary>
        /// The changes that the holidays bring to the regressors of the default calendar.
        /// </summary>
        public override IList<RC> Holidays(DayOfWeekType dtype, TSDomain domain)
        {
            int n = domain.Length;
            double[][] h = HolidaysCount(domain);
            List<RC> rslt = new List<RC>();
            switch (dtype)
            {
                case DayOfWeekType.TradingDays:
                    for (int i = 0; i < 6; ++i)
                    {
                        RC rc = new RC(n);
                        for (int j = 0; j < n; ++j)
                        {
                            double s = 0;
                            for (int k = 0; k < 6; ++k)
                                s += h[k][j];
                            // the holiday leaves day i and becomes a Sunday
                            rc[j] = -h[i][j] - s;
                        }
                        rslt.Add(rc);
                    }
                    break;
                case DayOfWeekType.WorkingDays:
                    {
                        RC rc = new RC(n);
                        for (int j = 0; j < n; ++j)
                        {
                            double s = 0;
                            for (int k = 0; k < 5; ++k)
                                s += h[k][j];
                            // a week day less and a week-end day more
                            rc[j] = -3.5 * s;
                        }
                        rslt.Add(rc);
                    }
                    break;
                default:
                    return null;
            }
            return rslt;
        }

        protected override void TradingDays(TSDomain domain, IList<RC> buffer, int start)
        {
            base.TradingDays(domain, buffer, start);
            IList<RC> hol = Holidays(DayOfWeekType.TradingDays, domain);
            for (int i = 0; i < 6; ++i)
                buffer[start + i].Add(hol[i]);
        }

        protected override void WorkingDays(TSDomain domain, RC buffer)
        {
            base.WorkingDays(domain, buffer);
            buffer.Add(Holidays(DayOfWeekType.WorkingDays, domain)[0]);
        }

        public override bool Equals(ICalendarProvider other)
        {
            NationalCalendarProvider ncp = other as NationalCalendarProvider;
            if (ncp == null)
                return false;
            if (ncp.m_mean != m_mean || ncp.m_calendar.Events.Count != m_calendar.Events.Count)
                return false;
            for (int i = 0; i < m_calendar.Events.Count; ++i)
                if (!m_calendar.Events[i].Equals(ncp.m_calendar.Events[i]))
                    return false;
            return true;
        }
    }
}
