/*
 * Writes a collection of time series as tab-separated text with CRLF line ends, and reads such
 * text back. Write lays the series out through a TSTable built by TSCollectionAnalyser, with
 * either one row per period (vertical) or one row per series, as the TSCollectionFmtContext
 * chooses. Reading scans the text in passes: it drops empty lines, counts rows and columns, and
 * decides whether dates run along the first row or down the first column. It then fills grids of
 * values, dates and titles, which the analyser cleans and turns into a collection. The public
 * ReadTxt tries the formatter's culture first and then the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace CylaTec.Fmt
{
    public class BaseTSCollectionTxtFormatter
    {
        /// <summary>
        /// Culture used for dates and numbers, both when writing and when reading.
        /// </summary>
        public CultureInfo Info = CultureInfo.CurrentCulture;
        private TSCollectionFmtContext m_context = new TSCollectionFmtContext();
        /// <summary>
        /// −1 means the culture's default number format; any other value is the largest number of
        /// decimal places written.
        /// </summary>
        private int m_precision = -1;

        public BaseTSCollectionTxtFormatter()
        {
            Info = System.Globalization.CultureInfo.CurrentCulture;
        }

        public void Write(TSCollectionInformation tscollection, TextWriter writer)
        {
            // An empty collection writes nothing, not even titles.
            if (tscollection.Items.Count == 0)
            {
                return;
            }

            char sep = '\t';
            string lineend = "\r\n";

            bool hasTitleTitles = false;
            TSTable tstable = new TSTable();
            List<string> seriestitles = new List<string>();

            TSCollectionAnalyser analyser = new TSCollectionAnalyser();
            // Fills tstable and seriestitles. When hasTitleTitles comes back false, no title row
            // or title column is written.
            analyser.CreateTSTable(tscollection, tstable, seriestitles, ref hasTitleTitles);

            int ndates = tstable.Domain.Length;

            int i;
            int j;
            if (m_context.IsVertical)
            {
                if (m_context.ShowTitles)
                {
                    if (hasTitleTitles)
                    {
                        if (m_context.ShowDates)
                        {
                            // An empty cell above the date column keeps each title aligned with
                            // its series.
                            writer.Write(sep);
                        }

                        for (i = 0; i < seriestitles.Count; i++)
                        {
                            writer.Write(seriestitles[i]);
                            if (i == seriestitles.Count - 1)
                            {
                                writer.Write(lineend);
                            }
                            else
                            {
                                writer.Write(sep);
                            }
                        }
                    }
                }

                for (j = 0; j < ndates; j++)
                {
                    if (m_context.ShowDates)
                    {
                        // Each period is shown by its first or last day, in the culture's short
                        // date pattern.
                        TSPeriod p = tstable.Domain[j];
                        DateTime dt = new DateTime();
                        if (m_context.BeginPeriod)
                        {
                            Day day = p.FirstDay;
                            dt = day.ToDateTime();
                        }
                        else
                        {
                            Day day = p.LastDay;
                            dt = day.ToDateTime();
                        }
                        writer.Write(dt.ToString(Info.DateTimeFormat.ShortDatePattern, Info));
                        writer.Write(sep);
                    }

                    for (int k = 0; k < tstable.SeriesCount; k++)
                    {
                        // An invalid cell writes nothing but still gets its separator, so the
                        // columns stay aligned.
                        if (tstable.DataInfo(j, k) == TableInfo.Valid)
                        {
                            double val = tstable.Data(j, k);
                            if (m_precision == -1)
                            {
                                writer.Write(val.ToString(Info));
                            }
                            else
                            {
                                // Each '#' is an optional digit, so trailing zeros are dropped.
                                // For example, a precision of 2 gives "0.##", and 3.10 is written
                                // as "3.1".
                                string s = "0.";
                                for (int z = 0; z < m_precision; z++)
                                {
                                    s = s + "#";
                                }
                                writer.Write(val.ToString(s, Info));
                            }
                        }
                        if (k == tstable.SeriesCount - 1)
                        {
                            writer.Write(lineend);
                        }
                        else
                        {
                            writer.Write(sep);
                        }
                    }
                }
            }
            else
            {
                // Horizontal layout: an optional first row of dates, then one row per series, each
                // starting with its title when titles are shown.
                if (m_context.ShowDates)
                {
                    if (m_context.ShowTitles)
                    {
                        if (hasTitleTitles)
                        {
                            // The leading tab shifts the dates past the title column.
                            writer.Write(sep);
                        }
                    }

                    for (j = 0; j < ndates; j++)
                    {
                        TSPeriod p = tstable.Domain[j];
                        DateTime dt = new DateTime();
                        if (m_context.BeginPeriod)
                        {
                            Day day = p.FirstDay;
                            dt = day.ToDateTime();
                        }
                        else
                        {
                            Day day = p.LastDay;
                            dt = day.ToDateTime();
                        }
                        writer.Write(dt.ToString(Info.DateTimeFormat.ShortDatePattern, Info));
                        if (j == ndates - 1)
                        {
                            writer.Write(lineend);
                        }
                        else
                        {
                            writer.Write(sep);
                        }
                    }
                }

                for (i = 0; i < tstable.SeriesCount; i++)
                {
                    if (m_context.ShowTitles)
                    {
                        if (hasTitleTitles)
                        {
                            writer.Write(seriestitles[i]);
                            writer.Write(sep);
                        }
                    }

                    for (j = 0; j < ndates; j++)
                    {
                        if (tstable.DataInfo(j, i) == TableInfo.Valid)
                        {
                            double val = tstable.Data(j, i);
                            if (m_precision == -1)
                            {
                                writer.Write(val.ToString(Info));
                            }
                            else
                            {
                                string s = "0.";
                                for (int k = 0; k < m_precision; k++)
                                {
                                    s = s + "#";
                                }
                                writer.Write(val.ToString(s, Info));
                            }
                        }
                        if (j == ndates - 1)
                        {
                            writer.Write(lineend);
                        }
                        else
                        {
                            writer.Write(sep);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null result in Info's culture leads to a second try with the invariant culture, unless
        /// Info is that very object. Null means that neither culture produced a collection.
        /// </summary>
        public TSCollectionInformation ReadTxt(string reader)
        {
            TSCollectionInformation tscoll;
            TSCollectionInformation invCollection;
            tscoll = ReadTxt(reader, Info);
            if (tscoll != null)
            {
                return tscoll;
            }
            if (Info == CultureInfo.InvariantCulture)
            {
                return null;
            }
            invCollection = ReadTxt(reader, CultureInfo.InvariantCulture);
            return invCollection;
        }

        /// <summary>
        /// The string parameter holds the whole text. Fields are split on tabs and rows on CRLF; a
        /// lone CR is ordinary text. Dates end up either in row 0 of dates (with titles in column 0
        /// of titles) or in column 0 of dates (with titles in row 0 of titles).
        /// </summary>
        private TSCollectionInformation ReadTxt(string reader, CultureInfo cultureinfo)
        {
            TSCollectionInformation tscoll = new TSCollectionInformation();
            TSCollectionAnalyser analyser = new TSCollectionAnalyser();

            string[] DateFormats = new[]{
                "d/MM/yy","d/MM/yyyy","dd/MM/yyyy","dd/MM/yy,d-MM-yy","d-MM-yyyy","dd-MM-yyyy","dd-MM-yy",
                "d/M/yy","d/M/yyyy","dd/M/yyyy","dd/M/yy","d-M-yy","d-M-yyyy","dd-M-yyyy","dd-M-yy",
                "d/MMM/yy","d/MMM/yyyy","dd/MMM/yyyy","dd/MMM/yy,d-MMM-yy","d-MMM-yyyy","dd-MMM-yyyy","dd-MMM-yy",
                "MM-yy","MM-yyyy","MMM-yy","MMM-yyyy","M-yy","M-yyyy","MM/yy","MM/yyyy","MMM/yy","MMM/yyyy",
                "M/yy","M/yyyy","MMMM-yy","MMMM-yyyy","MMMM/yy","MMMM/yyyy","d/MMMM/yy","d/MMMM/yyyy","dd/MMMM/yyyy",
                "dd/MMMM/yy,d-MMMM-yy","d-MMMM-yyyy","dd-MMMM-yyyy","dd-MMMM-yy"};
            
            int i;
            int j;
            int k;
            bool bGo;
            char delim;
            int j1;
            int k1;
            double[,] values;
            DateTime[,] dates;
            string[,] titles;
            int nRow;
            bool bIsDate;
            string st;
            DateTime min;
            DateTime max;
            bool bHasTitleTitle;
            bool bHasAnyTitleTitle;

            bool bHasTitleDates;
            bool bHasAnyTitleDates;
            bool bHasColumnDates;
            bool bLineStart;
            int nTitleCols;
            int nTitleRows;
            int nHoldDates;

            bool bok;
            DateTime dt;
            bool bisdt;

            int nLineStart;

            double dv;
            DateTime ddt;

            //*** determine length of the input file...
            i = 0;
            j = 0;
            char[] buffernused = new char[reader.Length];
            // Copies the text while dropping empty lines. A CRLF or NUL found at the start of the
            // text, or right after another CRLF, is skipped together with the character after it.
            // All other characters are kept, including ordinary CRLF pairs. For example,
            // "a\tb\r\n\r\n1\t2" becomes "a\tb\r\n1\t2".
            while (j < reader.Length)
            {
                if (reader[j] != '\0' && !(reader[j] == '\r' && reader[j + 1] == '\n'))
                {
                    buffernused[i] = reader[j];
                    j++; i++;
                    continue;
                }
                if (j != 0)
                {
                    if (!(reader[j - 2] == '\r' && reader[j - 1] == '\n'))
                    {
                        buffernused[i] = reader[j];
                        j++; i++;
                        continue;
                    }
                }
                j += 2;
            }
            // The extra slot stays '\0' and serves as the end-of-text marker, which the later
            // scans treat as a final line end; ubuffer includes it.
            char[] bufferused = new char[i + 1];
            Array.Copy(buffernused, 0, bufferused, 0, i);
            int ubuffer = i + 1;

            //*** try and determine the number of columns, and rows...
            j = 0;
            k = 0;
            int nLineLen = 0;
            i = 0;
            bGo = true;
            delim = '\t';
            // Counts the fields on each line: every tab ends a field, and CRLF or the final '\0'
            // ends the line. k takes the first line's count and j counts the leading lines with
            // that same count. The first line with a different count stops the scan, so every row
            // after it is ignored. For "d\ta\tb", "x\t1\t2" and "y\t3\t4" joined by CRLF, k = 3
            // and j = 3.
            for (; (i < ubuffer) && bGo; i++)
            {
                if(bufferused[i] == delim || bufferused[i] == '\0' || (bufferused[i] == '\r' && bufferused[i + 1] == '\n'))
                {
                    nLineLen = nLineLen + 1;
                    if (bufferused[i] != '\0')
                    {
                        if (bufferused[i] != '\r')
                        {
                            continue;
                        }
                        // i is moved onto the LF, so the loop's i++ starts the next pass on the
                        // following line; the same step recurs in the later scans.
                        if (bufferused[i = i + 1] != '\n')
                        {
                            continue;
                        }
                    }
                    if (j == 0)
                    {
                        k = nLineLen;
                        j = j + 1;
                    }
                    else if (nLineLen != k)
                    {
                        bGo = false;
                    }
                    else
                    {
                        j = j + 1;
                    }
                    nLineLen = 0;
                }
            }
            // At least two rows and two columns are required.
            if ((j <= 1) || (k < 2))
            {
                return null;
            }

            //*** create storage...
            values = new double[j, k];
            // Cells that are never filled stay NaN and count as missing.
            for (j1 = 0; j1 < j; j1++)
            {
                for (k1 = 0; k1 < k; k1++)
                {
                    values[j1, k1] = double.NaN;
                }
            }
            dates = new DateTime[j, k];
            titles = new string[j, k];

            //*** read in first row...
            min = new DateTime(1920, 1, 1);
            // A value that parses but falls outside min and max is treated as text, not as a date.
            max = new DateTime(2030, 1, 1);
            i = 0;
            bGo = true;
            nLineStart = 0;
            st = "";
            bHasTitleTitle = true;
            bHasAnyTitleDates = false;
            bHasAnyTitleTitle = false;
            bHasTitleDates = true;
            nTitleCols = 0;
            // Classifies the cells of the first line. A leading run of non-dates are title
            // columns, counted in nTitleCols. After the first date every cell must also be a date;
            // otherwise bHasTitleDates is cleared and the scan stops. For "Name\tdate\tdate",
            // nTitleCols = 1 and bHasTitleDates stays true. For "Name\tA\tB", all three cells are
            // titles and no date is found.
            for (; (i < ubuffer) && (nLineStart < k && bGo); i++)
            {
                if (!(bufferused[i] == delim || (bufferused[i] == '\r' && bufferused[i + 1] == '\n')))
                {
                    st = st + bufferused[i].ToString();
                    continue;
                }
                bok = true;
                bIsDate = true;
                dt = new DateTime();
                try
                {
                    // Each cell is tried with the given culture first and then against the fixed
                    // DateFormats list. ParseExact gets a null provider, so it uses the current
                    // culture.
                    dt = DateTime.Parse(st, cultureinfo);
                }
                catch (Exception)
                {
                    bok = false;
                }
                if (!bok)
                {
                    bok = true;
                    try
                    {
                        dt = DateTime.ParseExact(st, DateFormats, null, DateTimeStyles.None);
                    }
                    catch (Exception)
                    {
                        bok = false;
                    }
                }
                if (!bok)
                {
                    bIsDate = false;
                }
                else if ((dt < min) || (dt > max))
                {
                    bIsDate = false;
                }
                else
                {
                    bHasAnyTitleDates = true;
                }
                if (bHasTitleTitle && (!bIsDate))
                {
                    bHasAnyTitleTitle = true;
                    nTitleCols++;
                }
                else
                {
                    bHasTitleTitle = false;
                    if (!bIsDate)
                    {
                        bHasTitleDates = false;
                        bGo = false;
                    }
                }
                st = "";
                nLineStart++;
                if (bufferused[i] == '\r')
                {
                    if (bufferused[i = i + 1] == '\n')
                    {
                        bGo = false;
                    }
                }
            }
            // A first row made only of titles is not a date row.
            if (!bHasAnyTitleDates)
            {
                bHasTitleDates = false;
            }

            //*** read in first column...
            bHasColumnDates = true;
            i = 0;
            nRow = 0;
            st = "";
            bLineStart = true;
            bHasTitleTitle = true;
            nTitleRows = 0;
            bHasAnyTitleDates = false;
            // Applies the same classification to the first cell of each of the j rows, which ends
            // at that line's first tab; characters after that tab are skipped until the next CRLF.
            // Leading non-date cells become title rows, counted in nTitleRows. bHasAnyTitleTitle
            // is shared with the first-row scan, so titles found by either scan count.
            for (; (i < ubuffer) && ((nRow < j) && bHasColumnDates); i++)
            {
                if (bLineStart && bufferused[i] == delim)
                {
                    bok = true;
                    bisdt = true;
                    dt = new DateTime();
                    try
                    {
                        dt = DateTime.Parse(st, cultureinfo);
                    }
                    catch (Exception)
                    {
                        bok = false;
                    }
                    if (!bok)
                    {
                        bok = true;
                        try
                        {
                            dt = DateTime.ParseExact(st, DateFormats, null, DateTimeStyles.None);
                        }
                        catch (Exception)
                        {
                            bok = false;
                        }
                    }
                    if (!bok)
                    {
                        bisdt = false;
                    }
                    else if ((dt < min) || (dt > max))
                    {
                        bisdt = false;
                    }
                    else
                    {
                        bHasAnyTitleDates = true;
                    }
                    if (bHasTitleTitle && (!bisdt))
                    {
                        bHasAnyTitleTitle = true;
                        nTitleRows++;
                    }
                    else
                    {
                        bHasTitleTitle = false;
                        if (!bisdt)
                        {
                            bHasColumnDates = false;
                        }
                    }
                    st = "";
                    bLineStart = false;
                }
                else
                {
                    if (bufferused[i] == '\r')
                    {
                        if (bufferused[i = i + 1] == '\n')
                        {
                            bLineStart = true;
                            nRow++;
                            continue;
                        }
                    }
                    if (bLineStart)
                    {
                        st = st + bufferused[i].ToString();
                    }
                }
            }
            if (!bHasAnyTitleDates)
            {
                bHasColumnDates = false;
            }
            // Exactly one direction must hold dates; dates in both directions, or in neither, give
            // null.
            if (((!bHasTitleDates) && (!bHasColumnDates)) || (bHasTitleDates && bHasColumnDates))
            {
                return null;
            }

            //*** read data...
            if (bHasTitleDates)
            {
                i = 0;
                // Title pass for dates along the first row. titles[row, 0] receives each cell to
                // the left of the first date column, so with several title columns the last one is
                // kept.
                if (bHasAnyTitleTitle)
                {
                    nRow = 0;
                    nLineStart = 0;
                    for (; i < ubuffer && nLineStart < k && nRow < j; i++)
                    {
                        if (bufferused[i] == 0 || bufferused[i] == delim || (bufferused[i] == '\r' && bufferused[i + 1] == '\n'))
                        {
                            if (nLineStart < nTitleCols)
                            {
                                titles[nRow, 0] = st;
                            }
                            st = "";
                            nLineStart++;
                            if (bufferused[i] != '\0')
                            {
                                if (bufferused[i] != '\r')
                                {
                                    continue;
                                }
                                if (bufferused[i = i + 1] != '\n')
                                {
                                    continue;
                                }
                            }
                            nLineStart = 0;
                            nRow++;
                        }
                        else
                        {
                            st = st + bufferused[i].ToString();
                        }
                    }
                }
                else
                {
                    // Without titles both counts are zeroed, so every cell is read as data.
                    nTitleCols = 0;
                    nTitleRows = 0;
                }
                i = 0;
                bGo = true;
                nRow = 0;
                nLineStart = 0;
                st = "";
                // Data pass: row 0 supplies dates and later rows supply numbers. With title
                // columns, cell nLineStart goes to column nLineStart − nTitleCols + 1, leaving
                // column 0 for the title; for nTitleCols = 2, cell 2 lands in column 1.
                for (; (i < ubuffer) && (nLineStart < k && ((nRow < j) && bGo)); i++)
                {
                    if (bufferused[i] == 0 || bufferused[i] == delim || (bufferused[i] == '\r' && bufferused[i + 1] == '\n'))
                    {
                        if (nLineStart >= nTitleCols)
                        {
                            if (nRow != 0)
                            {
                                // A cell that does not parse as a number, including an empty one,
                                // becomes NaN.
                                if (!double.TryParse(st, NumberStyles.Any, cultureinfo, out dv))
                                {
                                    dv = double.NaN;
                                }
                                if (nTitleCols > 0)
                                {
                                    values[nRow, nLineStart - nTitleCols + 1] = dv;
                                }
                                else
                                {
                                    values[nRow, nLineStart] = dv;
                                }
                            }
                            else
                            {
                                ddt = new DateTime();
                                bisdt = true;
                                try
                                {
                                    ddt = DateTime.Parse(st, cultureinfo);
                                }
                                catch (Exception)
                                {
                                    bisdt = false;
                                }
                                // If both parses fail, ddt keeps the default DateTime value.
                                if (!bisdt)
                                {
                                    try
                                    {
                                        ddt = DateTime.ParseExact(st, DateFormats, null, DateTimeStyles.None);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                                if (nTitleCols > 0)
                                {
                                    dates[nRow, nLineStart - nTitleCols + 1] = ddt;
                                }
                                else
                                {
                                    dates[nRow, nLineStart] = ddt;
                                }
                            }
                        }
                        st = "";
                        nLineStart++;
                        if (bufferused[i] != '\0')
                        {
                            if (bufferused[i] != '\r')
                            {
                                continue;
                            }
                            if (bufferused[i = i + 1] != '\n')
                            {
                                continue;
                            }
                        }
                        nLineStart = 0;
                        nRow++;
                    }
                    else
                    {
                        st = st + bufferused[i].ToString();
                    }
                }
            }
            // Dates down the first column: each series occupies a column.
            if (bHasColumnDates)
            {
                nHoldDates = 0;
                i = 0;
                if (bHasAnyTitleTitle)
                {
                    // Title pass: every cell of the first nTitleRows lines goes to titles[0,
                    // column], so a later title row overwrites an earlier one. i is not reset
                    // afterwards, so the data pass begins right after the title rows.
                    nHoldDates = nTitleRows;
                    nRow = 0;
                    nLineStart = 0;
                    for (; i < ubuffer && nRow < nTitleRows; i++)
                    {
                        if (bufferused[i] == 0 || bufferused[i] == delim || (bufferused[i] == '\r' && bufferused[i + 1] == '\n'))
                        {
                            titles[0, nLineStart] = st;
                            st = "";
                            nLineStart++;
                            if (bufferused[i] != '\0')
                            {
                                if (bufferused[i] != '\r')
                                {
                                    continue;
                                }
                                if (bufferused[i = i + 1] != '\n')
                                {
                                    continue;
                                }
                            }
                            nLineStart = 0;
                            nRow++;
                        }
                        else
                        {
                            st = st + bufferused[i].ToString();
                        }
                    }
                }
                else
                {
                    nTitleCols = 0;
                    nTitleRows = 0;
                }
                bGo = true;
                // nRow starts at nHoldDates, so nRow − nHoldDates + 1 puts the first data line in
                // row 1 and leaves row 0 for titles. With no titles, data start in row 0.
                nRow = nHoldDates;
                nLineStart = 0;
                st = "";
                for (; (i < ubuffer) && (nLineStart < k && ((nRow < j) && bGo)); i++)
                {
                    if (bufferused[i] == 0 || bufferused[i] == delim || (bufferused[i] == '\r' && bufferused[i + 1] == '\n'))
                    {
                        // Cell 0 of each line is the date; the remaining cells are values.
                        if (nLineStart != 0)
                        {
                            if (!double.TryParse(st, NumberStyles.Any, cultureinfo, out dv))
                            {
                                dv = double.NaN;
                            }
                            if (nHoldDates > 0)
                            {
                                values[nRow - nHoldDates + 1, nLineStart] = dv;
                            }
                            else
                            {
                                values[nRow, nLineStart] = dv;
                            }
                        }
                        else
                        {
                            ddt = new DateTime();
                            bisdt = true;
                            try
                            {
                                // This column path parses with cultureinfo, like the row path.
                                ddt = DateTime.Parse(st, cultureinfo);
                            }
                            catch (Exception)
                            {
                                bisdt = false;
                            }
                            if (!bisdt)
                            {
                                try
                                {
                                    ddt = DateTime.ParseExact(st, DateFormats, null, DateTimeStyles.None);
                                }
                                catch (Exception)
                                {
                                }
                            }
                            if (nHoldDates > 0)
                            {
                                dates[nRow - nHoldDates + 1, nLineStart] = ddt;
                            }
                            else
                            {
                                dates[nRow, nLineStart] = ddt;
                            }
                        }
                        st = "";
                        nLineStart++;
                        if (bufferused[i] != '\0')
                        {
                            if (bufferused[i] != '\r')
                            {
                                continue;
                            }
                            if (bufferused[i = i + 1] != '\n')
                            {
                                continue;
                            }
                        }
                        nLineStart = 0;
                        nRow++;
                    }
                    else
                    {
                        st = st + bufferused[i].ToString();
                    }
                }
            }

            //*** clean data...
            analyser.CleanParsedData(ref values, ref dates, ref titles, ref j, ref k);

            //*** process data...
            if (analyser.AnalyseParsedData(values, dates, titles, j, k, tscoll))
            {
                // The grids are first passed by ref to CleanParsedData, so they and the sizes j
                // and k may come back changed before AnalyseParsedData fills tscoll.
                return tscoll;
            }
            else
            {
                // Null from this culture lets the public ReadTxt retry with the invariant culture.
                return null;
            }

        }

        public int Precision
        {
            get { return m_precision; }
            set { m_precision = value; }
        }

        public TSCollectionFmtContext Context
        {
            get { return m_context; }
            set { m_context = value; }
        }

    }
}
