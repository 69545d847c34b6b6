/*
 * Converts one estimated missing value to and from XML: its period in XmlFormatter's
 * year-letter-position text, the estimate, and its standard error, taken from Ser.
 */
using System.Xml.Serialization;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace TSSXml.Regression
{
    [XmlType("missingEstimationType", Namespace = XmlConstants.DRANOMEX)]
    public class XmlMissing : IXmlConverter<MissingValueEstimation>, IXmlInfoConverter<MissingValueEstimation>
    {
        private const string NAME = "missingEstimationType";

        [XmlElement]
        public string period;

        [XmlElement]
        public double value;

        [XmlElement]
        public double stde;

        #region IXmlConverter Members

        public MissingValueEstimation Create()
        {
            // A malformed period makes ReadPeriod return null, and that null is passed to the
            // constructor as is.
            return new MissingValueEstimation(XmlFormatter.ReadPeriod(period), value, stde);
        }

        public void Copy(MissingValueEstimation t)
        {
            period = XmlFormatter.Write(t.Position);
            value = t.Value;
            stde = t.Ser;
        }

        #endregion
    }
}
