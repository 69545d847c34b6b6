using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;
using Nevron.UI.WinForm.Controls;
using Xunit;

namespace Tests.Desktop
{
    /// <summary>
    /// Seasonal adjustment > Single analysis: New and the wizard open a TramoSeats or X12 document, a series dropped on
    /// it or picked in the wizard is processed, and the result tree shows its views.
    /// </summary>
    [Collection("Desktop")]
    public class SingleAnalysisTests
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
        readonly DemetraApp app;

        public SingleAnalysisTests(DemetraApp app)
        {
            this.app = app;
        }

        /// <summary>A positive monthly series from January 2000: trend, seasonal wave and noise.</summary>
        static TS Series(string name, int years)
        {
            double[] x = new double[12 * years];
            Random r = new Random(7);
            for (int i = 0; i < x.Length; ++i)
                x[i] = 100 + 0.3 * i + 8 * Math.Sin(2 * Math.PI * i / 12) + r.NextDouble();
            return TSFactory.Instance.CreateTS(new TSMoniker(null, null, name + "-" + Guid.NewGuid().ToString("N")), null, new TSData(new TSPeriod(12, 2000, 0), x));
        }

        static object Field(object o, string name)
        {
            return o.GetType().GetField(name, Any).GetValue(o);
        }

        static object Call(object o, string name, params object[] args)
        {
            Type t = o as Type ?? o.GetType();
            return t.GetMethod(name, Any).Invoke(o is Type ? null : o, args);
        }

        static object Workspace()
        {
            return typeof(Demetra.Form1).Assembly.GetType("Demetra.WorkspaceFactory").GetProperty("ActiveWorkspace").GetValue(null);
        }

        /// <summary>Seasonal adjustment > Single analysis > New without a default specification in the workspace: the
        /// choice dialog is answered with the TramoSeats RSA5 one.</summary>
        NUIDocument New()
        {
            object ws = Workspace();
            app.Invoke(() => ws.GetType().GetMethod("SetDefaultSpec").MakeGenericMethod(typeof(CylaTec.SeasonalAdjustment.TramoSeats.Specification)).Invoke(ws, new object[] { null }));
            int n = app.Invoke(() => app.Form.DockManager.DocumentManager.Documents.Length);
            app.Click("Seasonal adjustment", "Single analysis", "New");
            DateTime deadline = DateTime.Now.AddSeconds(30);
            while (DateTime.Now < deadline && app.Invoke(() => app.Form.DockManager.DocumentManager.Documents.Length) == n)
            {
                Demetra.SpecChoiceDlg dlg = Application.OpenForms.OfType<Demetra.SpecChoiceDlg>().FirstOrDefault(f => f.Visible);
                if (dlg != null)
                    app.Invoke(() =>
                    {
                        ((RadioButton)Field(dlg, "nRadioButtonTramo")).Checked = true;
                        ListBox specs = (ListBox)Field(dlg, "specList");
                        specs.SelectedIndex = specs.Items.IndexOf("RSA5");
                        ((Button)Field(dlg, "okBn")).PerformClick();
                    });
                Thread.Sleep(100);
            }
            return app.Invoke(() => app.Form.DockManager.DocumentManager.Documents.Last());
        }

        /// <summary>Drops the series on the document's result tree, as a drag from a browser does.</summary>
        void Drop(NUIDocument doc, TS ts)
        {
            app.Invoke(() =>
            {
                object tree = Field(doc.Client, "rsltNavigator");
                DragEventArgs e = new DragEventArgs(new CylaTec.Fmt.TSCollectionDataObject(ts), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
                Call(doc.Client, "rsltNavigator_DragDrop", tree, e);
            });
        }

        /// <summary>Selects the node of the result tree and returns the view shown in the result panel (its text
        /// for a text view).</summary>
        KeyValuePair<string, string> Show(NUIDocument doc, string node)
        {
            return Show(doc.Client, node);
        }

        KeyValuePair<string, string> Show(Control ui, string node)
        {
            return app.Invoke(() =>
            {
                TreeView tree = (TreeView)Field(ui, "rsltNavigator");
                Control panel = (Control)Field(ui, "rsltPanel");
                tree.SelectedNode = tree.Nodes.Find(node, true).Single();
                Application.DoEvents();
                Control v = panel.Controls.Cast<Control>().First(c => c.Visible);
                return new KeyValuePair<string, string>(v.GetType().Name, v is RichTextBox ? v.Text : "");
            });
        }

        /// <summary>Selects the node of the result tree and returns the view shown in the result panel.</summary>
        Control Shown(NUIDocument doc, string node)
        {
            Show(doc, node);
            return app.Invoke(() => ((Control)Field(doc.Client, "rsltPanel")).Controls.Cast<Control>().First(c => c.Visible));
        }

        /// <summary>The first value in the grid of the view and the text the grid paints for it (waits 10 s at most for
        /// the grid to fill: series changes may reach it later, through the series factory's notifications).</summary>
        KeyValuePair<double, string> FirstValue(Control view)
        {
            DateTime deadline = DateTime.Now.AddSeconds(10);
            KeyValuePair<double, string>? value;
            while ((value = app.Invoke(() =>
            {
                SourceGrid.Grid g = DemetraApp.All(view).OfType<SourceGrid.Grid>().First();
                SourceGrid.Position[] at = (from r in Enumerable.Range(0, g.RowsCount) from c in Enumerable.Range(0, g.ColumnsCount)
                                            where g[r, c] != null && g[r, c].Value is double select new SourceGrid.Position(r, c)).Take(1).ToArray();
                if (at.Length == 0)
                    return (KeyValuePair<double, string>?)null;
                SourceGrid.Cells.Views.Cell painter = g[at[0].Row, at[0].Column].View;
                typeof(SourceGrid.Cells.Views.Cell).GetMethod("PrepareVisualElementText", Any).Invoke(painter, new object[] { new SourceGrid.CellContext(g, at[0]) });
                return new KeyValuePair<double, string>((double)g[at[0].Row, at[0].Column].Value, painter.ElementText.Value);
            })) == null && DateTime.Now < deadline)
                Thread.Sleep(100);
            Assert.NotNull(value);
            return value.Value;
        }

        void AssertViews(NUIDocument doc, Dictionary<string, string> views)
        {
            foreach (KeyValuePair<string, string> kv in views)
            {
                KeyValuePair<string, string> shown = Show(doc, kv.Key);
                if (kv.Value.StartsWith("text:"))
                {
                    Assert.True(shown.Key == "NRichTextBox" || shown.Key == "RichTextBox", kv.Key + " shows " + shown.Key);
                    Assert.Contains(kv.Value.Substring(5), shown.Value);
                }
                else
                    Assert.True(kv.Value == shown.Key, kv.Key + " shows " + shown.Key + " " + shown.Value);
            }
        }

        /// <summary>The names of the series of the decomposition charts (both charts) of the document.</summary>
        List<string> Charted(NUIDocument doc)
        {
            Show(doc, "mainCharts");
            return app.Invoke(() =>
            {
                Control view = DemetraApp.All(doc.Client).First(c => c is TSSAdvancedUI.DecompositionView);
                return DemetraApp.All(view).OfType<NPrileRix.TSChart>().SelectMany(c => c.TSCollection).Select(t => t.Moniker.Name).ToList();
            });
        }

        void Close(NUIDocument doc)
        {
            app.Invoke(() => app.Form.DockManager.DocumentManager.RemoveDocument(doc));
        }

        static string LogText(Control form)
        {
            return DemetraApp.All(form).OfType<Demetra.LogControl>().Single().Controls.OfType<RichTextBox>().First().Text;
        }

        /// <summary>
        /// New opens a TramoSeats document of the default specification; a dropped series is processed and each
        /// main node of the result tree shows its view: the decomposition charts, the ARIMA model, residuals,
        /// the UCARIMA (Wiener-Kolmogorov) views, the spectra, revision history, sliding spans and stability.
        /// </summary>
        [Fact]
        public void NewTramoSeatsDocumentShowsTheResultViewsOfADroppedSeries()
        {
            NUIDocument doc = New();
            try
            {
                Assert.IsType<TSSAdvancedUI.TramoSeatsUI>(doc.Client);
                Drop(doc, Series("ts", 9));
                AssertViews(doc, new Dictionary<string, string>
                {
                    { "mainSummary", "TramoSeatsSummary" }, { "mainCharts", "DecompositionView" }, { "mainTable", "TSGridView" },
                    { "siRatio", "SIView" }, { "preprocessingSummary", "text:Estimation span" }, { "arimaView", "SArimaView" },
                    { "resData", "ResDataView" }, { "resStats", "text:Analysis of the residuals" }, { "resDistribution", "ResDistribution" },
                    { "decompSummary", "text:Model" }, { "decompComponents", "UCArimaComponents" }, { "decompFinalEstimators", "UCArimaFinals" },
                    { "decompPreliminaryEstimators", "UCArimaPreliminaries" }, { "decompErrors", "UCArimaErrors" },
                    { "diagSeas", "text:stable seasonality" }, { "resSpectrum", "TSSpectrum" }, { "irrSpectrum", "TSSpectrum" },
                    { "saSpectrum", "TSSpectrum" }, { "saHistory", "RevisionHistoryView" }, { "trendHistory", "RevisionHistoryView" },
                    { "slidingSpans", "text:Sliding spans summary" }, { "seasSliding", "SlidingSpanView" }, { "gsaSliding", "SlidingSpanView" },
                    { "arimaStability", "StabilityView" },
                });
                Assert.Subset(new HashSet<string>(Charted(doc)), new HashSet<string> { "Original series", "Final seasonally adjusted series", "Final irregular component" });
                // the grids show their values in their view's format: the main table in G6, the residuals in F3
                KeyValuePair<double, string> value = FirstValue(Shown(doc, "mainTable"));
                Assert.Equal(value.Key.ToString("G6"), value.Value);
                value = FirstValue(Shown(doc, "resData"));
                Assert.Equal(value.Key.ToString("F3"), value.Value);
            }
            finally
            {
                Close(doc);
            }
        }

        /// <summary>
        /// The wizard: a series picked in its browsers, X12 as the method, an existing specification (RSA5c); Finish
        /// opens the X12 document with the results, whose tree shows the X-11 tables and quality measures besides
        /// the common views.
        /// </summary>
        [Fact]
        public void WizardOpensAnX12DocumentOfThePickedSeries()
        {
            app.Click("Seasonal adjustment", "Single analysis", "Wizard");
            Demetra.FormSingleAnalysisWizard w = DemetraApp.WaitForm<Demetra.FormSingleAnalysisWizard>();
            Assert.NotNull(w);
            int n = app.Invoke(() => app.Form.DockManager.DocumentManager.Documents.Length);
            TS ts = Series("wiz", 9);
            app.Invoke(() =>
            {
                Call(Field(w, "TsBrowsers"), "browser_SelectedTS", ts);
                ListView steps = (ListView)Field(w, "taskList");
                steps.Items[1].Selected = true;
                ((RadioButton)Field(w, "nRadioButtonX12")).Checked = true;
                steps.Items[2].Selected = true;
                object specs = Field(w, "specSelectionControl1");
                ((RadioButton)Field(specs, "nRadioButtonExistingSpec")).Checked = true;
                ComboBox list = (ComboBox)Field(specs, "specList");
                list.SelectedIndex = list.Items.Cast<object>().Select(i => i.ToString()).ToList().IndexOf("RSA5c");
                steps.Items[3].Selected = true;
                ((Button)Field(w, "nOK")).PerformClick();
            });
            Assert.True(app.Invoke(() => w.IsDisposed || !w.Visible));
            NUIDocument doc = app.Invoke(() => app.Form.DockManager.DocumentManager.Documents.Last());
            try
            {
                Assert.Equal(n + 1, app.Invoke(() => app.Form.DockManager.DocumentManager.Documents.Length));
                Assert.IsType<TSSAdvancedUI.X12UI>(doc.Client);
                Assert.Same(ts, ((CylaTec.SeasonalAdjustment.SAProcessing.X12Document)Field(doc.Client, "m_document")).TS);
                AssertViews(doc, new Dictionary<string, string>
                {
                    { "mainSummary", "X12Summary" }, { "mainCharts", "DecompositionView" }, { "mainTable", "TSGridView" },
                    { "siRatio", "SIView" }, { "preprocessingSummary", "text:Estimation span" }, { "arimaView", "SArimaView" },
                    { "resData", "ResDataView" }, { "resDistribution", "ResDistribution" }, { "aTable", "TSListView" },
                    { "bTable", "TSListView" }, { "cTable", "TSListView" }, { "dTable", "TSListView" }, { "eTable", "TSListView" },
                    { "fTables", "text:Quality measures" }, { "diagSeas", "text:stable seasonality" }, { "resSpectrum", "TSSpectrum" },
                    { "saSpectrum", "TSSpectrum" }, { "saHistory", "RevisionHistoryView" }, { "slidingSpans", "text:Sliding spans summary" },
                    { "seasSliding", "SlidingSpanView" }, { "arimaStability", "StabilityView" },
                });
                Assert.Subset(new HashSet<string>(Charted(doc)), new HashSet<string> { "Original series", "Final trend component", "Final seasonally adjusted series" });
                // the main table shows its values in G6; the D-tables view lists the tables by name, and the one
                // clicked shows in its grid, in G5
                KeyValuePair<double, string> value = FirstValue(Shown(doc, "mainTable"));
                Assert.Equal(value.Key.ToString("G6"), value.Value);
                Control tables = Shown(doc, "dTable");
                NPrileRix.TSList list = app.Invoke(() => DemetraApp.All(tables).OfType<NPrileRix.TSList>().Single());
                ListView rows = app.Invoke(() => (ListView)list.Presentation);
                DateTime deadline = DateTime.Now.AddSeconds(10);
                while (app.Invoke(() => rows.Items.Count) == 0 && DateTime.Now < deadline)
                    Thread.Sleep(100);
                Assert.Subset(new HashSet<string>(app.Invoke(() => rows.Items.Cast<ListViewItem>().Select(i => PrileRix.TSInfoTool.GetInfo((TS)i.Tag, list.Information[0])).ToList())),
                    new HashSet<string> { "D10", "D11", "D12", "D13" });
                app.Invoke(() =>
                {
                    rows.Items.Cast<ListViewItem>().First(i => ((TS)i.Tag).Moniker.Name == "D11").Selected = true;
                    Application.DoEvents();
                });
                Assert.Equal("D11", app.Invoke(() => DemetraApp.All(tables).OfType<TSGrid.TSGridView>().Single().TSCollection.Single().Moniker.Name));
                value = FirstValue(tables);
                Assert.Equal(value.Key.ToString("G5"), value.Value);
            }
            finally
            {
                Close(doc);
            }
        }

        /// <summary>
        /// Document > Specification > Current specification opens the specification dialog of the active document;
        /// a change applied there (no transformation in place of the log) is processed again and the result views
        /// show the new results.
        /// </summary>
        [Fact]
        public void SpecificationAppliedFromTheDialogRefreshesTheResults()
        {
            NUIDocument doc = New();
            try
            {
                Drop(doc, Series("spec", 9));
                Assert.Contains("log-transformed", Show(doc, "preprocessingSummary").Value);
                string name = app.Invoke(() => doc.Text);
                app.Click(name, "Specification", "Current specification");
                PrileRix.TramoSeats.TramoSeatsSpecDlg dlg = DemetraApp.WaitForm<PrileRix.TramoSeats.TramoSeatsSpecDlg>();
                Assert.NotNull(dlg);
                app.Invoke(() =>
                {
                    object transform = Field(Field(dlg, "specUI"), "m_transform");
                    transform.GetType().GetProperty("Function").SetValue(transform, CylaTec.TransformationFunction.None);
                    ((Button)Field(dlg, "okBn")).PerformClick();
                    ((Button)Field(dlg, "cancelBn")).PerformClick();
                });
                KeyValuePair<string, string> summary = Show(doc, "preprocessingSummary");
                Assert.Contains("Estimation span", summary.Value);
                Assert.DoesNotContain("log-transformed", summary.Value);
                Assert.Equal("DecompositionView", Show(doc, "mainCharts").Key);
            }
            finally
            {
                Close(doc);
            }
        }

        /// <summary>
        /// Document > Add to workspace puts the document in the workspace, where the workspace tree lists it, and
        /// locks it; the command is then disabled. (The test takes it out of the workspace again.)
        /// </summary>
        [Fact]
        public void AddToWorkspaceListsTheDocumentInTheWorkspaceTree()
        {
            NUIDocument doc = New();
            object ws = Workspace();
            object added = null;
            try
            {
                Drop(doc, Series("add", 9));
                string name = app.Invoke(() => doc.Text);
                app.Click(name, "Add to workspace");
                DateTime deadline = DateTime.Now.AddSeconds(10);
                System.Collections.IEnumerable docs = (System.Collections.IEnumerable)ws.GetType().GetProperty("TramoSeatsDocuments").GetValue(ws);
                while (added == null && DateTime.Now < deadline)
                {
                    Thread.Sleep(100);
                    added = app.Invoke(() => docs.Cast<object>().FirstOrDefault(d => d.GetType().GetProperty("Document").GetValue(d) == doc));
                }
                Assert.NotNull(added);
                TreeView tree = app.Invoke(() => DemetraApp.All(app.Form).OfType<Demetra.WorkspaceControl>().Single().Controls.OfType<TreeView>().First());
                Assert.Contains(name, app.Invoke(() => AllNodes(tree.Nodes).Select(t => t.Text).ToList()));
                Assert.True(((CylaTec.TimeSeries.SimpleTS.Series.ITSDocument)Field(doc.Client, "m_document")).IsLocked);
                Assert.False(app.MenuItem(name, "Add to workspace").Enabled);
            }
            finally
            {
                Close(doc);
                if (added != null)
                    app.Invoke(() => ws.GetType().GetMethod("Remove", new[] { added.GetType() }).Invoke(ws, new[] { added }));
                app.Invoke(() => Call(ws, "ResetDirty"));
            }
        }

        /// <summary>
        /// A series too short for TramoSeats (two years; three are needed): the code's error goes to the Logs panel
        /// and the document says the processing is invalid; the program goes on and a longer series dropped on the
        /// same document is processed.
        /// </summary>
        [Fact]
        public void TooShortASeriesLogsTheErrorAndTheProgramGoesOn()
        {
            NUIDocument doc = New();
            try
            {
                TS ts = Series("short", 2);
                Drop(doc, ts);
                KeyValuePair<string, string> shown = Show(doc, "mainSummary");
                Assert.Contains("Invalid processing", shown.Value);
                Assert.Contains(ts.Moniker.Name + ": Not enough observations", app.Invoke(() => LogText(app.Form)));
                Drop(doc, Series("long", 9));
                Assert.Equal("TramoSeatsSummary", Show(doc, "mainSummary").Key);
            }
            finally
            {
                Close(doc);
            }
        }

        /// <summary>
        /// The details of an item of a processing (a double click on it in a Multi-processing document) show the
        /// item's specification beside its results: TramoSeatsDetails or X12Details, after the default
        /// specification's method, with the result tree of a single analysis.
        /// </summary>
        [Fact]
        public void ItemDetailsShowTheResultsOfTheItem()
        {
            Close(New());
            int n = app.Invoke(() => app.Form.DockManager.DocumentManager.Documents.Length);
            app.Click("Seasonal adjustment", "Multi-processing", "New");
            DateTime deadline = DateTime.Now.AddSeconds(30);
            while (DateTime.Now < deadline && app.Invoke(() => app.Form.DockManager.DocumentManager.Documents.Length) == n)
                Thread.Sleep(100);
            NUIDocument doc = app.Invoke(() => app.Form.DockManager.DocumentManager.Documents.Last());
            Form details = null;
            try
            {
                object batch = Field(doc.Client, "processingUI");
                ListView items = (ListView)Field(batch, "rsltList");
                app.Invoke(() =>
                {
                    DragEventArgs e = new DragEventArgs(new CylaTec.Fmt.TSCollectionDataObject(Series("item", 9)), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
                    Call(batch, "rsltList_DragDrop", items, e);
                    items.Items[0].Selected = true;
                    items.Items[0].Focused = true;
                    Call(batch, "rsltList_DoubleClick", items, EventArgs.Empty);
                });
                details = (Form)Field(batch, "m_details");
                Assert.NotNull(details);
                Control d = app.Invoke(() => details.Controls[0]);
                Assert.Contains(d.GetType().Name, new[] { "TramoSeatsDetails", "X12Details" });
                Control ui = app.Invoke(() => DemetraApp.All(d).First(c => c is TSSAdvancedUI.TramoSeatsUI || c is TSSAdvancedUI.X12UI));
                Assert.Equal("DecompositionView", Show(ui, "mainCharts").Key);
                Assert.Equal("SArimaView", Show(ui, "arimaView").Key);
                Assert.Single(app.Invoke(() => DemetraApp.All(d).OfType<PropertyGrid>().ToList()));
            }
            finally
            {
                if (details != null)
                    app.Invoke(() => details.Close());
                // the processing is not in the workspace: closing it asks whether to add it (No)
                app.Form.BeginInvoke(new Action(() => app.Form.DockManager.DocumentManager.RemoveDocument(doc)));
                Form box = null;
                for (DateTime end = DateTime.Now.AddSeconds(30); box == null && DateTime.Now < end; Thread.Sleep(100))
                    box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox") && f.Visible);
                if (box != null)
                    box.Invoke(new Action(() => box.DialogResult = DialogResult.No));
            }
        }

        static IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode n in nodes)
            {
                yield return n;
                foreach (TreeNode c in AllNodes(n.Nodes))
                    yield return c;
            }
        }
    }
}
