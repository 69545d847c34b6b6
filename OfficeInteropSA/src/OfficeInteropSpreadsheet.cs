/*
 * Wraps Excel automation behind the spreadsheet interfaces: a hidden Excel application creates
 * workbooks, workbooks hand out worksheets, and worksheets hand out cell and range views that read
 * and write Excel on every access. Each wrapper carries the same culture, and every late-bound
 * call passes it to Excel through the reflection helpers. A book is written to its file only when
 * it is closed or disposed, so books must be finished before the application is disposed, since
 * that quits Excel. Sheet indexes go to Excel unchanged, while cell rows and columns are
 * zero-based and shifted by one.
 */
using System;
using System.Reflection;
using Microsoft.Office.Interop.Excel;
using Spreadsheet;
using System.Globalization;

namespace OfficeInteropSA
{
    // This class handler the whole Excel process
    public class OfficeInteropSpreadsheet : ISpreadsheet
    {

        readonly CultureInfo ci;
        readonly Application xlApp;
        readonly XlFileFormat fileFormat;

        /// <summary>
        /// Starts a new Excel instance and turns off prompts and overwrite warnings, so later saves
        /// replace existing files without waiting for a user; the format name must match an
        /// XlFileFormat member exactly, such as "xlOpenXMLWorkbook", or Enum.Parse throws.
        /// </summary>
        public static OfficeInteropSpreadsheet Create(CultureInfo ci, string fileFormat)
        {
            var xlApp = new ApplicationClass();
            xlApp.InvokeSet(ci, "AlertBeforeOverwriting", false);
            xlApp.InvokeSet(ci, "AskToUpdateLinks", false);
            xlApp.InvokeSet(ci, "Visible", false);
            xlApp.InvokeSet(ci, "DisplayAlerts", false);
            return new OfficeInteropSpreadsheet(ci, xlApp, (XlFileFormat)Enum.Parse(typeof(XlFileFormat), fileFormat));
        }

        public OfficeInteropSpreadsheet(CultureInfo ci, ApplicationClass xlApp, XlFileFormat fileFormat)
        {
            this.ci = ci;
            this.xlApp = xlApp;
            this.fileFormat = fileFormat;
        }

        public IBook CreateBook(string fileName)
        {
            // Adding with the worksheet template gives a new workbook holding a single worksheet;
            // the file name is only kept here and is used when the book is closed.
            return new OfficeInteropBook(ci, (Workbook)xlApp.Workbooks.InvokeMethod(ci, "Add", XlWBATemplate.xlWBATWorksheet), fileFormat, fileName);
        }

        public void Dispose()
        {
            xlApp.Quit();
            ExcelTools.ReleaseRCM(xlApp);
        }
    }

    class OfficeInteropBook : IBook
    {

        readonly CultureInfo ci;
        readonly Workbook workbook;
        readonly XlFileFormat fileFormat;
        private string fileName;
        /// <summary>
        /// Set once the book has been saved and closed, so a later Close or Dispose does nothing
        /// more.
        /// </summary>
        private bool closed;

        public OfficeInteropBook(CultureInfo ci, Workbook workbook, XlFileFormat fileFormat, string fileName)
        {
            this.ci = ci;
            this.workbook = workbook;
            this.fileFormat = fileFormat;
            this.fileName = fileName;
        }

        public ISheet this[int index]
        {
            // Sheets are numbered from 1 here, unlike cells.
            get { return new OfficeInteropSheet(ci, (Worksheet)workbook.Sheets[index]); }
        }

        public ISheet CreateSheet(int index)
        {
            // The new sheet is placed before the sheet now at the index (index 0 as 1, the first
            // sheet), or after the last sheet when the index is past the end.
            var sheets = workbook.Sheets;
            // For example, with three sheets, index 2 adds before the second sheet, while index 5
            // adds after the third.
            var sheet = index <= sheets.Count
                ? (Worksheet)sheets.InvokeMethod(ci, "Add", sheets[Math.Max(index, 1)], Missing.Value, Missing.Value, Missing.Value)
                : (Worksheet)sheets.InvokeMethod(ci, "Add", Missing.Value, sheets[sheets.Count], Missing.Value, Missing.Value);
            return new OfficeInteropSheet(ci, sheet);
        }

        /// <summary>
        /// Uses the same 1-based numbering as the indexer; no confirmation appears because alerts
        /// were turned off when the application was created.
        /// </summary>
        public void DeleteSheet(int index)
        {
            ((Worksheet)workbook.Sheets[index]).Delete();
        }

        public int Count
        {
            get { return workbook.Sheets.Count; }
        }

        public int IndexOf(string sheetName)
        {
            // Sheets are searched by name, so a name that does not exist gives -1.
            foreach (object s in workbook.Sheets)
            {
                var w = s as Worksheet;
                // Items that are not worksheets are skipped, and names match regardless of case;
                // the result is Excel's 1-based index, usable with the indexer.
                if (w != null && string.Equals(w.Name, sheetName, StringComparison.OrdinalIgnoreCase))
                    return w.Index;
            }
            return -1;
        }

        public void Close()
        {
            if (closed)
                return;
            // Saves under the stored name in the chosen format, replacing any existing file
            // without a prompt, then closes without saving again.
            workbook.InvokeMethod(ci, "SaveAs", fileName, fileFormat, Missing.Value,
                Missing.Value, false, false, XlSaveAsAccessMode.xlNoChange, Missing.Value, Missing.Value,
                Missing.Value, Missing.Value, Missing.Value);
            workbook.InvokeMethod(ci, "Close", false, Missing.Value, false);
            // Set only after both calls return, so if saving throws the book stays open and a
            // later Close tries again.
            closed = true;
        }

        public void Dispose()
        {
            // Disposing a book saves it first unless it has already been closed.
            Close();
            // Release follows Close so the workbook object is still usable for the save.
            ExcelTools.ReleaseRCM(workbook);
        }
    }

    class OfficeInteropSheet : ISheet
    {
        readonly CultureInfo ci;
        /// <summary>
        /// Internal so cells can reach the worksheet behind their sheet.
        /// </summary>
        internal readonly Worksheet sheet;

        public OfficeInteropSheet(CultureInfo ci, Worksheet sheet)
        {
            this.ci = ci;
            this.sheet = sheet;
        }

        public string Name
        {
            get { return sheet.Name; }
            set { sheet.Name = value; }
        }

        public ICell this[int i, int j]
        {
            get { return new OfficeInteropCell(ci, this, i, j); }
        }

        public int RowCount
        {
            // Counts every row of the worksheet grid, not only rows that hold data; the same holds
            // for columns below.
            get { return sheet.Rows.Count; }
        }

        public int ColumnCount
        {
            get { return sheet.Columns.Count; }
        }

        public IRange this[int row1, int column1, int row2, int column2]
        {
            // Both bounds are inclusive, so rows 2 to 4 and columns 0 to 1 give a range of 3 rows
            // by 2 columns starting at cell (2, 0).
            get { return new OfficeInteropRange(ci, sheet, this[row1, column1], row2 - row1 + 1, column2 - column1 + 1); }
        }
    }

    struct OfficeInteropRange : IRange
    {
        readonly CultureInfo ci;
        readonly Worksheet sheet;
        readonly ICell start;
        readonly int rows;
        readonly int columns;

        public OfficeInteropRange(CultureInfo ci, Worksheet sheet, ICell start, int rows, int columns)
        {
            this.ci = ci;
            this.sheet = sheet;
            this.start = start;
            this.rows = rows;
            this.columns = columns;
        }

        public ICell Start
        {
            get { return start; }
        }

        public int ColumnCount
        {
            get { return columns; }
        }

        public int RowCount
        {
            get { return rows; }
        }

        public CellValue[,] Values
        {
            get
            {
                // The end cell is the start shifted by the size minus one, so a 3 by 2 range from
                // (2, 0) ends at (4, 1).
                var end = SheetHelper.GetCellName(start.Row + rows - 1, start.Column + columns - 1);
                object rangeValue = sheet.Range[CellHelper.GetName(start), end].Value2;
                // Excel returns a bare value rather than an array when the range is a single cell,
                // so it is wrapped in a 1 by 1 array to share the loop below.
                var rangeValues = rangeValue as object[,] ?? new object[,] { { rangeValue } };
                // Lower bounds are read rather than assumed, because the array from Excel may not
                // start at 0 while the result does.
                var rowBase = rangeValues.GetLowerBound(0);
                var columnBase = rangeValues.GetLowerBound(1);
                var values = new CellValue[rows, columns];
                // Each value becomes label text; empty cells come back as null and become empty
                // strings.
                for (var i = 0; i < rows; ++i)
                    for (var j = 0; j < columns; ++j)
                        values[i,j] = CellValue.Label(Convert.ToString(rangeValues[i + rowBase, j + columnBase]));
                return values;
            }
            set
            {
                // The input must be at least rows by columns; only that top-left block is used,
                // and it is written in one call rather than cell by cell.
                var values = new object[rows, columns];
                for (var i = 0; i < rows; ++i)
                for (var j = 0; j < columns; ++j)
                    values[i, j] = value[i, j].Value;
                var end = SheetHelper.GetCellName(start.Row + rows - 1, start.Column + columns - 1);
                // Missing.Value fills the optional first argument of Value, so the array is
                // assigned as the new contents.
                sheet.Range[CellHelper.GetName(start), end].InvokeSet(ci, "Value", Missing.Value, values);
            }
        }
    }

    /// <summary>
    /// Holds only a sheet and zero-based coordinates, with no value of its own, so each read or
    /// write of Value goes to Excel at that moment.
    /// </summary>
    struct OfficeInteropCell : ICell
    {
        readonly CultureInfo ci;
        readonly OfficeInteropSheet sheet;
        readonly int row;
        readonly int column;

        public OfficeInteropCell(CultureInfo ci, OfficeInteropSheet sheet, int row, int column)
        {
            this.ci = ci;
            this.sheet = sheet;
            this.row = row;
            this.column = column;
        }

        public ISheet Sheet
        {
            get { return sheet; }
        }

        public int Row
        {
            get { return row; }
        }

        public int Column
        {
            get { return column; }
        }

        public CellValue Value
        {
            // Numbers and other stored values are returned as label text, and an empty cell gives
            // an empty string.
            get { return CellValue.Label(Convert.ToString(RawValue)); }
            set { RawValue = value.Value; }
        }

        public CellStyle Style 
        { 
            get 
            { 
                return (CellStyle)"";
            }
            set 
            { 
            } 
        }

        // Uses the Excel Interop methods to get to the cell.
        private object RawValue
        {
            get
            {
                // Coordinates are shifted to Excel's 1-based numbering, so cell (0, 0) is A1.
                var cell = (Range)sheet.sheet.Cells[row + 1, column + 1];
                return cell.InvokeGet(ci, "Value2");
            }
            set
            {
                // Sets the Item property of Cells with the same shifted row and column, then the
                // new value.
                sheet.sheet.Cells.InvokeSet(ci, "Item", row + 1, column + 1, value);
            }
        }
    }

    /// <summary>
    /// Helper class for the with a few methods that make it easier to invoke method using Reflection
    /// </summary>
    static class InvokeHelper
    {
        public static object InvokeMethod(this object o, CultureInfo ci, string name, params object[] args)
        {
            // Calls the member by name on the object's runtime type, which for Excel objects is a
            // COM late-bound call; Missing.Value in the arguments stands for omitted optional
            // parameters.
            return o.GetType().InvokeMember(name, BindingFlags.InvokeMethod, null, o, args, ci);
        }

        public static object InvokeGet(this object o, CultureInfo ci, string name, params object[] args)
        {
            // Reads a property; any arguments act as its indexes.
            return o.GetType().InvokeMember(name, BindingFlags.GetProperty, null, o, args, ci);
        }

        public static object InvokeSet(this object o, CultureInfo ci, string name, params object[] args)
        {
            // Sets a property; the last argument is the new value and any earlier ones are
            // indexes, as with Item above.
            return o.GetType().InvokeMember(name, BindingFlags.SetProperty, null, o, args, ci);
        }
    }

    /// <summary>
    /// Excel COM utilities
    /// </summary>
    static class ExcelTools
    {
        /// <summary>
        /// Releases the runtime's reference to the COM object so Excel can free it; any exception
        /// from the release is ignored, so disposal still finishes.
        /// </summary>
        public static void ReleaseRCM(object o)
        {
            try
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(o);
            }
            catch
            {
            }
            finally
            {
                o = null;
            }
        }
    }
}
