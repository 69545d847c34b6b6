/*
 * Strategy for .xls files only, matched case-insensitively. It builds a Jet OLE DB 4.0 connection
 * string with the Excel 8.0 extended property.
 */
using System;
using System.IO;

namespace TSProviders.Excel {
internal class ExcelXp : IExcelVersionStrategy {
        public string Name {
            get { return "Excel XP"; }
        }

        public bool Enabled {
            // Enabled when ExcelVersionHelper reports version 8 or higher. A result of -1, meaning
            // no Excel registration was found, disables it.
            get { return ExcelVersionHelper.Version >= 8; }
        }

        public bool CanHandle(FileInfo file) {
            return file.Name.EndsWith(".xls", StringComparison.OrdinalIgnoreCase);
        }

        private const string connString =
            "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Extended Properties=Excel 8.0";

        public string GetConnString(FileInfo file) {
            return string.Format(connString, file.FullName);
        }
    }
}
