/*
 * Reads time series from one table of an ODBC data source, where each row holds a domain code, a
 * series code, a period and a value. OdbcDataSource opens a fresh connection for each call, writes
 * the configured table and column names into the SQL text, and binds domain and series values as
 * parameters. Failures are logged and give empty or partial results instead of exceptions.
 * CachedOdbcDataSource keeps whole domains and the full series list in an ICache. It answers
 * single-series and per-domain listing requests from those cached results.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Odbc;
using System.Linq;
using log4net;
using TSProviders.Sdmx.DataSources;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace TSProviders.Odbc
{
    /// <remarks>
    /// Columns names are mandatory and cannot be null :
    /// - domainColumn
    /// - periodColumn
    /// - tsColumn
    /// - valueColumn
    /// </remarks>
    internal class OdbcDataSource
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(OdbcDataSource));

        private readonly OdbcDataSourceId id;

        private readonly Func<string, DateTime?> dateTimeParser;

        private readonly Func<string, double?> doubleParser;

        private readonly string connString;

        #region Construct

        public OdbcDataSource(OdbcDataSourceId id)
        {
            this.id = id;
            dateTimeParser = StrangeParsers.All(StrangeParsers.ParseDateTime, StrangeParsers.ParseYearFreqPos);
            doubleParser = StrangeParsers.ParseDouble;
            // The connection string names only a DSN, so driver, server and credentials come from
            // that DSN's ODBC configuration.
            connString = String.Format("DSN={0}", id.DbName);

            try
            {
                // Probes the schema only: WHERE 1 = 0 returns no rows, but the reader still
                // reports the column names.
                using (var conn = NewOpenedConnection())
                {
                    HashSet<string> columns = new HashSet<string>();
                    const string query = "SELECT TOP 1 * FROM {0} WHERE 1 = 0";

                    using (var cmd = new OdbcCommand(String.Format(query, id.TableName), conn))
                    using (var reader = cmd.ExecuteReader())
                    {
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            columns.Add(reader.GetName(i));
                        }
                    }

                    string caseMatch;
                    foreach (var column in new[] { id.DomainColumn, id.PeriodColumn, id.TsColumn, id.ValueColumn })
                    {
                        // A column missing in exact case is logged as a warning when no
                        // case-insensitive match exists, or as info naming the differently-cased
                        // match. Nothing is thrown, and the configured names are still used
                        // unchanged in later queries.
                        if (!columns.Contains(column))
                        {
                            if ((caseMatch = columns.FirstOrDefault(o => o.Equals(column, StringComparison.CurrentCultureIgnoreCase))) == null)
                            {
                                LOGGER.WarnFormat("The table '{0}' from the database '{1}' doesn't contain the column '{2}'", id.TableName, id.DbName, column);
                            }
                            else
                            {
                                LOGGER.InfoFormat("The table '{0}' from the database '{1}' contains a column '{2}' labeled '{3}'", id.TableName, id.DbName, column, caseMatch);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure during the probe, such as an unreachable DSN, is only logged, so
                // construction doesn't fail here.
                LOGGER.WarnFormat("Cannot access the table '{0}' in the database '{1}': {2}", id.TableName, id.DbName, ex.Message);
            }
        }

        /// <summary>
        /// Each caller disposes the returned connection through its using block.
        /// </summary>
        private OdbcConnection NewOpenedConnection()
        {
            var conn = new OdbcConnection(connString);

            conn.Open();

            return conn;
        }

        #endregion

        public OdbcDataSourceId Id
        {
            get { return id; }
        }

        public virtual IList<Id> ListSeries()
        {
            // Table and column names go straight into the SQL text. Each row gives the domain code
            // at position 0 and the series code at position 1.
            string query = String.Format("SELECT DISTINCT {0}, {1} FROM {2}", id.DomainColumn, id.TsColumn, id.TableName);
            IList<Id> result = new List<Id>();
            try
            {
                using (var conn = NewOpenedConnection())
                using (var cmd = new OdbcCommand(query, conn))
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        result.Add(OdbcMoniker.From(id, DbDataReaderHelper.ParseString(reader, 0), DbDataReaderHelper.ParseString(reader, 1)));
                    }
                }
            }
            catch (Exception ex)
            {
                LOGGER.ErrorFormat("Error while getting identifiers for '{0}': {1}", id, ex.Message);
            }
            return result;
        }

        public virtual IList<Id> ListDomains()
        {
            string query = String.Format("SELECT DISTINCT {0} FROM {1}", id.DomainColumn, id.TableName);
            IList<Id> result = new List<Id>();
            try
            {
                using (var conn = NewOpenedConnection())
                using (var cmd = new OdbcCommand(query, conn))
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        result.Add(OdbcMoniker.From(id, DbDataReaderHelper.ParseString(reader, 0)));
                    }
                }
            }
            catch (Exception ex)
            {
                LOGGER.ErrorFormat("Error while getting domains list for '{0}': {1}", id, ex.Message);
            }
            return result;
        }

        public virtual IList<Id> ListSeriesByDomain(Id domainId)
        {
            string query = String.Format("SELECT DISTINCT {0} FROM {1} WHERE {2}=?", id.TsColumn, id.TableName, id.DomainColumn);
            IList<Id> result = new List<Id>();
            try
            {
                using (var conn = NewOpenedConnection())
                using (var cmd = new OdbcCommand(query, conn))
                {
                    // ODBC binds '?' markers by position, so the parameter name is ignored. The
                    // domain code is taken from position 1 of domainId.
                    cmd.Parameters.Add("@domain", OdbcType.VarChar).Value = domainId[1];
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            result.Add(domainId.Extend(DbDataReaderHelper.ParseString(reader, 0)));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LOGGER.ErrorFormat("Error while getting series list for '{0}': {1}", domainId, ex.Message);
            }
            return result;
        }

        public virtual TSData GetData(string domain, string serie)
        {
            // DISTINCT removes repeated period/value pairs, but two different values for the same
            // period both reach the collector. The two parameters are added in the same order as
            // the markers: domain, then series.
            string query = String.Format("SELECT DISTINCT {0}, {1} FROM {2} WHERE {3}=? AND {4}=?", id.PeriodColumn, id.ValueColumn, id.TableName, id.DomainColumn, id.TsColumn);
            try
            {
                var result = new TSDataCollector();
                using (var conn = NewOpenedConnection())
                using (var cmd = new OdbcCommand(query, conn))
                {
                    cmd.Parameters.Add("@domain", OdbcType.VarChar).Value = domain;
                    cmd.Parameters.Add("@serie", OdbcType.VarChar).Value = serie;
                    using (var reader = cmd.ExecuteReader())
                    {
                        // The column accessors are built once from the reader and then called for
                        // each row.
                        var dt = DbDataReaderHelper.ToDateTime(reader, 0, dateTimeParser);
                        var dbl = DbDataReaderHelper.ToDouble(reader, 1, doubleParser);
                        while (reader.Read())
                        {
                            DateTime? cdt = dt(reader);
                            // Rows with an unparseable period are dropped; an unparseable value
                            // still records a missing value at that date.
                            if (cdt.HasValue)
                            {
                                double? cdb = dbl(reader);
                                if (cdb.HasValue)
                                    result.AddObservation(cdt.Value, cdb.Value);
                                else
                                    result.AddMissingValue(cdt.Value);
                            }
                            // else ignore
                        }
                    }
                }
                return result.Count == 0 ? new TSData() : result.Make(0, TSAggregationType.None).CleanExtremities();
            }
            catch (Exception ex)
            {
                LOGGER.ErrorFormat("Error while getting data for '{0}': {1}", OdbcMoniker.From(id, domain, serie), ex.Message);
                // Any error is logged and an empty TSData is returned, the same result as a series
                // with no rows.
                return new TSData();
            }
        }

        /// <param name="domain">The domain code</param>
        public virtual IDictionary<Id,TSData> GetDataByDomain(string domain)
        {
            var domainId = OdbcMoniker.From(id, domain);
            // ORDER BY on the series column makes each series' rows contiguous, which the grouping
            // loop below depends on; without it, one series could appear as several separate runs.
            string query = String.Format("SELECT DISTINCT {0}, {1}, {2} FROM {3} WHERE {4}=? ORDER BY {2}", id.PeriodColumn, id.ValueColumn, id.TsColumn, id.TableName, id.DomainColumn);
            var result = new Dictionary<Id, TSData>();
            try
            {
                using (var conn = NewOpenedConnection())
                using (var cmd = new OdbcCommand(query, conn))
                {
                    cmd.Parameters.Add("@domain", OdbcType.VarChar).Value = domain;
                    using (var reader = cmd.ExecuteReader())
                    {
                        var dt = DbDataReaderHelper.ToDateTime(reader, 0, dateTimeParser);
                        var dbl = DbDataReaderHelper.ToDouble(reader, 1, doubleParser);
                        // ok tells whether the reader sits on a row not yet consumed. The inner
                        // loop exits with the reader already on the first row of the next series,
                        // so the outer loop must not call Read again. Example: rows A, A, B give a
                        // group of two rows for A and then a group of one for B, after which Read
                        // returns false and both loops end.
                        bool ok = reader.Read();
                        while (ok)
                        {
                            string serie = reader.GetString(2);
                            var coll = new TSDataCollector();
                            do
                            {
                                DateTime? cdt = dt(reader);
                                if (cdt.HasValue)
                                {
                                    double? cdb = dbl(reader);
                                    if (cdb.HasValue)
                                        coll.AddObservation(cdt.Value, cdb.Value);
                                    else
                                        coll.AddMissingValue(cdt.Value);
                                }
                                // else ignore
                            } while ((ok = reader.Read()) && serie.Equals(reader.GetString(2)));
                            result.Add(domainId.Extend(serie), coll.Count == 0 ? new TSData() : coll.Make(0, TSAggregationType.None).CleanExtremities());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On error, the series collected so far are still returned.
                LOGGER.ErrorFormat("Error while getting data for '{0}': {1}", domainId, ex.Message);
            }
            return result;
        }
    }


    /// <summary>
    /// Runs the same queries, but keeps domain data and the full series list in the supplied cache
    /// under keys made of the source Id and an operation tag.
    /// </summary>
    internal class CachedOdbcDataSource : OdbcDataSource
    {
        private readonly ICache cache;

        public CachedOdbcDataSource(ICache cache, OdbcDataSourceId id)
            : base(id)
        {
            this.cache = cache;
        }

        public override IDictionary<Id,TSData> GetDataByDomain(string domain)
        {
            // Keyed by Id, the tag "GetAllData" and the domain code, so each domain has its own
            // entry holding all of its series.
            return (IDictionary<Id,TSData>)CacheHelper.Get(cache, Id + "GetAllData" + domain, () => base.GetDataByDomain(domain));
        }

        public override TSData GetData(string domain, string serie)
        {
            // Looks the series up in the whole-domain dictionary instead of querying a single
            // series. A series absent from that dictionary makes the indexer throw
            // KeyNotFoundException, whereas the base method returns an empty TSData.
            return GetDataByDomain(domain)[OdbcMoniker.From(Id.ToString(), domain, serie)];
        }

        public override IList<Id> ListDomains()
        {
            // Domain lists are not cached; each call queries the database.
            return base.ListDomains();
        }

        public override IList<Id> ListSeries()
        {
            return (IList<Id>)CacheHelper.Get(cache, Id + "GetIdentifiers", () => base.ListSeries());
        }

        public override IList<Id> ListSeriesByDomain(Id domainId)
        {
            // Filters the cached full series list by the domain code at position 1 instead of
            // running a query for that domain.
            return ListSeries().Where(o => o[1] == domainId[1]).ToList();
        }
    }
}
