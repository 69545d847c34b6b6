/*
 * Converts a national calendar, a list of special-day events, between its provider and XML. Create
 * turns each event into an XmlSpecialDayEvent through Copy. AddTo rebuilds the events through
 * Create and registers the new provider under name.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using TSSXml;
using System.Xml;
using CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Calendars;

namespace TSSXml.Calendar
{
    [XmlType("nationalCalendarType", Namespace = "ec/tss.core")]
    public class XmlNationalCalendar : AbstractXmlCalendar
    {
        const string NAME = "nationalCalendarType";
       [XmlElement("specialDayEvent")]
        public XmlSpecialDayEvent[] sd;
        [XmlAttribute]
        public string name;

        /// <param name="calendars">The list of all calendars currently exported (used to retrieve the import id)</param>
        public static XmlNationalCalendar Create(ICalendarProvider p, Dictionary<ICalendarProvider, string> calendars)
        {
            NationalCalendarProvider cal = p as NationalCalendarProvider;
            if (cal == null)
                return null;

            XmlNationalCalendar xml = new XmlNationalCalendar();
            // Unlike the chained calendar, a provider missing from calendars is not reported with
            // null: the Dictionary indexer throws KeyNotFoundException.
            xml.name = calendars[p];
            int n = cal.Events.Count;
 
            // With no events, sd stays null, so no specialDayEvent elements are written.
            if (n > 0)
            {
                xml.sd = new XmlSpecialDayEvent[n];
                int i =0;
                foreach (var sde in cal.Events)
                {
                    XmlSpecialDayEvent sdxml = new XmlSpecialDayEvent();
                    sdxml.Copy(sde);
                    xml.sd[i++] = sdxml;
                }
            }

            return xml;
        }

        public override bool AddTo(CalendarManager manager)
        {
            NationalCalendar ncal = new NationalCalendar();
            if (sd != null)
            {
                for (int i = 0; i < sd.Length; ++i)
                    ncal.Add(sd[i].Create());
            }
            NationalCalendarProvider nprov = new NationalCalendarProvider(ncal);
            // A missing name attribute yields false, and the calendar built above is not
            // registered.
            if (name != null)
            {
                manager.Set(name, nprov);
                return true;
            }

            return false;
        }
 
    }
}
