/*
 * One regular or seasonal ARIMA block for XML, holding its frequency, its differencing order and
 * its AR and MA parameter lists.
 */
using System.Xml.Serialization;

namespace TSSXml.Regression
{
	[XmlTypeAttribute("sarimaCmpType", Namespace=CylaTec.TimeSeries.SimpleTS.Constants.XML_NS)]
    public class XmlBjAtom
    { const string NAME = "sarimaCmpType";

        [XmlElement]
	    public int frequency;
        [XmlElement]
        public int differencing;
        [XmlElement]
        public XmlParameters ar;
        [XmlElement]
        public XmlParameters ma;

        /// <summary>
        /// These Specified properties follow the serializer's pattern: frequency is written only
        /// when above 1 and differencing only when above 0. Their setters ignore any input.
        /// </summary>
        [XmlIgnore]
        public bool frequencySpecified
        {
            get { return frequency > 1; }
            set { }
        }
        [XmlIgnore]
        public bool differencingSpecified
        {
            get { return differencing > 0; }
            set { }
        }
    }
}
