/*
 * XML form of a regular time series with its start, frequency and values; the values are held as
 * text written by XmlFormatter. The first period is one-based in XML and zero-based in TSData, so
 * pstart 3 becomes position 2.
 */
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Data;
using System.Xml.Serialization;

namespace TSSXml.WS
{
    [XmlTypeAttribute("tsdata", Namespace = "ec/cylatec.core")]
    public class Data : IXmlConverter<TSData>, IXmlInfoConverter<TSData>
    {
        private const string NAME="tsdata";

        [XmlAttribute("pstart")]
        public int firstperiod;
        [XmlAttribute("ystart")]
        public int firstyear;
        [XmlAttribute("freq")]
        public int frequency;
        [XmlElement("data")]
        public string data;

        public TSData Create()
        {
            
            List<double> l = new List<double>();
            // Create returns null when the data text cannot be parsed.
            if (XmlFormatter.Read(l, data))
            {
                return new TSData(frequency, firstyear, firstperiod - 1, l.ToArray(), false);
            }
            else
                return null;
        }

        public void Copy(TSData t)
        {
            TSPeriod p = t.Start;
            frequency = p.Frequency;
            firstyear = p.Year;
            firstperiod = p.Position + 1;
            data = XmlFormatter.Write(t.Values.InternalStorage());
        }

    }

}
