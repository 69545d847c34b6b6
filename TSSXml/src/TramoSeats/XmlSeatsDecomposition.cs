/*
 * Exports SEATS results to XML: the SARIMA model, the canonical decomposition into component ARIMA
 * models, the model for the seasonally adjusted series and the stochastic components. Copy fills
 * each part from the matching SeatsResults member.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using CylaTec.SeasonalAdjustment.TramoSeats;
using CylaTec.Arima;
using CylaTec.SArima;
using TSSXml.Arima;
using TSSXml.SA;

namespace TSSXml.TramoSeats
{
    [XmlRoot("seatsDecomposition", Namespace = "ec/tss.tramoseats")]
    [XmlType("seatsDecompositionType", Namespace = "ec/tss.tramoseats")]
    public class XmlSeatsDecomposition : IXmlInfoConverter<SeatsResults>
    {
        const string NAME = "seatsDecompositionType";
        const string RNAME = "seatsDecomposition";
        static string[] CMPS = new string[] { "trend", "seasonal", "transitory", "irregular" };
        const string SA = "sa";

        /// <summary>
        /// These elements are written in ec/tss.core or ec/tss.sa rather than in the root's
        /// ec/tss.tramoseats namespace.
        /// </summary>
        [XmlElement(Namespace = "ec/tss.core")]
        public XmlSArimaModel sarima;
        [XmlElement(Namespace = "ec/tss.core")]
        public XmlUCArimaModel canonicalDecomposition;
        [XmlElement(Namespace = "ec/tss.core")]
        public XmlArimaModel sa;
        [XmlElement(Namespace = "ec/tss.sa")]
        public XmlComponents stochasticComponents;

        #region IXmlInfoConverter<SeatsResults> Membres

        public void Copy(SeatsResults t)
        {
            sarima = new XmlSArimaModel();
            sarima.Copy(t.SArima);

            canonicalDecomposition = new XmlUCArimaModel();
            List<XmlArimaModel> l = new List<XmlArimaModel>();
            ArimaModel model;
            
            // Components are looked up by the names in SeatsResults.CMPS, in that order. Absent
            // ones are skipped, so cmps may be an empty array. Each kept model is tagged with its
            // key as its name.
            for (int i = 0; i < SeatsResults.CMPS.Length; ++i)
            {
                string s = SeatsResults.CMPS[i];
                if (t.Models.TryGetValue(s, out model))
                {
                    XmlArimaModel m = new XmlArimaModel();
                    m.Copy(model);
                    m.name = s;
                    l.Add(m);
                }
            }
            canonicalDecomposition.cmps = l.ToArray();
            // SA is the key "sa", separate from the sa field it fills; without that model, the
            // field is left as it is.
            if (t.Models.TryGetValue(SA, out model))
            {
                sa = new XmlArimaModel();
                sa.Copy(model);
            }
            stochasticComponents = new XmlComponents();
            stochasticComponents.Copy(t.Decomposition);
        }

        #endregion
    }
}
