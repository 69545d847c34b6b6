using System.Xml.Serialization;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace TSSXml.Regression
{
    /// <summary>
    /// A ramp between two days, written as yyyy-MM-dd.
    /// </summary>
    [XmlType("rampType", Namespace = XmlConstants.DRANOMEX)]
    public class XmlRamp : IXmlConverter<Ramp>, IXmlInfoConverter<Ramp>
    {
        private const string NAME = "rampType";

        [XmlElement]
        public string start;
        [XmlElement]
        public string end;

        /// <summary>
        /// A missing or unreadable date gives the open bound on that side.
        /// </summary>
        public Ramp Create()
        {
            return new Ramp(XmlFormatter.Format(start, Day.BEG), XmlFormatter.Format(end, Day.END));
        }

        public void Copy(Ramp t)
        {
            start = XmlFormatter.Format(t.Start);
            end = XmlFormatter.Format(t.End);
        }
    }
}
