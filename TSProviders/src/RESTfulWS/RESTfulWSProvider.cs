/*
 * Serves time series and collections from REST web services, with one data source per service URI.
 * Each Process override parses the moniker id and checks its kind. It then finds or registers the
 * data source for the URI and fetches with a view chosen from the requested information type. A
 * matching action then copies data and metadata into the result. The same URI-keyed dictionary
 * backs the collection members, which raise the Added, Removed and Cleared events.
 */
using System;
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Series;
using System.Diagnostics;
using log4net;
using CylaTec.Design;
using Restretto;

using ITSProvider = CylaTec.TimeSeries.SimpleTS.Series.ITSProvider;
using SimpleTSData = CylaTec.TimeSeries.SimpleTS.Data.TSData;
using CylaTec.Utilities;

namespace TSProviders.RESTfulWS {
    using CylaTec.TimeSeries.SimpleTS.Series;
    using CylaTec.TimeSeries.SimpleTS.Data;


    [Singleton("Instance")]
    public sealed class RESTfulWSProvider : AbstractAsyncTSProvider, IExtCollection<Uri>
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(RESTfulWSProvider));
        /// <summary>
        /// The singleton is created at type initialization, but the constructor is public, so
        /// further instances, each with its own dictionary, can still be built.
        /// </summary>
        private static readonly RESTfulWSProvider _instance = new RESTfulWSProvider();

        /// <summary>
        /// Keys come from explicit Add calls or from LoadDataSource when a request names a URI not
        /// seen before.
        /// </summary>
        private readonly IDictionary<Uri, RESTfulWSDataSource> dataSources;
        
        public static RESTfulWSProvider Instance
        {
            get { return _instance; }
        }

        public RESTfulWSProvider()
        {
            dataSources = new Dictionary<Uri, RESTfulWSDataSource>();
        }


        public override bool IsAvailable
        {
            get { return true; }
        }

        protected override bool Process(TSCollectionInformation colInfo)
        {
            // Id parts: [0] is the service URI, [1] is the kind ("M" for a map, "T" for a series),
            // and [2] is the map or series id.
            Id id = RESTfulWSMoniker.Parse(colInfo.Moniker.Id);

            // Only ids whose kind part equals TYPE_MAP are served as collections; a series id sent
            // here is logged and yields false.
            if (!id[RESTfulWSMoniker.INDEX_TYPE].Equals(RESTfulWSMoniker.TYPE_MAP))
            {
                LOGGER.ErrorFormat("Id '{0}' is not a TSCollection", id);
                return false;
            }
            // Unknown URIs are registered on the fly, which fires Added.
            RESTfulWSDataSource ds = LoadDataSource(id[RESTfulWSMoniker.INDEX_URI]);
            if (ds == null)
            {
                return false;
            }

            // The view and the extraction step both follow the requested type, so the fetched
            // detail matches what gets copied.
            View view = GetView(colInfo.Type);
            Action<TSInformation, TimeSeries> extractionAction = GetAction(colInfo.Type);

            // Items get monikers built from each series, not from the collection's own moniker.
            foreach (TimeSeries ts in ds.ListTsByMap(id[RESTfulWSMoniker.INDEX_ID], view))
            {
                // Each item gets the collection's requested type, which is the type the extraction
                // action was chosen for.
                TSInformation tsInfo = new TSInformation(ToMoniker(ds.Uri, ts), colInfo.Type);
                extractionAction(tsInfo, ts);
                colInfo.Items.Add(tsInfo);
            }

            return true;
        }

        protected override bool Process(TSInformation tsInfo)
        {
            Id id = RESTfulWSMoniker.Parse(tsInfo.Moniker.Id);

            // Only ids whose kind part equals TYPE_TS are served as single series; a map id is
            // logged and rejected.
            if (!id[RESTfulWSMoniker.INDEX_TYPE].Equals(RESTfulWSMoniker.TYPE_TS))
            {
                LOGGER.ErrorFormat("Id '{0}' is not a TS", id);
                return false;
            }
            RESTfulWSDataSource ds = LoadDataSource(id[RESTfulWSMoniker.INDEX_URI]);
            if (ds == null)
            {
                return false;
            }

            View view = GetView(tsInfo.Type);
            Action<TSInformation, TimeSeries> extractionAction = GetAction(tsInfo.Type);
            // A null series leaves tsInfo untouched and returns false, so the caller sees a
            // failure rather than an empty result.
            TimeSeries ts = ds.GetTS(id[RESTfulWSMoniker.INDEX_ID], view);
            if (ts == null)
            {
                return false;
            }

            extractionAction(tsInfo, ts);
            return true;
        }

        public override String Source {
            get { return "RESTfulWS"; }
        }


        /// <summary>
        /// Relies on TSInformationType being ordered: Data or above gets FULL, MetaData or above
        /// gets BASE, anything lower gets LIGHT.
        /// </summary>
        private static View GetView(TSInformationType type) {
            // For a MetaData request the first test fails and the second passes, so the service is
            // asked for the BASE view and GetAction copies only MetaData.
            if (type >= TSInformationType.Data) {
                return View.FULL;
            } else if (type >= TSInformationType.MetaData) {
                return View.BASE;
            }
            return View.LIGHT;
        }

        private static Action<TSInformation, TimeSeries> GetAction(TSInformationType type) {
            // Data requests copy both data and metadata, since FULL is fetched and the information
            // type covers both.
            if (type >= TSInformationType.Data) {
                return (o, ts) => {
                    o.Data = RESTfulWSDataSource.ExtractData(ts);
                    o.MetaData = RESTfulWSDataSource.ExtractMeta(ts);
                };
            } else if (type >= TSInformationType.MetaData) {
                return (o, ts) => {
                    o.MetaData = RESTfulWSDataSource.ExtractMeta(ts);
                };
            }
            // Below MetaData nothing is copied; the moniker alone is enough.
            return (o, ts) => { };
        }


        private RESTfulWSDataSource LoadDataSource(String id)
        {
            // A malformed URI makes the Uri constructor throw instead of returning null.
            Uri dsid = new Uri(id);
            // Checking first means a known URI never reaches Add, so Added fires only for new
            // sources.
            if (!dataSources.ContainsKey(dsid)) {
                Add(dsid);
            }
            // After the check above the key is present, so the indexer does not throw here.
            return dataSources[dsid];
        }


        public IList<Map> GetMaps(Uri id)
        {
            // Throws KeyNotFoundException for a URI that was never added; unlike the Process path,
            // it does not register it.
            return dataSources[id].ListMaps();
        }

        public IList<TimeSeries> GetTimeSeries(Uri uri, Map map)
        {
            // Listing always uses the LIGHT view, whatever detail the caller may later need for
            // each series.
            return dataSources[uri].ListTsByMap(map.Id, View.LIGHT);
        }

        public TSMoniker ToMoniker(Uri uri, Map map)
        {
            // The name falls back to the map id when the label is null or empty, e.g. id "m1" with
            // label "" gives the name "m1".
            return new TSMoniker(Source, RESTfulWSMoniker.From(uri, map).ToString(), string.IsNullOrEmpty(map.Label) ? map.Id : map.Label);
        }

        public TSMoniker ToMoniker(Uri uri, TimeSeries ts)
        {
            return new TSMoniker(Source, RESTfulWSMoniker.From(uri, ts).ToString(), string.IsNullOrEmpty(ts.Label) ? ts.Id : ts.Label);
        }


        public event Action<Uri> Added;

        public event Action<Uri> Removed;

        public event Action Cleared;


        /// <summary>
        /// Adding an existing URI is a no-op and fires no event.
        /// </summary>
        public void Add(Uri item)
        {
            if (dataSources.ContainsKey(item)) return;

            // The data source is created once per URI and kept until Remove or Clear drops it.
            dataSources.Add(item, RESTfulWSDataSource.Create(item));
            EventHelper.Fire(Added, LOGGER, item);
        }

        public void Clear()
        {
            dataSources.Clear();
            // Cleared fires even when the dictionary was already empty.
            EventHelper.Fire(Cleared, LOGGER);
        }

        public bool Contains(Uri item)
        {
            return dataSources.ContainsKey(item);
        }

        public void CopyTo(Uri[] array, int arrayIndex)
        {
            dataSources.Keys.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return dataSources.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Removed fires only when something was actually removed.
        /// </summary>
        public bool Remove(Uri item)
        {

            // The removed source is simply dropped; a later request naming the same URI creates a
            // new one through LoadDataSource.
            if (dataSources.Remove(item))
            {
                EventHelper.Fire(Removed, LOGGER, item);
                return true;
            }
                return false;

        }

        public IEnumerator<Uri> GetEnumerator()
        {
            // The enumerator walks the live key collection, so adding or removing a URI during
            // enumeration makes it throw on its next move.
            return dataSources.Keys.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
