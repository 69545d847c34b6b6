/*
 * Stores an Easter-related holiday as a single day offset for XML. Create builds the calendar day
 * from the offset, and Copy reads the offset back unchanged; an absent element gives offset 0.
 */
using System.Xml.Serialization;

using CAL = CylaTec.TimeSeries.SimpleTS.Calendars;
using TS = CylaTec.TimeSeries.SimpleTS;

namespace TSSXml.Calendar
{
    [XmlType("easterRelatedDayType", Namespace = TS.Constants.XML_NS)]
    public class XmlEasterRelatedDay : AbstractXmlDay, IXmlConverter<CAL.EasterRelatedDay>
    {
        const string NAME = "easterRelatedDayType";
        [XmlElement]
        public int offset = 0;

        public CAL.EasterRelatedDay Create()
        {
            return new CAL.EasterRelatedDay(offset);
        }

        public void Copy(CAL.EasterRelatedDay t)
        {
            offset = t.Offset;
        }
    }
}
