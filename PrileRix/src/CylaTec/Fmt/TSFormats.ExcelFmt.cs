/*
 * Converts collections of time series to and from Excel's XML spreadsheet format, carried as a
 * MemoryStream under the ExcelFmt clipboard format. Write builds the stream, and WriteExcel lays
 * out one worksheet from a TSTable that TSCollectionAnalyser builds. Read takes the stream from an
 * IDataObject and hands it to ReadExcel. ReadExcel scans the XML twice, once to size the grid and
 * once to fill it, then passes the grid to the analyser to rebuild the series. The Context
 * settings decide orientation, title and date cells, and the numberformat field makes numbers use
 * the same text form in both directions.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace CylaTec.Fmt
{
    /// <summary>
    /// Specialized Excel Formatter
    /// </summary>
   
    public class TSCollectionExcelFormatter : ITSCollectionFormatter
    {
        #region ITSCollectionFormatter Members

        /// <summary>
        /// Gets the formatter name
        /// </summary>
        public string Name
        {
            // Name and Format give the same constant, which is also the data-format key that Read
            // checks and pulls from the IDataObject.
            get { return TSSFormats.ExcelFmt; }
        }

        /// <summary>
        /// Gets the formatter string associated with it
        /// </summary>
        public string Format
        {
            get { return TSSFormats.ExcelFmt; }
        }

        /// <summary>
        /// Layout options read by WriteExcel: IsVertical, ShowTitles, ShowDates and BeginPeriod;
        /// ReadExcel does not use them.
        /// </summary>
        TSCollectionFmtContext m_context = new TSCollectionFmtContext();
        /// <summary>
        /// Gets or sets the data written context
        /// </summary>
        public TSCollectionFmtContext Context
        {
            get { return m_context; }
            set { m_context = value; }
        }

        /// <summary>
        /// Reads a list of TimeSeries from a highest building block source
        /// </summary>
        /// <param name="data">Data block</param>
        /// <returns>The collection read</returns>
        public TSCollectionInformation Read(IDataObject data)
        {
            // Returns null when the data object has no entry in this format, so callers can try
            // other formatters.
            if (!data.GetDataPresent(TSSFormats.ExcelFmt))
                return null;

            try
            {
                // Any failure returns null instead of throwing, including a payload that is not a
                // MemoryStream or XML that cannot be parsed.
                MemoryStream mem = (MemoryStream)data.GetData(TSSFormats.ExcelFmt);
                mem.Seek(0, System.IO.SeekOrigin.Begin);
                return ReadExcel(mem);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Writes a list of TimeSeries to a highest building block source
        /// </summary>
        /// <param name="tscollection">The collection to write</param>
        /// <returns>The written data.</returns>
        public object Write(TSCollectionInformation tscollection)
        {
            // An empty collection yields null, not a workbook with no rows.
            if (tscollection.Items.Count == 0)
                return null;

            MemoryStream m = new MemoryStream();
            // Passing a null encoding makes XmlTextWriter write UTF-8 with no encoding attribute.
            XmlTextWriter writer = new XmlTextWriter(m, null);

            writer.Formatting = Formatting.Indented;
                        
            WriteExcel(tscollection, writer);

            writer.Flush();

            // The stream is returned positioned at its end; readers must rewind it, as Read and
            // ReadExcel both do.
            return m;
        }
        /// <summary>
        /// Writes a complete Workbook document to the writer; cells are addressed only by order, so
        /// every row must emit one cell per column, with empty String cells standing in for missing
        /// values.
        /// </summary>
        public void WriteExcel(TSCollectionInformation tscollection, XmlTextWriter writer)
        {
            bool bMerge = false;

            TSTable tstable=new TSTable();
            // Collect all titles
            List<string> titles = new List<string>();
            TSCollectionAnalyser analyser = new TSCollectionAnalyser();
            // Fills tstable with the common period domain and the value grid, fills titles with
            // the series names, and sets bMerge; title cells are written only when bMerge is true.
            analyser.CreateTSTable(tscollection, tstable, titles, ref bMerge);

            // Passing true writes standalone="yes" in the XML declaration.
            writer.WriteStartDocument(true);

            writer.WriteStartElement("Workbook");
            // Excel requires the default namespace and the ss prefix; the ss:* attribute names
            // below rely on these declarations.
            writer.WriteAttributeString("xmlns", "urn:schemas-microsoft-com:office:spreadsheet");
            writer.WriteAttributeString("xmlns:o", "urn:schemas-microsoft-com:office:office");
            writer.WriteAttributeString("xmlns:x", "urn:schemas-microsoft-com:office:excel");
            writer.WriteAttributeString("xmlns:ss", "urn:schemas-microsoft-com:office:spreadsheet");
            writer.WriteAttributeString("xmlns:html", "http://www.w3.org/TR/REC-html40");

            writer.WriteStartElement("Styles");
            writer.WriteStartElement("Style");
            // Date cells refer to style s24 so Excel shows them as short dates rather than as
            // serial numbers.
            writer.WriteAttributeString("ss:ID", "s24");
            writer.WriteStartElement("NumberFormat");
            writer.WriteAttributeString("ss:Format", "Short Date");
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteStartElement("Worksheet");
            writer.WriteAttributeString("ss:Name", "Sheet1");

            // Check for the domain
            if (tstable.Domain == null)
            {
                // With no domain, the worksheet is closed with no Table, then the Workbook, so the
                // document holds only the styles and an empty sheet.
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.Flush();
                return;
            }

            // Write the table 
            writer.WriteStartElement("Table");
            
            // Take all the domain as the row
            int rows = tstable.Domain.Length;

            // Vertical layout: one row per domain period, an optional date column first, then one
            // column per series.
            if (m_context.IsVertical)
            {
                if (m_context.ShowTitles)
                {
                    // The header row exists only when titles are shown and bMerge is set;
                    // otherwise the first row is already data.
                    if (bMerge)
                    {
                        writer.WriteStartElement("Row");
                        // If one has the initial column already stored
                        if (m_context.ShowDates)
                        {
                            // Write the initial column
                            writer.WriteStartElement("Cell");
                            // Blank corner cell above the date column, so that each title lines up
                            // over its series column.
                            writer.WriteStartElement("Data");
                            writer.WriteAttributeString("ss:Type", "String");
                            writer.WriteString("");
                            writer.WriteEndElement();
                            writer.WriteEndElement();
                        }
                        for (int j = 0; j < titles.Count; j++)
                        {
                            // Write name
                            writer.WriteStartElement("Cell");
                            writer.WriteStartElement("Data");
                            writer.WriteAttributeString("ss:Type", "String");
                            writer.WriteString(titles[j]);
                            writer.WriteEndElement();
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }
                }

                for (int i = 0; i < rows; i++)
                {
                    writer.WriteStartElement("Row");
                    if (m_context.ShowDates)
                    {
                        TSPeriod period = tstable.Domain[i];
                        DateTime date= new DateTime ();
                        // Each period is shown as its first day or its last day; for a monthly
                        // period, that is the 1st or the last day of that month.
                        if (m_context.BeginPeriod)
                            date = period.FirstDay.ToDateTime();
                        else
                            date = period.LastDay.ToDateTime();

                        writer.WriteStartElement("Cell");  
                        writer.WriteAttributeString("ss:StyleID", "s24");
                        
                        writer.WriteStartElement("Data");
                        writer.WriteAttributeString("ss:Type", "DateTime");
                        // The date is written in ISO form with no time part, as the DateTime cell
                        // type expects.
                        string strVal=date.ToString("yyyy-MM-dd");
                        writer.WriteString(strVal);
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    // One  write point by point
                    for (int j = 0; j < tstable.SeriesCount; j++)
                    {
                        writer.WriteStartElement("Cell");
                        
                        writer.WriteStartElement("Data");
                        // Cells without valid data still get an empty String cell so that later
                        // columns keep their positions.
                        if (tstable.DataInfo(i, j) == TableInfo.Valid)
                        {
                            writer.WriteAttributeString("ss:Type", "Number");
                            double val = tstable.Data(i, j);
                            // numberformat is the invariant culture, so 1234.5 is written as
                            // "1234.5" on any machine locale.
                            string strVal = Convert.ToString(val, numberformat);
                            writer.WriteString(strVal);
                        }
                        else
                        {
                            writer.WriteAttributeString("ss:Type", "String");
                            writer.WriteString("");
                        }
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
            }
            else
            {
                // Horizontal layout: an optional date row first, then one row per series, with the
                // periods across the columns.
                if (m_context.ShowDates)
                {
                    writer.WriteStartElement("Row");
                    if (m_context.ShowTitles)
                    {
                        // The corner cell appears only when a title column will follow in each
                        // series row, so the dates line up over the values.
                        if (bMerge)
                        {
                            // Write the initial column
                            writer.WriteStartElement("Cell");
                            writer.WriteStartElement("Data");
                            writer.WriteAttributeString("ss:Type", "String");
                            writer.WriteString("");
                            writer.WriteEndElement();
                            writer.WriteEndElement();
                        }
                    }
                    for (int j = 0; j < rows; j++)
                    {
                        TSPeriod period = tstable.Domain[j];
                        DateTime date=new DateTime();
                        if (m_context.BeginPeriod)
                            date = period.FirstDay.ToDateTime();
                        else
                            date = period.LastDay.ToDateTime();
                        
                        writer.WriteStartElement("Cell");
                        writer.WriteAttributeString("ss:StyleID", "s24");
                        writer.WriteStartElement("Data");
                        writer.WriteAttributeString("ss:Type", "DateTime");
                        string strVal=date.ToString("yyyy-MM-dd");
                        writer.WriteString(strVal);
                        writer.WriteEndElement();

                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }

               
                for (int j = 0; j < tstable.SeriesCount; j++)
                {
                    // Write name
                    writer.WriteStartElement("Row");
                    // The title is the first cell of the series row; its presence must match the
                    // corner cell written in the date row.
                    if (m_context.ShowTitles)
                    {
                        if (bMerge)
                        {
                            writer.WriteStartElement("Cell");
                            writer.WriteStartElement("Data");
                            writer.WriteAttributeString("ss:Type", "String");
                            writer.WriteString(titles[j]);
                            writer.WriteEndElement();
                            writer.WriteEndElement();
                        }
                    }

                    // Write series to file
                    for (int i = 0; i < rows; i++)
                    {

                        writer.WriteStartElement("Cell");
                        
                        writer.WriteStartElement("Data");

                        // DataInfo and Data are indexed by (period, series) in both layouts; only
                        // the loop order differs.
                        if (tstable.DataInfo(i, j) == TableInfo.Valid)
                        {   // There is some data write it
                            writer.WriteAttributeString("ss:Type", "Number");
                            double val = tstable.Data(i, j);
                            writer.WriteString(Convert.ToString(val,numberformat));
                        }
                        else
                        {   // Write an empty cell
                            writer.WriteAttributeString("ss:Type", "String");
                            writer.WriteString("");
                        }
                        writer.WriteEndElement();

                        writer.WriteEndElement();
                    }

                    writer.WriteEndElement();
                }
            }

            // Closes Table, Worksheet and Workbook in that order, matching the three elements
            // still open.
            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.Flush();
        }
        /// <summary>
        /// First pass counts rows and columns, second pass fills typed grids, and the analyser then
        /// turns the grids into series. Both passes must track positions in the same way, or cells
        /// would be placed outside the arrays.
        /// </summary>
        public TSCollectionInformation ReadExcel(MemoryStream mem)
        {
            mem.Seek(0, System.IO.SeekOrigin.Begin);
            XmlTextReader reader = new XmlTextReader(mem);
            reader.XmlResolver = null;
            
            // Find dimensions of the array
            int cols=0;
            int rows=0;
            
            int currow = 0;
            int curcol = 0;

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "Row")
                {
                    // Opening a row records the width of the row before it; the width of the last
                    // row is taken after the loop.
                    cols = Math.Max(cols, curcol);
                    curcol = 0;
                    string r = reader.GetAttribute("ss:Index");
                    if (r != null && r != string.Empty)
                    {
                        // ss:Index is 1-based. Setting rows to index-1 lets the row's closing tag
                        // bring the count to the index, so gaps left by skipped rows are still
                        // counted.
                        rows = XmlConvert.ToInt32(r) - 1;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Row")
                {
                    rows++;
                }
                else if (reader.NodeType == XmlNodeType.Element && reader.Name == "Cell")
                {
                    string s = reader.GetAttribute("ss:Index");
                    if (s != null && s != string.Empty)
                    {
                        // A cell with ss:Index jumps to that 1-based column; for example, cells at
                        // index 1 and 4 give a width of 4.
                        curcol = XmlConvert.ToInt32(s) - 1;
                    }
                    // A self-closing Cell produces no EndElement event, so its column is advanced
                    // here instead.
                    if (reader.IsEmptyElement)
                    {
                        curcol++;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Cell")
                {
                    curcol++;
                }
                
            }
            cols = Math.Max(cols, curcol);

            // The stream is rewound and a new reader is made because XmlTextReader reads forward
            // only.
            mem.Seek(0, System.IO.SeekOrigin.Begin);
            reader = new XmlTextReader(mem);
            reader.XmlResolver = null;
            // A document with no rows or no cells gives null, just as Read does on failure.
            if (cols < 1 || rows < 1)
                return null;
            double[,] data=new double [rows,cols];
            for(int i=0;i<rows;i++)
            {
                for(int j=0;j<cols;j++)
                {
                    // NaN marks cells with no number, including String, DateTime and missing
                    // cells.
                    data[i,j]=Double.NaN;
                }
            }
            // Unfilled date cells keep default(DateTime) and unfilled text cells stay null, so
            // each of the three grids shows which cells held its type.
            DateTime[,] dateT = new DateTime [rows , cols];
            string[,] dataT = new string[rows, cols];

            currow = 0;
            curcol = 0;

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "Row")
                {
                    curcol = 0;
                    string r = reader.GetAttribute("ss:Index");
                    if (r != null && r != string.Empty)
                    {
                        currow = XmlConvert.ToInt32(r) - 1;
                    }

                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Row")
                {
                    currow++;
                }
                else if (reader.NodeType == XmlNodeType.Element && reader.Name == "Cell")
                {
                    string s = reader.GetAttribute("ss:Index");
                    if (s != null && s != string.Empty)
                    {
                        curcol = XmlConvert.ToInt32(s) - 1;
                    }
                    if (reader.IsEmptyElement)
                    {
                        curcol++;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "Cell")
                {
                    curcol++;
                }
                else if (reader.NodeType == XmlNodeType.Element && reader.Name == "Data")
                {

                    string type = reader.GetAttribute("ss:Type");
                    // ReadString reads the Data text. curcol still holds the enclosing cell's
                    // column here, because it only advances at the cell's end.
                    string v = reader.ReadString();

                    // We have the row and the column

                    if (type == "String")
                    {
                        dataT[currow, curcol] = v;

                    }
                    else if (type == "Number")
                    {
                        try
                        {
                            // Numbers are read with the same invariant culture used for writing.
                            // Text that does not parse leaves the cell as NaN.
                            double x = Convert.ToDouble(v, numberformat);
                            data[currow, curcol] = x;
                        }
                        catch
                        {
                        }
                    }
                    else if (type == "DateTime")
                    {
                        try
                        {
                            // Dates are read with the current culture; this accepts the yyyy-MM-dd
                            // form that WriteExcel writes. Values that do not parse leave the
                            // default date.
                            DateTime d = Convert.ToDateTime(v);
                            dateT[currow, curcol] = d;
                        }
                        catch
                        {
                        }
                    }


                }
            }
            TSCollectionAnalyser analyser = new TSCollectionAnalyser();
            // rows and cols are passed by ref, so the cleaning step may resize the grids and
            // change the dimensions used next.
            analyser.CleanParsedData(ref data, ref dateT, ref dataT, ref rows , ref cols);

            TSCollectionInformation tscoll = new TSCollectionInformation();
            // The analyser finds the date, title and value cells in the cleaned grids and adds the
            // resulting series to tscoll.
            analyser.AnalyseParsedData(data, dateT, dataT, rows, cols, tscoll);
            
            reader.Close();

            // clean extremities
            foreach (TSInformation tsi in tscoll.Items)
            {
                if (tsi.Data != null)
                {
                    // CleanExtremities returns a new series object, which must be assigned back to
                    // replace the old one.
                    tsi.Data = tsi.Data.CleanExtremities();
                }
            }
            return tscoll;
        }
        /// <summary>
        /// Gets or sets read properties
        /// </summary>
        public object ReadProperties
        {
            // This format has no read options: the getter always returns null and the setter
            // discards its value.
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets write properties
        /// </summary>
        public object WriteProperties
        {
            get { return null; }
            set { }
        }

        #endregion
        /// <summary>
        /// An empty culture name gives the invariant culture, which WriteExcel and ReadExcel share
        /// for number text.
        /// </summary>
        IFormatProvider numberformat = new System.Globalization.CultureInfo("");
    } // end of the type
}
