/*
 * Builds the XML form of one component of a decomposition in one direction only, from the model.
 * The value series is required; standard errors, forecasts and forecast standard errors are each
 * copied into their own XmlTSData when the decomposition has them and are otherwise left null so
 * they are not written.
 */
using System.Xml.Serialization;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.SeasonalAdjustment;

namespace TSSXml.SA
{
    [XmlType("componentType", Namespace = XmlConstants.SA)]
    public class XmlComponent
    {
        private const string NAME = "componentType";

        /// <summary>
        /// The type lives in the SA namespace, but these series elements use the core namespace.
        /// </summary>
        [XmlElement(Namespace = XmlConstants.DRANOMEX)]
        public XmlTSData values;
        [XmlElement(Namespace = XmlConstants.DRANOMEX)]
        public XmlTSData errValues;
        [XmlElement(Namespace = XmlConstants.DRANOMEX)]
        public XmlTSData forecasts;
        [XmlElement(Namespace = XmlConstants.DRANOMEX)]
        public XmlTSData errForecasts;

        public static XmlComponent Create(Decomposition cmps, ComponentType type)
        {
            TSData d = cmps.Series(type, ComponentInformation.Value);
            // Without a value series the whole component is dropped, so callers get null rather
            // than an empty element.
            if (d == null)
                return null;
            // The remaining three series are looked up independently; any subset of them may be
            // missing.
            TSData ed = cmps.Series(type, ComponentInformation.Stdev);
            TSData fd = cmps.Series(type, ComponentInformation.Forecast);
            TSData efd = cmps.Series(type, ComponentInformation.StdevForecast);
            XmlComponent c = new XmlComponent();
            c.values = new XmlTSData();
            c.values.Copy(d);
            if (ed != null)
            {
                c.errValues = new XmlTSData();
                c.errValues.Copy(ed);
            }
            if (fd != null)
            {
                c.forecasts = new XmlTSData();
                c.forecasts.Copy(fd);
            }
            if (efd != null)
            {
                c.errForecasts = new XmlTSData();
                c.errForecasts.Copy(efd);
            }
            return c;
        }
    }
}
