/*
 * Schema probes on an open ODBC connection. TableExist first queries information_schema.tables
 * with a bound parameter. If that query throws, it tries selecting no rows from the bracketed
 * table name. It reports false only when both attempts throw. ColumnExist reads the column names
 * of an empty result set and checks each requested name against them.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Linq;

namespace TSProviders.Odbc {
    internal static class OdbcHelper {
        public static Boolean TableExist(this OdbcConnection conn, String tableName) {
            try {
                string sql = "select case when exists((select * from information_schema.tables where table_name = ?)) then 1 else 0 end";
                using (OdbcCommand cmd = new OdbcCommand(sql, conn)) {
                    cmd.Parameters.AddWithValue("@tableName", (object) tableName ?? DBNull.Value);
                    // A result of 0 returns false at once, without trying the fallback. Only an
                    // exception moves on to the next attempt, for example a driver with no
                    // information_schema or a scalar that is not an int.
                    return (int) cmd.ExecuteScalar() == 1;
                }
            } catch {
// ignored
            }
            try {
                string sql = "select 1 from [{0}] where 1 = 0";
                // Closing brackets are doubled so that a name such as a]b stays inside the bracket
                // quoting.
                string escapedName = tableName == null ? null : tableName.Replace("]", "]]");
                using (OdbcCommand cmd = new OdbcCommand(String.Format(sql, escapedName), conn)) {
                    cmd.ExecuteNonQuery();
                }
                return true;
            } catch {
// ignored
            }
            return false;
        }

        public static bool ColumnExist(this OdbcConnection conn, string tableName, params string[] columnNames) {
            // WHERE 1 = 2 returns no rows but still exposes the column metadata. The table name is
            // inserted without quoting.
            string sql = "SELECT TOP 1 * FROM {0} WHERE 1 = 2";
            using (OdbcCommand cmd = new OdbcCommand(String.Format(sql, tableName), conn)) {
                using (OdbcDataReader dr = cmd.ExecuteReader()) {
                    HashSet<string> cols = new HashSet<string>();
                    for (int i = 0; i < dr.FieldCount; i++) {
                        cols.Add(dr.GetName(i));
                    }
                    // The HashSet uses the default string comparer, so names are compared
                    // case-sensitively. An empty columnNames array returns true.
                    foreach (string columnName in columnNames) {
                        if (!cols.Contains(columnName)) {
                            return false;
                        }
                    }
                    return true;
                }
            }
        }
    }
}
