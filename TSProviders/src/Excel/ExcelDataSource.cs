using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using ExcelDataReader;
using log4net;

namespace TSProviders.Excel {
    /// <summary>
    /// The series of one workbook, by sheet. Mono has no OLE DB provider, so the sheets are read
    /// with ExcelDataReader into tables (the first row as column names, as OLE DB gives them) and
    /// handed to the same parsers. The version strategies still decide which files are workbooks.
    /// </summary>
    public class ExcelDataSource {
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(ExcelDataSource));

        private readonly string path;
        private readonly List<ExcelSheet> sheets;

        private ExcelDataSource(string path, List<ExcelSheet> sheets) {
            this.path = path;
            this.sheets = sheets;
        }

        public string Path {
            get { return path; }
        }

        public IList<ExcelSheet> Sheets {
            get { return sheets; }
        }

        /// <summary>
        /// The sheet of that name, or null.
        /// </summary>
        public ExcelSheet GetSheet(string name) {
            return sheets.FirstOrDefault(o => o.Name == name);
        }

        /// <summary>
        /// A cell's text as a number in the current culture (the culture the cells were written
        /// in); null for an empty or other cell.
        /// </summary>
        public static double? ToDouble(string s) {
            double d;
            if (double.TryParse(s, NumberStyles.Any, CultureInfo.CurrentCulture, out d))
                return d;
            return null;
        }

        private static DateTime? ToDateTime(string s) {
            DateTime d;
            if (DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.None, out d))
                return d;
            return null;
        }

        /// <summary>
        /// Null when no strategy takes the file or it can't be read; sheets that hold no series
        /// are left out (with a warning).
        /// </summary>
        public static ExcelDataSource ParseFile(FileInfo file) {
            if (ExcelVersionStrategies.Parse(file) == null)
                return null;
            List<ExcelSheet> sheets = new List<ExcelSheet>();
            try {
                using (var stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var reader = ExcelReaderFactory.CreateReader(stream)) {
                    do {
                        DataTable table = ReadSheet(reader);
                        try {
                            if (table.Columns.Count < 2)
                                throw new ApplicationException("no correct data in input");
                            DataOrientation or = ToDateTime(table.Columns[1].ColumnName).HasValue ? DataOrientation.DATECOLUMN : DataOrientation.DATEROW;
                            sheets.Add(new ExcelSheet(reader.Name, or.GetParser().Parse(table, ToDateTime, false)));
                        } catch (Exception ex) {
                            LOGGER.WarnFormat("Parsing of sheet '{0}' has failed: {1}", reader.Name, ex.Message);
                        }
                    } while (reader.NextResult());
                }
            } catch (Exception ex) {
                LOGGER.WarnFormat("Can't read workbook '{0}': {1}", file.FullName, ex.Message);
                return null;
            }
            return new ExcelDataSource(file.FullName, sheets);
        }

        /// <summary>
        /// The current sheet as a table: the first row names the columns (empty names become F1,
        /// F2, ...), the other rows keep the cells' values.
        /// </summary>
        private static DataTable ReadSheet(IExcelDataReader reader) {
            DataTable table = new DataTable(reader.Name);
            if (!reader.Read())
                return table;
            for (int i = 0; i < reader.FieldCount; i++) {
                object v = reader.GetValue(i);
                string name = v == null ? "" : v.ToString();
                if (name.Length == 0 || table.Columns.Contains(name))
                    name = "F" + (i + 1);
                table.Columns.Add(name, typeof(object));
            }
            while (reader.Read()) {
                object[] row = new object[table.Columns.Count];
                for (int i = 0; i < row.Length && i < reader.FieldCount; i++)
                    row[i] = reader.GetValue(i) ?? DBNull.Value;
                table.Rows.Add(row);
            }
            return table;
        }
    }
}
