using System;
using System.Xml.Serialization;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace TSSXml.Regression
{
    /// <summary>
    /// <c>XmlRegModel</c> is a RegArima serialisable object. It
    /// encapsulates the y-variable, the regression model and the stochastic model.
    /// </summary>
    [XmlRootAttribute("regModel", Namespace = CylaTec.TimeSeries.SimpleTS.Constants.XML_NS)]
    [XmlType("regModelType", Namespace = CylaTec.TimeSeries.SimpleTS.Constants.XML_NS)]
    public class XmlRegModel
    {
        const string NAME = "regModelType";
        const string RNAME = "regModel"; 
        #region data
        /// <summary>
        /// The y-variable (its data and the way it is transformed).
        /// </summary>
        [XmlElement]
        public XmlSeries y;

        /// <summary>
        /// The regression model
        /// </summary>
        [XmlElement]
        public XmlDeterministicComponent X;

        /// <summary>
        /// The stochastic model
        /// </summary>
        [XmlElement("sarima", Type = typeof(XmlSArimaStochasticComponent))]
        public AbstractXmlStochasticComponent stochastic;

        /// <summary>
        /// The missing data description
        /// </summary>
        [XmlArrayItemAttribute("missing")]
        [XmlArray]
        public XmlMissing[] missings;
        #endregion

        #region constructors
        public XmlRegModel()
        {
        }

        #endregion
    }
}
