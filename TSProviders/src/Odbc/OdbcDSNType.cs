/*
 * Kinds of ODBC data source name, with explicit numeric values from 0 to 2.
 */
namespace TSProviders.Odbc {
    public enum OdbcDSNType {
        System = 0,
        User = 1,
        File = 2,
    }
}
