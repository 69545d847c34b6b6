/*
 * Holds the settings of an estimation calendar: type, length, month, start year and year count.
 * These start at 12, December, 0 and 1, and the type starts at the enum's default value. Clone
 * copies each field into a fresh instance, so later changes to the copy leave the original alone.
 */
using System;

using CylaTec.TimeSeries.SimpleTS.Series;

namespace CylaTec.SeasonalAdjustment.SAProcessing
{
    public class EstimationCalendar : ICloneable
    {
        private EstimationCalendarType m_type;
        private int m_length = 12;

        private TimeSeries.Month m_month = TimeSeries.Month.December;
        private int m_year = 0, m_nyears = 1;

        public EstimationCalendar()
        {
        }

        public
        bool IsDefined
        {
            // Only the type decides this, because the other fields always carry defaults.
            get { return m_type != EstimationCalendarType.Undefined; }
        }

        public
        EstimationCalendarType Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        public
        int Length
        {
            get { return m_length; }
            set { m_length = value; }
        }

        public
        TimeSeries.Month Month
        {
            get { return m_month; }
            set { m_month = value; }
        }

        public
        int YearsCount
        {
            get { return m_nyears; }
            set { m_nyears = value; }
        }

        public
        int StartYear
        {
            get { return m_year; }
            set { m_year = value; }
        }

        public
        Object
        Clone()
        {
            // Copies all five fields one by one, so a new field must also be added here or clones
            // will lose it.
            EstimationCalendar n = new EstimationCalendar();
            n.m_type = m_type;
            n.m_length = m_length;
            n.m_month = m_month;
            n.m_nyears = m_nyears;
            n.m_year = m_year;

            return n;
        }
    }
}
