/*
 * Holds the six settings that locate time series in an ODBC table as an editable property object:
 * data source name, table, and the domain, series, period and value columns. It also converts
 * these settings to and from OdbcDataSourceId. OdbcDataSourceIdFactory creates a property object
 * filled with the defaults, turns edited properties into an id field by field, rebuilds properties
 * from an id, and parses, serializes and labels ids. The attributes on each property give a
 * PropertyGrid-style editor its display name, help text and default.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

using CylaTec;
using CylaTec.Design;
using TSProviders;
using TSProviders.Odbc;

using PrileRix;

namespace NTSBrowsers.Odbc
{
    public class OdbcDataSourceProperties
    {
        /// <summary>
        /// These defaults are used both by the parameterless constructor and by the DefaultValue
        /// attributes, so the two agree only while both refer to these constants.
        /// </summary>
        private const string DEFAULT_DSN = "Demetra";
        private const string DEFAULT_TABLE = "TsTable";
        private const string DEFAULT_DOMAIN_COLUMN = "TsDomain";
        private const string DEFAULT_SERIE_COLUMN = "TsSerie";
        private const string DEFAULT_PERIOD_COLUMN = "TsPeriod";
        private const string DEFAULT_VALUES_COLUMN = "TsValue";

        string _dsName;
        string _tableName;
        string _domainCol;
        string _tsCol;
        string _periodCol;
        string _valueCol;

        public OdbcDataSourceProperties()
            :this(DEFAULT_DSN, DEFAULT_TABLE, DEFAULT_DOMAIN_COLUMN, DEFAULT_SERIE_COLUMN, DEFAULT_PERIOD_COLUMN, DEFAULT_VALUES_COLUMN)
        {

        }

        /// <summary>
        /// Stores each argument as given, with no check for null or empty names; the argument order
        /// matches the OdbcDataSourceId constructor used in ToId.
        /// </summary>
        public OdbcDataSourceProperties(string dbName, string tableName, string domainColumn, string tsColumn, string periodColumn, string valueColumn)
        {
            DataSrcName = dbName;
            TableName = tableName;
            DomainColumn = domainColumn;
            TsColumn = tsColumn;
            PeriodColumn = periodColumn;
            ValueColumn = valueColumn;

        }

        /// <summary>
        /// DefaultValue lets a property grid tell an edited value from the default and offer a
        /// reset; DSNConverter is the type converter the editor uses for this value.
        /// </summary>
        [Description("The odbc datasource as defined with the administration tools.")]
        [DefaultValue(DEFAULT_DSN)]
        [DisplayName("Data Source Name")]
        [TypeConverter(typeof(DSNConverter))]
        public string DataSrcName
        {
            get { return _dsName; }
            set { _dsName = value; }
        }

        [DefaultValue(DEFAULT_TABLE)]
        [DisplayName("Table Name")]
        [Description("Table inside the database (target of the dsn) which will contain the data.")]
        public string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        [DefaultValue(DEFAULT_DOMAIN_COLUMN)]
        [DisplayName("Domain Column")]
        [Description("Colum containing the domain of the timeseries. Used to group several timeseries.")]
        public string DomainColumn
        {
            get { return _domainCol; }
            set { _domainCol = value; }
        }

        [DisplayName("TS Column")]
        [DefaultValue(DEFAULT_SERIE_COLUMN)]
        [Description("Column containing the names of the different timeseries.")]
        public string TsColumn
        {
            get { return _tsCol; }
            set { _tsCol = value; }
        }

        [Description("Column containing the datetime used by the timeseries.")]
        [DefaultValue(DEFAULT_PERIOD_COLUMN)]
        [DisplayName("Period Column")]
        public string PeriodColumn
        {
            get { return _periodCol; }
            set { _periodCol = value; }
        }

        [DisplayName("Value Column")]
        [DefaultValue(DEFAULT_VALUES_COLUMN)]
        [Description("Column containing the values of the timeseries.")]
        public string ValueColumn
        {
            get { return _valueCol; }
            set { _valueCol = value; }
        }
    }

    /// <summary>
    /// Holds no state; ToId and ToProperties pass the six names across in the same order, mapping
    /// DataSrcName to DbName and back.
    /// </summary>
    class OdbcDataSourceIdFactory : IDataSourceFactory<OdbcDataSourceId, OdbcDataSourceProperties>
    {
        #region IDataSourceFactory Members

        public OdbcDataSourceProperties CreateProperties()
        {
            return new OdbcDataSourceProperties();
        }

        public OdbcDataSourceId ToId(OdbcDataSourceProperties ds)
        {
            return new OdbcDataSourceId(ds.DataSrcName, ds.TableName, ds.DomainColumn, ds.TsColumn, ds.PeriodColumn, ds.ValueColumn);
        }

        public OdbcDataSourceProperties ToProperties(OdbcDataSourceId id)
        {
            return new OdbcDataSourceProperties(id.DbName, id.TableName, id.DomainColumn, id.TsColumn, id.PeriodColumn, id.ValueColumn);
        }

        public bool TryParse(string input, out OdbcDataSourceId id)
        {
            return OdbcDataSourceId.TryParse(input, out id);
        }

        /// <summary>
        /// Relies on the string conversion operator defined for OdbcDataSourceId; TryParse covers
        /// the reverse direction.
        /// </summary>
        public string ToString(OdbcDataSourceId id)
        {
            return (string)id;
        }

        /// <summary>
        /// Short display text naming only the source and table, e.g. the defaults give
        /// "Demetra:TsTable", so ids that differ only in their columns share a label.
        /// </summary>
        public string ToLabel(OdbcDataSourceId id)
        {
            return string.Format("{0}:{1}", id.DbName, id.TableName);
        }

        #endregion
    }
}
