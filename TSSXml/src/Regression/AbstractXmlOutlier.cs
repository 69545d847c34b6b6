/*
 * Base of the four XML outlier forms. The subclasses differ only in their XML type name and the
 * OutlierType they report. Type is not serialized, so after reading, the outlier type follows from
 * which subclass the serializer built for the element.
 */
using System.Xml.Serialization;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace TSSXml.Regression
{
    /// <summary>
    /// An estimated outlier: its period, as "2020M3", and its coefficient. The element name
    /// (ao, ls, so, tc) gives the type.
    /// </summary>
    public abstract class AbstractXmlOutlier
    {
        [XmlAttribute]
        public string period;
        [XmlElement]
        public XmlParameter coefficient;

        [XmlIgnore]
        public abstract OutlierType Type { get; }

        /// <summary>
        /// Only AO, LS, SO and TC have an XML type; any other outlier type gives null.
        /// </summary>
        public static AbstractXmlOutlier Create(IOutlierVariable o, Parameter p)
        {
            AbstractXmlOutlier xo = null;
            switch (o.Type)
            {
                case OutlierType.AO:
                    xo = new XmlAO();
                    break;
                case OutlierType.LS:
                    xo = new XmlLS();
                    break;
                case OutlierType.SO:
                    xo = new XmlSO();
                    break;
                case OutlierType.TC:
                    xo = new XmlTC();
                    break;
            }
            // Callers must handle null here, since unsupported outlier types are dropped rather
            // than raising an error.
            if (xo == null)
                return null;
            xo.period = XmlFormatter.Write(o.Position);
            // With no parameter the coefficient stays null and the serializer writes no
            // coefficient element. An LS outlier without a parameter gives an XmlLS holding only
            // its period.
            if (p != null)
            {
                xo.coefficient = new XmlParameter();
                // The coefficient is a new XmlParameter filled from p, not p itself.
                xo.coefficient.Copy(p);
            }
            return xo;
        }
    }

    [XmlType("aoEstimationType", Namespace = XmlConstants.DRANOMEX)]
    public class XmlAO : AbstractXmlOutlier
    {
        private const string NAME = "aoEstimationType";
        /// <summary>
        /// Each subclass hard-codes its type, so the class chosen in Create and this property must
        /// agree.
        /// </summary>
        public override OutlierType Type { get { return OutlierType.AO; } }
    }

    [XmlType("lsEstimationType", Namespace = XmlConstants.DRANOMEX)]
    public class XmlLS : AbstractXmlOutlier
    {
        private const string NAME = "lsEstimationType";
        public override OutlierType Type { get { return OutlierType.LS; } }
    }

    [XmlType("soEstimationType", Namespace = XmlConstants.DRANOMEX)]
    public class XmlSO : AbstractXmlOutlier
    {
        private const string NAME = "soEstimationType";
        public override OutlierType Type { get { return OutlierType.SO; } }
    }

    [XmlType("tcEstimationType", Namespace = XmlConstants.DRANOMEX)]
    public class XmlTC : AbstractXmlOutlier
    {
        private const string NAME = "tcEstimationType";
        public override OutlierType Type { get { return OutlierType.TC; } }
    }
}
