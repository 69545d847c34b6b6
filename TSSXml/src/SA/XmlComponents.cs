/*
 * Carries a decomposition's trend, seasonal, irregular and seasonally adjusted components as XML,
 * each built by XmlComponent.Create from the decomposition and its component type.
 */
using System.Xml.Serialization;
using CylaTec.SeasonalAdjustment;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace TSSXml.SA
{
    [XmlType("componentsType", Namespace="ec/tss.sa")]
    public partial class XmlComponents : IXmlConverter<Decomposition>, IXmlInfoConverter<Decomposition>
    {
        const string NAME = "componentsType";
        [XmlElement]
        public DecompositionMode decompositionMode;

        [XmlElement]
        public XmlComponent trend;
        [XmlElement]
        public XmlComponent seasonal;
        [XmlElement]
        public XmlComponent irregular;
        [XmlElement]
        public XmlComponent sa;

        #region IXmlConverter<XmlComponents> Membres

        /// <summary>
        /// decompositionMode is written only when it differs from the enum's default value; the
        /// empty setter ignores the flag on reading.
        /// </summary>
        [XmlIgnore]
        public bool decompositionModeSpecified
        {
            get { return decompositionMode != default(DecompositionMode); }
            set {  }
        }

        #endregion

        #region IXmlInfoConverter<Decomposition> Membres

        /// <summary>
        /// Copy sets only the four components; decompositionMode keeps its current value.
        /// </summary>
        public void Copy(Decomposition t)
        {
            trend = XmlComponent.Create(t, ComponentType.Trend);
            seasonal = XmlComponent.Create(t, ComponentType.Seasonal);
            irregular = XmlComponent.Create(t, ComponentType.Irregular);
            sa = XmlComponent.Create(t, ComponentType.SeasonallyAdjusted);
        }

        #endregion
    }

}
