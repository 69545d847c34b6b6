using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;
using Demetra;
using TRS = CylaTec.SeasonalAdjustment.TramoSeats;
using Xunit;

namespace Tests.Desktop
{
    /// <summary>
    /// Workspace and seasonal-adjustment specification jobs of the desktop program, driven from its menus
    /// and its workspace tree.
    /// </summary>
    [Collection("Desktop")]
    public class WorkspaceTests : IDisposable
    {
        readonly DemetraApp app;
        readonly string dir = Path.Combine(Path.GetTempPath(), "wks-" + Guid.NewGuid().ToString("N"));

        public WorkspaceTests(DemetraApp app)
        {
            this.app = app;
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // a clean workspace: the next Workspace > New asks nothing
            app.Invoke(() => WorkspaceFactory.ActiveWorkspace.ResetDirty());
            try { Directory.Delete(dir, true); } catch { }
        }

        static TreeView Tree(DemetraApp app)
        {
            return app.Invoke(() => DemetraApp.All(app.Form).OfType<WorkspaceControl>().First().Controls.OfType<TreeView>().First());
        }

        /// <summary>Workspace > New, on a clean workspace.</summary>
        void NewWorkspace()
        {
            string old = app.Invoke(() => { WorkspaceFactory.ActiveWorkspace.ResetDirty(); return WorkspaceFactory.ActiveWorkspace.Name; });
            app.Click("Workspace", "New");
            Wait(() => WorkspaceFactory.ActiveWorkspace.Name != old);
        }

        void Wait(Func<bool> cond, int seconds = 20)
        {
            DateTime deadline = DateTime.Now.AddSeconds(seconds);
            while (!app.Invoke(cond))
            {
                Assert.True(DateTime.Now < deadline, "timed out");
                Thread.Sleep(100);
            }
        }

        static TS Series(string name)
        {
            double[] d = new double[72];
            for (int i = 0; i < d.Length; ++i)
                d[i] = 100 + i + 10 * Math.Sin(2 * Math.PI * i / 12);
            return TSFactory.Instance.CreateTS(new TSMoniker(null, null, name), null, new TSData(12, 2001, 0, d));
        }

        static string[] Children(TreeNode n)
        {
            return n.Nodes.Cast<TreeNode>().Select(c => c.Text).ToArray();
        }

        /// <summary>
        /// Workspace > Save As takes the file from its SaveFileDialog (under Mono a form of the program):
        /// the test types the name in the dialog and presses its Save button, as the user does.
        /// </summary>
        void AnswerFileDialog(string file)
        {
            Form dlg = null;
            DateTime deadline = DateTime.Now.AddSeconds(20);
            while (dlg == null && DateTime.Now < deadline)
            {
                Thread.Sleep(200);
                dlg = app.Invoke(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && DemetraApp.All(f).OfType<ComboBox>().Any() && f.Text.Length > 0 && !(f is Demetra.Form1)));
            }
            Assert.NotNull(dlg);
            app.Invoke(() =>
            {
                ComboBox name = DemetraApp.All(dlg).OfType<ComboBox>().First(c => c.Name == "fileNameComboBox" || c.DropDownStyle == ComboBoxStyle.DropDown);
                name.Text = file;
                Button ok = DemetraApp.All(dlg).OfType<Button>().First(b => b.Text.Replace("&", "") == "Save" || b.Text.Replace("&", "") == "Open");
                ok.PerformClick();
            });
        }

        [Fact]
        public void NewSaveAsOpenFromRecentListAndSave()
        {
            NewWorkspace();
            string file = Path.Combine(dir, "wks1.xml");
            app.Invoke(() =>
            {
                Workspace ws = WorkspaceFactory.ActiveWorkspace;
                ws.NewTramoSeatsSpec((TRS.Specification)TRS.Specification.RSA5.Clone());
                TramoSeatsDocument doc = new TramoSeatsDocument();
                doc.Set(Series("s1"), TRS.Specification.RSA4);
                ws.NewTramoSeats(doc);
                SAProcessing p = new SAProcessing();
                p.Add(new SAItem(TRS.Specification.RSA4, Series("s2")));
                ws.NewSAProcessing(p);
            });
            app.Click("Workspace", "Save AS");
            AnswerFileDialog(file);
            Wait(() => WorkspaceFactory.ActiveWorkspace.Filename == file && !WorkspaceFactory.ActiveWorkspace.IsDirty);
            // the workspace file (XmlWorkspace) and its folder of element files (TSSXml formats)
            Assert.Contains("demetraWorkspace", File.ReadAllText(file));
            Assert.Single(Directory.GetFiles(Path.Combine(dir, "wks1", "TramoSeatsSpec")));
            Assert.Single(Directory.GetFiles(Path.Combine(dir, "wks1", "TramoSeatsDoc")));
            Assert.Single(Directory.GetFiles(Path.Combine(dir, "wks1", "SAProcessing")));

            // New closes it (it goes into the recent list), the recent item opens it again
            NewWorkspace();
            app.Click("Workspace", "Recent Workspaces", file);
            Wait(() => WorkspaceFactory.ActiveWorkspace.Name == "wks1");
            TreeView tree = Tree(app);
            app.Invoke(() =>
            {
                WorkspaceControl c = DemetraApp.All(app.Form).OfType<WorkspaceControl>().First();
                Assert.Equal("wks1", tree.Nodes[0].Text);
                Assert.Contains(Children(c.m_TramoSeatsSpecNode), t => t.StartsWith("TramoSeatsSpec-"));
                Assert.Contains("RSA5", Children(c.m_TramoSeatsSpecNode));
                Assert.Contains("X11", Children(c.m_X12SpecNode));
                Assert.Single(Children(c.m_TramoSeatsDocNode));
                Assert.Single(Children(c.m_ProcessingNode));
                Assert.Contains("Default", Children(c.m_CalNode));
                Assert.NotNull(c.m_UserVarNode.Tag);
            });

            // Save writes a change into the same folder
            app.Invoke(() => WorkspaceFactory.ActiveWorkspace.NewTramoSeatsSpec((TRS.Specification)TRS.Specification.RSA3.Clone()));
            app.Click("Workspace", "Save");
            Wait(() => !WorkspaceFactory.ActiveWorkspace.IsDirty);
            Assert.Equal(2, Directory.GetFiles(Path.Combine(dir, "wks1", "TramoSeatsSpec")).Length);
            Assert.Equal(2, Workspace.LoadNew(file).tramoseatsSpecs.Length);
        }
    }
}
