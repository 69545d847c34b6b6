/*
 * Drives each browser of the Browsers panel through its own controls, with every UI read or change
 * run on the window thread through the shared DemetraApp fixture. A browser that is off is
 * switched on in the application's settings and the panel is rebuilt. A source is then added
 * through the Add dialog, an Open file dialog or the browser's folder properties. Nodes are found
 * and selected in the browser's tree, and the TS Properties panel is polled until it shows the
 * series with the expected values. Test files go to a temp folder for each instance, which Dispose
 * deletes. The finally blocks clear provider sources, put back browser properties or settings, and
 * switch off again any browser the test switched on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CylaTec.LORSAVAN;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TSW;
using CylaTec.Txt;
using CylaTec.Xml;
using Nevron.Chart.WinForm;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using NTSBrowsers;
using NTSBrowsers.Excel;
using PrileRix;
using TSProviders.Excel;
using TSProviders.Odbc;
using TSProviders.RESTfulWS;
using TSProviders.Sdmx;
using Xunit;

namespace Tests.Desktop
{
    /// <summary>
    /// Each browser of the Browsers panel adds a source as its user does (its toolbar, its dialog), lists the
    /// series in its tree, and a selected series shows in the TS Properties panel. A browser that is off by
    /// default is switched on in the browser settings, as Tools > Options does, and off again at the end.
    /// </summary>
    [Collection("Desktop")]
    public class BrowserTests : IDisposable
    {
        /// <summary>
        /// Every control access in these tests goes through this fixture's Invoke, so it runs on
        /// the application's window thread.
        /// </summary>
        readonly DemetraApp app;
        readonly string dir;

        public BrowserTests(DemetraApp app)
        {
            this.app = app;
            // One folder per test instance under the temp path, named with a GUID so that runs
            // never meet leftovers. The workbook and the SDMX file take their names from it, so
            // their root labels are unique among the sources that the shared providers may already
            // hold.
            dir = Path.Combine(Path.GetTempPath(), "tssbrw-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // Deletion errors, such as a file still held open, are swallowed so they don't fail a
            // test that passed.
            try { Directory.Delete(dir, true); } catch { }
        }

        private string Write(string name, string text)
        {
            string path = Path.Combine(dir, name);
            // Creates the subfolder that the name may carry (for example "tsw" or "cb"). For a
            // plain name this is the test folder, which already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Writes an .xlsx with a single sheet, "Data", holding a header row (date, A, B) and four
        /// data rows, and returns the path it was given.
        /// </summary>
        private static string Workbook(string path)
        {
            IWorkbook wb = new XSSFWorkbook();
            ICellStyle date = wb.CreateCellStyle();
            // The date style makes the first column read back as dates rather than as the numbers
            // the workbook stores.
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
                // Quarter starts: i = 0..3 gives months 1, 4, 7 and 10 of 2005.
                c.SetCellValue(new DateTime(2005, 3 * i + 1, 1));
                c.CellStyle = date;
                // Column A gets 0.5, 1.5, 2.5 and 3.5; column B gets 100, 200, 300 and 400, the
                // values the first test reads back for B.
                row.CreateCell(1).SetCellValue(i + 0.5);
                row.CreateCell(2).SetCellValue(100 * (i + 1));
            }
            using (FileStream fs = File.Create(path))
                wb.Write(fs);
            return path;
        }

        /// <summary>
        /// Calls the protected OnNodeMouseClick by reflection. x = 8 falls inside the root's image,
        /// and y is two pixels into the node's row, so the browser's handler takes it as a click on
        /// the star. Callers wrap this in Invoke.
        /// </summary>
        private void OnRootImage(TreeView tree, TreeNode root)
        {
            // a click on the root's star image (the first 16 pixels: the tree shows no root lines)
            typeof(TreeView).GetMethod("OnNodeMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(tree, new object[] { new TreeNodeMouseClickEventArgs(root, MouseButtons.Left, 1, 8, root.Bounds.Y + 2) });
        }

        /// <summary>
        /// Excel, Odbc and Sdmx share the data-source controller: Add (the properties dialog) lists the source's
        /// series under one root per source, a selected series shows in TS Properties; on the workbook, Simplify
        /// tree drops the single sheet level, the star keeps the source in the starred list from which a removed
        /// source comes back, Remove and Clear empty the tree.
        /// </summary>
        [Fact]
        public void ExcelOdbcAndSdmxBrowsersListAddedSourcesAndShowASelectedSeries()
        {
            string xlsx = Workbook(Path.Combine(dir, Path.GetFileName(dir) + ".xlsx"));
            ExcelBrowser excel = Browser<ExcelBrowser>(ExcelProvider.Instance.Source, out bool excelOn);
            // Single throws unless the browser holds exactly one tree, which every later Find on
            // this tree relies on.
            TreeView tree = app.Invoke(() => DemetraApp.All(excel).OfType<TreeView>().Single());
            try
            {
                AddSource<TSProviders.FileNameProperties>(excel, p => p.URL = xlsx);
                // the provider is shared by the process: other sources may stand beside this one
                string label = Path.GetFileName(xlsx);
                // Run again after each command, since Remove and re-adding can replace the root
                // node. It returns null while the source is absent.
                Func<TreeNode> Root = () => tree.Nodes.Cast<TreeNode>().SingleOrDefault(o => o.Text.StartsWith(label + " ("));
                TreeNode root = app.Invoke(Root);
                // Only leaves are taken, because the root and sheet nodes have children. The
                // leaves are the header's columns, A and B.
                Assert.Equal(new[] { "A", "B" }, app.Invoke(() => Nodes(root.Nodes).Cast<TreeNode>().Where(o => o.Nodes.Count == 0).Select(o => o.Text).ToArray()));
                // Before simplifying, A sits at level 2: root, then the sheet "Data", then A.
                Assert.Equal(1, app.Invoke(() => Find(tree, "A").Level - 1));
                Select(tree, "B");
                AssertShown("B", 100, 200, 300, 400);

                // Simplify tree toggles. The first click drops the sheet level (A at level 1), and
                // the second brings it back (level 2).
                Command(excel, "Simplify tree");
                Assert.Equal(1, app.Invoke(() => Find(tree, "A").Level));
                Command(excel, "Simplify tree");
                Assert.Equal(2, app.Invoke(() => Find(tree, "A").Level));

                root = app.Invoke(Root);
                // Stars the source. The root's image key is the visible sign of the star.
                app.Invoke(() => OnRootImage(tree, root));
                Assert.Equal(ExtCollectionController<string, TSProviders.FileNameProperties>.IMG_STAR, app.Invoke(() => root.ImageKey));
                app.Invoke(() => tree.SelectedNode = root);
                Command(excel, "Remove");
                Assert.Null(app.Invoke(Root));
                // The removed, starred source is offered under its file name among the toolbar's
                // items, and clicking it adds the source back.
                Command(excel, label);
                root = app.Invoke(Root);
                Assert.NotNull(root);
                // A second click on the image unstars the source again.
                app.Invoke(() => OnRootImage(tree, root));
                Assert.Equal(ExtCollectionController<string, TSProviders.FileNameProperties>.IMG_STAR_EMPTY, app.Invoke(() => root.ImageKey));
                Command(excel, "Clear");
                Assert.Equal(0, app.Invoke(() => tree.Nodes.Count));
            }
            finally
            {
                // the browser settings are the user's: no star or simplified tree is left behind
                app.Invoke(() => excel.StarredIds = excel.StarredIds.Where(o => o != xlsx).ToArray());
                app.Invoke(() => excel.SimplifyTree = false);
                // Drops this test's sources from the process-wide provider, so later tests don't
                // see them.
                ExcelProvider.Instance.Clear();
                Restore(ExcelProvider.Instance.Source, excelOn);
            }

            // A table name with 8 random hex characters, so runs against the same "tssuite" data
            // source don't collide with an existing table.
            string table = "tssbrw_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (OdbcConnection conn = new OdbcConnection("DSN=tssuite"))
            {
                conn.Open();
                // The four columns take the domain, series, period and value roles that the dialog
                // sets below.
                new OdbcCommand("CREATE TABLE " + table + " (dom varchar(20), ser varchar(20), per date, val double precision)", conn).ExecuteNonQuery();
                NTSBrowsers.Odbc.OdbcBrowser odbc = Browser<NTSBrowsers.Odbc.OdbcBrowser>(OdbcProvider.Instance.Source, out bool odbcOn);
                try
                {
                    // Six rows in domain D1. Rows i = 0..2 belong to series S1 and rows i = 3..5
                    // to S2, with months January to March 2010 (1 + i % 3) and value 10 * i. So S2
                    // holds 30, 40 and 50.
                    for (int i = 0; i < 6; i++)
                    {
                        OdbcCommand insert = new OdbcCommand("INSERT INTO " + table + " VALUES (?, ?, ?, ?)", conn);
                        insert.Parameters.Add("@d", OdbcType.VarChar).Value = "D1";
                        insert.Parameters.Add("@s", OdbcType.VarChar).Value = i < 3 ? "S1" : "S2";
                        insert.Parameters.Add("@p", OdbcType.Date).Value = new DateTime(2010, 1 + i % 3, 1);
                        insert.Parameters.Add("@v", OdbcType.Double).Value = 10.0 * i;
                        insert.ExecuteNonQuery();
                    }
                    AddSource<NTSBrowsers.Odbc.OdbcDataSourceProperties>(odbc, p =>
                    {
                        p.DataSrcName = "tssuite"; p.TableName = table; p.DomainColumn = "dom"; p.TsColumn = "ser"; p.PeriodColumn = "per"; p.ValueColumn = "val";
                    });
                    tree = app.Invoke(() => DemetraApp.All(odbc).OfType<TreeView>().Single());
                    // The domain node is labelled with its count of series: two, S1 and S2.
                    Assert.NotNull(app.Invoke(() => Find(tree, "D1 (2)")));
                    Select(tree, "S2");
                    AssertShown("S2", 30, 40, 50);
                }
                finally
                {
                    OdbcProvider.Instance.Clear();
                    Restore(OdbcProvider.Instance.Source, odbcOn);
                    // The table is dropped last, after the provider is cleared, and it is dropped
                    // even when an assertion failed.
                    new OdbcCommand("DROP TABLE " + table, conn).ExecuteNonQuery();
                }
            }

            // Two quarterly series in SDMX compact form: GEO BE with three observations and NL
            // with two.
            string sdmx = Write(Path.GetFileName(dir) + ".xml",
                "<CompactData><DataSet>" +
                "<Series FREQ=\"Q\" GEO=\"BE\"><Obs TIME_PERIOD=\"2001-01-01\" OBS_VALUE=\"1\"/><Obs TIME_PERIOD=\"2001-04-01\" OBS_VALUE=\"2\"/><Obs TIME_PERIOD=\"2001-07-01\" OBS_VALUE=\"3\"/></Series>" +
                "<Series FREQ=\"Q\" GEO=\"NL\"><Obs TIME_PERIOD=\"2001-01-01\" OBS_VALUE=\"4\"/><Obs TIME_PERIOD=\"2001-04-01\" OBS_VALUE=\"5\"/></Series>" +
                "</DataSet></CompactData>");
            NTSBrowsers.Sdmx.SdmxBrowser sdmxBrowser = Browser<NTSBrowsers.Sdmx.SdmxBrowser>(SdmxProvider.Instance.Source, out bool sdmxOn);
            try
            {
                AddSource<NTSBrowsers.Sdmx.SdmxDataSourceProperties>(sdmxBrowser, p => p.File = sdmx);
                tree = app.Invoke(() => DemetraApp.All(sdmxBrowser).OfType<TreeView>().Single());
                // The root is labelled with the file name and its series count (2). The leaf
                // labels are not fixed by the test, so they are read from the tree.
                string[] leaves = app.Invoke(() => Nodes(Find(tree, Path.GetFileName(sdmx) + " (2)").Nodes).Cast<TreeNode>().Where(o => o.Nodes.Count == 0).Select(o => o.Text).ToArray());
                Assert.Equal(2, leaves.Length);
                // The second leaf has to be the NL series, since its values 4 and 5 are asserted.
                Select(tree, leaves[1]);
                AssertShown(leaves[1], 4, 5);
            }
            finally
            {
                SdmxProvider.Instance.Clear();
                Restore(SdmxProvider.Instance.Source, sdmxOn);
            }
        }

        /// <summary>
        /// Txt and Xml open a file from their Open command (the open-file dialog): the tree lists the file's
        /// collections and series, and a selected series shows in TS Properties.
        /// </summary>
        [Fact]
        public void TxtAndXmlBrowsersOpenAFileAndShowASelectedSeries()
        {
            // Tab-separated text with a date column and two monthly series: A (1, 2, 3) and B (10,
            // 20, 30).
            string txt = Write("t.txt", "date\tA\tB\r\n2001-01-01\t1\t10\r\n2001-02-01\t2\t20\r\n2001-03-01\t3\t30\r\n");
            NTSBrowsers.Txt.TxtBrowser txtBrowser = Browser<NTSBrowsers.Txt.TxtBrowser>(TxtProvider.G_SOURCE, out bool txtOn);
            try
            {
                // Not waited on: Open shows a modal dialog, so the click is posted and this thread
                // answers the dialog.
                Command(txtBrowser, "Open", false);
                AnswerOpenDialog(txt);
                TreeView tree = app.Invoke(() => DemetraApp.All(txtBrowser).OfType<TreeView>().Single());
                Select(tree, "B");
                AssertShown("B", 10, 20, 30);
            }
            finally
            {
                Restore(TxtProvider.G_SOURCE, txtOn);
            }

            // Two collections: "first" holds x (monthly) and y (quarterly, values 4 and 5), and
            // "second" holds z (yearly).
            string xml = Write("wk.xml",
                "<tsworkspace xmlns=\"ec/cylatec.core\"><timeseries>" +
                "<tscollection name=\"first\"><ts name=\"x\"><tsdata pstart=\"2\" ystart=\"2000\" freq=\"12\"><data>1 2 3</data></tsdata></ts>" +
                "<ts name=\"y\"><tsdata pstart=\"1\" ystart=\"2001\" freq=\"4\"><data>4 5</data></tsdata></ts></tscollection>" +
                "<tscollection name=\"second\"><ts name=\"z\"><tsdata pstart=\"1\" ystart=\"1990\" freq=\"1\"><data>6 7</data></tsdata></ts></tscollection>" +
                "</timeseries></tsworkspace>");
            XmlBrowser xmlBrowser = Browser<XmlBrowser>(XmlProvider.G_SOURCE, out bool xmlOn);
            try
            {
                Command(xmlBrowser, "Open", false);
                AnswerOpenDialog(xml);
                TreeView tree = app.Invoke(() => DemetraApp.All(xmlBrowser).OfType<TreeView>().Single());
                // z is in the second collection, so finding its node shows that both collections
                // are listed.
                Assert.NotNull(app.Invoke(() => Find(tree, "z")));
                Select(tree, "y");
                AssertShown("y", 4, 5);
            }
            finally
            {
                app.Invoke(() => xmlBrowser.Properties = XmlProvider.Instance.Configuration);
                Restore(XmlProvider.G_SOURCE, xmlOn);
            }
        }

        /// <summary>
        /// TSW and LORSAVAN list the folder set in their properties (as Tools > Options sets it): its subfolders,
        /// each with an "All series" node over its files' series; a selected series shows in TS Properties.
        /// </summary>
        [Fact]
        public void TswAndLorsavanBrowsersListTheirFolderAndShowASelectedSeries()
        {
            // Two files in the subfolder "tsw". The first line of each is the series name, and the
            // values follow: five in q.tsw and three in m.tsw.
            Write(Path.Combine("tsw", "q.tsw"), "Quarterly\n5 1999 3 4\n1 2 3\n4 5\n");
            Write(Path.Combine("tsw", "m.tsw"), "Monthly\n3 2000 1 12\n7 8 9\n");
            NTSBrowsers.TSW.TSWBrowser tsw = Browser<NTSBrowsers.TSW.TSWBrowser>(TSWProvider.G_SOURCE, out bool tswOn);
            // Kept so the finally block can give the browser back its previous folder.
            TSWProviderConfiguration tswOld = TSWProvider.Instance.Configuration;
            try
            {
                // Setting Properties is what Tools > Options does. The tree is read straight
                // after, with no wait.
                app.Invoke(() => tsw.Properties = new TSWProviderConfiguration { Folder = dir });
                TreeView tree = app.Invoke(() => DemetraApp.All(tsw).OfType<TreeView>().Single());
                // Sorted, because the order in which files are read from the folder is not fixed.
                Assert.Equal(new[] { "Monthly", "Quarterly" }, app.Invoke(() => Find(tree, "All series").Nodes.Cast<TreeNode>().Select(o => o.Text).OrderBy(o => o).ToArray()));
                Select(tree, "Quarterly");
                AssertShown("Quarterly", 1, 2, 3, 4, 5);
            }
            finally
            {
                app.Invoke(() => tsw.Properties = tswOld);
                Restore(TSWProvider.G_SOURCE, tswOn);
            }

            // One file in the subfolder "cb": a header line, then three period-value rows.
            Write(Path.Combine("cb", "out.dat"), "date value\n200011 1.5\n200012 2.5\n200101 3.5\n");
            NTSBrowsers.LORSAVAN.LORSAVANBrowser lorsavan = Browser<NTSBrowsers.LORSAVAN.LORSAVANBrowser>(LORSAVANProvider.G_SOURCE, out bool lorsavanOn);
            LORSAVANProviderConfiguration lorsavanOld = LORSAVANProvider.Instance.Configuration;
            try
            {
                app.Invoke(() => lorsavan.Properties = new LORSAVANProviderConfiguration { Folder = dir });
                TreeView tree = app.Invoke(() => DemetraApp.All(lorsavan).OfType<TreeView>().Single());
                // The series is named by its path relative to the folder, using the platform's
                // separator as Path.Combine gives it.
                string name = Path.Combine("cb", "out.dat");
                Select(tree, name);
                AssertShown(name, 1.5, 2.5, 3.5);
            }
            finally
            {
                app.Invoke(() => lorsavan.Properties = lorsavanOld);
                Restore(LORSAVANProvider.G_SOURCE, lorsavanOn);
            }
        }

        /// <summary>
        /// Sets the selection first, then calls the protected OnNodeMouseDoubleClick with a click
        /// count of two on the node's row. Callers wrap this in Invoke.
        /// </summary>
        private void DoubleClick(TreeView tree, TreeNode node)
        {
            tree.SelectedNode = node;
            typeof(TreeView).GetMethod("OnNodeMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(tree, new object[] { new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 2, 30, node.Bounds.Y + 2) });
        }

        private string Service()
        {
            // One top map, "Main", holds a sub-map "Sub" and two series: First (monthly; 1, 2, 3)
            // and Second (quarterly; 9, 10).
            return Write("service.xml",
                "<restretto><map id=\"M1\" label=\"Main\"><map id=\"M11\" label=\"Sub\"/>" +
                "<ts id=\"T1\" label=\"First\" freq=\"12\"><obs period=\"24000\" value=\"1\"/><obs period=\"24001\" value=\"2\"/><obs period=\"24002\" value=\"3\"/></ts>" +
                "<ts id=\"T2\" label=\"Second\" freq=\"4\"><obs period=\"8001\" value=\"9\"/><obs period=\"8002\" value=\"10\"/></ts>" +
                "</map></restretto>");
        }

        /// <summary>
        /// RESTfulWS (the client over file://): Add (the properties dialog) lists the service's maps, a
        /// double-clicked map lists its series, a selected series shows in TS Properties; Remove and Clear empty
        /// the tree.
        /// </summary>
        [Fact]
        public void RestfulBrowserListsAMapsSeriesAndShowsASelectedOne()
        {
            Uri uri = new Uri(Service());
            NTSBrowsers.RESTfulWS.RESTfulWSBrowser rest = Browser<NTSBrowsers.RESTfulWS.RESTfulWSBrowser>(RESTfulWSProvider.Instance.Source, out bool restOn);
            try
            {
                AddSource<NTSBrowsers.RESTfulWS.RESTfulWSProperties>(rest, p => p.Uri = uri);
                TreeView tree = app.Invoke(() => DemetraApp.All(rest).OfType<TreeView>().Single());
                ListView list = app.Invoke(() => DemetraApp.All(rest).OfType<ListView>().Single());
                // Main and Sub are both listed under the root before any map is opened.
                Assert.Equal(new[] { "Main", "Sub" }, app.Invoke(() => Nodes(Find(tree, uri.ToString()).Nodes).Cast<TreeNode>().Select(o => o.Text).ToArray()));
                // Double-clicking a map fills the list view beside the tree with that map's
                // series.
                app.Invoke(() => DoubleClick(tree, Find(tree, "Main")));
                Assert.Equal(new[] { "First", "Second" }, app.Invoke(() => list.Items.Cast<ListViewItem>().Select(o => o.Text).ToArray()));
                // In this browser, selecting a list item is what hands a series on to TS
                // Properties.
                app.Invoke(() => list.Items[1].Selected = true);
                AssertShown("Second", 9, 10);

                // Remove acts on the selected root.
                app.Invoke(() => tree.SelectedNode = Find(tree, uri.ToString()));
                Command(rest, "Remove");
                Assert.Null(app.Invoke(() => Find(tree, uri.ToString())));
                AddSource<NTSBrowsers.RESTfulWS.RESTfulWSProperties>(rest, p => p.Uri = uri);
                Assert.NotNull(app.Invoke(() => Find(tree, uri.ToString())));
                Command(rest, "Clear");
                Assert.Equal(0, app.Invoke(() => tree.Nodes.Count));
            }
            finally
            {
                RESTfulWSProvider.Instance.Clear();
                Restore(RESTfulWSProvider.Instance.Source, restOn);
            }
        }

        /// <summary>
        /// Sources whose file is gone: a LORSAVAN series selected after its file went away shows the
        /// provider's invalid status (its name, no values); a RESTful service whose file is gone lists no series, the
        /// browsers built anew (as at the next start or after Options) show its source without maps, and the
        /// program goes on.
        /// </summary>
        [Fact]
        public void GoneSourcesShowTheProvidersInvalidStatusAndTheProgramGoesOn()
        {
            // Written before the folder is set, so the browser lists the file.
            Write(Path.Combine("cb", "gone.dat"), "date value\n200011 1.5\n200012 2.5\n");
            NTSBrowsers.LORSAVAN.LORSAVANBrowser lorsavan = Browser<NTSBrowsers.LORSAVAN.LORSAVANBrowser>(LORSAVANProvider.G_SOURCE, out bool lorsavanOn);
            LORSAVANProviderConfiguration lorsavanOld = LORSAVANProvider.Instance.Configuration;
            try
            {
                app.Invoke(() => lorsavan.Properties = new LORSAVANProviderConfiguration { Folder = dir });
                // Deleted after the tree is built and before the series is selected, so the node
                // exists but its data can no longer be read.
                File.Delete(Path.Combine(dir, "cb", "gone.dat"));
                TreeView tree = app.Invoke(() => DemetraApp.All(lorsavan).OfType<TreeView>().Single());
                Select(tree, Path.Combine("cb", "gone.dat"));
                NPrileRix.TSProperties panel = app.Invoke(() => DemetraApp.All(app.Form).OfType<NPrileRix.TSProperties>().Single());
                // The status is checked at once, while the name is waited for below.
                Assert.Equal(TSStatus.Invalid, app.Invoke(() => panel.TS.HasData));
                // the name is drawn on the series' change notification, which may come later
                for (DateTime end = DateTime.Now.AddSeconds(20); DateTime.Now < end && !app.Invoke(() => DemetraApp.All(panel).Any(o => o.Text == Path.Combine("cb", "gone.dat"))); )
                    Thread.Sleep(100);
                Assert.Contains(Path.Combine("cb", "gone.dat"), app.Invoke(() => DemetraApp.All(panel).Select(o => o.Text).ToArray()));
                // Zero points across every series of the first chart: no values are drawn.
                Assert.Equal(0, app.Invoke(() => DemetraApp.All(panel).OfType<NChartControl>().First().Charts[0].Series.Cast<Nevron.Chart.NSeries>().Sum(o => o.Values.Count)));
            }
            finally
            {
                app.Invoke(() => lorsavan.Properties = lorsavanOld);
                Restore(LORSAVANProvider.G_SOURCE, lorsavanOn);
            }

            string file = Service();
            Uri uri = new Uri(file);
            NTSBrowsers.RESTfulWS.RESTfulWSBrowser rest = Browser<NTSBrowsers.RESTfulWS.RESTfulWSBrowser>(RESTfulWSProvider.Instance.Source, out bool restOn);
            try
            {
                AddSource<NTSBrowsers.RESTfulWS.RESTfulWSProperties>(rest, p => p.Uri = uri);
                // Deleted after the source is added, so its maps are listed but the series of Main
                // can no longer be read.
                File.Delete(file);
                TreeView tree = app.Invoke(() => DemetraApp.All(rest).OfType<TreeView>().Single());
                ListView list = app.Invoke(() => DemetraApp.All(rest).OfType<ListView>().Single());
                app.Invoke(() => DoubleClick(tree, Find(tree, "Main")));
                Assert.Equal(new[] { "No data" }, app.Invoke(() => list.Items.Cast<ListViewItem>().Select(o => o.Text).ToArray()));

                // Rebuilds every browser, as at start or after Options. The old reference is no
                // longer the panel's browser, so the browser and its tree are looked up again.
                app.Invoke(() => app.Form.InitBrowser());
                rest = app.Invoke(() => app.Form.Browsers.Items.OfType<NTSBrowsers.RESTfulWS.RESTfulWSBrowser>().Single());
                tree = app.Invoke(() => DemetraApp.All(rest).OfType<TreeView>().Single());
                // The rebuilt browser keeps the source's root, but with no maps under it.
                Assert.Equal(0, app.Invoke(() => Find(tree, uri.ToString()).Nodes.Count));
            }
            finally
            {
                RESTfulWSProvider.Instance.Clear();
                Restore(RESTfulWSProvider.Instance.Source, restOn);
            }
        }

        #region helpers

        private static Demetra.BrowserSetting Setting(string source)
        {
            // Reads Settings.Default of the application's assembly by reflection, then its browser
            // settings keyed by source name. Changes go to that live settings object.
            object settings = typeof(Demetra.Form1).Assembly.GetType("Demetra.Properties.Settings").GetProperty("Default").GetValue(null, null);
            return ((Demetra.BrowsersSettings)settings.GetType().GetProperty("BrowsersSettings").GetValue(settings, null)).BSDico[source];
        }

        /// <summary>The browser of the source in the Browsers panel, switched on (and the panel rebuilt) where it was off.</summary>
        private T Browser<T>(string source, out bool wasEnabled) where T : Control
        {
            Demetra.BrowserSetting s = Setting(source);
            // Kept so that Restore switches off only what this call switched on.
            wasEnabled = s.m_Enabled;
            if (!wasEnabled)
            {
                s.m_Enabled = true;
                // The panel is rebuilt so that the browser now exists in it.
                app.Invoke(() => app.Form.InitBrowser());
            }
            // Exactly one browser of type T is expected in the panel; Single throws otherwise.
            T browser = app.Invoke(() => app.Form.Browsers.Items.OfType<T>().Single());
            app.Invoke(() =>
            {
                // Each browser sits on a TabPage of a TabControl, and its tab is selected before
                // use, as a user would do.
                TabPage page = (TabPage)browser.Parent;
                ((TabControl)page.Parent).SelectedTab = page;
            });
            return browser;
        }

        private void Restore(string source, bool wasEnabled)
        {
            // A browser that was already on is left as it is.
            if (wasEnabled)
                return;
            Setting(source).m_Enabled = false;
            // Rebuilding the panel removes the switched-off browser from it.
            app.Invoke(() => app.Form.InitBrowser());
        }

        /// <summary>Clicks the toolbar command of that label (in the toolbar or one of its drop-downs) as a click does.</summary>
        private void Command(Control browser, string label, bool wait = true)
        {
            // Runs on the window thread over every ToolStrip inside the browser. For each item,
            // the item itself is checked before its drop-down.
            ToolStripItem item = app.Invoke(() =>
            {
                foreach (ToolStrip bar in DemetraApp.All(browser).OfType<ToolStrip>())
                    foreach (ToolStripItem i in bar.Items)
                    {
                        // The first item whose label, as DemetraApp.Label gives it, equals the
                        // text wins.
                        if (DemetraApp.Label(i) == label)
                            return i;
                        ToolStripDropDownItem dd = i as ToolStripDropDownItem;
                        if (dd == null)
                            continue;
                        // The drop-down is opened while its items are read, as a user opens it,
                        // and closed again before the next item.
                        dd.ShowDropDown();
                        ToolStripItem sub = dd.DropDownItems.Cast<ToolStripItem>().FirstOrDefault(o => DemetraApp.Label(o) == label);
                        dd.HideDropDown();
                        if (sub != null)
                            return sub;
                    }
                // Returning null makes the assertion below fail when no item carries the label.
                return null;
            });
            Assert.NotNull(item);
            // With wait, the click runs inside Invoke and this method returns after the click
            // handler. Without it, BeginInvoke posts the click and returns at once, which a click
            // that shows a modal dialog needs, since Invoke would block until the dialog closed.
            if (wait)
                app.Invoke(() => item.PerformClick());
            else
                app.Form.BeginInvoke(new Action(() => item.PerformClick()));
        }

        /// <summary>Add: fills the properties of the "Add new datasource" dialog and presses its Add datasource button.</summary>
        private void AddSource<P>(Control browser, Action<P> fill)
        {
            // Posted without waiting, because Add shows its dialog modally.
            Command(browser, "Add", false);
            // A null result means the dialog never appeared, and the next line fails.
            AddDataSourceForm form = DemetraApp.WaitForm<AddDataSourceForm>();
            Assert.NotNull(form);
            app.Invoke(() =>
            {
                // The values are set on the dialog's properties object. P must be that object's
                // type, or the cast throws.
                fill((P)form.Properties);
                // the grid's open editor holds the row it showed: it gets the new value, as typed in
                PropertyGrid grid = DemetraApp.All(form).OfType<PropertyGrid>().Single();
                GridItem row = grid.SelectedGridItem;
                if (row != null && row.PropertyDescriptor != null)
                    foreach (TextBox editor in DemetraApp.All(grid).OfType<TextBox>())
                        editor.Text = row.PropertyDescriptor.Converter.ConvertToString(row.PropertyDescriptor.GetValue(form.Properties));
                DemetraApp.All(form).OfType<Button>().Single(o => o.Text == "Add datasource").PerformClick();
            });
            // Returns only after the dialog has closed and the Add command has finished.
            WaitClosed(form);
        }

        /// <summary>Waits until the dialog is closed and the command that showed it has gone on to its end.</summary>
        private void WaitClosed(Form dialog)
        {
            // Polls every 50 ms for up to 30 s. A timeout doesn't fail here; the caller's later
            // assertions do.
            DateTime deadline = DateTime.Now.AddSeconds(30);
            while (app.Invoke(() => dialog.Visible) && DateTime.Now < deadline)
                Thread.Sleep(50);
            // A short pause, then an empty Invoke. It returns only once the window thread has run
            // it, after the work queued ahead of it by the closing dialog's command.
            Thread.Sleep(200);
            app.Invoke(() => { });
        }

        /// <summary>Answers the open-file dialog that a browser's Open shows: the file name typed in, then Open.</summary>
        private void AnswerOpenDialog(string file)
        {
            // Polls the open forms every 100 ms for up to 30 s for a visible form whose type is
            // named DialogForm.
            Form dialog = null;
            DateTime deadline = DateTime.Now.AddSeconds(30);
            while (dialog == null && DateTime.Now < deadline)
            {
                Thread.Sleep(100);
                dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(o => o.GetType().Name == "DialogForm" && o.Visible);
            }
            Assert.NotNull(dialog);
            app.Invoke(() =>
            {
                // The path is typed into the dialog's first editable combo box (DropDown style),
                // which is taken as its file name box.
                DemetraApp.All(dialog).First(o => o.GetType() == typeof(ComboBox) && ((ComboBox)o).DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                DemetraApp.All(dialog).OfType<Button>().Single(o => o.Text == "Open").PerformClick();
            });
            WaitClosed(dialog);
        }

        private static TreeNode Find(TreeView tree, string text)
        {
            // Returns the first node in depth-first order whose text matches exactly, or null when
            // there is none. It must run on the window thread.
            return Nodes(tree.Nodes).Cast<TreeNode>().FirstOrDefault(o => o.Text == text);
        }

        /// <summary>
        /// Pre-order traversal: each node comes before its children, down through every level. An
        /// empty collection yields nothing.
        /// </summary>
        private static IEnumerable Nodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode n in nodes)
            {
                yield return n;
                foreach (TreeNode c in Nodes(n.Nodes))
                    yield return c;
            }
        }

        /// <summary>Selects the node of that text as a click does; the browser passes the selection on.</summary>
        private void Select(TreeView tree, string text)
        {
            app.Invoke(() =>
            {
                TreeNode node = Find(tree, text);
                Assert.NotNull(node);
                // Setting SelectedNode raises the tree's selection events, and the browser passes
                // the selected series on to TS Properties.
                tree.SelectedNode = node;
            });
        }

        /// <summary>The TS Properties panel shows the series: its name in the moniker view, its values in the grid and the chart.</summary>
        private void AssertShown(string name, params double[] values)
        {
            // Polls every 100 ms for up to 20 s until the panel holds a valid series and the
            // moniker view shows the name. The assertions then run regardless, so a timeout shows
            // up as a failed assertion.
            NPrileRix.TSProperties panel = app.Invoke(() => DemetraApp.All(app.Form).OfType<NPrileRix.TSProperties>().Single());
            DateTime deadline = DateTime.Now.AddSeconds(20);
            while (DateTime.Now < deadline && app.Invoke(() => panel.TS == null || panel.TS.HasData != TSStatus.Valid
                || !DemetraApp.All(DemetraApp.All(panel).OfType<NPrileRix.TSMonikerView>().Single()).Any(o => o.Text == name)))
                Thread.Sleep(100);
            app.Invoke(() =>
            {
                Assert.Equal(name, panel.TS.Moniker.Name);
                // Checks the exact values in their order.
                Assert.Equal(values, panel.TS.TSData.Values.ToArray());
                Assert.Contains(name, DemetraApp.All(DemetraApp.All(panel).OfType<NPrileRix.TSMonikerView>().Single()).Select(o => o.Text));
                SourceGrid.Grid grid = DemetraApp.All(panel).OfType<SourceGrid.Grid>().First();
                // Collects every cell's value as text, row by row, with null for empty cells.
                string[] cells = Enumerable.Range(0, grid.RowsCount).SelectMany(r => Enumerable.Range(0, grid.ColumnsCount)
                    .Select(c => grid[r, c] == null ? null : Convert.ToString(grid[r, c].Value))).ToArray();
                // Each value's text must appear somewhere in the grid; the cells' positions are
                // not checked.
                Assert.Subset(new HashSet<string>(cells), new HashSet<string>(values.Select(v => v.ToString())));
                NChartControl chart = DemetraApp.All(panel).OfType<NChartControl>().First();
                // The chart must hold exactly one series, with one point per value.
                Assert.Equal(values.Length, chart.Charts[0].Series.Cast<Nevron.Chart.NSeries>().Single().Values.Count);
            });
        }

        #endregion
    }
}
