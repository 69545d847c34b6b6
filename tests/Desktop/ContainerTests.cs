using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CylaTec.Fmt;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;
using Nevron.UI.WinForm.Controls;
using Xunit;

namespace Tests.Desktop
{
    /// <summary>
    /// Tools > Container documents, Tools > Tool Window tools, spectral analysis and the clipboard, fed with series
    /// the way a browser hands them on (a drop of its data object, its SelectedTS event).
    /// </summary>
    [Collection("Desktop")]
    public class ContainerTests
    {
        readonly DemetraApp app;

        public ContainerTests(DemetraApp app)
        {
            this.app = app;
        }

        /// <summary>A monthly series of nine years: trend, seasonal wave and noise.</summary>
        static TS Series(string name, int seed)
        {
            Random rnd = new Random(seed);
            double[] x = new double[108];
            for (int i = 0; i < x.Length; ++i)
                x[i] = Math.Round(100 + 0.4 * i + 10 * Math.Sin(2 * Math.PI * i / 12) + 2 * rnd.NextDouble(), 3);
            return TSFactory.Instance.CreateTS(new TSMoniker(null, null, name), null, new TSData(new TSPeriod(12, 2001, 0), x));
        }

        static TSCollection Collection(params TS[] s)
        {
            TSCollection c = TSFactory.Instance.CreateTSCollection();
            foreach (TS t in s)
                c.Add(t);
            return c;
        }

        /// <summary>Drops the data object on the control, as the window system does at the end of a drag.</summary>
        static DragDropEffects Drop(Control target, IDataObject data)
        {
            DragEventArgs e = new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.None);
            foreach (string m in new[] { "OnDragEnter", "OnDragDrop" })
                typeof(Control).GetMethod(m, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { e });
            return e.Effect;
        }

        /// <summary>Clicks the menu item and returns the document it added.</summary>
        NUIDocument Open(params string[] path)
        {
            int before = app.Invoke(() => app.Form.DockManager.DocumentManager.Documents.Length);
            app.Click(path);
            DateTime deadline = DateTime.Now.AddSeconds(20);
            while (DateTime.Now < deadline)
            {
                NUIDocument[] docs = app.Invoke(() => app.Form.DockManager.DocumentManager.Documents);
                if (docs.Length > before)
                    return docs.Last();
                Thread.Sleep(100);
            }
            throw new TimeoutException("no document from " + string.Join(" > ", path));
        }

        void Close(NUIDocument doc)
        {
            app.Invoke(() => app.Form.DockManager.DocumentManager.RemoveDocument(doc));
        }

        /// <summary>Sends the series as a browser does when its user selects it.</summary>
        void Select(TS ts)
        {
            app.Invoke(() => typeof(NTSBrowsers.Browsers).GetMethod("browser_SelectedTS", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(app.Form.Browsers, new object[] { ts }));
        }

        /// <summary>Points drawn by the charts inside the control: one count per series with points.</summary>
        static int[] Points(Control root)
        {
            return DemetraApp.All(root).OfType<Nevron.Chart.WinForm.NChartControl>()
                .SelectMany(c => c.Charts.Cast<Nevron.Chart.NChart>())
                .SelectMany(c => c.Series.OfType<Nevron.Chart.NSeries>())
                .Select(s => s.Values.Count).Where(n => n > 0).ToArray();
        }

        /// <summary>For each periodogram inside the control: the top of the y range its chart was last painted with
        /// (the chart keeps it; an empty chart is painted 0..1) and the top of its curve.</summary>
        static double[][] PeriodogramTops(Control root)
        {
            FieldInfo painted = typeof(Nevron.Chart.NChart).GetField("YRange", BindingFlags.NonPublic | BindingFlags.Instance);
            return DemetraApp.All(root).OfType<LORVOTRA.PeriodogramView>().Select(p => ((Nevron.Chart.WinForm.NChartControl)p.Presentation).Charts[0])
                .Select(c => new[] { ((Nevron.GraphicsCore.NRange1DD)painted.GetValue(c)).End,
                    c.Series.Cast<Nevron.Chart.NSeries>().SelectMany(s => s.Values.Cast<double>()).DefaultIfEmpty(double.NaN).Max() }).ToArray();
        }

        /// <summary>Opens the tool from Tools > Tool Window, connects it to the browsers and returns it.</summary>
        Demetra.DemetraTool OpenTool(string caption, params string[] path)
        {
            app.Click(new[] { "Tools", "Tool Window" }.Concat(path).ToArray());
            Demetra.DemetraTool tool = null;
            DateTime deadline = DateTime.Now.AddSeconds(20);
            while (tool == null && DateTime.Now < deadline)
            {
                Thread.Sleep(100);
                tool = app.Invoke(() => Application.OpenForms.OfType<Demetra.DemetraTool>().FirstOrDefault(f => f.Text == caption && f.Visible));
            }
            Assert.NotNull(tool);
            // the user's click on the tool activates it (Xvfb has no window manager that raises Activated)
            app.Invoke(() => typeof(Form).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tool, new object[] { EventArgs.Empty }));
            app.Click("Tools", "Tool Window", "Connect to browsers");
            deadline = DateTime.Now.AddSeconds(10);
            while (!app.Invoke(() => tool.IsConnected) && DateTime.Now < deadline)
                Thread.Sleep(100);
            Assert.True(app.Invoke(() => tool.IsConnected), caption + " not connected");
            return tool;
        }

        /// <summary>
        /// Reads on the window's thread until the value is done (10 s at most) and returns the last read: series changes
        /// reach the views through the series factory's notifications, which may come later on that thread.
        /// </summary>
        T Soon<T>(Func<T> read, Func<T, bool> done)
        {
            DateTime deadline = DateTime.Now.AddSeconds(10);
            T v = app.Invoke(read);
            while (!done(v) && DateTime.Now < deadline)
            {
                Thread.Sleep(100);
                v = app.Invoke(read);
            }
            return v;
        }

        static string Cell(SourceGrid.Grid g, int r, int c)
        {
            return g[r, c] == null || g[r, c].Value == null ? null : g[r, c].Value.ToString();
        }

        /// <summary>
        /// Tools > Container: each document takes the two series of a browser's drop and shows them (chart lines,
        /// grid columns, list rows, growth bars).
        /// </summary>
        [Fact]
        public void ContainersTakeDroppedSeries()
        {
            TS a = Series("alpha", 1), b = Series("beta", 2);
            foreach (string label in new[] { "Chart", "Grid", "List", "Growth Chart" })
            {
                NUIDocument doc = Open("Tools", "Container", label);
                try
                {
                    NPrileRix.ATSCollectionView view = (NPrileRix.ATSCollectionView)doc.Client;
                    DragDropEffects effect = app.Invoke(() => Drop(view.Presentation, new TSCollectionDataObject(Collection(a, b))));
                    Assert.Equal(DragDropEffects.Copy, effect);
                    Assert.Equal(new[] { "alpha", "beta" }, app.Invoke(() => view.TSCollection.Select(t => t.Moniker.Name).ToArray()));
                    switch (label)
                    {
                        case "Grid":
                            SourceGrid.Grid g = (SourceGrid.Grid)view.Presentation;
                            Assert.Equal(new[] { "alpha", "beta", "109" }, Soon(() => new[] { Cell(g, 0, 1), Cell(g, 0, 2), g.RowsCount.ToString() }, v => v[0] != null));
                            Assert.Equal(a.TSData[0].ToString(), app.Invoke(() => Cell(g, 1, 1)));
                            break;
                        case "List":
                            Assert.Equal(new[] { "alpha", "beta" }, Soon(() => DemetraApp.All(view).OfType<ListView>().Single()
                                .Items.Cast<ListViewItem>().Select(i => ((TS)i.Tag).Moniker.Name).ToArray(), v => v.Length == 2));
                            break;
                        case "Chart":
                            Assert.Equal(new[] { 108, 108 }, Soon(() => Points(view), v => v.Length == 2));
                            break;
                        default:
                            Assert.NotEmpty(Soon(() => Points(view), v => v.Length > 0));
                            break;
                    }
                }
                finally
                {
                    Close(doc);
                }
            }
        }

        /// <summary>
        /// The grid document's menu: Transpose puts the series in rows, Reverse chronology puts the last period first.
        /// </summary>
        [Fact]
        public void GridTransposesAndReversesChronology()
        {
            TS a = Series("alpha", 3), b = Series("beta", 4);
            NUIDocument doc = Open("Tools", "Container", "Grid");
            try
            {
                TSGrid.TSGridView view = (TSGrid.TSGridView)doc.Client;
                SourceGrid.Grid g = (SourceGrid.Grid)view.Presentation;
                app.Invoke(() => Drop(g, new TSCollectionDataObject(Collection(a, b))));
                Soon(() => g.RowsCount, v => v > 0);
                app.Click("Grid", "Transpose");
                app.Invoke(() => Application.DoEvents());
                Assert.Equal(new[] { "alpha", "beta", a.TSData.Domain.Start.ToString() }, Soon(() => new[] { Cell(g, 1, 0), Cell(g, 2, 0), Cell(g, 0, 1) }, v => v[0] == "alpha"));
                app.Click("Grid", "Reverse chronology");
                app.Invoke(() => Application.DoEvents());
                Assert.Equal(new[] { a.TSData.Domain.LastPeriod.ToString(), a.TSData[107].ToString(), b.TSData[107].ToString() },
                    Soon(() => new[] { Cell(g, 0, 1), Cell(g, 1, 1), Cell(g, 2, 1) }, v => v[0] == a.TSData.Domain.LastPeriod.ToString()));
            }
            finally
            {
                Close(doc);
            }
        }

        /// <summary>
        /// Clipboard: Copy all in one grid puts the collection on the clipboard (as series and as text, XML and Excel
        /// formats); Paste in another grid takes it.
        /// </summary>
        [Fact]
        public void ClipboardCarriesSeriesBetweenContainers()
        {
            TS a = Series("alpha", 5), b = Series("beta", 6);
            NUIDocument from = Open("Tools", "Container", "Grid");
            NUIDocument to = null;
            try
            {
                TSGrid.TSGridView source = (TSGrid.TSGridView)from.Client;
                app.Invoke(() => Drop(source.Presentation, new TSCollectionDataObject(Collection(a, b))));
                app.Click("Grid", "Copy all");
                app.Invoke(() => Application.DoEvents());
                string[] formats = app.Invoke(() => Clipboard.GetDataObject().GetFormats());
                Assert.Subset(new System.Collections.Generic.HashSet<string>(formats),
                    new System.Collections.Generic.HashSet<string> { DataFormats.Text, TSSFormats.XmlFmt, TSSFormats.ExcelFmt });
                foreach (string f in new[] { DataFormats.Text, TSSFormats.XmlFmt, TSSFormats.ExcelFmt })
                {
                    object data = app.Invoke(() => Clipboard.GetDataObject().GetData(f));
                    System.IO.Stream stream = data as System.IO.Stream;
                    if (stream != null)
                        stream.Seek(0, System.IO.SeekOrigin.Begin);
                    string payload = stream != null ? new System.IO.StreamReader(stream).ReadToEnd() : Convert.ToString(data);
                    Assert.Contains("alpha", payload);
                    Assert.Contains("beta", payload);
                }

                to = Open("Tools", "Container", "Grid");
                TSGrid.TSGridView target = (TSGrid.TSGridView)to.Client;
                app.Click("Grid", "Paste");
                app.Invoke(() => Application.DoEvents());
                Assert.Equal(new[] { "alpha", "beta" }, Soon(() => target.TSCollection.Select(t => t.Moniker.Name).ToArray(), v => v.Length == 2));
                Assert.Equal(b.TSData.Values.InternalStorage(), app.Invoke(() => target.TSCollection[1].TSData.Values.InternalStorage()));
            }
            finally
            {
                Close(from);
                if (to != null)
                    Close(to);
            }
        }

        /// <summary>
        /// Tools > Tool Window: TS Properties, Chart, Growth Chart and Seasonal chart, connected to the browsers, show
        /// the series a browser selects.
        /// </summary>
        [Fact]
        public void ToolWindowsFollowBrowserSelection()
        {
            TS a = Series("alpha", 7);
            foreach (string[] t in new[] { new[] { "TS Properties", "TS Properties" }, new[] { "TS Chart", "Chart" },
                new[] { "Growth Chart", "Growth Chart" }, new[] { "Seasonal chart", "Seasonal chart" } })
            {
                Demetra.DemetraTool tool = OpenTool(t[0], t[1]);
                try
                {
                    Select(a);
                    app.Invoke(() => Application.DoEvents());
                    Assert.NotEmpty(Soon(() => Points(tool), v => v.Length > 0));
                    if (t[0] == "TS Properties")
                        Assert.Contains("Number of observations: 108", Soon(() => DemetraApp.All(tool).OfType<TreeView>()
                            .SelectMany(v => v.Nodes.Cast<TreeNode>()).SelectMany(n => n.Nodes.Cast<TreeNode>()).Select(n => n.Text).ToArray(),
                            v => v.Contains("Number of observations: 108")));
                }
                finally
                {
                    app.Invoke(() => tool.Close());
                }
            }
            Select(null);
        }

        /// <summary>
        /// Tools > Tool Window > Spectral analysis (Periodogram, Auto-regressive spectrum) and Differencing compute on the
        /// series a browser selects; the periodograms (that of Differencing too) are drawn with it at once, not on a resize.
        /// </summary>
        [Fact]
        public void SpectralToolsComputeOnSelectedSeries()
        {
            TS a = Series("alpha", 8);
            foreach (string[] t in new[] { new[] { "Periodogram", "Spectral Analysis", "Periodogram" },
                new[] { "Auto-Regressive Spectrum", "Spectral Analysis", "Auto-Regressive spectrum" }, new[] { "Differencing", "Differencing" } })
            {
                Demetra.DemetraTool tool = OpenTool(t[0], t.Skip(1).ToArray());
                try
                {
                    Select(a);
                    app.Invoke(() => Application.DoEvents());
                    Assert.NotEmpty(Soon(() => Points(tool), v => v.Length > 0));
                    if (t[0] != "Auto-Regressive Spectrum")
                    {
                        double[][] tops = Soon(() => PeriodogramTops(tool), v => v.Length > 0 && v.All(p => p[0] == p[1]));
                        Assert.NotEmpty(tops);
                        Assert.All(tops, p => Assert.Equal(p[1], p[0]));
                    }
                    if (t[0] == "Differencing")
                    {
                        LORVOTRA.DifferencingTool d = app.Invoke(() => DemetraApp.All(tool).OfType<LORVOTRA.DifferencingTool>().Single());
                        Assert.NotNull(Soon(() => d.DifferencedSeries, v => v != null));
                    }
                }
                finally
                {
                    app.Invoke(() => tool.Close());
                }
            }
            Select(null);
        }

        /// <summary>
        /// The residuals summary of an airline model (2 hyper-parameters) with 2 Ljung-Box lags (no plain test, the
        /// seasonal one kept) lists Durbin-Watson and the seasonal test. Its browser has no document under Mono, so the
        /// test set is handed to the view and the summary built into a stream as DisplayRslts builds it.
        /// </summary>
        [Fact]
        public void ResidualsSummaryShowsSeasonalLjungBoxWithoutThePlainOne()
        {
            TSData data = Series("resid", 5).TSData;
            string html = app.Invoke(() =>
            {
                LORVOTRA.ResidualsStatsView view = new LORVOTRA.ResidualsStatsView();
                typeof(LORVOTRA.ResidualsStatsView).GetField("m_stats", BindingFlags.NonPublic | BindingFlags.Instance)
                    .SetValue(view, new CylaTec.Stats.NIIDTest(data.Values, data.Start.Frequency, 2, true));
                view.LjungBoxCount = 2;
                CylaTec.Utilities.HTMLStream stream = new CylaTec.Utilities.HTMLStream();
                typeof(LORVOTRA.ResidualsStatsView).GetMethod("showindependencesummary", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(view, new object[] { stream });
                view.Dispose();
                return stream.ToString();
            });
            Assert.Contains("Durbin-Watson", html);
            Assert.Contains("Ljunk-Box on seasonality(3)", html);
            Assert.DoesNotContain("Ljunk-Box(", html);
        }
    }
}
