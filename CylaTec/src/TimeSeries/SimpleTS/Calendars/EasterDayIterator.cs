using System;
using System.Collections;
using System.Collections.Generic;

namespace CylaTec.TimeSeries.SimpleTS.Calendars
{
    /// <summary>
    /// A <see cref="IDayInfoIterator"/> for the Easter Day holiday.
    /// </summary>
    internal class EasterDayIterator : IDayInfoIterator
    {
        /// <summary>
        /// Construct an iterator over a time interval.
        /// </summary>
        /// <param name="freq">The frequency of the days.</param>
        /// <param name="offset">Offset of days, in days, relative to easter day</param>
        /// <param name="fstart">The first day to start the iteration.</param>
        /// <param name="fend">The first day after the iteration ends.</param>
        public EasterDayIterator(int freq, int offset, Day fstart, Day fend)
        {
            // The range is reduced to the whole years whose Easter date plus offset falls in the
            // interval. The bounds are computed from the start and end years, then moved by one
            // when the shifted Easter date lies outside.
            int fsyear, feyear;
            Day tt, tf;
            DateTime di;
            
            // determine the period
            di = fstart.ToDateTime();
            fsyear = di.Year;
            feyear= fend.ToDateTime().Year;
            // Easter day plus the offset in the first year. If it falls before fstart, that year
            // is skipped.
            tt = (CalendarUtilities.Easter(fsyear) + offset);
            tf = (CalendarUtilities.Easter(feyear) + offset);
            if (tt < fstart)
                fsyear++;
            // The shifted Easter date in the end year is compared with fend, which is exclusive,
            // and the end year is moved when the date is on or after fend.
            if (tf >= fend)
                feyear--;

            // The position starts at -1, so the first MoveNext lands on year index 0, as an
            // IEnumerator requires.
            m_cur = -1;
			// The number of years between the adjusted bounds, e.g. fsyear 2010 and feyear 2013
			// give 3.
			m_n = feyear - fsyear;
            m_startyear = fsyear;
            m_freq = freq;
            m_offset = offset;
        }

        /// <summary>
        /// The number of days to iterate; the upper bound for Current
        /// </summary>
        public int Count { get  { return m_n; } }

        /// <summary>
        /// The day at the current offset.
        /// </summary>
        public IDayInfo Current
        {
            get
            {
                // The year is derived from the position, e.g. a start year of 2010 and position 2
                // give the Easter day of 2012. The offset and frequency are passed on unchanged.
                return new EasterDayInfo(m_freq, m_startyear + m_cur, m_offset);
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// The day at the current offset.
        /// </summary>
        object System.Collections.IEnumerator.Current
        {
            get
            {
                return Current;
            }
        }

        /// <summary>
        /// Advance the offset to the next position and determine if there is anything
        /// at that position. Return <b>true</b> if available, or <b>false</b>
        /// if no more.
        /// </summary>
        public bool MoveNext()
        {
            return ++m_cur <= m_n;
        }

        /// <summary>
        /// Put iterator in the initial position.
        /// </summary>
        public void Reset()
        {
            // This returns to the state before the first MoveNext. The bounds computed in the
            // constructor are kept.
            m_cur = -1;
        }
        int m_startyear;
        int m_cur;
        int m_n;
        int m_offset;
        int m_freq;
    }
}
