/*
 * Checks each seasonal-adjustment output end to end by writing real files and database rows and
 * reading them back: CSV, CSV matrix, text, spreadsheet and ODBC. Items are X13 items built over
 * seeded monthly series, so every run sees the same data. Most tests register output factories on
 * the shared SAManager.Instance.Output registry and let SABatchProcessor feed them. Others create
 * output instances directly and drive them through SAOutputMonitor, the way the desktop does.
 * Every test writes under its own temporary folder, which is created by the constructor and
 * deleted with all its contents by Dispose. The ODBC test needs the "tssuite" DSN and deletes its
 * rows by a unique processing tag.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TSOutputs;
using NPOI.HSSF.UserModel;
using OfficeInteropSA;
using Spreadsheet;
using Xunit;
using X13Spec = CylaTec.SeasonalAdjustment.X13.Specification;

namespace Tests.Outputs
{
    /// <summary>
    /// The outputs fed by the batch processor, as the programs join them: factories registered in
    /// SAManager.Instance.Output, X13 items processed by the core.
    /// </summary>
    public class OutputsTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance gives each test its own folder, because xUnit builds a fresh
        /// class instance for every test.
        /// </summary>
        readonly string tmp = Path.Combine(Path.GetTempPath(), "tss-outputs-" + Guid.NewGuid().ToString("N"));

        public OutputsTests()
        {
            Directory.CreateDirectory(tmp);
        }

        public void Dispose()
        {
            // The delete is recursive, so it also removes sub-folders such as "ws" and "txt" that
            // the outputs create.
            Directory.Delete(tmp, true);
        }

        /// <summary>
        /// Six years of monthly data, January 2000 to December 2005: level 100, trend 0.3 a month,
        /// seasonal amplitude 8 over 12 months, and noise in [-0.5, 0.5). For example, at i = 3 the
        /// value is 100 + 0.9 + 8 = 108.9 before noise.
        /// </summary>
        static TSData MonthlySeries(int seed)
        {
            Random rnd = new Random(seed);
            double[] x = new double[72];
            for (int i = 0; i < x.Length; ++i)
                x[i] = 100 + 0.3 * i + 8 * Math.Sin(2 * Math.PI * i / 12) + rnd.NextDouble() - 0.5;
            return new TSData(new TSPeriod(12, 2000, 0), x);
        }

        static List<SAItem> Items(int n)
        {
            List<SAItem> items = new List<SAItem>();
            for (int i = 0; i < n; ++i)
            {
                // The moniker has source "src", identifier "s" + i and name "series " + i. The
                // matrix output prints "src.s0", and the CSV layouts print the name.
                TS ts = TSFactory.Instance.CreateTS(new TSMoniker("src", "s" + i, "series " + i), null, MonthlySeries(i + 1));
                // Each item gets the spec returned by its own CreateClone call from N_RSA1.
                items.Add(new SAItem(X13Spec.CreateClone(X13Spec.N_RSA1), ts));
            }
            return items;
        }

        /// <summary>
        /// Runs the batch processor over the items with the given outputs registered.
        /// </summary>
        static void Run(List<SAItem> items, TSMoniker moniker, params ISAOutputFactory[] factories)
        {
            SABatchInformation info = new SABatchInformation(0);
            info.Items = items;
            // The moniker's source ("ws") becomes a sub-folder for outputs that use the workspace,
            // and its identifier ("run") becomes the file prefix.
            info.Moniker = moniker;
            foreach (ISAOutputFactory f in factories)
                SAManager.Instance.Output.Add(f);
            try
            {
                // Process must return true, even in the test where some outputs cannot write.
                Assert.True(new SABatchProcessor(info, null).Process());
            }
            finally
            {
                // Removing the factories in finally leaves the process-wide registry as it was,
                // even when Process fails. Otherwise the next test would also feed these outputs.
                foreach (ISAOutputFactory f in factories)
                    SAManager.Instance.Output.Remove(f);
            }
        }

        /// <summary>
        /// Sends the items to the outputs at once, one monitor each, as the desktop's Generate output does,
        /// and waits for every monitor to raise Finished.
        /// </summary>
        static void Monitor(List<SAItem> items, params ISAOutputInstance[] outputs)
        {
            // The countdown starts at one per output and reaches zero only after every monitor has
            // signalled.
            using (CountdownEvent finished = new CountdownEvent(outputs.Length))
            {
                SAOutputMonitor[] monitors = outputs.Select(o => new SAOutputMonitor(o) { Moniker = new TSMoniker("ws", "run") }).ToArray();
                foreach (SAOutputMonitor m in monitors)
                {
                    // Every monitor receives all the items. This lets the tests check that
                    // concurrent outputs each get every item.
                    items.ForEach(m.Add);
                    // The handler is attached before any Run call, so a monitor that finishes
                    // quickly cannot be missed.
                    m.Finished += (f, sender) => finished.Signal();
                }
                // All monitors are set up before the first one starts, so the outputs run at the
                // same time.
                foreach (SAOutputMonitor m in monitors)
                    m.Run();
                // The two-minute limit turns a hung monitor into a failed test instead of a
                // blocked run.
                Assert.True(finished.Wait(TimeSpan.FromMinutes(2)));
                // A count of zero shows that each monitor consumed every item it was given.
                Assert.All(monitors, m => Assert.Equal(0, m.RemainingItemsCount));
            }
        }

        static string[] Fields(string line)
        {
            // The split uses the formatter's own separator, so these checks follow whatever
            // separator the output writes.
            return line.Split(CsvInformationFormatter.Comma);
        }

        [Fact]
        public void CsvOutputWritesOneFilePerSeriesCodeInEachLayout()
        {
            List<SAItem> items = Items(2);
            foreach (CsvLayout layout in new[] { CsvLayout.List, CsvLayout.VTable, CsvLayout.HTable })
            {
                // Each layout writes into a folder named after it, so the three runs do not
                // overwrite each other's files.
                string folder = Path.Combine(tmp, layout.ToString());
                CsvSAOutputConfiguration cfg = new CsvSAOutputConfiguration { Folder = folder, Presentation = layout };
                Run(items, new TSMoniker("ws", "run"), new CsvOutputFactory(cfg));

                // UseWS: the workspace (moniker source) is a sub-folder; one file per default code.
                string[] files = Directory.GetFiles(Path.Combine(folder, "ws")).Select(Path.GetFileName).OrderBy(f => f).ToArray();
                // One file per default component code, named with the moniker identifier "run".
                // The list is sorted so the comparison does not depend on directory order.
                Assert.Equal(new[] { "run_i.csv", "run_s.csv", "run_sa.csv", "run_t.csv", "run_y.csv", "run_ycal.csv" }, files);

                string[] lines = File.ReadAllLines(Path.Combine(folder, "ws", "run_y.csv"));
                TSData y = items[1].TSData;
                // The output formats numbers with the current culture, so the expected last value
                // is formatted the same way.
                string last = y[y.Length - 1].ToString(CultureInfo.CurrentCulture);
                switch (layout)
                {
                    case CsvLayout.List:
                        // name, frequency, year, position, length, values
                        Assert.Equal(2, lines.Length);
                        Assert.Equal(new[] { "series 1", "12", "2000", "1", "72" }, Fields(lines[1]).Take(5).ToArray());
                        Assert.Equal(last, Fields(lines[1]).Last());
                        break;
                    case CsvLayout.VTable:
                        // Vertical table: one header line plus one row per period. The header's
                        // first cell, above the period column, is empty. Row 72 is December 2005,
                        // and column 2 holds series 1.
                        Assert.Equal(1 + 72, lines.Length);
                        Assert.Equal(new[] { "", "series 0", "series 1" }, Fields(lines[0]));
                        Assert.Equal(last, Fields(lines[72])[2]);
                        break;
                    default:
                        // Horizontal table: a header plus one row per series. The header has 73
                        // fields, a label column and 72 periods, and field 72 of row 2 is series
                        // 1's last value.
                        Assert.Equal(1 + 2, lines.Length);
                        Assert.Equal(73, Fields(lines[0]).Length);
                        Assert.Equal("series 1", Fields(lines[2])[0]);
                        Assert.Equal(last, Fields(lines[2])[72]);
                        break;
                }
            }
        }

        [Fact]
        public void CsvMatrixOutputWritesOneRowPerItemWithTheConfiguredStatistics()
        {
            CsvMatrixOutputConfiguration cfg = new CsvMatrixOutputConfiguration { Folder = tmp };
            // A ":n" suffix asks for n columns. The counts are 1 + 1 + 1 + 2 + 2 + 1 + 3, which
            // gives the 11 fields checked below.
            cfg.Items = new[] { "series", "arima.bq", "residuals.lb", "residuals.lb:2", "diagnostics.basic checks.definition:2", "diagnostics.visual spectral analysis.spectral seas peaks", "outliers.out(1):3" };
            Run(Items(2), new TSMoniker("ws", "run"), new CsvMatrixOutputFactory(cfg));

            string[] lines = File.ReadAllLines(Path.Combine(tmp, "run_m.csv"));
            // A header line plus one row per item.
            Assert.Equal(3, lines.Length);
            // ":n" items take n columns, the name over the first.
            Assert.Equal(new[] { "series", "arima.bq", "residuals.lb", "residuals.lb", "", "diagnostics.basic checks.definition", "", "diagnostics.visual spectral analysis.spectral seas peaks", "outliers.out(1)", "", "" },
                Fields(lines[0]));
            for (int i = 0; i < 2; ++i)
            {
                string[] row = Fields(lines[1 + i]);
                Assert.Equal(11, row.Length);
                Assert.Equal("src.s" + i, row[0]);
                // The value of arima.bq for these items.
                Assert.Equal("1", row[1]);
                // A test: its value alone, or value and p-value.
                double lb = double.Parse(row[3], CultureInfo.CurrentCulture);
                // The one-column "residuals.lb" and the first column of "residuals.lb:2" hold the
                // same statistic. A ratio check within 0.1% allows for rounding in the written
                // text.
                Assert.InRange(double.Parse(row[2], CultureInfo.CurrentCulture) / lb, 0.999, 1.001);
                double p = double.Parse(row[4], CultureInfo.CurrentCulture);
                Assert.InRange(p, 0, 1);
                // A diagnostic: quality, then value, or its quality alone; an item the results lack leaves its columns empty.
                Assert.Contains(row[5], Enum.GetNames(typeof(SAQuality)));
                Assert.True(double.TryParse(row[6], NumberStyles.Float, CultureInfo.CurrentCulture, out double v));
                Assert.Contains(row[7], Enum.GetNames(typeof(SAQuality)));
                // The results hold no outlier for these series, so "outliers.out(1):3" leaves all
                // three of its columns empty.
                Assert.Equal(new[] { "", "", "" }, row.Skip(8).ToArray());
            }
        }

        [Fact]
        public void TxtOutputWritesADtaFilePerComponent()
        {
            TxtSAOutputConfiguration cfg = new TxtSAOutputConfiguration { Folder = tmp };
            List<SAItem> items = Items(2);
            Run(items, new TSMoniker("ws", "run"), new TxtOutputFactory(cfg));

            // File names are "s" plus the item's position counted from 1, plus the component code.
            // Item 0 gives s1o, s1s and s1sa.
            string[] files = Directory.GetFiles(tmp).Select(Path.GetFileName).OrderBy(f => f).ToArray();
            // By default: original, seasonal and sa.
            Assert.Equal(new[] { "s1o.dta", "s1s.dta", "s1sa.dta", "s2o.dta", "s2s.dta", "s2sa.dta" }, files);
            string[] lines = File.ReadAllLines(Path.Combine(tmp, "s2o.dta"));
            Assert.Equal("series 1", lines[0]);
            // The second line holds length, first year, first position counted from 1, and
            // frequency.
            Assert.Equal("72 2000 1 12", lines[1]);
            TSData y = items[1].TSData;
            Assert.Equal(72 + 2, lines.Length);
            Assert.Equal(y[71], double.Parse(lines[73]), 9);
            // The name written for the seasonally adjusted file carries an "[SA]" suffix.
            Assert.Equal("series 1 [SA]", File.ReadAllLines(Path.Combine(tmp, "s2sa.dta"))[0]);
        }

        [Fact]
        public void SpreadsheetOutputWritesAWorkbookHoldingTheSeries()
        {
            SpreadsheetOutputConfiguration cfg = new SpreadsheetOutputConfiguration { Folder = tmp, Layout = SpreadsheetLayout.BySeries };
            List<SAItem> items = Items(2);
            Run(items, new TSMoniker("ws", "run"), new SpreadsheetOutputFactory(cfg));

            // As with CSV, the workbook goes in the "ws" sub-folder and is named after the
            // identifier.
            string file = Path.Combine(tmp, "ws", "run.xls");
            Assert.True(File.Exists(file));
            using (FileStream stream = File.OpenRead(file))
            {
                HSSFWorkbook book = new HSSFWorkbook(stream);
                // The two series sheets go in front of the workbook's first sheet.
                Assert.Equal(new[] { "Series1", "Series0", "Sheet1" },
                    Enumerable.Range(0, book.NumberOfSheets).Select(i => book.GetSheetName(i)).ToArray());
                NPOI.SS.UserModel.ISheet sheet = book.GetSheet("Series1");
                // Row 0 holds the series name in column 1, row 1 the component headers, and rows 2
                // to 73 a date in column 0 followed by the values.
                Assert.Equal("series 1", sheet.GetRow(0).GetCell(1).StringCellValue);
                Assert.Equal(new[] { "Orig", "S", "SA" },
                    Enumerable.Range(1, 3).Select(j => sheet.GetRow(1).GetCell(j).StringCellValue).ToArray());
                Assert.Equal(new DateTime(2000, 1, 1), sheet.GetRow(2).GetCell(0).DateCellValue);
                Assert.Equal(new DateTime(2005, 12, 1), sheet.GetRow(73).GetCell(0).DateCellValue);
                TSData y = items[1].TSData;
                // Processes the item again to get the expected adjusted series. The comparison to
                // 9 decimals only holds if results are repeatable.
                TSData sa = items[1].Process().Series(SAComponentType.SA);
                for (int i = 0; i < 72; ++i)
                {
                    Assert.Equal(y[i], sheet.GetRow(2 + i).GetCell(1).NumericCellValue, 9);
                    Assert.Equal(sa[i], sheet.GetRow(2 + i).GetCell(3).NumericCellValue, 9);
                }
            }
        }

        [Fact]
        public void OdbcOutputStoresSeriesModelsAndObservationsAndASecondRunReplacesThem()
        {
            // Needs a "tssuite" DSN whose database has Series, Models and Observations tables.
            ODBCSAOutputConfiguration cfg = new ODBCSAOutputConfiguration { DSN = "tssuite" };
            // An 8-character GUID prefix tags this run's rows, keeps them apart from other runs
            // and is the key used to delete them.
            string processing = "test-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            List<SAItem> items = Items(2);
            using (OdbcConnection cnx = new OdbcConnection("DSN=tssuite"))
            {
                cnx.Open();
                try
                {
                    Run(items, new TSMoniker(null, processing), new ODBCOutputFactory(cfg));
                    long[] ids = Ids(cnx, processing);
                    Assert.Equal(2, ids.Length);
                    // y, t, sa, s, i (and the calendar component where the results hold one), 72 each
                    long nobs = Count(cnx, "SELECT COUNT(*) FROM Observations o JOIN Series s ON o.SeriesID=s.ID WHERE s.Processing=?", processing);
                    // At least five components of 72 observations for each of two series. Every
                    // component covers the full span, so the total is a multiple of 72.
                    Assert.True(nobs >= 2 * 5 * 72);
                    Assert.Equal(0, nobs % 72);
                    // Each series row has one model whose stored XML starts with "<".
                    Assert.Equal(2, Count(cnx, "SELECT COUNT(*) FROM Models m JOIN Series s ON m.SeriesID=s.ID WHERE s.Processing=? AND m.XmlModel LIKE '<%'", processing));
                    // Reads one observation of series s1 at the last period, December 2005, stored
                    // as a month-end date, and compares it with the item's last input value.
                    Assert.Equal(items[1].TSData[71], Scalar(cnx, "SELECT o.ObsValue FROM Observations o JOIN Series s ON o.SeriesID=s.ID WHERE s.Processing=? AND s.Identifier='s1' AND o.ObsType=0 AND o.ObsPeriod='2005-12-31'", processing), 9);

                    // The second run finds the same series rows and replaces their models and observations.
                    Run(items, new TSMoniker(null, processing), new ODBCOutputFactory(cfg));
                    // The same IDs in the same order show that the second run reused the series
                    // rows rather than inserting new ones.
                    Assert.Equal(ids, Ids(cnx, processing));
                    // An unchanged count shows that the old observations were replaced, not
                    // appended.
                    Assert.Equal(nobs, Count(cnx, "SELECT COUNT(*) FROM Observations o JOIN Series s ON o.SeriesID=s.ID WHERE s.Processing=?", processing));
                    Assert.Equal(2, Count(cnx, "SELECT COUNT(*) FROM Models m JOIN Series s ON m.SeriesID=s.ID WHERE s.Processing=?", processing));
                }
                finally
                {
                    // Observations and models are deleted before their series rows. Running this
                    // in finally cleans up even after a failed assertion.
                    foreach (string sql in new[] {
                        "DELETE FROM Observations WHERE SeriesID IN (SELECT ID FROM Series WHERE Processing=?)",
                        "DELETE FROM Models WHERE SeriesID IN (SELECT ID FROM Series WHERE Processing=?)",
                        "DELETE FROM Series WHERE Processing=?" })
                        Command(cnx, sql, processing).ExecuteNonQuery();
                }
            }
        }

        [Fact]
        public void OutputsThatCantWriteAreLeftOutOrLoggedAndTheBatchGoesOn()
        {
            // A DSN that doesn't answer: the factory gives no output.
            ODBCOutputFactory odbc = new ODBCOutputFactory(new ODBCSAOutputConfiguration { DSN = "nosuchdsn" });
            // Create returns null for an unreachable DSN, so the batch simply has no ODBC output.
            Assert.Null(odbc.Create(null));

            // A folder under a plain file can't be made: the matrix output logs the failure.
            string file = Path.Combine(tmp, "file");
            File.WriteAllText(file, "");
            CsvMatrixOutputConfiguration bad = new CsvMatrixOutputConfiguration { Folder = Path.Combine(file, "sub") };
            TxtSAOutputConfiguration good = new TxtSAOutputConfiguration { Folder = Path.Combine(tmp, "txt") };
            // Three factories: one gives no output, one fails to create its folder, and one works.
            // Run still requires Process to return true.
            Run(Items(1), new TSMoniker("ws", "run"), odbc, new CsvMatrixOutputFactory(bad), new TxtOutputFactory(good));
            // The working text output still writes its three default components for the one item.
            Assert.Equal(3, Directory.GetFiles(Path.Combine(tmp, "txt")).Length);
            Assert.False(File.Exists(Path.Combine(file, "sub", "run_m.csv")));
        }

        [Fact]
        public void OutputsRunAtOnceOnUnprocessedItemsEachGetEveryItem()
        {
            // The outputs are created directly, without the registry, and fed through monitors.
            Monitor(Items(6), new CsvMatrixOutputFactory(new CsvMatrixOutputConfiguration { Folder = tmp }).Create(null),
                new TxtOutputFactory(new TxtSAOutputConfiguration { Folder = Path.Combine(tmp, "txt") }).Create(null));
            // A header plus six rows, and three text files per item, show that each output
            // received all six items.
            Assert.Equal(1 + 6, File.ReadAllLines(Path.Combine(tmp, "run_m.csv")).Length);
            Assert.Equal(3 * 6, Directory.GetFiles(Path.Combine(tmp, "txt")).Length);
        }

        [Fact]
        public void OutputsWhoseFolderCantBeWrittenEndTheirRun()
        {
            // A folder under a plain file: the csv output fails in End, the spreadsheet output in Start.
            string file = Path.Combine(tmp, "file");
            File.WriteAllText(file, "");
            // The test passes if Monitor returns: both monitors still raise Finished and consume
            // their item, even though each fails to write.
            Monitor(Items(1), new CsvOutputFactory(new CsvSAOutputConfiguration { Folder = Path.Combine(file, "csv") }).Create(null),
                new SpreadsheetOutputFactory(new SpreadsheetOutputConfiguration { Folder = Path.Combine(file, "xls") }).Create(null));
        }

        [Fact]
        public void SpreadsheetRejectsAnUnknownFormatAndAMalformedCellName()
        {
            // An unknown format name is refused before any book is created.
            Assert.Throws<ArgumentException>(() => OfficeInteropSpreadsheet.Create(CultureInfo.InvariantCulture, "xlNoSuchFormat"));

            using (ISpreadsheet spreadsheet = OfficeInteropSpreadsheet.Create(CultureInfo.InvariantCulture, "xlExcel7"))
            {
                IBook book = spreadsheet.CreateBook(Path.Combine(tmp, "cells.xls"));
                ISheet sheet = book.CreateSheet("data");
                // A1 names: "C2" is row 1, column 2 (0-based); lower case is rejected.
                sheet.GetCell("C2").Value = 4.5;
                // The cell text reads back with the invariant culture's decimal point.
                Assert.Equal("4.5", sheet[1, 2].Value.Value);
                Assert.Throws<ArgumentException>(() => sheet.GetCell("c2"));
            }
        }

        static OdbcCommand Command(OdbcConnection cnx, string sql, string processing)
        {
            // Every query here has exactly one "?" marker. The single positional parameter binds
            // the processing tag to it.
            OdbcCommand cmd = new OdbcCommand(sql, cnx);
            cmd.Parameters.Add("", OdbcType.VarChar).Value = processing;
            return cmd;
        }

        static long[] Ids(OdbcConnection cnx, string processing)
        {
            List<long> ids = new List<long>();
            // Ordering by ID lets the two runs' arrays be compared element by element.
            using (OdbcDataReader r = Command(cnx, "SELECT ID FROM Series WHERE Processing=? ORDER BY ID", processing).ExecuteReader())
                while (r.Read())
                    ids.Add(Convert.ToInt64(r[0]));
            return ids.ToArray();
        }

        static long Count(OdbcConnection cnx, string sql, string processing)
        {
            // Converting to Int64 accepts whichever integer type the driver returns for COUNT(*).
            return Convert.ToInt64(Command(cnx, sql, processing).ExecuteScalar());
        }

        static double Scalar(OdbcConnection cnx, string sql, string processing)
        {
            return Convert.ToDouble(Command(cnx, sql, processing).ExecuteScalar());
        }
    }
}
