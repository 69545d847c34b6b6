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
        readonly DemetraApp app;
        readonly string dir;

        public BrowserTests(DemetraApp app)
        {
            this.app = app;
            dir = Path.Combine(Path.GetTempPath(), "tssbrw-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            try { Directory.Delete(dir, true); } catch { }
        }

        private string Write(string name, string text)
        {
            string path = Path.Combine(dir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        private static string Workbook(string path)
        {
            IWorkbook wb = new XSSFWorkbook();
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
                c.SetCellValue(new DateTime(2005, 3 * i + 1, 1));
                c.CellStyle = date;
                row.CreateCell(1).SetCellValue(i + 0.5);
                row.CreateCell(2).SetCellValue(100 * (i + 1));
            }
            using (FileStream fs = File.Create(path))
                wb.Write(fs);
            return path;
        }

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
            TreeView tree = app.Invoke(() => DemetraApp.All(excel).OfType<TreeView>().Single());
            try
            {
                AddSource<TSProviders.FileNameProperties>(excel, p => p.URL = xlsx);
                TreeNode root = app.Invoke(() => tree.Nodes.Cast<TreeNode>().Single());
                Assert.Equal(new[] { "A", "B" }, app.Invoke(() => Nodes(root.Nodes).Cast<TreeNode>().Where(o => o.Nodes.Count == 0).Select(o => o.Text).ToArray()));
                Assert.Equal(1, app.Invoke(() => Find(tree, "A").Level - 1));
                Select(tree, "B");
                AssertShown("B", 100, 200, 300, 400);

                Command(excel, "Simplify tree");
                Assert.Equal(1, app.Invoke(() => Find(tree, "A").Level));
                Command(excel, "Simplify tree");
                Assert.Equal(2, app.Invoke(() => Find(tree, "A").Level));

                root = app.Invoke(() => tree.Nodes[0]);
                app.Invoke(() => OnRootImage(tree, root));
                Assert.Equal(ExtCollectionController<string, TSProviders.FileNameProperties>.IMG_STAR, app.Invoke(() => root.ImageKey));
                string label = app.Invoke(() => root.Text.Substring(0, root.Text.LastIndexOf(" (")));
                app.Invoke(() => tree.SelectedNode = root);
                Command(excel, "Remove");
                Assert.Equal(0, app.Invoke(() => tree.Nodes.Count));
                Command(excel, label);
                Assert.Equal(1, app.Invoke(() => tree.Nodes.Count));
                root = app.Invoke(() => tree.Nodes[0]);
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
                ExcelProvider.Instance.Clear();
                Restore(ExcelProvider.Instance.Source, excelOn);
            }

            string table = "tssbrw_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (OdbcConnection conn = new OdbcConnection("DSN=tssuite"))
            {
                conn.Open();
                new OdbcCommand("CREATE TABLE " + table + " (dom varchar(20), ser varchar(20), per date, val double precision)", conn).ExecuteNonQuery();
                NTSBrowsers.Odbc.OdbcBrowser odbc = Browser<NTSBrowsers.Odbc.OdbcBrowser>(OdbcProvider.Instance.Source, out bool odbcOn);
                try
                {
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
                    Assert.NotNull(app.Invoke(() => Find(tree, "D1 (2)")));
                    Select(tree, "S2");
                    AssertShown("S2", 30, 40, 50);
                }
                finally
                {
                    OdbcProvider.Instance.Clear();
                    Restore(OdbcProvider.Instance.Source, odbcOn);
                    new OdbcCommand("DROP TABLE " + table, conn).ExecuteNonQuery();
                }
            }

            string sdmx = Write("compact.xml",
                "<CompactData><DataSet>" +
                "<Series FREQ=\"Q\" GEO=\"BE\"><Obs TIME_PERIOD=\"2001-01-01\" OBS_VALUE=\"1\"/><Obs TIME_PERIOD=\"2001-04-01\" OBS_VALUE=\"2\"/><Obs TIME_PERIOD=\"2001-07-01\" OBS_VALUE=\"3\"/></Series>" +
                "<Series FREQ=\"Q\" GEO=\"NL\"><Obs TIME_PERIOD=\"2001-01-01\" OBS_VALUE=\"4\"/><Obs TIME_PERIOD=\"2001-04-01\" OBS_VALUE=\"5\"/></Series>" +
                "</DataSet></CompactData>");
            NTSBrowsers.Sdmx.SdmxBrowser sdmxBrowser = Browser<NTSBrowsers.Sdmx.SdmxBrowser>(SdmxProvider.Instance.Source, out bool sdmxOn);
            try
            {
                AddSource<NTSBrowsers.Sdmx.SdmxDataSourceProperties>(sdmxBrowser, p => p.File = sdmx);
                tree = app.Invoke(() => DemetraApp.All(sdmxBrowser).OfType<TreeView>().Single());
                string[] leaves = app.Invoke(() => Nodes(tree.Nodes).Cast<TreeNode>().Where(o => o.Level > 0 && o.Nodes.Count == 0).Select(o => o.Text).ToArray());
                Assert.Equal(2, leaves.Length);
                Select(tree, leaves[1]);
                AssertShown(leaves[1], 4, 5);
            }
            finally
            {
                SdmxProvider.Instance.Clear();
                Restore(SdmxProvider.Instance.Source, sdmxOn);
            }
        }

        #region helpers

        private static Demetra.BrowserSetting Setting(string source)
        {
            object settings = typeof(Demetra.Form1).Assembly.GetType("Demetra.Properties.Settings").GetProperty("Default").GetValue(null, null);
            return ((Demetra.BrowsersSettings)settings.GetType().GetProperty("BrowsersSettings").GetValue(settings, null)).BSDico[source];
        }

        /// <summary>The browser of the source in the Browsers panel, switched on (and the panel rebuilt) where it was off.</summary>
        private T Browser<T>(string source, out bool wasEnabled) where T : Control
        {
            Demetra.BrowserSetting s = Setting(source);
            wasEnabled = s.m_Enabled;
            if (!wasEnabled)
            {
                s.m_Enabled = true;
                app.Invoke(() => app.Form.InitBrowser());
            }
            T browser = app.Invoke(() => app.Form.Browsers.Items.OfType<T>().Single());
            app.Invoke(() =>
            {
                TabPage page = (TabPage)browser.Parent;
                ((TabControl)page.Parent).SelectedTab = page;
            });
            return browser;
        }

        private void Restore(string source, bool wasEnabled)
        {
            if (wasEnabled)
                return;
            Setting(source).m_Enabled = false;
            app.Invoke(() => app.Form.InitBrowser());
        }

        /// <summary>Clicks the toolbar command of that label (in the toolbar or one of its drop-downs) as a click does.</summary>
        private void Command(Control browser, string label, bool wait = true)
        {
            ToolStripItem item = app.Invoke(() =>
            {
                foreach (ToolStrip bar in DemetraApp.All(browser).OfType<ToolStrip>())
                    foreach (ToolStripItem i in bar.Items)
                    {
                        if (DemetraApp.Label(i) == label)
                            return i;
                        ToolStripDropDownItem dd = i as ToolStripDropDownItem;
                        if (dd == null)
                            continue;
                        dd.ShowDropDown();
                        ToolStripItem sub = dd.DropDownItems.Cast<ToolStripItem>().FirstOrDefault(o => DemetraApp.Label(o) == label);
                        dd.HideDropDown();
                        if (sub != null)
                            return sub;
                    }
                return null;
            });
            Assert.NotNull(item);
            if (wait)
                app.Invoke(() => item.PerformClick());
            else
                app.Form.BeginInvoke(new Action(() => item.PerformClick()));
        }

        /// <summary>Add: fills the properties of the "Add new datasource" dialog and presses its Add datasource button.</summary>
        private void AddSource<P>(Control browser, Action<P> fill)
        {
            Command(browser, "Add", false);
            AddDataSourceForm form = DemetraApp.WaitForm<AddDataSourceForm>();
            Assert.NotNull(form);
            app.Invoke(() =>
            {
                fill((P)form.Properties);
                // the grid's open editor holds the row it showed: it gets the new value, as typed in
                PropertyGrid grid = DemetraApp.All(form).OfType<PropertyGrid>().Single();
                GridItem row = grid.SelectedGridItem;
                if (row != null && row.PropertyDescriptor != null)
                    foreach (TextBox editor in DemetraApp.All(grid).OfType<TextBox>())
                        editor.Text = row.PropertyDescriptor.Converter.ConvertToString(row.PropertyDescriptor.GetValue(form.Properties));
                DemetraApp.All(form).OfType<Button>().Single(o => o.Text == "Add datasource").PerformClick();
            });
            app.Invoke(() => { });
        }

        /// <summary>Answers the open-file dialog that a browser's Open shows: the file name typed in, then Open.</summary>
        private void AnswerOpenDialog(string file)
        {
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
                DemetraApp.All(dialog).First(o => o.GetType() == typeof(ComboBox) && ((ComboBox)o).DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                DemetraApp.All(dialog).OfType<Button>().Single(o => o.Text == "Open").PerformClick();
            });
            app.Invoke(() => { });
        }

        private static TreeNode Find(TreeView tree, string text)
        {
            return Nodes(tree.Nodes).Cast<TreeNode>().FirstOrDefault(o => o.Text == text);
        }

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
                tree.SelectedNode = node;
            });
        }

        /// <summary>The TS Properties panel shows the series: its name in the moniker view, its values in the grid and the chart.</summary>
        private void AssertShown(string name, params double[] values)
        {
            NPrileRix.TSProperties panel = app.Invoke(() => DemetraApp.All(app.Form).OfType<NPrileRix.TSProperties>().Single());
            DateTime deadline = DateTime.Now.AddSeconds(20);
            while (DateTime.Now < deadline && app.Invoke(() => panel.TS == null || panel.TS.HasData != TSStatus.Valid))
                Thread.Sleep(100);
            app.Invoke(() =>
            {
                Assert.Equal(name, panel.TS.Moniker.Name);
                Assert.Equal(values, panel.TS.TSData.Values.ToArray());
                Assert.Contains(name, DemetraApp.All(DemetraApp.All(panel).OfType<NPrileRix.TSMonikerView>().Single()).Select(o => o.Text));
                SourceGrid.Grid grid = DemetraApp.All(panel).OfType<SourceGrid.Grid>().First();
                string[] cells = Enumerable.Range(0, grid.RowsCount).SelectMany(r => Enumerable.Range(0, grid.ColumnsCount)
                    .Select(c => grid[r, c] == null ? null : Convert.ToString(grid[r, c].Value))).ToArray();
                Assert.Subset(new HashSet<string>(cells), new HashSet<string>(values.Select(v => v.ToString())));
                NChartControl chart = DemetraApp.All(panel).OfType<NChartControl>().First();
                Assert.Equal(values.Length, chart.Charts[0].Series.Cast<Nevron.Chart.NSeries>().Single().Values.Count);
            });
        }

        #endregion
    }
}
