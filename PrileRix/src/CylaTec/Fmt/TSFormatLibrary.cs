/*
 * Packages a numeric matrix (an optional X axis plus several equal-length Y series with optional
 * titles) as drag-and-drop and clipboard data in two renderings: spreadsheet XML and tab-separated
 * text. MatrixInformation holds and checks the data, DataObjectConfiguration chooses the layout,
 * and MatrixFormatter writes either rendering. MatrixDataObject ties them together: it keeps the
 * info and config and only formats when a drop target asks for a format through GetData.
 * TableInformation is a separate labelled grid of doubles whose cells all start as NaN.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Globalization;


namespace CylaTec.Fmt
{
    /// <summary>
    /// Registers two clipboard format names with the WinForms DataFormats table and exposes each
    /// name beside the numeric id it was given.
    /// </summary>
    public class TSSFormats
    {
        public static readonly string XmlFmt = "xml:eu\\cylatec";
        public static readonly int XmlID;
        public static readonly string ExcelFmt = "XML Spreadsheet";
        public static readonly int ExcelID;


        /// <summary>
        /// Runs once before the first use of the class; GetFormat registers a name that is not yet
        /// known and returns the existing id for one that is, so both ids are stable for the
        /// process.
        /// </summary>
        static TSSFormats()
        {
            ExcelID = DataFormats.GetFormat(ExcelFmt).Id;
            XmlID = DataFormats.GetFormat(XmlFmt).Id;
        }
    }

    /// <summary>
    /// Layout choices read by MatrixFormatter; every field is public and mutable.
    /// </summary>
    public class DataObjectConfiguration
    {
        /// <summary>
        /// Vertical puts one data point per row with series as columns; Horizontal puts the X
        /// values in the first row and one series per row.
        /// </summary>
        public Orientation Presentation = Orientation.Vertical;
        public bool ShowTitles = true;
        public bool ShowX = true;
        /// <summary>
        /// A single shared instance, so changing its fields changes the layout for every caller
        /// that passes Default.
        /// </summary>
        public static DataObjectConfiguration Default = new DataObjectConfiguration(); 
    }

    /// <summary>
    /// Adds a point count that is fixed at construction.
    /// </summary>
    public class DynamicDataObjectConfiguration : DataObjectConfiguration
    {
        public readonly int NPoints;

        public DynamicDataObjectConfiguration(int np)
        {
            NPoints = np;
        }
    }

    /// <summary>
    /// A bag of public fields with derived checks; the formatters call IsEmpty and IsValid before
    /// they index X, Y or Titles.
    /// </summary>
    public class MatrixInformation
    {
        public int SeriesCount
        {
            get
            {
                if (Y != null)
                    return Y.Count;
                else
                    return 0;
            }
        }

        /// <summary>
        /// X decides the length when present; otherwise the first non-null series does, e.g. X null
        /// and Y = {null, [4 values]} gives 4.
        /// </summary>
        public int DataCount
        {
            get
            {
                if (X != null)
                    return X.Length;
                if (Y != null)
                {
                    foreach (double[] y in Y)
                        if (y != null)
                            return y.Length;
                }
                return 0;
            }
        }

        /// <summary>
        /// Titles, when given, must match the series count; every series must be non-null and
        /// DataCount long (as long as X, or without X as long as the first non-null series).
        /// </summary>
        public bool IsValid
        {
            get
            {
                // A title list of a different size from the series list fails at once, before any
                // length check.
                if (Titles != null && Y != null)
                    if (Titles.Count != Y.Count)
                        return false;
                if (Y != null)
                {
                    // With X set, every series must be exactly as long as X, e.g. X of 3 with
                    // series of lengths 3 and 4 is invalid; Y null counts as valid.
                    int n = DataCount;
                    foreach (double[] y in Y)
                        if (y == null || y.Length != n)
                            return false;
                }
                return true;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return Y == null || Y.Count == 0;
            }
        }

        public bool HasTitles
        {
            get
            {
                // Titles only count when their number equals the series count.
                return Titles != null && Titles.Count == Y.Count;
            }
        }

        /// <summary>
        /// Horizontal axis values, one per data point; may be null.
        /// </summary>
        public double[] X;
        /// <summary>
        /// One array per series, each indexed by data point.
        /// </summary>
        public IList<double[]> Y;
        public IList<string> Titles;
    }

    internal class MatrixFormatter
    {
        /// <summary>
        /// An empty culture name gives the invariant culture, so numbers always use '.' as the
        /// decimal separator, e.g. 1.5 becomes "1.5" whatever the user's locale.
        /// </summary>
        IFormatProvider numberformat = new CultureInfo("");


        /// <summary>
        /// Writes a whole workbook document with one worksheet and flushes the writer without
        /// closing it, so the caller keeps the underlying stream.
        /// </summary>
        internal void WriteExcel(MatrixInformation info, DataObjectConfiguration config, XmlTextWriter writer)
        {
            // Passing true writes standalone="yes" in the XML declaration.
            writer.WriteStartDocument(true);
            // The default namespace and the o, x, ss and html prefixes are declared as plain
            // attributes on the root, which lets every later "ss:" attribute name resolve.
            writer.WriteStartElement("Workbook");
            writer.WriteAttributeString("xmlns", "urn:schemas-microsoft-com:office:spreadsheet");
            writer.WriteAttributeString("xmlns:o", "urn:schemas-microsoft-com:office:office");
            writer.WriteAttributeString("xmlns:x", "urn:schemas-microsoft-com:office:excel");
            writer.WriteAttributeString("xmlns:ss", "urn:schemas-microsoft-com:office:spreadsheet");
            writer.WriteAttributeString("xmlns:html", "http://www.w3.org/TR/REC-html40");

            // Styles definitions
            writer.WriteStartElement("Styles");
            writer.WriteStartElement("Style");
            writer.WriteAttributeString("ss:ID", "s24");
            writer.WriteStartElement("NumberFormat");
            writer.WriteAttributeString("ss:Format", "Short Date");
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();

            // Worksheet tag generation
            writer.WriteStartElement("Worksheet");
            writer.WriteAttributeString("ss:Name", "Sheet1");
            // Empty or inconsistent data still yields a well-formed workbook with one empty sheet;
            // the early exit closes Worksheet and Workbook.
            if (info.IsEmpty || !info.IsValid)
            {
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.Flush();
                return;
            }
            // Table is opened only for non-empty valid data, which is why the early exit above
            // closes two elements and the normal end closes three.
            writer.WriteStartElement("Table");

            int count = info.DataCount;
            int lines = info.SeriesCount;
            // X is shown only when asked for and present; titles likewise need HasTitles, so a
            // mismatched title list is dropped, not written.
            bool showx = config.ShowX && info.X != null;
            bool showtitles = config.ShowTitles && info.HasTitles;
            if (config.Presentation == Orientation.Vertical)
            {
                if (showtitles)
                {
                    writer.WriteStartElement("Row");
                    // A blank corner cell keeps each title above its own series column when the X
                    // column is shown.
                    if (showx)
                    {
                        writer.WriteStartElement("Cell");
                        writer.WriteStartElement("Data");
                        writer.WriteAttributeString("ss:Type", "String");
                        writer.WriteString("");
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    for (int j = 0; j < lines; ++j)
                    {
                        writer.WriteStartElement("Cell");
                        writer.WriteStartElement("Data");
                        writer.WriteAttributeString("ss:Type", "String");
                        writer.WriteString(info.Titles[j]);
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                // One row per data point: the X value, then that point from every series, e.g. X =
                // {1, 2} and Y = {{10, 20}} gives rows "1 10" and "2 20".
                for (int i = 0; i < count; ++i)
                {
                    writer.WriteStartElement("Row");
                    if (showx)
                    {
                        writer.WriteStartElement("Cell");
                        writer.WriteStartElement("Data");
                        writer.WriteAttributeString("ss:Type", "Number");
                        double x = info.X[i];
                        string strx = Convert.ToString(x, numberformat);
                        writer.WriteString(strx);
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    for (int j = 0; j < lines; ++j)
                    {
                        writer.WriteStartElement("Cell");
                        writer.WriteStartElement("Data");
                        double y = info.Y[j][i];
                        // NaN and infinite values become empty String cells, so the cell appears
                        // blank and is never typed Number.
                        if (!double.IsNaN(y) && !double.IsInfinity(y))
                        {
                            writer.WriteAttributeString("ss:Type", "Number");
                            string sty = Convert.ToString(y, numberformat);
                            writer.WriteString(sty);
                        }
                        else
                        {
                            writer.WriteAttributeString("ss:Type", "String");
                            writer.WriteString(string.Empty);
                        }
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                }
            }
            else // Horizontal
            {
                // The X row comes first; a blank corner cell shifts it right by one when a title
                // column is shown.
                if (showx)
                {
                    writer.WriteStartElement("Row");
                    if (showtitles)
                    {
                        writer.WriteStartElement("Cell");
                        writer.WriteStartElement("Data");
                        writer.WriteAttributeString("ss:Type", "String");
                        writer.WriteString("");
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    for (int i = 0; i < count; ++i)
                    {
                        writer.WriteStartElement("Cell");
                        writer.WriteStartElement("Data");
                        writer.WriteAttributeString("ss:Type", "Number");
                        string strx = Convert.ToString(info.X[i], numberformat);
                        writer.WriteString(strx);
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                // One row per series, led by its title, then its value at every data point.
                for (int j = 0; j < lines; ++j)
                {
                    writer.WriteStartElement("Row");
                    if (showtitles)
                    {
                        writer.WriteStartElement("Cell");
                        writer.WriteStartElement("Data");
                        writer.WriteAttributeString("ss:Type", "String");
                        writer.WriteString(info.Titles[j]);
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    for (int i = 0; i < count; ++i)
                    {
                        writer.WriteStartElement("Cell");
                        writer.WriteStartElement("Data");
                        double y = info.Y[j][i];
                        if (!double.IsNaN(y) && !double.IsInfinity(y))
                        {
                            writer.WriteAttributeString("ss:Type", "Number");
                            writer.WriteString(Convert.ToString(y, numberformat));
                        }
                        else
                        {
                            writer.WriteAttributeString("ss:Type", "String");
                            writer.WriteString(string.Empty);
                        }
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            }
            // Closes Table, Worksheet and Workbook in that order, then flushes so all bytes reach
            // the stream.
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.Flush();
        }

        /// <summary>
        /// Writes tab-separated lines with no trailing tab; unlike WriteExcel, empty or invalid
        /// data produces no output at all.
        /// </summary>
        internal void WriteTxt(MatrixInformation info, DataObjectConfiguration config, TextWriter writer)
        {
            if (info.IsEmpty || !info.IsValid)
                return;
            int count = info.DataCount;
            int lines = info.SeriesCount;
            bool showx = config.ShowX && info.X != null;
            bool showtitles = config.ShowTitles && info.HasTitles;
            if (config.Presentation == Orientation.Vertical)
            {
                if (showtitles)
                {
                    // The leading tab leaves an empty first field over the X column.
                    if (showx)
                        writer.Write('\t');
                    for (int j = 0; j < lines; ++j)
                    {
                        writer.Write(info.Titles[j]);
                        if (j != lines - 1)
                            writer.Write('\t');
                    }
                    writer.WriteLine();
                }
                // Example with X = {1, 2}, Y = {{10, 20}, {30, NaN}} and titles "a", "b": the
                // lines are "\ta\tb", "1\t10\t30" and "2\t20\t", where NaN leaves an empty last
                // field.
                for (int i = 0; i < count; ++i)
                {
                    if (showx)
                    {
                        double x = info.X[i];
                        string strx = Convert.ToString(x, numberformat);
                        writer.Write(strx);
                        // X is always followed by a tab, because IsEmpty has ruled out a matrix
                        // with no series.
                        writer.Write('\t');
                    }
                    for (int j = 0; j < lines; ++j)
                    {
                        double y = info.Y[j][i];
                        // Only NaN is left empty here; infinities are written as the text
                        // Convert.ToString gives them.
                        if (!double.IsNaN(y))
                        {
                            string sty = Convert.ToString(y, numberformat);
                            writer.Write(sty);
                        }
                        if (j != lines - 1)
                            writer.Write('\t');
                    }
                    writer.WriteLine();
                }
            }
            else // Horizontal
            {
                if (showx)
                {
                    // The leading tab lines the X values up with the value columns after the title
                    // column.
                    if (showtitles)
                    {
                        writer.Write('\t');
                    }
                    for (int i = 0; i < count; ++i)
                    {
                        string strx = Convert.ToString(info.X[i], numberformat);
                        writer.Write(strx);
                        if (i != count - 1)
                            writer.Write('\t');
                    }
                    writer.WriteLine();
                }
                for (int j = 0; j < lines; ++j)
                {
                    if (showtitles)
                    {
                        writer.Write(info.Titles[j]);
                        // The title is always followed by a tab, since a valid non-empty matrix
                        // reached here.
                        writer.Write('\t');
                    }
                    for (int i = 0; i < count; ++i)
                    {
                        double y = info.Y[j][i];
                        if (!double.IsNaN(y))
                        {
                            writer.Write(Convert.ToString(y, numberformat));
                        }
                        if (i != count - 1)
                            writer.Write('\t');
                    }
                    writer.WriteLine();
                }
            }
            // Flushes but does not close, so the caller can still read from or use the writer.
            writer.Flush();
        }
    }

    /// <summary>
    /// A read-only data object that keeps references to the info and config and renders a format
    /// each time GetData asks for it, so later changes to either object show up in later requests.
    /// </summary>
    public class MatrixDataObject : IDataObject
    {
        MatrixInformation m_info;
        DataObjectConfiguration m_config;

        /// <summary>
        /// Wraps the data and starts a drag from the control with every drop effect allowed;
        /// WinForms DoDragDrop returns only when the drag ends.
        /// </summary>
        public static void DoDragDrop(Control form, MatrixInformation info, DataObjectConfiguration config)
        {
            MatrixDataObject mdo = new MatrixDataObject(info, config);
            form.DoDragDrop(mdo, DragDropEffects.All);
        }

        MatrixFormatter m_formatter = new MatrixFormatter();

        public MatrixDataObject(MatrixInformation info, DataObjectConfiguration config)
        {
            m_info = info;
            m_config = config;
        }

        #region IDataObject Members

        public object GetData(Type format)
        {
            return null;
        }

        /// <summary>
        /// Format names are compared as exact strings; the spreadsheet format returns a
        /// MemoryStream and Text returns a string.
        /// </summary>
        public object GetData(string format)
        {
            if (format == TSSFormats.ExcelFmt)
            {
                MemoryStream stream = new MemoryStream();
                // A null encoding makes XmlTextWriter write UTF-8 and leave the encoding attribute
                // out of the declaration.
                XmlTextWriter writer = new XmlTextWriter(stream, null);
                writer.Formatting = Formatting.Indented;
                m_formatter.WriteExcel(m_info, m_config, writer);
                return stream;
            }
            else if (format == DataFormats.Text)
            {
                // The text is built in memory and returned as one string.
                StringWriter writer = new StringWriter();
                m_formatter.WriteTxt(m_info, m_config, writer);
                return writer.ToString();
            }
            // Any other format, including one GetDataPresent reports for a type, gives null.
            return null;
        }

        /// <summary>
        /// The autoConvert flag is ignored; no format conversion is done.
        /// </summary>
        public object GetData(string format, bool autoConvert)
        {
            return GetData(format);
        }

        public bool GetDataPresent(Type format)
        {
            if (format == typeof(CylaTec.SeasonalAdjustment.ISASpecification))
                return true;
            return false;
        }

        /// <summary>
        /// Must list the same names that GetData(string) handles.
        /// </summary>
        public bool GetDataPresent(string format)
        {
            if (format == TSSFormats.ExcelFmt || format == DataFormats.Text)
                return true;
            return false;
        }

        public bool GetDataPresent(string format, bool autoConvert)
        {
            if (format == TSSFormats.ExcelFmt || format == DataFormats.Text)
                return true;
            return false;
        }

        /// <summary>
        /// The spreadsheet format is listed before plain text, in a new array on each call.
        /// </summary>
        public string[] GetFormats()
        {
            return new string[] { TSSFormats.ExcelFmt, DataFormats.Text };
        }

        public string[] GetFormats(bool autoConvert)
        {
            return new string[] { TSSFormats.ExcelFmt, DataFormats.Text };
        }

        /// <summary>
        /// The object is read-only: none of the SetData overloads stores anything.
        /// </summary>
        public void SetData(object data)
        {

        }

        public void SetData(Type format, object data)
        {
        }

        public void SetData(string format, object data)
        {
        }

        public void SetData(string format, bool autoConvert, object data)
        {
        }

        #endregion
    }


    /// <summary>
    /// A grid of doubles with row and column labels; Data is sized from the label arrays, so
    /// RowsCount and ColumnsCount always match its dimensions.
    /// </summary>
    public class TableInformation
    {
        /// <summary>
        /// Keeps the given label arrays themselves and fills every cell with NaN; a null array
        /// throws when its Length is read.
        /// </summary>
        public TableInformation(string[] rheaders, string[] cheaders)
        {
            RHeaders = rheaders;
            CHeaders = cheaders;
            int nr = rheaders.Length;
            int nc = cheaders.Length;
            Data = new double[nr, nc];
            for (int i = 0; i < nr; ++i)
                for (int j = 0; j < nc; ++j)
                    Data[i, j] = double.NaN;
        }

        /// <summary>
        /// Column labels are created as empty strings, so HasCHeaders is false until one is set.
        /// </summary>
        public TableInformation(string[] rheaders, int ncols)
        {
            RHeaders = rheaders;
            CHeaders = new string[ncols];
            for (int j = 0; j < ncols; ++j)
                CHeaders[j] = string.Empty;
            int nr = rheaders.Length;
            Data = new double[nr, ncols];
            for (int i = 0; i < nr; ++i)
                for (int j = 0; j < ncols; ++j)
                    Data[i, j] = double.NaN;
        }

        /// <summary>
        /// Row labels are created as empty strings, so HasRHeaders is false until one is set.
        /// </summary>
        public TableInformation(int nrows, string[] cheaders)
        {
            CHeaders = cheaders;
            RHeaders = new string[nrows];
            for (int j = 0; j < nrows; ++j)
                RHeaders[j] = string.Empty;
            int nc = cheaders.Length;
            Data = new double[nrows, nc];
            for (int i = 0; i < nrows; ++i)
                for (int j = 0; j < nc; ++j)
                    Data[i, j] = double.NaN;
        }

        /// <summary>
        /// Both label arrays are created empty-filled, giving an unlabelled nrows by ncols grid of
        /// NaN.
        /// </summary>
        public TableInformation(int nrows, int ncols)
        {
            CHeaders = new string[ncols];
            RHeaders = new string[nrows];
            for (int j = 0; j < ncols; ++j)
                CHeaders[j] = string.Empty;
            for (int j = 0; j < nrows; ++j)
                RHeaders[j] = string.Empty;
            Data = new double[nrows, ncols];
            for (int i = 0; i < nrows; ++i)
                for (int j = 0; j < ncols; ++j)
                    Data[i, j] = double.NaN;
        }

        /// <summary>
        /// True as soon as any row label is non-null and non-empty; all-empty labels count as none.
        /// </summary>
        public bool HasRHeaders
        {
            get
            {
                for (int i = 0; i < RHeaders.Length; ++i)
                    if (!string.IsNullOrEmpty(RHeaders[i]))
                        return true;
                return false;
            }
        }

        /// <summary>
        /// True as soon as any column label is non-null and non-empty; all-empty labels count as
        /// none.
        /// </summary>
        public bool HasCHeaders
        {
            get
            {
                for (int i = 0; i < CHeaders.Length; ++i)
                    if (!string.IsNullOrEmpty(CHeaders[i]))
                        return true;
                return false;
            }
        }

        public int RowsCount
        {
            get
            {
                return RHeaders.Length;
            }
        }

        public int ColumnsCount
        {
            get
            {
                return CHeaders.Length;
            }
        }

        /// <summary>
        /// A table with zero rows or zero columns has no cells.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return RowsCount == 0 || ColumnsCount == 0;
            }
        }

        /// <summary>
        /// Readonly only stops the arrays from being replaced; their labels and cells can still be
        /// changed in place.
        /// </summary>
        public readonly string[] CHeaders;
        public readonly string[] RHeaders;
        public readonly double[,] Data;
    }

}
