/*
 * Serves SDMX time series and collections from data sources that are created lazily through named
 * factories and kept in memory by id. Each request's moniker is parsed into an id whose first part
 * names the data source. LoadOnDemand then creates that source with the factory registered under
 * the id's factory name, stores it and raises Added. The provider is also a mutable collection of
 * loaded source ids. Add, Remove and Clear raise their events through EventHelper, so one throwing
 * subscriber does not stop the others. The constructor registers a single factory, keyed by its
 * type's full name.
 */
namespace TSProviders.Sdmx
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.IO;
  using log4net;
  using CylaTec.Design;
  using CylaTec.TimeSeries.SimpleTS.Series;
  using CylaTec.Utilities;
  using TSProviders.Sdmx.Common;

  [Singleton("Instance")]
  public class SdmxProvider : ITSProvider, IDataSourceProvider<SdmxDataSourceId>
  {
    private static readonly ILog LOGGER = LogManager.GetLogger(typeof(SdmxProvider));
    private static readonly SdmxProvider _instance = new SdmxProvider();
    public static SdmxProvider Instance { get { return _instance; } }

    protected readonly IDictionary<String, SdmxDataSourceFactory> factories;
    protected readonly IDictionary<SdmxDataSourceId, SdmxDataSource> dataSources;
    protected SdmxProvider()
    {
      this.factories = new Dictionary<String, SdmxDataSourceFactory>();
      // The key must equal the Factory part of an SdmxDataSourceId, or Add cannot find a factory
      // for it.
      this.factories.Add(typeof(DataSources.CunningPlanFactory).FullName, new DataSources.CunningPlanFactory());

      this.dataSources = new Dictionary<SdmxDataSourceId, SdmxDataSource>();
    }

    public void Dispose()
    {
    }

    /// <summary>
    /// Creates and stores the source on first use. The second lookup returns null when Add left no
    /// entry for this id.
    /// </summary>
    protected SdmxDataSource LoadOnDemand(SdmxDataSourceId di)
    {
      if (!dataSources.ContainsKey(di))
      {
        Add(di);
      }
 
      if (!dataSources.ContainsKey(di))
      {
        return null;
      }

      return dataSources[di];
    }

    public ICollection<String> DataSourceFactories
    {
      get
      {
        return factories.Keys;
      }
    }
    #region ITSProvider members

    public TSAsyncMode AsyncMode { get { return TSAsyncMode.None; } }

    public Boolean IsAvailable { get { return true; } }

    public String Source { get { return GetType().Name; } }

    public void ClearCache()
    {
    }

    /// <summary>
    /// A series request needs an id that satisfies Is(2); position 0 holds the data source id.
    /// </summary>
    public bool Get(TSInformation tsInfo)
    {
      Id id = SdmxMoniker.Parse(tsInfo.Moniker.Id);
      if (!id.Is(2))
      {
        LOGGER.ErrorFormat("Invalid moniker id '{0}'", tsInfo.Moniker.Id);
        return false;
      }

      SdmxDataSourceId dsid;
      if (!SdmxDataSourceId.TryParse(id[0], out dsid))
      {
        LOGGER.ErrorFormat("Invalid datasource id '{0}'", id[0]);
        return false;
      }

      // The source is loaded only when the requested level reaches Data; lower levels return true
      // with tsInfo left as it was.
      if (tsInfo.Type >= TSInformationType.Data)
      {
        tsInfo.Data = LoadOnDemand(dsid).GetData(id);
      }

      return true;
    }

    public bool Get(TSCollectionInformation colInfo)
    {
      Id id = SdmxMoniker.Parse(colInfo.Moniker.Id);
      // Collection requests reject the series-shaped ids that the series Get requires and accept
      // every other shape.
      if (id.Is(2))
      {
        LOGGER.ErrorFormat("Invalid moniker id '{0}'", colInfo.Moniker.Id);
        return false;
      }

      SdmxDataSourceId dsid;
      if (!SdmxDataSourceId.TryParse(id[0], out dsid))
      {
        LOGGER.ErrorFormat("Invalid datasource id '{0}'", id[0]);
        return false;
      }

      SdmxDataSource ds = LoadOnDemand(dsid);
      if (ds == null)
      {
        LOGGER.WarnFormat("Can't load datasource '{0}'",dsid);
        return false;
      }

      // An id satisfying Is(0) lists every identifier of the source; any other id lists only the
      // series under it.
      IEnumerable<Id> ids = id.Is(0) ? ds.GetIdentifiers() : ds.GetSeriesIds(id);

      // When data is requested, all series are fetched in one GetAllData call and each item
      // carries its data; otherwise items carry only a moniker at the requested level.
      if (colInfo.Type >= TSInformationType.Data)
      {
        foreach (var item in ds.GetAllData(ids))
        {
          TSInformation tsInfo = new TSInformation(ToMoniker(item.Key), colInfo.Type);
          tsInfo.Data = item.Value;

          colInfo.Items.Add(tsInfo);
        }
      }
      else
      {
        foreach (var item in ids)
        {
          colInfo.Items.Add(new TSInformation(ToMoniker(item), colInfo.Type));
        }
      }

      return true;
    }

    /// <summary>
    /// Asynchronous queries are not supported, which matches AsyncMode None; both query methods
    /// return false.
    /// </summary>
    public bool QueryTS(TSMoniker ts, TSInformationType type)
    {
      return false;
    }

    public bool QueryTSCollection(TSMoniker collection, TSInformationType info)
    {
      return false;
    }

    #endregion

    #region IDataSourceProvider<SdmxDataSourceId> Members

    public event Action<SdmxDataSourceId> Added;

    public event Action<SdmxDataSourceId> Removed;

    public event Action Cleared;
    #endregion

    public IList<Id> GetIdentifiers(SdmxDataSourceId id)
    {
      SdmxDataSource ds = LoadOnDemand(id);
      return ds.GetIdentifiers();
    }

    /// <summary>
    /// The moniker's source is this provider's type name and its id is the full id text, with the
    /// id's Tail as the third argument.
    /// </summary>
    public TSMoniker ToMoniker(Id id)
    {
      return new TSMoniker(Source, id.ToString(), id.Tail());
    }

    #region IExtCollection<SdmxDataSourceId> Members

    /// <summary>
    /// Adding an id that is already loaded does nothing and raises no Added event.
    /// </summary>
    public void Add(SdmxDataSourceId item)
    {
      if (this.dataSources.ContainsKey(item))
      {
        return;
      }

      Prec.Argument(this.factories.ContainsKey(item.Factory), "Can't find factory");
      SdmxDataSourceFactory sdsf = this.factories[item.Factory];

      // The source is stored before Added fires, so handlers can already see it through Contains.
      this.dataSources.Add(item, sdsf.Create(item));
      this.Added.Fire(LOGGER, item);
    }

    /// <summary>
    /// Only Cleared is raised; no Removed event fires for each source.
    /// </summary>
    public void Clear()
    {
      this.dataSources.Clear();
      this.Cleared.Fire(LOGGER);
    }

    public bool Contains(SdmxDataSourceId item)
    {
      return this.dataSources.ContainsKey(item);
    }

    public void CopyTo(SdmxDataSourceId[] array, Int32 arrayIndex)
    {
      this.dataSources.Keys.CopyTo(array, arrayIndex);
    }

    public Int32 Count
    {
      get { return this.dataSources.Count; }
    }

    public Boolean IsReadOnly
    {
      get { return false; }
    }

    /// <summary>
    /// Removed fires only when an entry was actually removed.
    /// </summary>
    public bool Remove(SdmxDataSourceId item)
    {
      if (this.dataSources.Remove(item))
      {
        this.Removed.Fire(LOGGER, item);
        return true;
      }

      return false;
    }

    #endregion

    #region IEnumerable<SdmxDataSourceId> Members

    /// <summary>
    /// Enumerates the ids of loaded sources, not the registered factories.
    /// </summary>
    public IEnumerator<SdmxDataSourceId> GetEnumerator()
    {
      return this.dataSources.Keys.GetEnumerator();
    }

    #endregion

    #region IEnumerable Members

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this.GetEnumerator();
    }
    #endregion
  }
}
