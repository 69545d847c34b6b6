/*
 * Maps a Likelihood onto the XML type likelihoodType; the class declares no serialized fields, and
 * Copy has an empty body, so copying leaves the instance unchanged.
 */
using System.Xml.Serialization;
using TSSXml;
using CylaTec.Design;
using CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.Eco.Likelihood;

namespace TSSXml.Regression
{
    [XmlTypeAttribute("likelihoodType", Namespace = "ec/tss.core")]
    class XmlLikelihood : IXmlInfoConverter<Likelihood>
    {
        const string NAME = "likelihoodType";

        #region IXmlInfoConverter<Likelihood> Membres

        public void Copy(Likelihood t)
        {
        }

        #endregion
    }
}
