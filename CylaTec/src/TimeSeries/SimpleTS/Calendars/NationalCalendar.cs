using System;
using System.Collections.Generic;

namespace CylaTec.TimeSeries.SimpleTS.Calendars
{
    /// <summary>
    /// A special day (holiday) of a national calendar, valid in a period of time.
    /// </summary>
    public class SpecialDayEvent : IEquatable<SpecialDayEvent>
    {
        private ISpecialDay m_day;
        private ValidityPeriod m_validity;

        public SpecialDayEvent(ISpecialDay day)
        {
            m_day = day;
        }

        public ISpecialDay Day
        {
            get { return m_day; }
        }

        /// <summary>
        /// The period in which the event is a holiday; null means always.
        /// </summary>
        public ValidityPeriod ValidityPeriod
        {
            get { return m_validity; }
            set { m_validity = value; }
        }

        public bool Equals(SpecialDayEvent other)
        {
            if (other == null)
                return false;
            return m_day.Equals(other.m_day) && ValidityPeriod.Equals(m_validity, other.m_validity);
        }
    }

    /// <summary>
    /// A list of special days (holidays).
    /// </summary>
    public class NationalCalendar
    {
        private List<SpecialDayEvent> m_events = new List<SpecialDayEvent>();

        public NationalCalendar()
        {
        }

        public NationalCalendar(IEnumerable<SpecialDayEvent> events)
        {
            m_events.AddRange(events);
        }

        public void Add(SpecialDayEvent ev)
        {
            m_events.Add(ev);
        }

        public IList<SpecialDayEvent> Events
        {
            get { return m_events.AsReadOnly(); }
        }
    }
}
