/*
 * Holds the six string settings of an ODBC time-series source (data source name, table, and the
 * domain, series, period and value columns) and converts them to and from an OdbcDataSourceId. The
 * parameterless constructor fills every setting from the DEFAULT_ constants. The same constants
 * are the DefaultValue attributes, so a property grid treats untouched settings as defaults.
 * OdbcDataSourceIdFactory bridges the two forms: ToId and ToProperties copy the six values across
 * one by one, parsing and the string form come from the id, and ToLabel builds a short display
 * text.
 */
using System;
using System.ComponentModel;
using TSProviders.Odbc;
using TSProviders;
using TSProviders.Properties;

namespace NTSBrowsers.Odbc
{
    public class OdbcDataSourceProperties
    {
        /// <summary>
        /// Each constant serves both as the parameterless constructor's value and as the matching
        /// DefaultValue attribute, so the two stay in agreement.
        /// </summary>
        const String DEFAULT_DSN = "Demetra";
        const String DEFAULT_TABLE = "TsTable";
        const String DEFAULT_DOMAIN_COLUMN = "TsDomain";
        const String DEFAULT_SERIE_COLUMN = "TsSerie";
        const String DEFAULT_PERIOD_COLUMN = "TsPeriod";
        const String DEFAULT_VALUES_COLUMN = "TsValue";


        string _dsName;
        string _tableName;
        string _domainCol;
        string _tsCol;
        string _periodCol;
        string _valueCol;

        public OdbcDataSourceProperties()
            : this(DEFAULT_DSN, DEFAULT_TABLE, DEFAULT_DOMAIN_COLUMN, DEFAULT_SERIE_COLUMN, DEFAULT_PERIOD_COLUMN, DEFAULT_VALUES_COLUMN)
        {
        }

        /// <summary>
        /// Values are stored as given, with no check for null or empty names.
        /// </summary>
        public OdbcDataSourceProperties(String dbName, String tableName, String domainColumn, String tsColumn, String periodColumn, String valueColumn)
        {
            this.DataSrcName = dbName;
            this.TableName = tableName;
            this.DomainColumn = domainColumn;
            this.TsColumn = tsColumn;
            this.PeriodColumn = periodColumn;
            this.ValueColumn = valueColumn;
        }

        /// <summary>
        /// DSNConverter supplies the conversion used when the data source name is edited through
        /// the property grid.
        /// </summary>
        [Description("The odbc datasource as defined with the administration tools.")]
        [TypeConverter(typeof(DSNConverter))]
        [DefaultValue(DEFAULT_DSN)]
        [DisplayName("Data Source Name")]
        public String DataSrcName
        {
            get { return _dsName; }
            set { _dsName = value; }
        }

        [Description("Table inside the database (target of the dsn) which will contain the data.")]
        [DefaultValue(DEFAULT_TABLE)]
        [DisplayName("Table Name")]
        public String TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        [DefaultValue(DEFAULT_DOMAIN_COLUMN)]
        [DisplayName("Domain Column")]
        [Description("Colum containing the domain of the timeseries. Used to group several timeseries.")]
        public String DomainColumn
        {
            get { return _domainCol; }
            set { _domainCol = value; }
        }

        [Description("Column containing the names of the different timeseries.")]
        [DisplayName("TS Column")]
        [DefaultValue(DEFAULT_SERIE_COLUMN)]
        public String TsColumn
        {
            get { return _tsCol; }
            set { _tsCol = value; }
        }

        [DefaultValue(DEFAULT_PERIOD_COLUMN)]
        [DisplayName("Period Column")]
        [Description("Column containing the datetime used by the timeseries.")]
        public String PeriodColumn
        {
            get { return _periodCol; }
            set { _periodCol = value; }
        }

        [DefaultValue(DEFAULT_VALUES_COLUMN)]
        [Description("Column containing the values of the timeseries.")]
        [DisplayName("Value Column")]
        public String ValueColumn
        {
            get { return _valueCol; }
            set { _valueCol = value; }
        }
    }

    /// <summary>
    /// Implements IDataSourceFactory so that generic data-source code can create, edit and
    /// serialise ODBC sources through these properties.
    /// </summary>
    class OdbcDataSourceIdFactory : IDataSourceFactory<OdbcDataSourceId, OdbcDataSourceProperties>
    {
        public OdbcDataSourceProperties CreateProperties()
        {
            return new OdbcDataSourceProperties();
        }

        public OdbcDataSourceId ToId(OdbcDataSourceProperties ds)
        {
            // The argument order must match the OdbcDataSourceId constructor: name, table, domain,
            // series, period, value.
            return new OdbcDataSourceId(ds.DataSrcName, ds.TableName, ds.DomainColumn, ds.TsColumn, ds.PeriodColumn, ds.ValueColumn);
        }

        public OdbcDataSourceProperties ToProperties(OdbcDataSourceId id)
        {
            // This is the reverse of ToId, so converting one way and then back yields the same six
            // strings.
            return new OdbcDataSourceProperties(id.DbName, id.TableName, id.DomainColumn, id.TsColumn, id.PeriodColumn, id.ValueColumn);
        }

        public Boolean TryParse(String input, out OdbcDataSourceId id)
        {
            return OdbcDataSourceId.TryParse(input, out id);
        }

        public String ToString(OdbcDataSourceId id)
        {
            // Uses the explicit String conversion defined on OdbcDataSourceId; TryParse reads that
            // form back.
            return (String)id;
        }

        public String ToLabel(OdbcDataSourceId id)
        {
            // Shows only the data source name and table, for example "Demetra:TsTable" with the
            // defaults; the column names are left out.
            return String.Format("{0}:{1}", id.DbName, id.TableName);
        }
    }
}
