/*
 * Tests the time-series providers by writing small sources and reading them back through the
 * shared TSFactory by moniker. The sources are tab text, TSW and LORSAVAN files, XML series and
 * workspaces, Excel workbooks, SDMX files, a restretto document at a file URI, and an ODBC table.
 * The constructor makes a Guid-named temp folder and registers the singleton providers on the
 * factory. Each test then points a provider at that folder, or at a file or URI it wrote, and
 * checks start, length and values with AssertSeries. Dispose clears the on-demand sources of the
 * Sdmx, Excel and Odbc providers and removes the folder. AsyncProviderTests checks that a failing
 * RESTful query on the background thread leaves later queries served.
 */
using System;
using System.Collections.Specialized;
using System.Data.Odbc;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using CylaTec.LORSAVAN;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TSW;
using CylaTec.Txt;
using CylaTec.Xml;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using TSProviders.Excel;
using TSProviders.Odbc;
using TSProviders.RESTfulWS;
using TSProviders.Sdmx;
using TSProviders.Sdmx.DataSources;
using TSSXml;
using Xunit;

namespace Tests.Providers
{
    /// <summary>
    /// Each provider registered on the factory as the programs register it, reading files the test
    /// writes in its own temp folder.
    /// </summary>
    public class ProviderTests : IDisposable
    {
        /// <summary>
        /// A fresh folder named by a new Guid for each test instance; providers whose SubFolder or
        /// Configuration points here read only what that test wrote.
        /// </summary>
        private readonly string dir;

        /// <summary>
        /// Runs once per test, because xUnit builds a new instance for each test, so Add is called
        /// again each time with the same singleton providers.
        /// </summary>
        public ProviderTests()
        {
            dir = Path.Combine(Path.GetTempPath(), "tssprov-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            TSFactory f = TSFactory.Instance;
            f.Add(XmlProvider.Instance);
            f.Add(TxtProvider.Instance);
            f.Add(TSWProvider.Instance);
            f.Add(LORSAVANProvider.Instance);
            f.Add(ExcelProvider.Instance);
            f.Add(OdbcProvider.Instance);
            f.Add(SdmxProvider.Instance);
            f.Add(RESTfulWSProvider.Instance);
        }

        public void Dispose()
        {
            // the sources read on demand stay in the shared providers, which the desktop program's browsers list
            SdmxProvider.Instance.Clear();
            ExcelProvider.Instance.Clear();
            OdbcProvider.Instance.Clear();
            // Deleting the folder is best effort: a file still held open leaves the folder behind
            // without failing the test.
            try { Directory.Delete(dir, true); } catch { }
        }

        /// <summary>
        /// The name may include subfolders, as in Path.Combine("old", "f.txt"), which are created
        /// first; the full path is returned, and the Sdmx and RESTful tests use it directly.
        /// </summary>
        private string Write(string name, string text)
        {
            string path = Path.Combine(dir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Resolves a series by source and identifier through the factory, asking for all
        /// information; the missing-file test expects either null or an Invalid status back.
        /// </summary>
        private static TS ReadTS(string source, string id)
        {
            return TSFactory.Instance.CreateTS(new TSMoniker(source, id), TSInformationType.All);
        }

        /// <summary>
        /// Checks the start as frequency, year and zero-based position, then the length and each
        /// value to 10 decimals; freq 4, year 2010, pos 1 is the second quarter of 2010. An
        /// expected double.NaN marks a missing observation.
        /// </summary>
        private static void AssertSeries(TSData data, int freq, int year, int pos, params double[] values)
        {
            Assert.NotNull(data);
            Assert.Equal(freq, data.Start.Frequency);
            Assert.Equal(year, data.Start.Year);
            Assert.Equal(pos, data.Start.Position);
            Assert.Equal(values.Length, data.Length);
            for (int i = 0; i < values.Length; i++)
                Assert.Equal(values[i], data[i], 10);
        }

        [Fact]
        public void TxtReadsSeriesOfATabTableByMoniker()
        {
            // The provider resolves relative file names against SubFolder, set here on the shared
            // instance for this test only.
            TxtProvider.Instance.SubFolder = dir;
            Write("t.txt", "date\tA\tB\r\n2001-01-01\t1.5\t10\r\n2001-02-01\t2.5\t20\r\n2001-03-01\t3.5\t30\r\n");
            // CreateIdentifier pairs the file with a column header; the dates 2001-01 to 2001-03,
            // one month apart, give frequency 12 from position 0.
            TS a = ReadTS(TxtProvider.G_SOURCE, TxtProvider.CreateIdentifier("t.txt", "A"));
            TS b = ReadTS(TxtProvider.G_SOURCE, TxtProvider.CreateIdentifier("t.txt", "B"));
            AssertSeries(a.TSData, 12, 2001, 0, 1.5, 2.5, 3.5);
            AssertSeries(b.TSData, 12, 2001, 0, 10, 20, 30);
        }

        [Fact]
        public void TxtReadsTheNewFolderAfterTheConfigurationChanges()
        {
            TxtProvider p = TxtProvider.Instance;
            // The folder is set through a new Configuration rather than SubFolder; DateFormat is
            // copied from the provider so that only the folder changes.
            p.Configuration = new TxtProviderConfiguration { Folder = Path.Combine(dir, "old"), DateFormat = p.DateFormat };
            Write(Path.Combine("old", "f.txt"), "date\tA\tB\r\n2001-01-01\t1\t3\r\n2001-02-01\t2\t4\r\n");
            Write(Path.Combine("new", "f.txt"), "date\tA\tB\r\n2001-01-01\t5\t7\r\n2001-02-01\t6\t8\r\n");
            // Reading from the old folder first (values 1, 2) means the provider has used it
            // before the switch.
            AssertSeries(ReadTS(TxtProvider.G_SOURCE, TxtProvider.CreateIdentifier("f.txt", "A")).TSData, 12, 2001, 0, 1, 2);
            p.Configuration = new TxtProviderConfiguration { Folder = Path.Combine(dir, "new"), DateFormat = p.DateFormat };
            // The values 7, 8 exist only in the new folder's file, so they show that later reads
            // follow the new configuration.
            AssertSeries(ReadTS(TxtProvider.G_SOURCE, TxtProvider.CreateIdentifier("f.txt", "B")).TSData, 12, 2001, 0, 7, 8);
        }

        [Fact]
        public void TswAndLorsavanReadOneSeriesPerFileAndAFolder()
        {
            // TSW and LORSAVAN read one series per file, identified by its path relative to
            // SubFolder.
            TSWProvider.Instance.SubFolder = dir;
            // observations, start year, start period (1-based), frequency; -99999 is missing
            Write(Path.Combine("tsw", "q.tsw"), "Quarterly\n5 1999 3 4\n1 2 -99999\n4 5\n");
            Write(Path.Combine("tsw", "m.tsw"), "Monthly\n3 2000 1 12\n7 8 9\n");
            TS q = ReadTS(TSWProvider.G_SOURCE, Path.Combine("tsw", "q.tsw"));
            Assert.Equal("Quarterly", q.Moniker.Name);
            // The first line names the series; start period 3 at frequency 4 is zero-based
            // position 2, the five values span two lines, and -99999 comes back as NaN.
            AssertSeries(q.TSData, 4, 1999, 2, 1, 2, double.NaN, 4, 5);
            // A folder used as the identifier gives a collection of each file's series; the names
            // are sorted because listing order isn't asserted.
            TSCollection all = TSFactory.Instance.CreateTSCollection(new TSMoniker(TSWProvider.G_SOURCE, "tsw"), TSInformationType.All);
            Assert.Equal(new[] { "Monthly", "Quarterly" }, all.Select(o => o.Moniker.Name).OrderBy(o => o));

            LORSAVANProvider.Instance.SubFolder = dir;
            // with a "date" header: yyyypp value; without: year period value
            Write(Path.Combine("cb", "out.dat"), "date value\n200011 1.5\n200012 2.5\n200101 3.5\n");
            Write(Path.Combine("cb", "in.dat"), "2000 1 4\n2000 2 5\n2000 4 7\n");
            // out.dat has a date header: 200011 splits into year 2000 and period 11, which is
            // monthly position 10, followed by 2.5 and 3.5.
            AssertSeries(ReadTS(LORSAVANProvider.G_SOURCE, Path.Combine("cb", "out.dat")).TSData, 12, 2000, 10, 1.5, 2.5, 3.5);
            // in.dat holds periods 1, 2 and 4 of 2000, read as quarterly; period 3 is absent and
            // filled with NaN, giving four values.
            AssertSeries(ReadTS(LORSAVANProvider.G_SOURCE, Path.Combine("cb", "in.dat")).TSData, 4, 2000, 0, 4, 5, double.NaN, 7);
            // The cb folder yields both .dat files as series, and each must carry loaded data.
            TSCollection cb = TSFactory.Instance.CreateTSCollection(new TSMoniker(LORSAVANProvider.G_SOURCE, "cb"), TSInformationType.All);
            Assert.Equal(2, cb.Count);
            Assert.All(cb, o => Assert.NotNull(o.TSData));
        }

        [Fact]
        public void XmlReadsASeriesFileAndTheCollectionsOfAWorkspace()
        {
            XmlProvider.Instance.SubFolder = dir;
            // TSPeriod(4, 2010, 1) is quarterly, starting at zero-based position 1, the second
            // quarter.
            TSData data = new TSData(new TSPeriod(4, 2010, 1), new double[] { 1, 2, 3, 4, 5 });
            XmlTS xts = new XmlTS();
            // XmlTS copies the information, data included, and is serialized into gdp.xml; the
            // provider then finds it by the name without extension.
            xts.Copy(new TSInformation(new TSMoniker(null, null, "gdp"), TSInformationType.All) { Data = data });
            using (StreamWriter w = new StreamWriter(Path.Combine(dir, "gdp.xml")))
                new XmlSerializer(typeof(XmlTS)).Serialize(w, xts);
            TS ts = ReadTS(XmlProvider.G_SOURCE, "gdp");
            Assert.Equal("gdp", ts.Moniker.Name);
            AssertSeries(ts.TSData, 4, 2010, 1, 1, 2, 3, 4, 5);

            // A workspace document with two tscollection elements; pstart is 1-based, so pstart 2
            // at freq 12 is position 1 and pstart 1 is position 0.
            Write(Path.Combine("ws", "wk.xml"),
                "<tsworkspace xmlns=\"ec/cylatec.core\"><timeseries>" +
                "<tscollection name=\"first\"><ts name=\"x\"><tsdata pstart=\"2\" ystart=\"2000\" freq=\"12\"><data>1 2 3</data></tsdata></ts>" +
                "<ts name=\"y\"><tsdata pstart=\"1\" ystart=\"2001\" freq=\"4\"><data>4 5</data></tsdata></ts></tscollection>" +
                "<tscollection name=\"second\"><ts name=\"z\"><tsdata pstart=\"1\" ystart=\"1990\" freq=\"1\"><data>6 7</data></tsdata></ts></tscollection>" +
                "</timeseries></tsworkspace>");
            string file = Path.Combine("ws", "wk");
            // LoadWorkspace takes the path without .xml and returns 2 here, one per collection; at
            // the end, a path with no file gives 0.
            Assert.Equal(2, XmlProvider.Instance.LoadWorkspace(file, false));
            // CreateAbsoluteIdentifier(file, 0) names the first collection, whose series keep
            // document order x, y.
            TSCollection c0 = TSFactory.Instance.CreateTSCollection(new TSMoniker(XmlProvider.G_SOURCE, XmlProvider.CreateAbsoluteIdentifier(file, 0)), TSInformationType.Data);
            Assert.Equal(new[] { "x", "y" }, c0.Select(o => o.Moniker.Name));
            AssertSeries(c0[0].TSData, 12, 2000, 1, 1, 2, 3);
            AssertSeries(c0[1].TSData, 4, 2001, 0, 4, 5);
            // Appending @0 to the second collection's identifier selects that collection's series
            // at index 0, z, read alone as an annual series.
            TS z = ReadTS(XmlProvider.G_SOURCE, XmlProvider.CreateAbsoluteIdentifier(file, 1) + "@0");
            AssertSeries(z.TSData, 1, 1990, 0, 6, 7);
            Assert.Equal(0, XmlProvider.Instance.LoadWorkspace("nowhere", false));
        }

        private static string MakeWorkbook(IWorkbook wb, string path)
        {
            // Builds the same sheet for .xls and .xlsx through IWorkbook: a date-formatted first
            // column, then columns A and B.
            ICellStyle date = wb.CreateCellStyle();
            date.DataFormat = wb.CreateDataFormat().GetFormat("yyyy-mm-dd");
            ISheet sheet = wb.CreateSheet("Data");
            IRow head = sheet.CreateRow(0);
            head.CreateCell(0).SetCellValue("date");
            head.CreateCell(1).SetCellValue("A");
            head.CreateCell(2).SetCellValue("B");
            for (int i = 0; i < 4; i++)
            {
                IRow row = sheet.CreateRow(i + 1);
                ICell c = row.CreateCell(0);
                // Rows i = 0..3 fall on 2005-01, -04, -07 and -10, three months apart, read as
                // quarterly from position 0; A holds i + 0.5 and B holds 100 * (i + 1).
                c.SetCellValue(new DateTime(2005, 3 * i + 1, 1));
                c.CellStyle = date;
                row.CreateCell(1).SetCellValue(i + 0.5);
                row.CreateCell(2).SetCellValue(100 * (i + 1));
            }
            using (FileStream fs = File.Create(path))
                wb.Write(fs);
            return path;
        }

        [Fact]
        public void ExcelReadsTwoSeriesFromXlsAndXlsx()
        {
            foreach (string path in new[] { MakeWorkbook(new HSSFWorkbook(), Path.Combine(dir, "w.xls")), MakeWorkbook(new XSSFWorkbook(), Path.Combine(dir, "w.xlsx")) })
            {
                // CreateMoniker with file, sheet and column names one series; with file and sheet
                // only, it names the whole sheet as a collection.
                TS a = TSFactory.Instance.CreateTS(ExcelProvider.Instance.CreateMoniker(path, "Data", "A"), TSInformationType.Data);
                AssertSeries(a.TSData, 4, 2005, 0, 0.5, 1.5, 2.5, 3.5);
                TSCollection sheet = TSFactory.Instance.CreateTSCollection(ExcelProvider.Instance.CreateMoniker(path, "Data"), TSInformationType.Data);
                Assert.Equal(new[] { "A", "B" }, sheet.Select(o => o.Moniker.Name).OrderBy(o => o));
                AssertSeries(sheet.Single(o => o.Moniker.Name == "B").TSData, 4, 2005, 0, 100, 200, 300, 400);
            }
        }

        [Fact]
        public void ExcelStartsWithTheFoldersOfItsSettings()
        {
            // The provider reads its settings when it is first used, hence a fresh application domain.
            AppDomain domain = AppDomain.CreateDomain("excel", null, AppDomain.CurrentDomain.SetupInformation);
            // The temporary domain is unloaded in finally, whatever the assertions do.
            try
            {
                // SetData and GetData carry the folder in and the paths out, since the static
                // callbacks run inside the other domain with no test instance.
                domain.SetData("dir", dir);
                // The order matters: the setting is written before ReadExcelPaths first touches
                // ExcelProvider.Instance in that domain.
                domain.DoCallBack(SetExcelPaths);
                domain.DoCallBack(ReadExcelPaths);
                Assert.Equal(new[] { dir }, (string[])domain.GetData("paths"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        static void SetExcelPaths()
        {
            // Settings.Default is reached by reflection through the provider's assembly, and
            // ExcelPaths is replaced by a one-entry StringCollection holding the folder.
            object settings = typeof(ExcelProvider).Assembly.GetType("TSProviders.Properties.Settings").GetProperty("Default").GetValue(null);
            settings.GetType().GetProperty("ExcelPaths").SetValue(settings, new StringCollection { (string)AppDomain.CurrentDomain.GetData("dir") });
        }

        static void ReadExcelPaths()
        {
            // Touching Instance here is the provider's first use in this domain; its
            // Configuration.Paths is stored for the calling domain to read.
            AppDomain.CurrentDomain.SetData("paths", ExcelProvider.Instance.Configuration.Paths);
        }

        [Fact]
        public void ExcelConfigurationKeepsAFolderWithASpace()
        {
            // A round trip through XmlSerializer: the folder "my data" must come back as one whole
            // path, not split at the space.
            XmlSerializer serializer = new XmlSerializer(typeof(ExcelProviderConfiguration));
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, new ExcelProviderConfiguration { Paths = new[] { Path.Combine(dir, "my data") } });
            Assert.Equal(new[] { Path.Combine(dir, "my data") }, ((ExcelProviderConfiguration)serializer.Deserialize(new StringReader(writer.ToString()))).Paths);
        }

        [Fact]
        public void ExcelShortensOnlyFilesInsideAConfiguredFolder()
        {
            // The shared provider's configuration is saved here and restored in finally, so later
            // tests see it unchanged.
            ExcelProviderConfiguration saved = ExcelProvider.Instance.Configuration;
            try
            {
                ExcelProvider.Instance.Configuration = new ExcelProviderConfiguration { Paths = new[] { Path.Combine(dir, "x") } };
                // A file inside the configured folder x is shortened to its bare name.
                Assert.Equal("a.xls", ExcelProvider.Instance.ShortFile(Path.Combine(dir, "x", "a.xls")));
                // The folder xy begins with the same text as x but is a different folder, so this
                // path stays full.
                Assert.Equal(Path.Combine(dir, "xy", "a.xls"), ExcelProvider.Instance.ShortFile(Path.Combine(dir, "xy", "a.xls")));
            }
            finally
            {
                ExcelProvider.Instance.Configuration = saved;
            }
        }

        [Fact]
        public void HtmlPathStringHandlerKeepsAPartWithASpace()
        {
            // A part with a space, one with '&' and a plain one must come back unchanged from
            // Aggregate followed by Split.
            string[] parts = { "my book.xls", "a&b", "c" };
            Assert.Equal(parts, TSProviders.HtmlPathStringHandler.Instance.Split(TSProviders.HtmlPathStringHandler.Instance.Aggregate(parts)));
        }

        [Fact]
        public void OdbcReadsTwoSeriesOfAPostgreSQLTable()
        {
            // A random 8-character suffix keeps runs on the same database apart; the DSN tssuite
            // must exist and allow CREATE and DROP.
            string table = "tssprov_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (OdbcConnection conn = new OdbcConnection("DSN=tssuite"))
            {
                conn.Open();
                new OdbcCommand("CREATE TABLE " + table + " (dom varchar(20), ser varchar(20), per date, val double precision)", conn).ExecuteNonQuery();
                try
                {
                    for (int i = 0; i < 6; i++)
                    {
                        // Six rows: i = 0..2 are S1 with values 0, 10, 20 and i = 3..5 are S2 with
                        // 30, 40, 50; 1 + i % 3 gives months 1 to 3 of 2010 for both, so each is
                        // monthly from position 0.
                        OdbcCommand insert = new OdbcCommand("INSERT INTO " + table + " VALUES (?, ?, ?, ?)", conn);
                        insert.Parameters.Add("@d", OdbcType.VarChar).Value = "D1";
                        insert.Parameters.Add("@s", OdbcType.VarChar).Value = i < 3 ? "S1" : "S2";
                        insert.Parameters.Add("@p", OdbcType.Date).Value = new DateTime(2010, 1 + i % 3, 1);
                        insert.Parameters.Add("@v", OdbcType.Double).Value = 10.0 * i;
                        insert.ExecuteNonQuery();
                    }
                    // Names the DSN, the table, and the domain, series, period and value columns
                    // created above.
                    OdbcDataSourceId id = new OdbcDataSourceId("tssuite", table, "dom", "ser", "per", "val");
                    // From(id, "D1", "S2") names one series of domain D1; From(id) below names the
                    // whole table as a collection.
                    TS s2 = TSFactory.Instance.CreateTS(OdbcProvider.Instance.ToMoniker(OdbcMoniker.From(id, "D1", "S2")), TSInformationType.Data);
                    AssertSeries(s2.TSData, 12, 2010, 0, 30, 40, 50);
                    TSCollection all = TSFactory.Instance.CreateTSCollection(OdbcProvider.Instance.ToMoniker(OdbcMoniker.From(id)), TSInformationType.Data);
                    Assert.Equal(new[] { "S1", "S2" }, all.Select(o => o.Moniker.Name).OrderBy(o => o));
                    AssertSeries(all.Single(o => o.Moniker.Name == "S1").TSData, 12, 2010, 0, 0, 10, 20);
                }
                finally
                {
                    // The table is dropped in finally, so a failed assertion leaves nothing in the
                    // database.
                    new OdbcCommand("DROP TABLE " + table, conn).ExecuteNonQuery();
                }
            }
        }

        private static TSCollection ReadSdmx(string path)
        {
            // Builds the source id for a file path using the CunningPlanFactory type argument,
            // then reads the whole source as a collection.
            SdmxDataSourceId id = SdmxDataSourceId.Create<CunningPlanFactory>(path);
            return TSFactory.Instance.CreateTSCollection(SdmxProvider.Instance.ToMoniker(SdmxMoniker.From(id)), TSInformationType.Data);
        }

        [Fact]
        public void SdmxReadsGenericAndCompactFiles()
        {
            string generic = Write("generic.xml",
                "<GenericData><DataSet><Group><GroupKey><Value concept=\"FREQ\" value=\"M\"/></GroupKey>" +
                "<Series><SeriesKey><Value concept=\"FREQ\" value=\"M\"/><Value concept=\"GEO\" value=\"BE\"/></SeriesKey>" +
                "<Obs><Time>2000-01</Time><ObsValue value=\"1.5\"/></Obs><Obs><Time>2000-02</Time><ObsValue value=\"2.5\"/></Obs><Obs><Time>2000-03</Time><ObsValue value=\"3.5\"/></Obs></Series>" +
                "<Series><SeriesKey><Value concept=\"FREQ\" value=\"M\"/><Value concept=\"GEO\" value=\"FR\"/></SeriesKey>" +
                "<Obs><Time>2000-01</Time><ObsValue value=\"7\"/></Obs><Obs><Time>2000-02</Time><ObsValue value=\"8\"/></Obs></Series>" +
                "</Group></DataSet></GenericData>");
            TSCollection g = ReadSdmx(generic);
            // In the generic file the expected names hold GEO only; FREQ, which the group key and
            // each series key both carry, is left out.
            Assert.Equal(new[] { "GEO=BE", "GEO=FR" }, g.Select(o => o.Moniker.Name));
            AssertSeries(g[0].TSData, 12, 2000, 0, 1.5, 2.5, 3.5);
            // a series alone, by the id the collection gave it
            AssertSeries(TSFactory.Instance.CreateTS(new TSMoniker(SdmxProvider.Instance.Source, g[1].Moniker.Id), TSInformationType.Data).TSData, 12, 2000, 0, 7, 8);

            string compact = Write("compact.xml",
                "<CompactData><DataSet>" +
                "<Series FREQ=\"Q\" GEO=\"BE\"><Obs TIME_PERIOD=\"2001-01-01\" OBS_VALUE=\"1\"/><Obs TIME_PERIOD=\"2001-04-01\" OBS_VALUE=\"2\"/><Obs TIME_PERIOD=\"2001-07-01\" OBS_VALUE=\"3\"/></Series>" +
                "<Series FREQ=\"Q\" GEO=\"NL\"><Obs TIME_PERIOD=\"2001-01-01\" OBS_VALUE=\"4\"/><Obs TIME_PERIOD=\"2001-04-01\" OBS_VALUE=\"5\"/><Obs TIME_PERIOD=\"2001-07-01\" OBS_VALUE=\"6\"/></Series>" +
                "</DataSet></CompactData>");
            TSCollection c = ReadSdmx(compact);
            // In the compact file every series attribute, FREQ included, appears in the name,
            // joined with ", ".
            Assert.Equal(new[] { "FREQ=Q, GEO=BE", "FREQ=Q, GEO=NL" }, c.Select(o => o.Moniker.Name));
            // TIME_PERIOD values three months apart from 2001-01-01 give quarterly data from
            // position 0.
            AssertSeries(c[0].TSData, 4, 2001, 0, 1, 2, 3);
            AssertSeries(c[1].TSData, 4, 2001, 0, 4, 5, 6);
        }

        [Fact]
        public void RestfulReadsMapsAndSeriesThroughTheClient()
        {
            // The service document is a local file, addressed by its file URI.
            Uri uri = new Uri(Write("service.xml",
                "<restretto><map id=\"M1\" label=\"Main\"><map id=\"M11\" label=\"Sub\"/>" +
                "<ts id=\"T1\" label=\"First\" freq=\"12\"><attribute id=\"UNIT\" code=\"EUR\"/>" +
                "<obs period=\"24000\" value=\"1\"/><obs period=\"24001\" value=\"2\"/><obs period=\"24002\" value=\"3\"/></ts>" +
                "<ts id=\"T2\" label=\"Second\" freq=\"4\"><obs period=\"8001\" value=\"9\"/><obs period=\"8002\" value=\"10\"/></ts>" +
                "</map></restretto>"));
            RESTfulWSProvider p = RESTfulWSProvider.Instance;
            // Add registers the URI on the shared provider; Remove in finally undoes it.
            p.Add(uri);
            try
            {
                // GetMaps returns the top-level map Main, and its nested map Sub appears as its
                // single child.
                Restretto.Map map = p.GetMaps(uri).Single();
                Assert.Equal("Main", map.Label);
                Assert.Equal("Sub", map.Childs.Single().Label);

                TSCollection c = TSFactory.Instance.CreateTSCollection(p.ToMoniker(uri, map), TSInformationType.All);
                Assert.Equal(new[] { "First", "Second" }, c.Select(o => o.Moniker.Name));
                // A period counts as year * freq + position: 24000 at freq 12 is 2000, position 0.
                AssertSeries(c[0].TSData, 12, 2000, 0, 1, 2, 3);
                // The attribute element of a ts becomes its metadata, here UNIT = EUR.
                Assert.Equal("EUR", c[0].MetaData.Get("UNIT"));
                TS t2 = TSFactory.Instance.CreateTS(new TSMoniker(p.Source, c[1].Moniker.Id), TSInformationType.Data);
                // The second series is read alone by the id the collection gave it; 8001 at freq 4
                // is 2000, position 1.
                AssertSeries(t2.TSData, 4, 2000, 1, 9, 10);
            }
            finally
            {
                // the provider is shared by the whole process (the desktop program's browser lists it)
                p.Remove(uri);
            }
        }

        [Fact]
        public void TxtCollectionReloadedFromAChangedFileKnowsItsNewSeries()
        {
            TxtProvider.Instance.SubFolder = dir;
            Write("reload.txt", "date\tA\tB\r\n2001-01-01\t1\t2\r\n2001-02-01\t3\t4\r\n");
            // The collection is built on the file itself, and B is found in it before the file
            // changes.
            TSCollection c = TSFactory.Instance.CreateTSCollection(new TSMoniker(TxtProvider.G_SOURCE, "reload.txt"), TSInformationType.All);
            TS b = c.Search("B");
            Assert.True(c.Contains(b));
            // The file is rewritten with column C in place of B.
            Write("reload.txt", "date\tA\tC\r\n2001-01-01\t1\t5\r\n2001-02-01\t3\t6\r\n");
            // The provider's cache is cleared before Reload, and the checks after it expect the
            // rewritten file's columns.
            TxtProvider.Instance.ClearCache();
            Assert.True(c.Reload(TSInformationType.All));
            Assert.True(c.Contains(c.Search("C")));
            // B, the TS object found before the change, is no longer a member after the reload.
            Assert.False(c.Contains(b));
        }

        [Fact]
        public void MissingFilesGiveTheProvidersInvalidStatus()
        {
            TxtProvider.Instance.SubFolder = dir;
            // For a missing file Txt still returns a series, with status Invalid, while TSW, Xml
            // and Excel return null.
            TS txt = ReadTS(TxtProvider.G_SOURCE, TxtProvider.CreateIdentifier("none.txt", "A"));
            Assert.Equal(TSStatus.Invalid, txt.HasData);
            TSWProvider.Instance.SubFolder = dir;
            Assert.Null(ReadTS(TSWProvider.G_SOURCE, "none.tsw"));
            XmlProvider.Instance.SubFolder = dir;
            Assert.Null(ReadTS(XmlProvider.G_SOURCE, "none"));
            Assert.Null(TSFactory.Instance.CreateTS(ExcelProvider.Instance.CreateMoniker(Path.Combine(dir, "none.xls"), "Data", "A"), TSInformationType.Data));
        }
    }

    /// <summary>
    /// In the desktop program's collection: the program closes the factory and its providers when it exits.
    /// </summary>
    [Collection("Desktop")]
    public class AsyncProviderTests
    {
        /// <summary>
        /// A query that fails in the provider's background thread does not stop the queries after it.
        /// </summary>
        [Fact]
        public void RestfulServesLaterQueriesAfterOneFails()
        {
            // A Guid-named file in the shared temp folder, deleted in finally.
            string path = Path.Combine(Path.GetTempPath(), "tssprov-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, "<restretto><map id=\"M1\" label=\"Main\"><ts id=\"T1\" label=\"First\" freq=\"12\">" +
                "<obs period=\"24000\" value=\"1\"/><obs period=\"24001\" value=\"2\"/></ts></map></restretto>");
            Uri uri = new Uri(path);
            RESTfulWSProvider p = RESTfulWSProvider.Instance;
            // This class registers the provider on the factory itself, since ProviderTests'
            // constructor doesn't run for it.
            TSFactory.Instance.Add(p);
            p.Add(uri);
            try
            {
                // a series id whose service address is not a URI
                TS bad = TSFactory.Instance.CreateTS(new TSMoniker(p.Source, TSProviders.Base64StringHandler.Instance.Aggregate(new[] { "no uri", "T", "T1" })), TSInformationType.None);
                // The good series is the only series of the only map, built through the provider's
                // own moniker.
                TS good = TSFactory.Instance.CreateTS(p.ToMoniker(uri, p.GetTimeSeries(uri, p.GetMaps(uri).Single()).Single()), TSInformationType.None);
                // Both were created with TSInformationType.None and are then queried for data;
                // Query returns true for each, and the bad one's failure is left to the background
                // work.
                Assert.True(bad.Query(TSInformationType.Data));
                Assert.True(good.Query(TSInformationType.Data));
                // Polls up to 100 times at 100 ms, about 10 seconds, for the good series to become
                // Valid after the bad query ahead of it.
                for (int i = 0; i < 100 && good.HasData != TSStatus.Valid; i++)
                    System.Threading.Thread.Sleep(100);
                Assert.Equal(TSStatus.Valid, good.HasData);
                // Periods 24000 and 24001 are the first two months of 2000, with values 1 and 2.
                Assert.Equal(new[] { 1.0, 2.0 }, new[] { good.TSData[0], good.TSData[1] });
            }
            finally
            {
                // Removes the URI from the process-wide provider and deletes the file, whatever
                // the result.
                p.Remove(uri);
                File.Delete(path);
            }
        }
    }
}
