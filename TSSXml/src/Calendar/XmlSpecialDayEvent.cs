/*
 * Maps a special-day event, a day rule with an optional validity period, to and from XML. Both
 * directions convert the day through AbstractXmlDay.Convert and the period through
 * XmlValidityPeriod.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using TSSXml;
using CylaTec.Design;
using CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Calendars;

namespace TSSXml.Calendar
{
    [XmlType("specialDayEventType", Namespace = "ec/tss.core")]
    public class XmlSpecialDayEvent : IXmlConverter<SpecialDayEvent>, IXmlInfoConverter<SpecialDayEvent>
    {
        const string NAME = "specialDayEventType";

        /// <summary>
        /// The element name records the day's runtime type, so XmlSerializer can rebuild the
        /// matching AbstractXmlDay subclass on reading.
        /// </summary>
        [XmlElement("specialCalendarDay", Type=typeof(XmlSpecialCalendarDay))]
        [XmlElement("fixedDay", Type = typeof(XmlFixedDay))]
        [XmlElement("fixedWeekDay", Type = typeof(XmlFixedWeekDay))]
        [XmlElement("easterRelatedDay", Type = typeof(XmlEasterRelatedDay))]
        public AbstractXmlDay day;
        [XmlElement]
        public XmlValidityPeriod validity;

        #region IXmlConverter<SpecialDayEvent> Membres

        public SpecialDayEvent Create()
        {
            ISpecialDay sd = AbstractXmlDay.Convert(day);
            // A day that cannot be converted makes the whole event null.
            if (sd == null)
                return null;
            SpecialDayEvent regitem = new SpecialDayEvent(sd);

            if (validity != null)
                regitem.ValidityPeriod = validity.Create();
            return regitem;
        }

        #endregion

        #region IXmlInfoConverter<SpecialDayEvent> Membres

        public void Copy(SpecialDayEvent t)
        {
            day = AbstractXmlDay.Convert(t.Day);
            // With no validity period, the existing validity field is left as it was.
            if (t.ValidityPeriod != null)
            {
                validity = new XmlValidityPeriod();
                validity.Copy(t.ValidityPeriod);
            }
        }

        #endregion
    }
}
