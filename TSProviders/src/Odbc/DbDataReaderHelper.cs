using System;
using System.Data.Common;
using System.Text;

namespace TSProviders.Odbc {
    internal static class DbDataReaderHelper {
        public static String ParseString(this DbDataReader r, int index) {
            // A DBNull value gives null rather than an empty string.
            return r.IsDBNull(index) ? null : r.GetValue(index).ToString();
        }

        public static Func<DbDataReader, DateTime?> ToDateTime(this DbDataReader r, int index, Func<String, DateTime?> dateTimeParser) {
            Func<DbDataReader, DateTime?> f = ByType(r.GetFieldType(index), index, dateTimeParser);
            // Only an explicit false for AllowDBNull skips the null check. A value of true, or
            // DBNull in the schema row, keeps the check.
            if (false.Equals(r.GetSchemaTable().Rows[index]["AllowDBNull"])) {
                return f;
            } else {
                return delegate(DbDataReader o) { return o.IsDBNull(index) ? (DateTime?) null : f(o); };
            }
        }

        /// <summary>
        /// For example, a text column holding "2020-01-31" goes straight to dateTimeParser, while
        /// an integer column is first converted to its string form.
        /// </summary>
        private static Func<DbDataReader, DateTime?> ByType(Type type, int index, Func<String, DateTime?> dateTimeParser) {
            if (type.Equals(typeof (DateTime))) {
                return delegate(DbDataReader o) { return (DateTime?) o.GetDateTime(index); };
            } else if (type.Equals(typeof (String))) {
                return delegate(DbDataReader o) { return dateTimeParser(o.GetString(index)); };
            } else {
                return delegate(DbDataReader o) { return dateTimeParser(o.GetValue(index).ToString()); };
            }
        }

        public static Func<DbDataReader, Double?> ToDouble(this DbDataReader r, int index, Func<String, Double?> doubleParser) {
            Func<DbDataReader, Double?> f = ByType(r.GetFieldType(index), index, doubleParser);
            // The same rule applies as for dates: only an explicit false for AllowDBNull leaves
            // the null check out.
            if (false.Equals(r.GetSchemaTable().Rows[index]["AllowDBNull"])) {
                return f;
            } else {
                return delegate(DbDataReader o) { return o.IsDBNull(index) ? (Double?) null : f(o); };
            }
        }

        /// <summary>
        /// A column of exactly Double type is read without parsing. Any other type, such as float
        /// or decimal, goes through doubleParser as text.
        /// </summary>
        private static Func<DbDataReader, Double?> ByType(Type type, int index, Func<String, Double?> doubleParser) {
            if (type.Equals(typeof (Double))) {
                return delegate(DbDataReader o) { return (Double?) o.GetDouble(index); };
            } else if (type.Equals(typeof (String))) {
                return delegate(DbDataReader o) { return doubleParser(o.GetString(index)); };
            } else {
                return delegate(DbDataReader o) { return doubleParser(o.GetValue(index).ToString()); };
            }
        }
    }
}
