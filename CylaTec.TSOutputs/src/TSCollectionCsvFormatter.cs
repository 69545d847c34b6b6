/*
 * Writes a set of named time series to a text writer as CSV in one of three layouts. List writes
 * each series on its own line, giving its start period and length followed by its values. VTable
 * puts periods in rows and series in columns, and any other layout puts series in rows and periods
 * in columns. The two table layouts first align the series in a TSTable, whose shared domain
 * supplies the periods, and leave a cell empty wherever the table marks a value as not valid.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Fmt;
using System.Globalization;

namespace CylaTec.TSOutputs
{
    /// <summary>
    /// Class <c>TSCollectionCsvFormatter</c> is a formatter which writes 
    /// Csv files from collections of time series.
    /// </summary>
    public class TSCollectionCsvFormatter
    {
        CsvLayout m_layout = CsvLayout.VTable;
        public TSCollectionCsvFormatter()
        {
        }

        public CsvLayout Presentation
        {
            get { return m_layout; }
            set { m_layout = value; }
        }

        public bool Write(IList<TSData> coll, IList<String> names, TextWriter writer)
        {
            // Nothing is written and false is returned when there are no series or when the names
            // do not pair one-to-one with them.
            if (coll.Count == 0 || names.Count != coll.Count)
                return false;
            if (m_layout == CsvLayout.List)
                return WriteList(coll, names, writer);

            TSTable t = new TSTable();
            foreach (TSData d in coll)
                t.Insert(-1, d);
            // An empty table writes nothing and returns false; the List layout returns earlier and
            // never reaches this check.
            if (t.IsEmpty)
                return false;
            TSDomain dom = t.Domain;
            int nobs = dom.Length;
            int ns = t.SeriesCount;
            char ch = CsvInformationFormatter.Comma;

            if (m_layout == CsvLayout.VTable)
            {
                // header
                writer.Write(ch);
                // The leading comma written above leaves the top-left cell blank, so the names
                // line up over the data columns.
                for (int j = 0; j < ns; j++)
                {
                    CsvInformationFormatter.Write(names[j], writer);
                    if (j != ns - 1)
                        writer.Write(ch);
                    else
                        writer.WriteLine();
                }
                // data
                for (int i = 0; i < nobs; i++)
                {
                    // Each row is labelled with the last day of its period.
                    writer.Write(dom[i].LastDay.ToString());
                    for (int j = 0; j < ns; j++)
                    {
                        writer.Write(ch);
                        if (t.DataInfo(i, j) == TableInfo.Valid)
                        {
                            double d = t.Data(i, j);
                            CsvInformationFormatter.Write(
                                d.ToString(CultureInfo.CurrentCulture),
                                writer);
                        }
                    }
                    writer.WriteLine();
                }
            }
            else
            {
                // header
                writer.Write(ch);
                // In this transposed header, the blank corner cell is followed by the last day of
                // each period, one per column.
                for (int i = 0; i < nobs; i++)
                {
                    writer.Write(dom[i].LastDay.ToString());
                    if (i != nobs - 1)
                        writer.Write(ch);
                    else
                        writer.WriteLine();
                }
                // data
                for (int j = 0; j < ns; j++)
                {
                    CsvInformationFormatter.Write(names[j], writer);
                    for (int i = 0; i < nobs; i++)
                    {
                        writer.Write(ch);
                        if (t.DataInfo(i, j) == TableInfo.Valid)
                        {
                            CsvInformationFormatter.Write(t.Data(i, j).ToString(CultureInfo.CurrentCulture), writer);
                        }
                    }
                    writer.WriteLine();
                }
            }
            return true;
        }

        private bool WriteList(IList<TSData> coll,
            IList<string> names, TextWriter writer)
        {
            int ns = names.Count;
            char ch = CsvInformationFormatter.Comma;

            for (int j = 0; j < ns; ++j)
            {
                CsvInformationFormatter.Write(names[j], writer);
                writer.Write(ch);

                TSData d = coll[j];
                // A null series still gets its name and a trailing comma, and then the line ends.
                if (d != null)
                {
                    TSPeriod s = d.Start;
                    // Each line reads name, frequency, start year, start position, length and then
                    // the values; the position is written 1-based, so an internal position of 0
                    // becomes 1.
                    writer.Write(s.Frequency);
                    writer.Write(ch);
                    writer.Write(s.Year);
                    writer.Write(ch);
                    writer.Write(s.Position + 1);
                    writer.Write(ch);
                    writer.Write(d.Length);

                    for (int i = 0; i < d.Length; ++i)
                    {
                        writer.Write(ch);
                        double value = d[i];
                        // Missing values stay as empty fields between commas, which keeps each
                        // value in its own column.
                        if (!double.IsNaN(value))
                            CsvInformationFormatter.Write(
                                value.ToString(CultureInfo.CurrentCulture),
                                writer);
                    }
                }
                writer.WriteLine();
            }
            return true;
        }
    }

}
