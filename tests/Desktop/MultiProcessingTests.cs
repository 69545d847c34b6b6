using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CylaTec.Fmt;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;
using Xunit;

namespace Tests.Desktop
{
    /// <summary>
    /// Seasonal adjustment > Multi-processing: the wizard and New, Run, the items' status and priority, the
    /// document's Edit and Refresh commands, Generate output, Save and Add to workspace.
    /// </summary>
    [Collection("Desktop")]
    public class MultiProcessingTests
    {
        readonly DemetraApp app;

        public MultiProcessingTests(DemetraApp app)
        {
            this.app = app;
        }

        /// <summary>
        /// The wizard: series dropped on its selection, method, specification, items, then the finishing step
        /// (name, Add to workspace, Execute): the document opens in the workspace, runs, and each row shows the
        /// Valid status; Priority > Level-based and Log-based fill the priority column from the series' levels.
        /// </summary>
        [Fact]
        public void WizardBuildsAProcessingThatRunsAndShowsStatusAndPriority()
        {
            app.Click("Seasonal adjustment", "Multi-processing", "Wizard");
            Demetra.FormMultiAnalysisWizard w = DemetraApp.WaitForm<Demetra.FormMultiAnalysisWizard>();
            Assert.NotNull(w);
            w.Invoke(new Action(() =>
            {
                Control list = DemetraApp.All(w).OfType<NPrileRix.TSList>().First();
                Drop(DemetraApp.All(list).OfType<ListView>().First(), Series("wa", "wb", "wc"));
                ListView steps = Field<ListView>(w, "taskList");
                steps.Items[1].Selected = true;
                Field<RadioButton>(w, "nRadioButtonTramo").Checked = true;
                steps.Items[2].Selected = true;
                Control spec = Field<Control>(w, "specSelectionControl1");
                Field<RadioButton>(spec, "nRadioButtonExistingSpec").Checked = true;
                steps.Items[3].Selected = true;
                steps.Items[4].Selected = true;
                Field<TextBox>(w, "nameTB").Text = "MultiWizard";
                Field<CheckBox>(w, "nAdd").Checked = true;
                Field<Button>(w, "nOK").PerformClick();
            }));
            NUIDocument doc = WaitDocument("MultiWizard");
            ListView rows = Rows(doc);
            WaitProcessed(doc);
            Assert.Equal(new[] { "wa", "wb", "wc" }, Column(rows, 0));
            Assert.All(Column(rows, 3), s => Assert.Equal("Valid", s));
            app.Click("MultiWizard", "Priority", "Level-based");
            Assert.Equal(new[] { "3", "6", "10" }, Column(rows, 4));
            app.Click("MultiWizard", "Priority", "Log-based");
            Assert.Equal(new[] { "8", "9", "10" }, Column(rows, 4));
            Assert.Contains(WorkspaceProcessings(), n => n.StartsWith("MultiWizard"));
            Close(doc);
            NewWorkspace();
        }

        /// <summary>
        /// New, series dropped on the item list, Run; Edit > Copy then Paste adds copies of the selected items,
        /// Edit > Delete (answered Yes) removes the selected one, Edit > Cut moves one to the clipboard; Refresh >
        /// Concurrent adjustment, Current adjustment and Partial concurrent > Parameters (answered OK) re-run the
        /// items under their policy.
        /// </summary>
        [Fact]
        public void NewProcessingTakesDroppedSeriesAndItsEditAndRefreshCommandsWork()
        {
            // a drop takes the workspace's default specification: RSA5 made Active in the workspace tree
            bool setDefault = TSSAdvancedUI.SABatchUI.DefaultSpecification == null;
            if (setDefault)
                TreeCommand("Active", "Specifications", "TramoSeats", "RSA5");
            app.Click("Seasonal adjustment", "Multi-processing", "New");
            NUIDocument doc = WaitDocument(null);
            string name = doc.Text;
            ListView rows = Rows(doc);
            app.Invoke(() => Drop(rows, Series("na", "nb", "nc")));
            Assert.Equal(new[] { "Unprocessed", "Unprocessed", "Unprocessed" }, Column(rows, 3));
            app.Click(name, "Run");
            WaitProcessed(doc);
            Assert.All(Column(rows, 3), s => Assert.Equal("Valid", s));

            Select(rows, 0, 1);
            app.Click(name, "Edit", "Copy");
            app.Click(name, "Edit", "Paste");
            Assert.Equal(new[] { "na", "nb", "nc", "na", "nb" }, Column(rows, 0));
            Select(rows, 2);
            app.Click(name, "Edit", "Delete");
            Answer("Yes");
            Assert.Equal(new[] { "na", "nb", "na", "nb" }, Column(rows, 0));

            app.Click(name, "Refresh", "Concurrent adjustment");
            Answer("OK");
            WaitProcessed(doc);
            Assert.All(Column(rows, 2), s => Assert.Equal("Concurrent", s));
            Assert.All(Column(rows, 3), s => Assert.Equal("Valid", s));
            app.Click(name, "Refresh", "Current adjustment (partial)");
            Answer("OK");
            WaitProcessed(doc);
            Assert.All(Column(rows, 2), s => Assert.Equal("Current", s));
            app.Click(name, "Refresh", "Partial concurrent adjustment", "Parameters");
            Answer("OK");
            WaitProcessed(doc);
            Assert.All(Column(rows, 2), s => Assert.Equal("FreeParameters", s));

            Select(rows, 0);
            app.Click(name, "Edit", "Cut");
            Answer("Yes");
            Assert.Equal(new[] { "nb", "na", "nb" }, Column(rows, 0));
            app.Invoke(() => Clipboard.Clear());
            Close(doc);
            Answer("No");
            if (setDefault)
                TreeCommand("Active", "Specifications", "TramoSeats", "RSA5");
        }

        /// <summary>
        /// A processed document: Add to workspace lists it in the tree; Generate output with Csv, Csv matrix,
        /// Txt series and Excel checked, each with a folder typed in its properties, writes their files there
        /// (the output window closes once done); once the workspace is saved, a change then Save rewrites the
        /// processing's XML beside it and the tree shows it Saved.
        /// </summary>
        [Fact]
        public void ProcessingGeneratesItsOutputsAndIsAddedToTheWorkspaceAndSaved()
        {
            string tmp = Path.Combine(Path.GetTempPath(), "mp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(tmp);
            try
            {
                app.Click("Seasonal adjustment", "Multi-processing", "Wizard");
                Demetra.FormMultiAnalysisWizard w = DemetraApp.WaitForm<Demetra.FormMultiAnalysisWizard>();
                w.Invoke(new Action(() =>
                {
                    Drop(DemetraApp.All(DemetraApp.All(w).OfType<NPrileRix.TSList>().First()).OfType<ListView>().First(), Series("oa", "ob"));
                    ListView steps = Field<ListView>(w, "taskList");
                    steps.Items[1].Selected = true;
                    Field<RadioButton>(w, "nRadioButtonX12").Checked = true;
                    steps.Items[2].Selected = true;
                    Field<RadioButton>(Field<Control>(w, "specSelectionControl1"), "nRadioButtonExistingSpec").Checked = true;
                    steps.Items[3].Selected = true;
                    steps.Items[4].Selected = true;
                    Field<TextBox>(w, "nameTB").Text = "MultiOut";
                    Field<Button>(w, "nOK").PerformClick();
                }));
                NUIDocument doc = WaitDocument("MultiOut");
                WaitProcessed(doc);

                Assert.DoesNotContain(WorkspaceProcessings(), n => n.StartsWith("MultiOut"));
                app.Click("MultiOut", "Add to workspace");
                Assert.Contains(WorkspaceProcessings(), n => n.StartsWith("MultiOut"));

                app.Click("MultiOut", "Generate output");
                Form f = WaitForm("FormOutput");
                string[] outputs = { "Csv", "Csv matrix", "Txt series", "Excel" };
                f.Invoke(new Action(() =>
                {
                    // each output checked, its folder typed in its properties
                    CheckedListBox list = Field<CheckedListBox>(f, "m_list");
                    for (int i = 0; i < list.Items.Count; ++i)
                    {
                        string name = (string)list.Items[i];
                        list.SetItemChecked(i, outputs.Contains(name));
                        if (outputs.Contains(name))
                        {
                            list.SelectedIndex = i;
                            object cfg = Field<PropertyGrid>(f, "m_grid").SelectedObject;
                            cfg.GetType().GetProperty("Folder").SetValue(cfg, Path.Combine(tmp, name));
                        }
                    }
                    ((Button)f.AcceptButton).PerformClick();
                }));
                // the output window shows each output's progress and closes once all are written: the
                // workspace tree then shows the processing's Output state
                DateTime deadline = DateTime.Now.AddSeconds(60);
                while (DateTime.Now < deadline && !WorkspaceProcessings().Contains("MultiOut (Output)"))
                    Thread.Sleep(200);
                Assert.Contains("MultiOut (Output)", WorkspaceProcessings());
                // the window closes once every item is handed on: an output may still be writing its files (at its End)
                while (DateTime.Now < deadline && outputs.Any(o => !Directory.Exists(Path.Combine(tmp, o)) || Files(Path.Combine(tmp, o)).Length < (o == "Csv matrix" || o == "Excel" ? 1 : 6)))
                    Thread.Sleep(200);
                Thread.Sleep(500);
                Assert.Equal(new[] { "MultiOut_i.csv", "MultiOut_s.csv", "MultiOut_sa.csv", "MultiOut_t.csv", "MultiOut_y.csv", "MultiOut_ycal.csv" },
                    Files(Path.Combine(tmp, "Csv")));
                Assert.Equal(3, File.ReadAllLines(Path.Combine(tmp, "Csv matrix", "MultiOut_m.csv")).Length);
                Assert.Equal(new[] { "s1o.dta", "s1s.dta", "s1sa.dta", "s2o.dta", "s2s.dta", "s2sa.dta" }, Files(Path.Combine(tmp, "Txt series")));
                Assert.Equal(new[] { "MultiOut.xls" }, Files(Path.Combine(tmp, "Excel")));
                // Save writes the processing beside its saved workspace, once it has changed
                object workspace = typeof(Demetra.Form1).Assembly.GetType("Demetra.WorkspaceFactory").GetProperty("ActiveWorkspace").GetValue(null);
                app.Invoke(() => workspace.GetType().GetMethod("SaveAs").Invoke(workspace, new object[] { Path.Combine(tmp, "ws", "mpws.xml") }));
                string file = Directory.GetFiles(Path.Combine(tmp, "ws"), "MultiOut*", SearchOption.AllDirectories).Single();
                ToolStripItem label = Field<ToolStripItem>(Field<Control>(doc.Client, "processingUI"), "timestampLabel");
                Assert.StartsWith("Saved:", app.Invoke(() => label.Text));
                DateTime saved = File.GetLastWriteTimeUtc(file);
                app.Click("MultiOut", "Priority", "Log-based");
                Thread.Sleep(1100);
                app.Click("MultiOut", "Save");
                Assert.StartsWith("Saved:", app.Invoke(() => label.Text));
                Assert.True(File.GetLastWriteTimeUtc(file) > saved);
                Assert.Contains("MultiOut (Saved)", WorkspaceProcessings());
                Close(doc);
                NewWorkspace();
            }
            finally
            {
                Directory.Delete(tmp, true);
            }
        }

        #region helpers

        /// <summary>Monthly series over ten years (trend, seasonal wave, noise), one per name, at levels 100, 200, ...</summary>
        static TSCollectionDataObject Series(params string[] names)
        {
            TSCollection coll = TSFactory.Instance.CreateTSCollection(new TSMoniker(null, null, "sel"), null, new TS[0]);
            Random rnd = new Random(names.Length);
            int level = 0;
            foreach (string name in names)
            {
                double[] d = new double[120];
                level += 100;
                for (int i = 0; i < d.Length; ++i)
                    d[i] = level + 0.3 * i + 8 * Math.Sin(2 * Math.PI * i / 12) + rnd.NextDouble();
                coll.Add(TSFactory.Instance.CreateTS(new TSMoniker(null, null, name), null, new TSData(12, 2001, 0, d)));
            }
            return new TSCollectionDataObject(coll);
        }

        /// <summary>Hands the data to the control as a drop of the user does (enter, then drop).</summary>
        static void Drop(Control target, IDataObject data)
        {
            DragEventArgs e = new DragEventArgs(data, 0, 10, 10, DragDropEffects.Copy, DragDropEffects.Copy);
            Method(target, "OnDragEnter").Invoke(target, new object[] { e });
            Method(target, "OnDragDrop").Invoke(target, new object[] { e });
        }

        static string[] Files(string folder)
        {
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(Path.GetFileName).OrderBy(n => n).ToArray();
        }

        static Form WaitForm(string type)
        {
            DateTime deadline = DateTime.Now.AddSeconds(30);
            while (DateTime.Now < deadline)
            {
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(o => o.GetType().Name == type && o.IsHandleCreated && o.Visible);
                if (f != null)
                    return f;
                Thread.Sleep(100);
            }
            throw new TimeoutException("no " + type);
        }

        static MethodInfo Method(object o, string name)
        {
            return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        }

        static T Field<T>(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null)
                    return (T)f.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }

        /// <summary>The names under Multi-processing in the Workspace panel's tree.</summary>
        string[] WorkspaceProcessings()
        {
            return app.Invoke(() => DemetraApp.All(app.Form).OfType<TreeView>().SelectMany(t => Nodes(t.Nodes))
                .Where(n => n.Text == "Multi-processing").SelectMany(n => n.Nodes.Cast<TreeNode>()).Select(n => n.Text).ToArray());
        }

        /// <summary>Selects the node at the path in the Workspace panel's tree and clicks the command of its context menu.</summary>
        void TreeCommand(string label, params string[] path)
        {
            app.Invoke(() =>
            {
                TreeView tree = DemetraApp.All(app.Form).OfType<TreeView>().First(t => Nodes(t.Nodes).Any(n => n.Text == "Multi-processing"));
                TreeNodeCollection nodes = tree.Nodes[0].Nodes;
                TreeNode node = null;
                foreach (string p in path)
                {
                    node = nodes.Cast<TreeNode>().First(n => n.Text == p);
                    nodes = node.Nodes;
                }
                tree.SelectedNode = node;
                ContextMenuStrip menu = Field<ContextMenuStrip>(tree.Parent, "nContextMenu1");
                menu.Show(tree, 10, 10);
                ToolStripItem item = menu.Items.Cast<ToolStripItem>().First(i => DemetraApp.Label(i) == label);
                menu.Close();
                item.PerformClick();
            });
        }

        static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode n in nodes)
            {
                yield return n;
                foreach (TreeNode c in Nodes(n.Nodes))
                    yield return c;
            }
        }

        NDocumentManager Documents()
        {
            return Field<NDockManager>(app.Form, "nDockManager1").DocumentManager;
        }

        NUIDocument WaitDocument(string text)
        {
            DateTime deadline = DateTime.Now.AddSeconds(30);
            while (DateTime.Now < deadline)
            {
                NUIDocument d = app.Invoke(() => text == null ? Documents().ActiveDocument as NUIDocument : Documents().Documents.FirstOrDefault(x => x.Text == text));
                if (d != null)
                    return d;
                Thread.Sleep(100);
            }
            throw new TimeoutException("no document " + text);
        }

        /// <summary>The processing's item list (SABatchUI's rsltList) in the document.</summary>
        static ListView Rows(NUIDocument doc)
        {
            return Field<ListView>(Field<Control>(doc.Client, "processingUI"), "rsltList");
        }

        static SAProcessing Processing(NUIDocument doc)
        {
            return ((Demetra.MultiAnalysisView)doc.Client).Processing;
        }

        void WaitProcessed(NUIDocument doc)
        {
            Demetra.MultiAnalysisView v = (Demetra.MultiAnalysisView)doc.Client;
            DateTime deadline = DateTime.Now.AddSeconds(60);
            while (DateTime.Now < deadline && app.Invoke(() => v.IsRunning || !v.Processing.IsProcessed))
                Thread.Sleep(200);
            Thread.Sleep(300);
            Assert.True(app.Invoke(() => v.Processing.IsProcessed));
        }

        string[] Column(ListView rows, int i)
        {
            return app.Invoke(() => rows.Items.Cast<ListViewItem>().Select(r => r.SubItems[i].Text).ToArray());
        }

        /// <summary>Workspace > New, not saving the changes of the tests' workspace, so that the next test finds a clean one.</summary>
        void NewWorkspace()
        {
            app.Click("Workspace", "New");
            Answer("No", 3, false);
        }

        /// <summary>Answers the message box that the program shows (the button of the label).</summary>
        static void Answer(string button, int seconds = 20, bool required = true)
        {
            DateTime deadline = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < deadline)
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
                if (box != null)
                {
                    box.Invoke(new Action(() => DemetraApp.All(box).OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick()));
                    // the code after the box goes on once the box's own loop has ended
                    while (!box.IsDisposed && box.Visible && DateTime.Now < deadline.AddSeconds(10))
                        Thread.Sleep(50);
                    Thread.Sleep(500);
                    return;
                }
                Thread.Sleep(100);
            }
            if (required)
                throw new TimeoutException("no message box");
        }

        void Select(ListView rows, params int[] idx)
        {
            app.Invoke(() =>
            {
                foreach (ListViewItem r in rows.Items)
                    r.Selected = idx.Contains(r.Index);
            });
        }

        void Close(NUIDocument doc)
        {
            // closing may ask a question (a box on the window's thread): the caller answers it
            app.Form.BeginInvoke(new Action(() => Documents().RemoveDocument(doc)));
            Thread.Sleep(300);
        }

        #endregion
    }
}
