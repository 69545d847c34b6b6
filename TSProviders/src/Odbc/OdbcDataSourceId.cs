/*
 * Holds an ODBC table name and its domain, series, period and value column names as six strings in
 * one fixed-order array. The text form is the string handler's aggregate of that array. TryParse
 * builds an id only from text that splits into exactly six parts. Equality and hashing both
 * compare that text.
 */
using System;

namespace TSProviders.Odbc {
    /// <summary>
    /// A table reached through an ODBC data source name, with the columns holding the domain, the
    /// series code, the period and the value. Its text form joins the six names with the Demetra
    /// string handler ("&lt;&lt;dsn&gt;&gt;&lt;&lt;table&gt;&gt;...").
    /// </summary>
    public sealed class OdbcDataSourceId : IEquatable<OdbcDataSourceId> {
        private static readonly IStringHandler SH = DemetraStringHandler.Instance;
        private readonly string[] items;

        public OdbcDataSourceId(string dbName, string tableName, string domainColumn, string tsColumn, string periodColumn, string valueColumn) {
            // This order fixes both the property indices and the text form, so reordering it
            // changes every stored id string.
            items = new[] { dbName, tableName, domainColumn, tsColumn, periodColumn, valueColumn };
        }

        public static bool TryParse(string input, out OdbcDataSourceId result) {
            result = null;
            if (input == null)
                return false;
            string[] parts = SH.Split(input);
            // Any other count, fewer or more, fails and leaves result null.
            if (parts.Length != 6)
                return false;
            result = new OdbcDataSourceId(parts[0], parts[1], parts[2], parts[3], parts[4], parts[5]);
            return true;
        }

        public static implicit operator string(OdbcDataSourceId id) {
            // A null id throws here, since ToString is called on it.
            return id.ToString();
        }

        public string DbName { get { return items[0]; } }
        public string TableName { get { return items[1]; } }
        public string DomainColumn { get { return items[2]; } }
        public string TsColumn { get { return items[3]; } }
        public string PeriodColumn { get { return items[4]; } }
        public string ValueColumn { get { return items[5]; } }

        public override string ToString() {
            return SH.Aggregate(items);
        }

        public override int GetHashCode() {
            // Hashing the same text that Equals compares keeps equal ids in the same hash bucket.
            return ToString().GetHashCode();
        }

        public override bool Equals(object obj) {
            return Equals(obj as OdbcDataSourceId);
        }

        public bool Equals(OdbcDataSourceId other) {
            return other != null && ToString() == other.ToString();
        }
    }
}
