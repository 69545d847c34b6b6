/*
 * XML form of a time period with its frequency, year and one-based period. The period is left out
 * for frequency 1, and Create then uses position 0.
 */
using System.Xml.Serialization;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace TSSXml
{
    [XmlTypeAttribute("tsPeriodType", Namespace="ec/tss.core")]
    public class XmlTSPeriod : IXmlConverter<TSPeriod>, IXmlInfoConverter<TSPeriod> 
    {
        private const string NAME="tsPeriodType";

        [XmlElement(ElementName = "freq")]
        public int freq;

        [XmlElement(ElementName = "year")]
        public int year;

        [XmlElement(ElementName = "period")]
        public int period;

        /// <summary>
        /// A plain field, so the serializer sets it to true when a period element is read, and it
        /// decides whether period is written.
        /// </summary>
        [XmlIgnore]
        public bool periodSpecified;

        public TSPeriod Create()
        {
            TSPeriod rslt = new TSPeriod(freq);
            if (periodSpecified)
                rslt.Set(year, period - 1);
            else
                rslt.Set(year, 0);
            return rslt;
        }

        public void Copy(TSPeriod t)
        {
            freq = t.Frequency;
            // A frequency of 1 has only one period per year, so the period element is omitted.
            if( freq != 1)
            {
                period = t.Position + 1;
                periodSpecified = true;
            }
            else
                periodSpecified = false;
            year = t.Year;
        }
    }
}
