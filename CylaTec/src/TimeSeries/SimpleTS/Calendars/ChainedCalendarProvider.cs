/*
 * Splits calendar regressors at a break day: periods before it come from the first provider, and
 * periods from it onward come from the second. Each request converts the break day to a period of
 * the domain's frequency. A domain lying wholly on one side goes to that side's provider.
 * Otherwise the domain is cut at the break's index and each provider fills its own part.
 * Dimensions use fixed counts rather than the two providers, and descriptions come from
 * DefaultCalendarProvider.
 */
using System;
using System.Collections.Generic;
using CylaTec.Data;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Calendars {

    /// <summary>
    /// Generates calendars for a time serie with a structural break
    /// </summary>
    public class ChainedCalendarProvider : ICalendarProvider, IEquatable<ICalendarProvider> {
        private ICalendarProvider m_first;
        private ICalendarProvider m_second;
        private Day m_break;

        /// <summary>
        /// First, Second and Break must be set before use, because CalendarData, Holidays and
        /// Equals call both providers without checks.
        /// </summary>
        public ChainedCalendarProvider() {}


        /// <summary>
        /// Calendars for the first portion of the time span.
        /// </summary>
        public ICalendarProvider First {
            get {
                return m_first;
            }
            set {
                m_first = value;
            }
        }

        /// <summary>
        /// Calendars for the second portion of the time span
        /// </summary>
        public ICalendarProvider Second {
            get {
                return m_second;
            }
            set {
                m_second = value;
            }
        }

        /// <summary>
        /// Gets/Sets the break date
        /// </summary>
        public Day Break {
            get {
                return m_break;
            }
            set {
                m_break = value;
            }
        }

        #region Implementation of ICalendarProvider
        public void CalendarData(DayOfWeekType dtype,LengthOfPeriodType ltype,TSDomain domain, IList<RC> buffer, int start) {
            int dim = Dim(dtype, ltype);
            if (dim == 0) return;

            var split = new TSPeriod(domain.Frequency);
            split.Set(m_break);

            // Example: a monthly domain that starts at or after the break's month goes wholly to
            // the second provider, and one that ends before it goes wholly to the first.
            if(domain.Start >= split) {
                m_second.CalendarData(dtype,ltype,domain,buffer,start);
                return;
            }
            if(domain.LastPeriod < split) {
                m_first.CalendarData(dtype,ltype,domain,buffer,start);
                return;
            }

            int idx = domain.Search(split);
            // Here split lies strictly inside the domain, so any index of 0 or less is treated as
            // an error. Example: 24 monthly periods from January 2000 with a break in January 2001
            // give idx 12, with d1 holding the first 12 periods and d2 the last 12.
            if(idx<=0) throw new TSException("Unexpected error in chained calendars");

            var d1 = new TSDomain(domain.Start,idx);
            var d2 = domain.Drop(idx,0);

            // temp first holds the leading idx rows of each target column for the first provider,
            // then is refilled with the remaining rows for the second.
            var temp = new RC[dim];
            int i;
            for(i = 0; i < dim; i++)
                temp[i] = buffer[start+i].Range(0,idx);

            m_first.CalendarData(dtype,ltype,d1,temp,0);

            for(i=0;i<dim;i++) temp[i] = buffer[start+i].Drop(idx,0);
            m_second.CalendarData(dtype,ltype,d2,temp,0);
        }

        public IList<RC> Holidays(DayOfWeekType dtype, TSDomain domain) {
            int dim = Dim(dtype, LengthOfPeriodType.None);
            if (dim == 0) return null;

            var split = new TSPeriod(domain.Frequency);
            split.Set(m_break);

            // For a domain on one side of the break, that provider's result is returned as is,
            // which may be null.
            if(domain.Start >= split)
                return m_second.Holidays(dtype,domain);

            if(domain.LastPeriod < split)
                return m_first.Holidays(dtype,domain);

            int idx = domain.Search(split);
            if(idx<=0) throw new TSException("Unexpected error in chained calendars");

            var d1 = new TSDomain(domain.Start,idx);
            var d2 = domain.Drop(idx,0);

            var temp = new RC[dim];

            var t1 = m_first.Holidays(dtype,d1);
            var t2 = m_second.Holidays(dtype,d2);

            // Each column is as long as the whole domain, and each side is copied into its own
            // rows. A side whose provider returned null leaves its rows as new RC created them.
            for(int i=0;i<dim;i++) {
                temp[i] = new RC(domain.Length);
                if (t1 != null) temp[i].Range(0,idx).Copy(t1[i]);
                if (t2 != null) temp[i].Drop(idx,0).Copy(t2[i]);
            }

            return temp;
        }

        /// <summary>
        /// Returns the dimensionality of the provider
        /// </summary>
        public int Dim(DayOfWeekType dtype, LengthOfPeriodType ltype) {
            // Six columns for trading days, one for working days and none for other types, plus
            // one for any length-of-period type but None. For example, TradingDays with a length
            // type gives 7.
            int dim = 0;
            switch(dtype) {
                case DayOfWeekType.TradingDays:
                    dim += 6;
                    break;
                case DayOfWeekType.WorkingDays:
                    dim++;
                    break;
            }
            if (ltype != LengthOfPeriodType.None) dim++;
            return dim;
        }

        public int TDCount(DayOfWeekType type) {
            switch(type) {
                case DayOfWeekType.TradingDays:
                    return 6;
                case DayOfWeekType.WorkingDays:
                    return 1;
                default:
                    return 0;
            }
        }

        public int LPCount(LengthOfPeriodType type) {
            return type == LengthOfPeriodType.None ? 0 : 1;
        }

        public string GetDescription(DayOfWeekType dtype, int idx) {
            return DefaultCalendarProvider.Description(dtype,idx);
        }

        public string GetDescription(LengthOfPeriodType dtype) {
            return DefaultCalendarProvider.Description(dtype);
        }
        #endregion

        #region Implementation of IEquatable<ICalendarProvider>
        /// <summary>
        /// Only another chained provider can be equal, and only when both providers and the break
        /// day are equal.
        /// </summary>
        public bool Equals(ICalendarProvider other) {
            var that = other as ChainedCalendarProvider;
            if(that == null) return false;
            return that.m_first.Equals(m_first)
                && that.m_second.Equals(m_second)
                && that.m_break.Equals(m_break);
        }
        #endregion
    }
}
