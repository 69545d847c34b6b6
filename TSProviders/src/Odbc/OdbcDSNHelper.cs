/*
 * Lists ODBC data source names from the Windows registry, for the current user or for the whole
 * machine. It opens ODBC.INI under the matching hive and enumerates the value names of its "ODBC
 * Data Sources" subkey. For each name it reads Driver and Server from the DSN's own subkey. The
 * enumeration is lazy, so registry reads happen while the caller iterates.
 */
namespace TSProviders.Odbc
{
  using System.Collections.Generic;
  using Microsoft.Win32;

  public static class OdbcDSNHelper
  {
    public static IEnumerable<OdbcDSN> AsEnumerable(this OdbcDSNType type)
    {
      RegistryKey key = type.ToRegistryKey().OpenSubKey("ODBC.INI");
      RegistryKey dataSourceKey = key.OpenSubKey("ODBC Data Sources");
      // Each value name is a DSN. Its value in this list becomes the third OdbcDSN argument, and
      // Driver and Server come from the subkey of the same name.
      foreach (string dsn in dataSourceKey.GetValueNames())
      {
        RegistryKey dsnKey = key.OpenSubKey(dsn);
        yield return new OdbcDSN(type, dsn, dataSourceKey.GetString(dsn), dsnKey.GetString("Driver"), dsnKey.GetString("Server"));
      }
    }

    private static RegistryKey ToRegistryKey(this OdbcDSNType type)
    {
      switch (type)
      {
        case OdbcDSNType.User: return Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("ODBC");
        case OdbcDSNType.System: return Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE").OpenSubKey("ODBC");

        // Only the User and System types map to a hive; any other value throws.
        default: throw new System.ArgumentOutOfRangeException("type");
      }
    }

    private static string GetString(this RegistryKey key, string name)
    {
      object val = key.GetValue(name);
      // A missing value yields null instead of an exception.
      if (val == null) return null;

      return val.ToString();
    }
  }
}
