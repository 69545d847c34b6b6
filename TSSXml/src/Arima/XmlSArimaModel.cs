/*
 * Carries a seasonal ARIMA model's orders and coefficients as XML for the sarimaModel root. Copy
 * reads the model's specification and coefficient accessors, and XmlSerializer then writes the
 * public fields, using the read-only Specified properties to leave out orders that carry no
 * information. Coefficient lists are stored as space-separated strings in invariant culture.
 */
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using TSSXml;
using CylaTec.SArima;
using CylaTec.Arima;
using CylaTec.SeasonalAdjustment.TramoSeats;

namespace TSSXml.Arima
{
    [XmlType("sarimaModelType", Namespace = "ec/tss.arima")]
    [XmlRoot("sarimaModel", Namespace = "ec/tss.arima")]
    public partial class XmlSArimaModel : IXmlConverter<SArimaModel>, IXmlInfoConverter<SArimaModel> 
    {
        const string NAME = "sarimaModelType";
        const string RNAME = "sarimaModel";

        [XmlAttribute]
        public string name;
        [XmlElement]
        public string phi;
        [XmlElement]
        public int d;
        [XmlElement]
        public string theta;
        public int s;
        [XmlElement]
        public string bphi;
        [XmlElement]
        public int bd;
        [XmlElement]
        public string btheta;

        #region IXmlConverter<XmlArimaModel> Membres

        /// <summary>
        /// XmlSerializer writes d only while this returns true, so a zero differencing order is
        /// left out. The empty setter ignores the flag on reading, so a missing element leaves d at
        /// 0.
        /// </summary>
        [XmlIgnore]
        public bool dSpecified
        {
            get { return d > 0; }
            set { }
        }

        /// <summary>
        /// s is written only for a frequency above 1.
        /// </summary>
        [XmlIgnore]
        public bool sSpecified
        {
            get { return s > 1; }
            set { }
        }

        [XmlIgnore]
        public bool bdSpecified
        {
            get { return bd > 0; }
            set { }
        }

        #endregion

        #region IXmlInfoConverter<SArimaModel> Membres

        public void Copy(SArimaModel t)
        {
            SArimaSpecification spec = t.Specification;
            d = spec.D;
            bd = spec.BD;
            s = spec.Frequency;
            // Coefficients 1..P are joined with single spaces, e.g. P=2 with Phi(1)=-0.5 and
            // Phi(2)=0.25 gives "-0.5 0.25". When P is 0, phi is not assigned here.
            if (spec.P > 0)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(t.Phi(1).ToString(CultureInfo.InvariantCulture));
                for (int i=2; i<=spec.P; ++i)
                    builder.Append(' ').Append(t.Phi(i).ToString(CultureInfo.InvariantCulture));
                phi = builder.ToString();
            }
            if (spec.Q > 0)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(t.Theta(1).ToString(CultureInfo.InvariantCulture));
                for (int i = 2; i <= spec.Q; ++i)
                    builder.Append(' ').Append(t.Theta(i).ToString(CultureInfo.InvariantCulture));
                theta = builder.ToString();
            }
            // Only BPhi(1) is written, as a single number; btheta below likewise holds only
            // BTheta(1).
            if (spec.BP > 0)
            {
                bphi = t.BPhi(1).ToString(CultureInfo.InvariantCulture);
            }
            if (spec.BQ > 0)
            {
                btheta = t.BTheta(1).ToString(CultureInfo.InvariantCulture);
            }
        }

        #endregion
    }
}
