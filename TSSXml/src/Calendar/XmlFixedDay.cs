/*
 * Serializes a fixed calendar day as a month and a one-based day number, converting it to and from
 * the zero-based calendar type.
 */
using System.Xml.Serialization;
using CylaTec.TimeSeries;
using CAL = CylaTec.TimeSeries.SimpleTS.Calendars;
using TS = CylaTec.TimeSeries.SimpleTS;


namespace TSSXml.Calendar
{
    [XmlType("fixedDayType", Namespace = TS.Constants.XML_NS)]
    public class XmlFixedDay : AbstractXmlDay, IXmlConverter<CAL.FixedDay>
    {
        const string NAME = "fixedDayType";
        [XmlElement]
        public Month month = 0;

        [XmlElement]
        public int day = 0;

        public CAL.FixedDay Create()
        {
            try
            {
                // The XML day is one-based and the calendar type is zero-based, so day 25 becomes
                // 24; any exception from the constructor makes Create return null instead of
                // failing.
                return new CAL.FixedDay(day - 1, month);

            }
            catch
            {
                return null;
            }
        }

        public void Copy(CAL.FixedDay t)
        {
            month = t.Month;
            // Converts back to one-based numbering, so a stored day of 24 is written as 25.
            day = 1 + t.Day;
        }
    }
}
