using System.Xml.Serialization;
using CylaTec.TimeSeries;
using CAL = CylaTec.TimeSeries.SimpleTS.Calendars;
using TS = CylaTec.TimeSeries.SimpleTS;

namespace TSSXml.Calendar
{
    /// <summary>
    /// A holiday given as a named day event shifted by a number of days; negative offsets fall
    /// before the event.
    /// </summary>
    [XmlType("specialCalendarDayType", Namespace = TS.Constants.XML_NS)]
    public class XmlSpecialCalendarDay : AbstractXmlDay, IXmlConverter<CAL.SpecialCalendarDay>
    {
        const string NAME = "specialCalendarDayType";
        [XmlElement("event")]
        public DayEvent dayEvent;
        [XmlElement]
        public int offset = 0;

        /// <summary>
        /// A zero offset is not written; a missing element reads back as 0.
        /// </summary>
        [XmlIgnore]
        public bool offsetSpecified
        {
            get { return offset != 0; }
            set { }
        }

        public CAL.SpecialCalendarDay Create()
        {
            return new CAL.SpecialCalendarDay(dayEvent, offset);
        }

        public void Copy(CAL.SpecialCalendarDay t)
        {
            dayEvent = t.Event;
            offset = t.Offset;
        }
    }
}
