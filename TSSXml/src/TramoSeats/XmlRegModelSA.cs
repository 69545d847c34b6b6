/*
 * Writes TRAMO-SEATS results to XML as three parts: the regression preprocessing, the SEATS
 * decomposition and the final components, each converted by its own XML type from the matching
 * part of the results.
 */
using System.Xml.Serialization;

using TSSXml.Calendar;
using TSSXml.Regression;
using TSSXml.SA;

using TRS = CylaTec.SeasonalAdjustment.TramoSeats;
using SAS = CylaTec.SeasonalAdjustment;
using REG = CylaTec.TimeSeries.SimpleTS.Regression;
using UC = CylaTec.UCArima;
using ARIMA = CylaTec.Arima;
using TS = CylaTec.TimeSeries.SimpleTS;
using CAL = CylaTec.TimeSeries.SimpleTS.Calendars;

namespace TSSXml.TramoSeats
{
    [XmlRoot("tramoseatsResults", Namespace = SAS.Constants.XML_NS),
     XmlType("tramoseatsResultsType", Namespace = SAS.Constants.XML_NS)]
    public class XmlRegModelSA : IXmlInfoConverter<TRS.TramoSeatsResults>
    { const string NAME = "tramoseatsResultsType";
      const string RNAME = "tramoseatsResults";

        [XmlElement]
        public XmlRegEstimation preprocessing;


        [XmlElement(Namespace = TRS.Constants.XML_NS)]
        public XmlSeatsDecomposition decomposition;

        [XmlElement]
        public XmlComponents finalComponents;
      
        /// <summary>
        /// Each part gets a new object, so earlier contents are replaced. t.Decomposition must be
        /// non-null, because both its components and its Mode are read.
        /// </summary>
        public void Copy(TRS.TramoSeatsResults t)
        {
            preprocessing = new XmlRegEstimation();
            preprocessing.Copy(t.PreProcessing);
            decomposition = new XmlSeatsDecomposition();
            decomposition.Copy(t.Seats);
            finalComponents = new XmlComponents();
            finalComponents.Copy(t.Decomposition);
            // The decomposition mode is set separately after Copy, taken directly from the source
            // decomposition.
            finalComponents.decompositionMode = t.Decomposition.Mode;
        }


    }
}
