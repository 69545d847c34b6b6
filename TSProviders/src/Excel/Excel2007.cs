/*
 * Excel strategy that accepts .xlsx and .xls file names, matched case-insensitively, and is always
 * enabled. It builds an ACE OLE DB 12.0 connection string with the Excel 12.0 extended property.
 */
using System;
using System.IO;

namespace TSProviders.Excel {
    internal class Excel2007 : IExcelVersionStrategy {
        public string Name {
            get { return "Excel 2007-2010"; }
        }

        public bool Enabled {
            get { return true; }
        }

        public bool CanHandle(FileInfo file) {
            return file.Name.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase) ||
                   file.Name.EndsWith(".xls", StringComparison.OrdinalIgnoreCase);
        }

        private const string connString =
            "Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Extended Properties=\"Excel 12.0\"";

        public string GetConnString(FileInfo file) {
            // The file's full path fills the {0} slot, so a relative FileInfo still yields an
            // absolute Data Source.
            return string.Format(connString, file.FullName);
        }
    }
}
