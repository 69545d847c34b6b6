/*
 * Reads an SDMX generic-format XML data message into a data source. IsValid accepts a document
 * whose first DataSet element has a Group child that contains a Series. Create walks each Group
 * and keys it by its GroupKey dimensions under the data source id. It then extends that key for
 * each Series with only the series dimensions that are not already in the group. Each Series'
 * observations go through a TSDataBuilder, which builds one series per Series element.
 */
namespace TSProviders.Sdmx.DataSources
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using TSProviders.Sdmx.Common;
    using CylaTec.TimeSeries;
    using CylaTec.TimeSeries.SimpleTS.Data;

    public class GenericDocFactory : XmlDocumentFactory
    {
        public static SdmxDataSourceId CreateID(string url)
        {
            return new SdmxDataSourceId(typeof(GenericDocFactory).FullName, url);
        }

        public override bool IsValid(XmlDocument doc)
        {
            // XmlNodeList's indexer returns null when the document has no DataSet element, which
            // the next line checks; only the first DataSet is ever read.
            XmlNode root = doc.GetElementsByTagName("DataSet")[0];
            if (root == null) return false;

            XmlNode group = root.GetChilds("Group").FirstOrDefault();
            if (group == null) return false;

            XmlNode serie = group.GetChilds("Series").FirstOrDefault();
            if (serie == null) return false;

            return true;
        }

        private static Func<XmlNode, string> GetConceptKey = delegate(XmlNode o)
        {
            return o.Attributes["concept"].Value;
        };

        private static Func<XmlNode, string> GetValueKey = delegate(XmlNode o)
        {
            return o.Attributes["value"].Value;
        };

        private static IDictionary<string, string> GetDimensions(XmlNode node)
        {
            // ToDictionary throws if two Value children share the same concept.
            return node.GetChilds("Value").ToDictionary(GetConceptKey, GetValueKey);
        }

        public override SdmxDataSource Create(SdmxDataSourceId di, XmlDocument doc)
        {
            DataSourceBuilder dsb = new DataSourceBuilder(di);

            XmlNode root = doc.GetElementsByTagName("DataSet")[0];
            foreach (XmlNode group in root.GetChilds("Group"))
            {
                // Only the first GroupKey is used; First throws if a Group has none, and IsValid
                // does not check for one.
                IDictionary<string, string> gd = GetDimensions(group.GetChilds("GroupKey").First());
                Id gid = SdmxMoniker.From((string)di, DimensionHelper.MakeKey(gd));

                foreach (XmlNode series in group.GetChilds("Series"))
                {
                    IDictionary<string, string> sd = GetDimensions(series.GetChilds("SeriesKey").First());
                    // Example: group key {FREQ=M, REF_AREA=FR} and series key {FREQ=M,
                    // REF_AREA=FR, ITEM=X} give the group id extended by the key made from
                    // {ITEM=X} alone.
                    Id sid = gid.Extend(DimensionHelper.MakeKey(DimensionHelper.ExceptKeys(sd, gd.Keys)));

                    TSDataBuilder tsb = new TSDataBuilder();
                    foreach (XmlNode obs in series.GetChilds("Obs"))
                    {
                        // Each Obs uses its first Time text and its first ObsValue's value
                        // attribute; a parse error here ends the whole Create.
                        tsb.Add(obs.GetChilds("Time").First().InnerText, obs.GetChilds("ObsValue").First().Attributes["value"].Value);
                    }

                    dsb.Add(sid, tsb.Build());
                }
            }

            return dsb.Build();
        }
    }

    /// <summary>
    /// Collects text observations for one series and turns them into a TSData.
    /// </summary>
    class TSDataBuilder
    {
        protected readonly TSDataCollector dc;

        public TSDataBuilder()
        {
            dc = new TSDataCollector();
        }

        public TSDataBuilder Add(string datetime, string value)
        {
            // The date is parsed with the current culture, while the value uses the invariant
            // culture, so "1234.5" is always read with a dot as the decimal separator.
            dc.AddObservation(DateTime.Parse(datetime), double.Parse(value, System.Globalization.CultureInfo.InvariantCulture));
            return this;
        }

        public TSData Build()
        {
            // First tries to infer the frequency. If that yields null, it forces
            // monthly averaging. A null result from both is returned as null.
            TSData data = dc.Make(0, TSAggregationType.None)
                ?? dc.Make(12, TSAggregationType.Average);

            return data == null ? null : data.CleanExtremities();
        }
    }
}
