/*
 * Rebuilds a Decomposition from the XML components. The mode is set first. Then each of the four
 * components adds up to four series: values, their standard deviations, forecasts and forecast
 * deviations, each tagged with its ComponentType and ComponentInformation.
 */
using CylaTec.SeasonalAdjustment;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace TSSXml.SA
{
    public partial class XmlComponents
    {
        /// <summary>
        /// Rebuilds the decomposition from the components present; missing components and missing
        /// error or forecast series are simply not added.
        /// </summary>
        public Decomposition Create()
        {
            Decomposition decomposition = new Decomposition(decompositionMode);
            Add(decomposition, trend, ComponentType.Trend);
            Add(decomposition, seasonal, ComponentType.Seasonal);
            Add(decomposition, irregular, ComponentType.Irregular);
            Add(decomposition, sa, ComponentType.SeasonallyAdjusted);
            return decomposition;
        }

        private static void Add(Decomposition decomposition, XmlComponent c, ComponentType type)
        {
            if (c == null)
                return;
            // For example, a seasonal component holding only values and forecasts adds two series:
            // Seasonal with Value, and Seasonal with Forecast.
            Add(decomposition, c.values, type, ComponentInformation.Value);
            Add(decomposition, c.errValues, type, ComponentInformation.Stdev);
            Add(decomposition, c.forecasts, type, ComponentInformation.Forecast);
            Add(decomposition, c.errForecasts, type, ComponentInformation.StdevForecast);
        }

        private static void Add(Decomposition decomposition, XmlTSData data, ComponentType type, ComponentInformation info)
        {
            if (data == null)
                return;
            TSData d = data.Create();
            // Converting the XML data can itself yield null, and such a series is skipped too.
            if (d != null)
                decomposition.AddSeries(d, type, info);
        }
    }
}
