/*
 * XML form of regression-ARIMA preprocessing results, holding a regression model and the list of
 * processed raw series. It implements the info-converter interface for the preprocessing type.
 */
using System.Xml.Serialization;

using TSSXml.Calendar;
using TSSXml.Regression;
using TSSXml.X12;

using REG = CylaTec.TimeSeries.SimpleTS.Regression;
using TS = CylaTec.TimeSeries.SimpleTS;

using TSSXml.SA;
using SAS = CylaTec.SeasonalAdjustment;

namespace TSSXml.Regression
{
    [XmlTypeAttribute("regEstimationType", Namespace = SAS.Constants.XML_NS)]
    [XmlRootAttribute("regEstimation", Namespace = SAS.Constants.XML_NS)]
    public class XmlRegEstimation : IXmlInfoConverter<SAS.RegArimaPreProcessing>
    { const string NAME = "regEstimationType";
      const string RNAME = "regEstimation";

        /// <summary>
        /// regModel is written in the time-series namespace, not in the seasonal-adjustment
        /// namespace of its parent type, so a reader must match that namespace for this child.
        /// </summary>
        [XmlElement(Namespace = TS.Constants.XML_NS)]
        public XmlRegModel regModel;

        /// <summary>
        /// The list of raw series which has been processed (and simplified, in particular long series name)
        /// </summary>
        [XmlArrayItem("item")]
        [XmlArray(Namespace = TS.Constants.XML_NS)]
        public XmlTSData[] series;

        public void Copy(SAS.RegArimaPreProcessing t)
        {
        }

    }
}
