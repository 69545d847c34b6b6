/*
 * Keeps a single registry of ODBC data sources keyed by OdbcDataSourceId and answers series
 * requests by parsing moniker ids into Id values. The level of an Id selects a data source, a
 * domain or a series. Each registered source is wrapped in a CachedOdbcDataSource, and all of them
 * share one DictionaryCache, which ClearCache empties. The registry is guarded by locking the
 * dictionary itself, and the Added, Removed and Cleared events fire after that lock is released. A
 * request naming an unregistered source registers it on the fly through Add.
 */
using System;
using System.Collections.Generic;
using log4net;
using CylaTec.Design;
using Restretto;


namespace TSProviders.Odbc {

    using CylaTec.TimeSeries.SimpleTS.Series;


    [Singleton("Instance")]
    public sealed class OdbcProvider : AbstractAsyncTSProvider, IDataSourceProvider<OdbcDataSourceId>, IExtCollection<OdbcDataSourceId>
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(OdbcProvider));
        /// <summary>
        /// Built eagerly by the static initializer, so Instance needs no locking.
        /// </summary>
        private static readonly OdbcProvider _instance = new OdbcProvider();

        public const String SOURCE = "ODBCPRVDR";

        private readonly IDictionary<OdbcDataSourceId, OdbcDataSource> dataSources;
        /// <summary>
        /// Shared by every CachedOdbcDataSource this provider creates.
        /// </summary>
        private readonly ICache cache;

        public static OdbcProvider Instance
        {
            get { return _instance; }
        }

        private OdbcProvider()
        {
            dataSources = new Dictionary<OdbcDataSourceId, OdbcDataSource>();
            cache = DictionaryCache.Create();
        }

        public event Action<OdbcDataSourceId> Added;

        public event Action<OdbcDataSourceId> Removed;

        public event Action Cleared;

        /// <summary>
        /// An id already present is left alone and fires no event; Added is raised outside the
        /// lock, so handlers may call back into the provider.
        /// </summary>
        public void Add(OdbcDataSourceId id)
        {
            lock (dataSources)
            {
                if (dataSources.ContainsKey(id)) return;

                dataSources.Add(id, new CachedOdbcDataSource(cache, id));
            }
            EventHelper.Fire(Added, LOGGER, id);
        }

        public bool Remove(OdbcDataSourceId id)
        {
            bool removed = false;

            lock (dataSources)
            {
                removed = dataSources.Remove(id);
            }

            if (removed) {
                EventHelper.Fire(Removed, LOGGER, id);
                return true;
            }
            return false;
        }

        public void Clear()
        {
            lock (dataSources)
            {
                dataSources.Clear();
            }
            EventHelper.Fire(Cleared, LOGGER);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an id never added; the listing runs under the registry
        /// lock, so it waits for any Add or Remove in progress and holds them off until it
        /// finishes.
        /// </summary>
        public IList<Id> GetIdentifiers(OdbcDataSourceId id)
        {
            IList<Id> ids;
            lock (dataSources)
            {
                ids = dataSources[id].ListSeries();
            }
            return ids;
        }

        /// <summary>
        /// The full id text becomes the moniker id and its Tail becomes the display name.
        /// </summary>
        public TSMoniker ToMoniker(Id id)
        {
            return new TSMoniker(Source, id.ToString(), id.Tail());
        }


        public bool IsReadOnly
        {
            get { return false; }
        }

        public int Count
        {
            get {
                int count;
                lock (dataSources)
                {
                    count = dataSources.Count;
                }
                return count;
            }
        }

        public bool Contains(OdbcDataSourceId item)
        {
            bool contains;
            lock (dataSources)
            {
                contains = dataSources.ContainsKey(item);
            }
            return contains;
        }

        /// <summary>
        /// Hands out the live key enumerator without taking the lock; an Add, Remove or Clear
        /// during enumeration makes it throw InvalidOperationException.
        /// </summary>
        public IEnumerator<OdbcDataSourceId> GetEnumerator()
        {
            return dataSources.Keys.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void CopyTo(OdbcDataSourceId[] array, int arrayIndex)
        {
            lock (dataSources)
            {
                dataSources.Keys.CopyTo(array, arrayIndex);
            }
        }

        public override bool IsAvailable {
	        get { return true; }
        }

        public override String Source {
	        get { return SOURCE; }
        }


        /// <summary>
        /// Emptying the shared cache discards the cached entries of every registered source before
        /// the base clear runs.
        /// </summary>
        public override void ClearCache()
        {
            cache.Clear();
            base.ClearCache();
        }

        /// <summary>
        /// Logs and returns null when the text does not parse as an OdbcDataSourceId; otherwise the
        /// source is registered if needed and read back under the lock.
        /// </summary>
        private OdbcDataSource LoadDataSource(string id)
        {
            OdbcDataSourceId dsid = null;
            if (!OdbcDataSourceId.TryParse(id, out dsid))
            {
                LOGGER.ErrorFormat("Can't get a valid OdbcDataSourceId from '{0}'", id);
                return null;
            }

            // Add checks for the id under the lock and fires Added only when it was missing.
            Add(dsid);
            OdbcDataSource ds;
            lock (dataSources)
            {
                dataSources.TryGetValue(dsid, out ds);
            }
            return ds;
        }


        protected override bool Process(TSCollectionInformation colInfo)
        {
            Id id = OdbcMoniker.Parse(colInfo.Moniker.Id);

            // Level 0 lists every series of the source and level 1 only those of the given domain;
            // any other level is rejected.
            if (!id.Is(0) && !id.Is(1))
            {
                LOGGER.ErrorFormat("Id '{0}' is not a DATASOURCE or a DOMAIN", id);
                return false;
            }
            OdbcDataSource ds = LoadDataSource(id[0]);
            if (ds == null)
            {
                return false;
            }

            IList<Id> ids = (id.Is(0) ? ds.ListSeries() : ds.ListSeriesByDomain(id));

            foreach (Id i in ids)
            {
                TSInformation tsInfo = new TSInformation(ToMoniker(i), colInfo.Type);
                // Data is fetched only when the requested type ranks at least Data, passing the
                // series id's second and third segments.
                if (tsInfo.Type >= TSInformationType.Data)
                {
                    tsInfo.Data = ds.GetData(i[1], i[2]);
                }
                colInfo.Items.Add(tsInfo);
            }
            return true;
        }


        protected override bool Process(TSInformation tsInfo)
        {
            Id id = OdbcMoniker.Parse(tsInfo.Moniker.Id);

            // Only series-level ids are served: the first segment names the data source, and the
            // next two go to GetData.
            if (!id.Is(2))
            {
                LOGGER.ErrorFormat("Id '{0}' is not a SERIES", id);
                return false;
            }
            OdbcDataSource ds = LoadDataSource(id[0]);
            if (ds == null)
            {
                return false;
            }
            
            if (tsInfo.Type >= TSInformationType.Data)
            {
                tsInfo.Data = ds.GetData(id[1], id[2]);
            }
            return true;
        }
    }

    /// <summary>
    /// Every operation locks the backing dictionary; a missing key and a stored null both read back
    /// as null.
    /// </summary>
    internal class DictionaryCache : ICache {

        private readonly IDictionary<object, Object> data;

        public static DictionaryCache Create()
        {
            return new DictionaryCache(new Dictionary<object, object>());
        }

        public DictionaryCache(IDictionary<object, Object> data) {
            this.data = data;
        }

        public object Get(object key)
        {
            Object ret;
            lock (data)
            {
                ret = data.TryGetValue(key, out ret) ? ret : null;
            }
            return ret;
        }

        public void Put(object key, object value)
        {
            lock (data)
            {
                // Removing first makes Put overwrite an existing key instead of throwing on the
                // duplicate.
                data.Remove(key);
                data.Add(key, value);
            }
        }

        public void Clear()
        {
            lock (data)
            {
                data.Clear();
            }
        }
    }

    internal static class CacheHelper
    {
        /// <summary>
        /// Runs factory when the key is missing or holds null, then stores the result. Get and Put
        /// are separate locked calls, so two callers may both run factory, and the later Put wins.
        /// </summary>
        public static object Get(this ICache cache, object key, Func<object> factory)
        {
            object value = cache.Get(key);
            if (value == null)
            {
                value = factory();
                cache.Put(key, value);
            }
            return value;
        }
    }
}
