/*
 * Maps a change-of-regime specification, made of a regime type and a date, to and from XML, where
 * the date is kept as formatted text.
 */
using System;

using TSSXml.X12;
using System.Xml.Serialization;

using CylaTec.TimeSeries;
using CylaTec.SeasonalAdjustment.LORSAVAN;

namespace TSSXml.LORSAVAN
{
    [XmlTypeAttribute("changeOfRegimeSpecType", Namespace = LORSAVANConstants.XML_NS)]
    public class XmlChangeOfRegimeSpec : IXmlConverter<ChangeOfRegimeSpec>
    {
        const string NAME = "changeOfRegimeSpecType";

        [XmlElement]
        public string date;

        [XmlElement]
        public LORSAVANChangeOfRegimeType type;

        public ChangeOfRegimeSpec Create()
        {
            ChangeOfRegimeSpec x = new ChangeOfRegimeSpec();
            x.Type = type;
            // The date text is turned into a date through XmlFormatter with Day.BEG, while Copy
            // uses the one-argument overload to turn the date back into text.
            x.Date = XmlFormatter.Format(date, Day.BEG);
            return x;
        }

        public void Copy(ChangeOfRegimeSpec t)
        {
            type = t.Type;
            this.date = XmlFormatter.Format(t.Date);
        }
    }
}
