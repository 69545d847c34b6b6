/*
 * Stores a regular time series as a frequency, a first year, a one-based first period and its
 * values as formatted text, and converts it to and from the library's series data type.
 */
using System.Collections.Generic;

using System.Xml.Serialization;

using TS = CylaTec.TimeSeries.SimpleTS;

namespace TSSXml
{
    [XmlTypeAttribute("tsDataType", Namespace = TS.Constants.XML_NS)]
    [XmlRoot("tsData", Namespace = TS.Constants.XML_NS)]
    public class XmlTSData : IXmlConverter<TS.Data.TSData>
    {
        const string NAME = "tsDataType";
        const string RNAME = "tsData";
        [XmlElement]
        public int freq;

        [XmlElement]
        public int firstYear;


        /// <summary>
        /// firstPeriod is one-based in XML and defaults to 1; a monthly series starting in March is
        /// stored as 3 and held internally as position 2.
        /// </summary>
        [XmlElement]
        public int firstPeriod = 1;

        [XmlIgnore]
        public bool firstPeriodSpecified;

        [XmlElement]
        public string data;

        [XmlAttribute]

        public string ID;


        [XmlAttribute]
        public string name;


        public TS.Data.TSData Create()
        {
            List<double> d = new List<double>();

            if (XmlFormatter.Read(d, data))
            {
                // XmlFormatter.Read parses the data text into the list; if parsing fails, Create
                // returns null instead of a partial series.
                return new TS.Data.TSData(freq, firstYear, firstPeriod - 1, d.ToArray(), false);
            }
            else
            {
                return null;
            }
        }

        public void Copy(TS.Data.TSData t)
        {
            TS.Data.TSPeriod m = t.Start;
            this.freq = m.Frequency;
            this.firstYear = m.Year;
            this.firstPeriod = m.Position + 1;
            // The first period is left out for annual data (freq 1), where the position is always
            // 0 and so is always written as 1.
            this.firstPeriodSpecified = freq != 1;
            data = XmlFormatter.Write(t.Values.InternalStorage());

        }
    }
}
