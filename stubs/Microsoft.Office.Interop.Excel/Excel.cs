// Stand-in for Microsoft.Office.Interop.Excel (the spreadsheet program driven over COM), which can't be had here.
// Only the members that OfficeInteropSA calls, directly or late-bound through reflection, are present. Workbooks
// keep their cells in memory; Workbook.SaveAs writes them to disk through NPOI as an .xls workbook. Indices follow
// the program's rules: sheets and cells count from 1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlFileFormat
    {
        xlExcel7 = 39
    }

    public enum XlWBATemplate
    {
        xlWBATWorksheet = -4167
    }

    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1
    }

    public class Application
    {
        readonly Workbooks workbooks;

        public Application()
        {
            workbooks = new Workbooks(this);
        }

        public Workbooks Workbooks
        {
            get { return workbooks; }
        }

        /// <summary>
        /// Ends the program: open workbooks are dropped without saving.
        /// </summary>
        public void Quit()
        {
            workbooks.Clear();
        }
    }

    /// <summary>
    /// The creatable program object; the display switches are kept but nothing is shown or asked.
    /// </summary>
    public class ApplicationClass : Application
    {
        public bool Visible { get; set; }
        public bool DisplayAlerts { get; set; } = true;
        public bool AlertBeforeOverwriting { get; set; } = true;
        public bool AskToUpdateLinks { get; set; } = true;
    }

    public class Workbooks
    {
        readonly Application application;
        readonly List<Workbook> books = new List<Workbook>();

        internal Workbooks(Application application)
        {
            this.application = application;
        }

        /// <summary>
        /// Opens a new workbook; the worksheet template gives one sheet, "Sheet1".
        /// </summary>
        public Workbook Add(object Template = null)
        {
            var book = new Workbook(this, "Book" + (books.Count + 1));
            book.Sheets.Add();
            books.Add(book);
            return book;
        }

        internal void Remove(Workbook book)
        {
            books.Remove(book);
        }

        internal void Clear()
        {
            books.Clear();
        }
    }

    public class Workbook
    {
        readonly Workbooks owner;
        readonly Sheets sheets;

        internal Workbook(Workbooks owner, string name)
        {
            this.owner = owner;
            Name = name;
            sheets = new Sheets(this);
        }

        internal string Name { get; private set; }

        internal string FullName { get; private set; }

        public Sheets Sheets
        {
            get { return sheets; }
        }

        /// <summary>
        /// Writes every sheet to Filename (the one format here: a binary .xls workbook).
        /// </summary>
        public void SaveAs(object Filename, object FileFormat = null, object Password = null, object WriteResPassword = null,
            object ReadOnlyRecommended = null, object CreateBackup = null, object AccessMode = null, object ConflictResolution = null,
            object AddToMru = null, object TextCodepage = null, object TextVisualLayout = null, object Local = null)
        {
            string file = Path.GetFullPath((string)Filename);
            IWorkbook book = new HSSFWorkbook();
            ICellStyle dateStyle = book.CreateCellStyle();
            dateStyle.DataFormat = book.CreateDataFormat().GetFormat("yyyy-mm-dd");
            foreach (Worksheet ws in sheets.Items)
            {
                NPOI.SS.UserModel.ISheet sheet = book.CreateSheet(ws.Name);
                foreach (var kv in ws.Values)
                {
                    IRow row = sheet.GetRow(kv.Key.Item1 - 1) ?? sheet.CreateRow(kv.Key.Item1 - 1);
                    ICell cell = row.CreateCell(kv.Key.Item2 - 1);
                    object v = kv.Value;
                    if (v is DateTime)
                    {
                        cell.SetCellValue((DateTime)v);
                        cell.CellStyle = dateStyle;
                    }
                    else if (v is bool)
                        cell.SetCellValue((bool)v);
                    else if (v is string)
                        cell.SetCellValue((string)v);
                    else if (v is IConvertible)
                        cell.SetCellValue(Convert.ToDouble(v));
                    else
                        cell.SetCellValue(v.ToString());
                }
            }
            using (var stream = new FileStream(file, FileMode.Create, FileAccess.Write))
                book.Write(stream);
            FullName = file;
            Name = Path.GetFileName(file);
        }

        /// <summary>
        /// Closes the workbook, saving it first when SaveChanges is true.
        /// </summary>
        public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null)
        {
            if (SaveChanges is bool && (bool)SaveChanges)
                SaveAs(Filename as string ?? FullName ?? Name);
            owner.Remove(this);
        }
    }

    public class Sheets
    {
        readonly Workbook workbook;
        internal readonly List<Worksheet> Items = new List<Worksheet>();
        int created;

        internal Sheets(Workbook workbook)
        {
            this.workbook = workbook;
        }

        public int Count
        {
            get { return Items.Count; }
        }

        /// <summary>
        /// A sheet by its 1-based position or by its name (names compare without case); null when none.
        /// </summary>
        public object this[object Index]
        {
            get
            {
                if (Index is string)
                    return Items.Find(w => string.Equals(w.Name, (string)Index, StringComparison.OrdinalIgnoreCase));
                int i = Convert.ToInt32(Index);
                if (i < 1 || i > Items.Count)
                    throw new ArgumentOutOfRangeException("Index");
                return Items[i - 1];
            }
        }

        /// <summary>
        /// Adds a new worksheet before Before, after After, or else in front of the first sheet.
        /// </summary>
        public object Add(object Before = null, object After = null, object Count = null, object Type = null)
        {
            var sheet = new Worksheet(this, "Sheet" + (++created));
            int pos = 0;
            if (Before is Worksheet)
                pos = Items.IndexOf((Worksheet)Before);
            else if (After is Worksheet)
                pos = Items.IndexOf((Worksheet)After) + 1;
            Items.Insert(pos, sheet);
            return sheet;
        }

        internal void Remove(Worksheet sheet)
        {
            Items.Remove(sheet);
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return Items.GetEnumerator();
        }
    }

    public class Worksheet
    {
        /// <summary>
        /// The largest sheet the program opens: 1048576 rows by 16384 columns.
        /// </summary>
        const int MaxRows = 1048576, MaxColumns = 16384;

        readonly Sheets owner;
        readonly RangeSelector range;

        internal Worksheet(Sheets owner, string name)
        {
            this.owner = owner;
            Name = name;
            Cells = new Range(this, 1, 1, MaxRows, MaxColumns);
            range = new RangeSelector(this);
        }

        internal readonly Dictionary<Tuple<int, int>, object> Values = new Dictionary<Tuple<int, int>, object>();

        public string Name { get; set; }

        /// <summary>
        /// All cells of the sheet, indexed [row, column] from 1.
        /// </summary>
        public Range Cells { get; }

        /// <summary>
        /// The 1-based position of the sheet in its workbook.
        /// </summary>
        public int Index
        {
            get { return owner.Items.IndexOf(this) + 1; }
        }

        public Range Rows
        {
            get { return Cells; }
        }

        public Range Columns
        {
            get { return Cells; }
        }

        public RangeSelector Range
        {
            get { return range; }
        }

        public void Delete()
        {
            owner.Remove(this);
        }
    }

    /// <summary>
    /// Worksheet.Range["A1", "C4"]: the block between two corner cells given by their A1 names.
    /// </summary>
    public class RangeSelector
    {
        readonly Worksheet sheet;

        internal RangeSelector(Worksheet sheet)
        {
            this.sheet = sheet;
        }

        public Range this[object Cell1, object Cell2 = null]
        {
            get
            {
                int r1, c1, r2, c2;
                Parse((string)Cell1, out r1, out c1);
                if (Cell2 == null)
                {
                    r2 = r1;
                    c2 = c1;
                }
                else
                    Parse((string)Cell2, out r2, out c2);
                return new Range(sheet, Math.Min(r1, r2), Math.Min(c1, c2), Math.Abs(r2 - r1) + 1, Math.Abs(c2 - c1) + 1);
            }
        }

        static void Parse(string name, out int row, out int column)
        {
            int i = 0;
            column = 0;
            while (i < name.Length && char.IsLetter(name[i]))
                column = column * 26 + char.ToUpperInvariant(name[i++]) - 'A' + 1;
            if (column == 0 || i == name.Length || !int.TryParse(name.Substring(i), out row) || row < 1)
                throw new ArgumentException("Invalid cell reference: " + name);
        }
    }

    /// <summary>
    /// The late-bound, parameterised Value property of a range: set with an optional data type and a
    /// rows-by-columns array (or one value for every cell).
    /// </summary>
    public class RangeValue
    {
        internal Worksheet sheet;
        internal int row, column, rows, columns;

        [IndexerName("Value")]
        public object this[object RangeValueDataType = null]
        {
            set { Write(value); }
        }

        void Write(object value)
        {
            var array = value as Array;
            for (int i = 0; i < rows; ++i)
                for (int j = 0; j < columns; ++j)
                {
                    object v = value;
                    if (array != null)
                    {
                        int i0 = array.GetLowerBound(0), j0 = array.GetLowerBound(1);
                        v = i < array.GetLength(0) && j < array.GetLength(1) ? array.GetValue(i0 + i, j0 + j) : null;
                    }
                    Set(row + i, column + j, v);
                }
        }

        internal void Set(int r, int c, object v)
        {
            var key = Tuple.Create(r, c);
            if (v == null || (v is string && ((string)v).Length == 0))
                sheet.Values.Remove(key);
            else
                sheet.Values[key] = v;
        }
    }

    /// <summary>
    /// A block of cells of one worksheet, with 1-based row and column.
    /// </summary>
    public class Range : RangeValue
    {
        internal Range(Worksheet sheet, int row, int column, int rows, int columns)
        {
            this.sheet = sheet;
            this.row = row;
            this.column = column;
            this.rows = rows;
            this.columns = columns;
        }

        public int Count
        {
            get { return rows * columns; }
        }

        /// <summary>
        /// The values, dates as serial numbers: one value for a single cell, else a 1-based array.
        /// </summary>
        public object Value2
        {
            get
            {
                if (rows == 1 && columns == 1)
                    return Get(row, column);
                var values = Array.CreateInstance(typeof(object), new[] { rows, columns }, new[] { 1, 1 });
                for (int i = 0; i < rows; ++i)
                    for (int j = 0; j < columns; ++j)
                        values.SetValue(Get(row + i, column + j), i + 1, j + 1);
                return values;
            }
        }

        object Get(int r, int c)
        {
            object v;
            if (!sheet.Values.TryGetValue(Tuple.Create(r, c), out v))
                return null;
            return v is DateTime ? ((DateTime)v).ToOADate() : v;
        }

        /// <summary>
        /// The cell at a 1-based row and column relative to the range; setting it sets that cell's value.
        /// </summary>
        public object this[object RowIndex, object ColumnIndex]
        {
            get { return new Range(sheet, row + Convert.ToInt32(RowIndex) - 1, column + Convert.ToInt32(ColumnIndex) - 1, 1, 1); }
            set { Set(row + Convert.ToInt32(RowIndex) - 1, column + Convert.ToInt32(ColumnIndex) - 1, value); }
        }
    }
}
