/*
 * Builds SDMX data sources from XML: the base factory loads the document at the identifier's URL,
 * asks the subclass whether it accepts it, and passes it to the subclass's Create.
 * GuessingCompactFactory accepts any document. It turns each Series element under the first
 * DataSet into a series keyed by its attributes, minus those it guesses are not part of the key.
 */
using System;
using System.Linq;
using System.Xml;
using TSProviders.Sdmx.Common;

namespace TSProviders.Sdmx.DataSources
{
    public abstract class XmlDocumentFactory : SdmxDataSourceFactory
    {
        public abstract bool IsValid(XmlDocument doc);

        public abstract SdmxDataSource Create(SdmxDataSourceId di, XmlDocument doc);

        public SdmxDataSource Create(SdmxDataSourceId di)
        {
            SdmxPrec.Factory(GetType(), di);

            var doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                // DTDs are skipped and no resolver is set on either the reader or the document, so
                // external resources are not fetched while loading.
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
                using (var reader = XmlReader.Create(di.Url, settings))
                {
                    doc.Load(reader);
                }

                // A rejected document raises a plain Exception rather than returning null.
                if (!IsValid(doc))
                    throw new Exception("Can't use this factory for this file");

                return Create(di, doc);
            }
            finally
            {
                doc = null;
                // Runs on success and on failure alike, forcing a full collection after each load.
                GC.Collect();
            }
        }
    }

    public class GuessingCompactFactory : XmlDocumentFactory
    {
        private static System.Collections.Generic.HashSet<string> GuessUselessKeys(ILookup<string, string> data)
        {
            // Attributes that occur fewer times than the most frequent one are treated as not part
            // of the key. Example: FREQ and REF_AREA count 3 and TITLE counts 2, so max is 3 and
            // only TITLE is returned. An empty lookup makes Max throw InvalidOperationException.
            int max = data.Max(o => o.Count());
            return new System.Collections.Generic.HashSet<string>(data.Where(o => o.Count() != max).Select(o => o.Key));
        }

        public override bool IsValid(XmlDocument doc)
        {
            return true;
        }

        public override SdmxDataSource Create(SdmxDataSourceId di, XmlDocument doc)
        {
            var dsb = new DataSourceBuilder(di);

            var dataSet = doc.GetElementsByTagName("DataSet")[0]; // get unique DataSet node

            var useless = GuessUselessKeys(XmlHelper.GetAllAttributes(XmlHelper.GetChilds(dataSet, "Series"))); // hope for the best

            var sdmxMoniker = SdmxMoniker.From(di, "ALL");
            foreach (XmlNode seriesNode in XmlHelper.GetChilds(dataSet, "Series"))
            {
                // The series id is the "ALL" moniker extended with a key built from the attributes
                // left after removing the guessed ones.
                var sid = sdmxMoniker.Extend(DimensionHelper.MakeKey(DimensionHelper.ExceptKeys(XmlHelper.GetAttributes(seriesNode), useless)));

                var tsb = new TSDataBuilder();
                foreach (XmlNode obs in XmlHelper.GetChilds(seriesNode, "Obs"))
                {
                    // Each Obs must carry both TIME_PERIOD and OBS_VALUE; their raw strings are
                    // passed to the builder without parsing here.
                    tsb.Add(obs.Attributes["TIME_PERIOD"].Value, obs.Attributes["OBS_VALUE"].Value);
                }

                dsb.Add(sid, tsb.Build());
            }

            return dsb.Build();
        }

    }
}
