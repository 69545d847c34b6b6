/*
 * Renders a TableInformation grid of doubles, with optional row and column headers, as clipboard
 * data. GetData chooses the output by format name: an XML spreadsheet workbook in a MemoryStream
 * for TSSFormats.ExcelFmt, or tab-separated text for DataFormats.Text. It returns null for any
 * other format or a null table. Both writers put a header row first when column headers exist,
 * then one line per data row, led by its row header when row headers exist.
 */
using System;
using System.Xml;
using System.IO;
using System.Windows.Forms;

namespace CylaTec.Fmt {
    class TableFormatter
    {
        /// <summary>
        /// CultureInfo("") is the invariant culture, so numbers always use a period as decimal
        /// separator whatever the user's locale: 1234.5 is written "1234.5", not "1234,5".
        /// </summary>
        System.IFormatProvider numberformat = new System.Globalization.CultureInfo("");
        
        internal void WriteExcel(TableInformation info, XmlTextWriter writer)
        {
            // Writes the XML declaration with standalone="yes".
            writer.WriteStartDocument(true);

            writer.WriteStartElement("Workbook");
            
            writer.WriteAttributeString("xmlns", "urn:schemas-microsoft-com:office:spreadsheet");
            writer.WriteAttributeString("xmlns:o", "urn:schemas-microsoft-com:office:office");
            writer.WriteAttributeString("xmlns:x", "urn:schemas-microsoft-com:office:excel");
            writer.WriteAttributeString("xmlns:ss", "urn:schemas-microsoft-com:office:spreadsheet");
            writer.WriteAttributeString("xmlns:html", "http://www.w3.org/TR/REC-html40");

            writer.WriteStartElement("Styles");
                writer.WriteStartElement("Style");
                    writer.WriteAttributeString("ss:ID", "s24");

                    writer.WriteStartElement("NumberFormat");
                    writer.WriteAttributeString("ss:Format", "Short Date");
                    writer.WriteEndElement();

                writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteStartElement("Worksheet");
                writer.WriteAttributeString("ss:Name", "Sheet1");

                // For an empty table this closes the Worksheet and Workbook elements before the
                // writer is flushed.
                if (info.IsEmpty) { writer.WriteEndElement(); writer.WriteEndElement(); writer.Flush(); return; }

                // For a 2 by 3 table with both header kinds, this writes a row with a blank cell
                // and three column headers. Two rows follow, each with a row header and three
                // numbers, so every row has ccnt + 1 cells.
                writer.WriteStartElement("Table");

                    int rcnt = info.RowsCount;
                    int ccnt = info.ColumnsCount;
                    bool rhasheaders = info.HasRHeaders;
                    bool chasheaders = info.HasCHeaders;

                    if (chasheaders)
                    {
                        writer.WriteStartElement("Row");
                        // The blank corner cell keeps each column header above its data column
                        // when the first column holds row headers.
                        if (rhasheaders) // blank cell
                        {
                            writer.WriteStartElement("Cell");

                            writer.WriteStartElement("Data");
                            writer.WriteAttributeString("ss:Type", "String");
                            writer.WriteString(string.Empty);
                            writer.WriteEndElement();
                            
                            writer.WriteEndElement();

                        }
                        for (int j=0; j < ccnt; j++)
                        {
                            writer.WriteStartElement("Cell");

                            writer.WriteStartElement("Data");
                            writer.WriteAttributeString("ss:Type", "String");
                            writer.WriteString(info.CHeaders[j]);
                            writer.WriteEndElement();

                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }

                    for (int i=0; i < rcnt; i++)
                    {
                        writer.WriteStartElement("Row");
                        if (rhasheaders)
                        {
                            writer.WriteStartElement("Cell");

                            writer.WriteStartElement("Data");
                            writer.WriteAttributeString("ss:Type", "String");
                            writer.WriteString(info.RHeaders[i]);
                            writer.WriteEndElement();

                            writer.WriteEndElement();
                        }
                        for (int j=0; j < ccnt; j++)
                        {
                            writer.WriteStartElement("Cell");

                            writer.WriteStartElement("Data");

                                double val = info.Data[i,j];
                                // NaN and infinities become empty String cells, so every Number
                                // cell holds a finite value in invariant format.
                                if (!double.IsNaN(val) && !double.IsInfinity(val))
                                {
                                    writer.WriteAttributeString("ss:Type", "Number");
                                    string s = Convert.ToString(val, numberformat);
                                    writer.WriteString(s);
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

                // Closes Table, then Worksheet, then Workbook; the flush pushes the buffered XML
                // into the underlying stream.
                writer.WriteEndElement();

            writer.WriteEndElement();

            writer.WriteEndElement();

            writer.Flush();
        }

        internal void WriteTxt(TableInformation info, TextWriter writer)
        {
            // An empty table writes nothing, so GetData then returns an empty string for Text.
            if (info.IsEmpty) { return; }
            
            int rcnt = info.RowsCount;
            int ccnt = info.ColumnsCount;
            bool rhasheaders = info.HasRHeaders;
            bool chasheaders = info.HasCHeaders;
            
            if (chasheaders)
            {
                // A leading tab stands in for the corner cell above the row headers.
                if (rhasheaders) // blank cell
                    writer.Write('\t');

                for (int j = 0; j < ccnt; j++)
                {
                    writer.Write(info.CHeaders[j]);
                    if (j != ccnt - 1) writer.Write('\t');
                }
                writer.WriteLine();
            }

            for (int i = 0; i < rcnt; i++)
            {
                if (rhasheaders)
                {
                    writer.Write(info.RHeaders[i]);
                    writer.Write('\t');
                }
                for (int j = 0; j < ccnt; j++)
                {
                    double val = info.Data[i, j];
                    // Only NaN is left as an empty field; the values 1, NaN and 3 give 1, a tab,
                    // nothing, a tab and 3.
                    if (!double.IsNaN(val))
                    {
                        string s = Convert.ToString(val, numberformat);
                        writer.Write(s);
                    }

                    // Tabs go only between fields, so no line ends with a tab.
                    if (j != ccnt - 1) writer.Write('\t');
                }
                writer.WriteLine();
            }
            writer.Flush();

        }

        public object GetData(string format, TableInformation info)
        {
            if (info == null)
                return null;

            if ( format == TSSFormats.ExcelFmt )
            {
                MemoryStream ms = new MemoryStream();
                // A null encoding makes XmlTextWriter write UTF-8 and leave the encoding attribute
                // out of the declaration.
                XmlTextWriter writer = new XmlTextWriter(ms, null);
                writer.Formatting = Formatting.Indented;
                WriteExcel( info, writer );
                // The stream is returned unclosed, holding the whole workbook written by
                // WriteExcel.
                return ms;
            }
            else if ( format == DataFormats.Text )
            {
                StringWriter writer = new StringWriter();
                WriteTxt(info, writer);
                return writer.ToString();
            }
            return null;
        }

    }
}
