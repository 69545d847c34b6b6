/*
 * Pairs a result specification and a default specification for seasonal adjustment in XML. Each of
 * them may be an X12, an X13 or a TRAMO-SEATS specification, and the element name used when
 * writing tells the reader which concrete type to build.
 */
using System;

using System.Xml.Serialization;
using TSSXml.Regression;
using TSSXml.Calendar;
using TSSXml.TramoSeats;
using TSSXml.X12;

using SAS = CylaTec.SeasonalAdjustment;
using REG = CylaTec.TimeSeries.SimpleTS.Regression;
using TS = CylaTec.TimeSeries.SimpleTS;

namespace TSSXml.SA
{
    [XmlRootAttribute("saSpecification", Namespace = TS.Constants.XML_NS)]
    [XmlType("saSpecificationType", Namespace = TS.Constants.XML_NS)]
    public class XmlSASpecification
    {
        const string NAME = "saSpecificationType";
        const string RNAME = "saSpecification";

        /// <summary>
        /// The element name encodes both the method and the role, for example x13ResultSpec for
        /// spec and x13DefaultSpec for defSpec; the same three types are allowed in both fields.
        /// </summary>
        [XmlElement(Type = typeof(TSSXml.X12.XmlSpec), ElementName = "x12ResultSpec")]
        [XmlElement(Type = typeof(TSSXml.X13.XmlSpec), ElementName = "x13ResultSpec")]
        [XmlElement(Type = typeof(TSSXml.TramoSeats.XmlSpec), ElementName = "trsResultSpec")]
        public AbstractXmlSASpecification spec;

        [XmlElement(Type = typeof(TSSXml.X12.XmlSpec), ElementName = "x12DefaultSpec")]
        [XmlElement(Type = typeof(TSSXml.X13.XmlSpec), ElementName = "x13DefaultSpec")]
        [XmlElement(Type = typeof(TSSXml.TramoSeats.XmlSpec), ElementName = "trsDefaultSpec")]
        public AbstractXmlSASpecification defSpec;
    }
}
