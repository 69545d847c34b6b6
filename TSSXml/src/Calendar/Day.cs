/*
 * Converts calendar special days to and from XML-serializable day objects. The two static Convert
 * overloads test the input against each known concrete type in turn, and the first match wins. For
 * that match the XML side copies fields in with Copy, or builds the domain day back with Create.
 * Any type not in the chain, including null, yields null in both directions.
 */
using System;
using System.Xml.Serialization;
using CylaTec.TimeSeries.SimpleTS.Calendars;

namespace TSSXml.Calendar
{
    abstract public class AbstractXmlDay
    {
        static public AbstractXmlDay Convert(ISpecialDay sd)
        {
            // Each branch builds the matching XML type and fills it from the domain day, so a new
            // special-day kind needs its own branch here and in the reverse overload.
            FixedDay fd = sd as FixedDay;
            if (fd != null)
            {
                XmlFixedDay xfd = new XmlFixedDay();
                xfd.Copy(fd);
                return xfd;
            }
            FixedWeekDay fwd = sd as FixedWeekDay;
            if (fwd != null)
            {
                XmlFixedWeekDay xfd = new XmlFixedWeekDay();
                xfd.Copy(fwd);
                return xfd;
            }
            EasterRelatedDay erd = sd as EasterRelatedDay;
            if (erd != null)
            {
                XmlEasterRelatedDay xerd = new XmlEasterRelatedDay();
                xerd.Copy(erd);
                return xerd;
            }

            SpecialCalendarDay scd = sd as SpecialCalendarDay;
            if (scd != null)
            {
                XmlSpecialCalendarDay xscd = new XmlSpecialCalendarDay();
                xscd.Copy(scd);
                return xscd;
            }
            return null;
        }

        /// <summary>
        /// Mirror of the overload above: each XML day type rebuilds its domain day through its own
        /// Create.
        /// </summary>
        static public ISpecialDay Convert(AbstractXmlDay xd)
        {
            XmlFixedDay xfd = xd as XmlFixedDay;
            if (xfd != null)
                return xfd.Create();

            XmlFixedWeekDay xfwd = xd as XmlFixedWeekDay;
            if (xfwd != null)
                return xfwd.Create();

            XmlEasterRelatedDay xerd = xd as XmlEasterRelatedDay;
            if (xerd != null)
                return xerd.Create();

            XmlSpecialCalendarDay xscd = xd as XmlSpecialCalendarDay;
            if (xscd != null)
                return xscd.Create();
            
            return null;
        }
    }

    /// <summary>
    /// Week is stored one-based in XML and zero-based in FixedWeekDay, so week 2 in XML becomes
    /// FixedWeekDay week 1.
    /// </summary>
    [XmlTypeAttribute("fixedWeekDayType", Namespace="ec/tss.core")]
    public class XmlFixedWeekDay : AbstractXmlDay, IXmlConverter<FixedWeekDay>, IXmlInfoConverter<FixedWeekDay> 
    {
        private const string NAME="fixedWeekDayType";

        [XmlElement]
        public CylaTec.TimeSeries.Month month;
        [XmlElement]
        public DayOfWeek dayofWeek;
        [XmlElement]
        public int week;

        public FixedWeekDay Create()
        {
            try
            {
                // Any exception from the FixedWeekDay constructor, such as one raised by an
                // out-of-range week or month, is swallowed, and Create then returns null.
                return new FixedWeekDay(week - 1, dayofWeek, month);
            }
            catch { }
            return null;
        }

        public void Copy(FixedWeekDay t)
        {
            month = t.Month;
            dayofWeek = t.DayOfWeek;
            // Shifts back to one-based on write, so Copy followed by Create round-trips the same
            // week.
            week = t.Week + 1;
        }
    }
}
