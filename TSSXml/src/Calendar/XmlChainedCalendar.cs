/*
 * Converts a calendar built from two other calendars and a break day to and from XML, linking the
 * parts by name. Create needs every calendar involved to be named already in the export
 * dictionary. AddTo needs both named calendars to be registered in the manager already.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using TSSXml;
using System.Xml;
using CylaTec.Design;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Calendars;

namespace TSSXml.Calendar
{
    [XmlType("chainedCalendarType", Namespace = "ec/tss.core")]
    public class XmlChainedCalendar : AbstractXmlCalendar
    {
        const string NAME = "chainedCalendarType";
        [XmlAttribute]
        public string name;
        [XmlElement]
        public string startCalendar;
        [XmlElement]
        public string endCalendar;
        [XmlElement]
        public string calendarBreak;

        public static XmlChainedCalendar Create(ICalendarProvider p, Dictionary<ICalendarProvider, string> calendars)
        {
            ChainedCalendarProvider cal = p as ChainedCalendarProvider;
            // Returns null for any provider that is not a ChainedCalendarProvider. Below, it also
            // returns null when the first, second or chained calendar itself has no name in
            // calendars.
            if (cal == null)
                return null;

            XmlChainedCalendar xml = new XmlChainedCalendar();

            string s;
            if (!calendars.TryGetValue(cal.First, out s))
                return null;
            xml.startCalendar = s;
            if (!calendars.TryGetValue(cal.Second, out s))
                return null;
            xml.endCalendar = s;
            if (!calendars.TryGetValue(cal, out xml.name))
                return null;

            xml.calendarBreak = XmlFormatter.Format(cal.Break);
            xml.name = calendars[p];            
            return xml;
        }

        public override bool AddTo(CalendarManager manager)
        {
            // Both parts are resolved by name, so they must be added to the manager before this
            // calendar. A null from either lookup gives false, and nothing is registered.
            ICalendarProvider s = manager[startCalendar];
            ICalendarProvider e = manager[endCalendar];
            if (s == null || e == null)
                return false;

            ChainedCalendarProvider cal = new ChainedCalendarProvider();
            cal.First = s;
            cal.Second = e;
            cal.Break = new Day(XmlFormatter.Date(calendarBreak));

            // Without a name, the built calendar is dropped and false is returned.
            if (name != null)
            {
                manager.Set(name, cal);
                return true;
            }
            return false;
        }
    }
}
