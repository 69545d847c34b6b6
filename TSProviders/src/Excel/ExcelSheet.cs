/*
 * Loads one worksheet from an open OLE DB connection into a map of TSData series keyed by string.
 * Create selects every row of the sheet and rejects tables with fewer than two columns. It then
 * picks the data orientation from the header of the second column and passes the table to the
 * parser that DataOrientationHelper returns for that orientation. Any failure in this step is
 * rethrown as an ApplicationException that names the sheet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace TSProviders.Excel {
    public class ExcelSheet {
        private readonly string _name;
        private readonly IDictionary<String, TSData> _elements;

        public static ExcelSheet Create(OleDbConnection oConn, string name, Func<string, DateTime?> dateTimeParser, bool allowDateTimeNull) {
            // The name is placed inside the brackets unchanged, so it must already be a table name
            // that the OLE DB provider accepts.
            string sqlSelect = string.Format("SELECT * FROM [{0}]", name);
            using (var dataSelect = new OleDbDataAdapter(sqlSelect, oConn)) {
                var dataTable = new DataTable();
                dataSelect.Fill(dataTable);
                // This check runs before orientation is chosen because PickOrientation reads the
                // header of column index 1.
                if (dataTable.Columns.Count < 2) {
                    throw new
                        ApplicationException(string.Format("Sheet '{0}' has no correct data in input!",
                            name));
                }
                try {
                    DataOrientation or = PickOrientation(dataTable.Columns[1].ToString(), dateTimeParser);
                    return new ExcelSheet(name, DataOrientationHelper.GetParser(or).Parse(dataTable, dateTimeParser, allowDateTimeNull));
                } catch (Exception exception) {
                    // The new exception carries the original message text, prefixed with the sheet
                    // name.
                    throw new ApplicationException(string.Format("Parsing of sheet '{0}' has failed: {1}",
                        name, exception.Message));
                }
            }
        }

        public ExcelSheet(string name, IDictionary<String, TSData> elements) {
            _name = name;
            _elements = elements;
        }

        public IDictionary<string, TSData> Content {
            get { return _elements; }
        }

        public string Name {
            get { return _name; }
        }

        /// <summary>
        /// Suppose the parser accepts the column-1 header "2010-01-31". It returns a value, so the
        /// result is DATECOLUMN. A header such as "Sales" makes the parser return null, so the
        /// result is DATEROW.
        /// </summary>
        static DataOrientation PickOrientation(string colContent, Func<string, DateTime?> toDateTime) {
            if (toDateTime(colContent).HasValue)
                return DataOrientation.DATECOLUMN;
            else
                return DataOrientation.DATEROW;
        }
    }
}
