/*
 * Finds the installed Excel major version from the class registrations under the registry's
 * ClassesRoot.
 */
using System;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace TSProviders.Excel {
    static class ExcelVersionHelper {
        /// <summary>
        /// Probes Excel.Application.11 through Excel.Application.20. If none of these keys exists,
        /// it falls back to the CurVer subkey of Excel.Application and extracts the trailing
        /// number. It returns -1 when any fallback step finds nothing. Each read queries the
        /// registry again.
        /// </summary>
        public static int Version {
            get {
                int versionMin = 11;
                const int versionMax = 20;
                RegistryKey registryKey;
                int found = -1;
                // The loop does not stop at the first key it finds, so found ends as the largest
                // version present. For example, if keys 12 and 14 both exist, found is 14.
                do {
                    registryKey =
                        Registry.ClassesRoot.OpenSubKey("Excel.Application." + versionMin);
                    if (registryKey != null)
                        found = versionMin;
                    ++versionMin;
                } while (versionMin <= versionMax);
                if (found >= 0) {
                    return found;
                }
                registryKey =
                    Registry.ClassesRoot.OpenSubKey("Excel.Application");
                if (registryKey == null)
                    return -1;
                RegistryKey subKey = registryKey.OpenSubKey("CurVer");
                if (subKey == null)
                    return -1;
                // The default value of CurVer, for example "Excel.Application.14", gives 14 from
                // the first capture group.
                Match match = ExcelVersionPattern.Match(Convert.ToString(subKey.GetValue("")));
                if (!match.Success)
                    return -1;

                return Convert.ToInt32(match.Groups[1].Value);
            }
        }

        private static readonly Regex ExcelVersionPattern = new Regex(@"Excel\.Application\.(\d+)");
    }
}
