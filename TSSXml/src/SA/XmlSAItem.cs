/*
 * Describes one seasonal adjustment item in XML: its series, a specification and an estimation
 * specification from one of three method families, plus identifying and status attributes.
 */
using System.Xml.Serialization;
using TSSXml;
using CylaTec.TimeSeries.SimpleTS;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.SeasonalAdjustment;
using TSSXml.TramoSeats;
using TSSXml.X12;
using TSSXml.X13;
using CylaTec.SeasonalAdjustment.TramoSeats;


namespace TSSXml.SA
{
    [XmlType("saItemType", Namespace = "ec/tss.sa")]
    public class XmlSAItem
    {
        const string NAME = "saItemType";
        [XmlElement]
        public XmlTS series;
        /// <summary>
        /// The element name tells which specification class is meant, e.g. trsSpec for
        /// TramoSeats.XmlSpec. espec uses separate names, such as trsEstimationSpec, for the same
        /// classes.
        /// </summary>
        [XmlElement("trsSpec", typeof(TramoSeats.XmlSpec))]
        [XmlElement("x13Spec", typeof(X13.XmlSpec))]
        [XmlElement("x12Spec", typeof(X12.XmlSpec))]
        public AbstractXmlSASpecification spec;
        [XmlElement("x12EstimationSpec", typeof(X12.XmlSpec))]
        [XmlElement("trsEstimationSpec", typeof(TramoSeats.XmlSpec))]
        [XmlElement("x13EstimationSpec", typeof(X13.XmlSpec))]
        public AbstractXmlSASpecification espec;
        [XmlAttribute]
        public string defaultMethod;
        [XmlAttribute]
        public string id;
        /// <summary>
        /// -1 marks no priority: prioritySpecified keeps the attribute out unless priority is 0 or
        /// more.
        /// </summary>
        [XmlAttribute]
        public int priority = -1;
        [XmlAttribute]
        public EstimationPolicyType policy;
        [XmlAttribute]
        public SAQuality quality;
        [XmlAttribute]
        public SAItemStatus status;


        [XmlIgnore]
        public bool prioritySpecified
        {
            get { return priority >= 0; }
            set { }
        }

        /// <summary>
        /// Each enum attribute below is written only when it differs from its type's default value.
        /// </summary>
        [XmlIgnore]
        public bool policySpecified
        {
            get { return policy != default(EstimationPolicyType); }
            set { }
        }

        [XmlIgnore]
        public bool qualitySpecified
        {
            get { return quality != default(SAQuality); }
            set { }
        }

        [XmlIgnore]
        public bool statusSpecified
        {
            get { return status != default(SAItemStatus); }
            set { }
        }
    }
}
