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
        /// (name, Add to workspace, Execute): the document opens, runs, and each row shows the Valid status;
        /// Priority > Level-based fills the priority column.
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
            Assert.All(Column(rows, 4), s => Assert.True(int.Parse(s) >= 0));
            Shot("m2");
            Assert.Contains(WorkspaceProcessings(), n => n.StartsWith("MultiWizard"));
            Close(doc);
        }

        #region helpers
        static void Shot(string name) { Thread.Sleep(1000); System.Diagnostics.Process.Start("import", "-window root /tmp/" + name + ".png").WaitForExit(); }

        /// <summary>Monthly series over ten years (trend, seasonal wave, noise), one per name.</summary>
        static TSCollectionDataObject Series(params string[] names)
        {
            TSCollection coll = TSFactory.Instance.CreateTSCollection(new TSMoniker(null, null, "sel"), null, new TS[0]);
            Random rnd = new Random(names.Length);
            foreach (string name in names)
            {
                double[] d = new double[120];
                for (int i = 0; i < d.Length; ++i)
                    d[i] = 100 + 0.3 * i + 8 * Math.Sin(2 * Math.PI * i / 12) + rnd.NextDouble();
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
                NUIDocument d = app.Invoke(() => Documents().Documents.FirstOrDefault(x => x.Text == text));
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

        /// <summary>Answers the message box that the program shows (the button of the label).</summary>
        static void Answer(string button)
        {
            DateTime deadline = DateTime.Now.AddSeconds(20);
            while (DateTime.Now < deadline)
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible);
                if (box != null)
                {
                    box.Invoke(new Action(() => DemetraApp.All(box).OfType<Button>().First(b => b.Text.Replace("&", "") == button).PerformClick()));
                    return;
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("no message box");
        }

        void Close(NUIDocument doc)
        {
            app.Invoke(() => Documents().RemoveDocument(doc));
        }

        #endregion
    }
}
