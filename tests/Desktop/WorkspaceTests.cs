using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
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

        /// <summary>
        /// Workspace > New gives an empty workspace; with a specification, a Tramo-Seats document and a processing
        /// (added through the workspace methods that the program's New/Add-to-workspace commands call), Save As
        /// (its file dialog answered) writes the workspace file and one element file per item; New puts it into
        /// Recent Workspaces, whose item opens it again with its tree (specifications, single and multi
        /// processing, calendars, user variables); Save writes a later change into the same folder, and Save As
        /// of the opened workspace carries its element files to the new folder.
        /// </summary>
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

            // Save As of a workspace read from disk carries its (not loaded) elements' files to the new folder
            string copy = Path.Combine(dir, "wks1b.xml");
            app.Click("Workspace", "Save AS");
            AnswerFileDialog(copy);
            Wait(() => WorkspaceFactory.ActiveWorkspace.Filename == copy && !WorkspaceFactory.ActiveWorkspace.IsDirty);
            Assert.Equal(2, Directory.GetFiles(Path.Combine(dir, "wks1b", "TramoSeatsSpec")).Length);
            Assert.Single(Directory.GetFiles(Path.Combine(dir, "wks1b", "TramoSeatsDoc")));
            Assert.Single(Directory.GetFiles(Path.Combine(dir, "wks1b", "SAProcessing")));
        }

        /// <summary>Clicks a command of the workspace tree's context menu on the node, as a right click does.</summary>
        void TreeCommand(Func<WorkspaceControl, TreeNode> node, string command)
        {
            app.Invoke(() =>
            {
                WorkspaceControl c = DemetraApp.All(app.Form).OfType<WorkspaceControl>().First();
                TreeView tree = c.Controls.OfType<TreeView>().First();
                tree.SelectedNode = node(c);
                // the tree's right-button MouseUp shows the control's context menu (nContextMenu1)
                typeof(Control).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tree, new object[] { new MouseEventArgs(MouseButtons.Right, 1, 10, 10, 0) });
                ContextMenuStrip menu = (ContextMenuStrip)typeof(WorkspaceControl).GetField("nContextMenu1", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(c);
                Assert.True(menu.Visible);
                ToolStripItem item = menu.Items.Cast<ToolStripItem>().First(i => DemetraApp.Label(i) == command);
                menu.Close();
                app.Form.BeginInvoke(new Action(() => item.PerformClick()));
            });
        }

        /// <summary>
        /// Workspace > Edit > Calendars: a national calendar with a fixed holiday is added in the calendars
        /// dialog (the test sets on its grid object what the grid's array editors set); Edit > User variables
        /// opens the variables document, which takes a dropped series (VariablesView.Add, what its drop and
        /// Paste call). Both are saved with the workspace, come back when it is opened, and Import > Calendars /
        /// User variables read them into another workspace.
        /// </summary>
        [Fact]
        public void CalendarsAndUserVariablesAreEditedSavedAndImported()
        {
            NewWorkspace();
            app.Click("Workspace", "Edit", "Calendars");
            PrileRix.PropertiesDlg dlg = DemetraApp.WaitForm<PrileRix.PropertiesDlg>();
            Assert.NotNull(dlg);
            app.Invoke(() =>
            {
                PrileRix.Calendars.CalendarManagerProperties mgr = (PrileRix.Calendars.CalendarManagerProperties)dlg.SelectedObject;
                PrileRix.Calendars.NationalCalendarProperties cal = new PrileRix.Calendars.NationalCalendarProperties();
                cal.Name = "Belgium";
                PrileRix.Calendars.FixedDayProperties day = new PrileRix.Calendars.FixedDayProperties();
                day.Day = 21;
                day.Month = Month.July;
                cal.FixedDays = new[] { day };
                mgr.NationalCalendars = mgr.NationalCalendars.Concat(new[] { cal }).ToArray();
                DemetraApp.All(dlg).OfType<Button>().First(b => b.Text == "OK").PerformClick();
            });
            Wait(() => Children(DemetraApp.All(app.Form).OfType<WorkspaceControl>().First().m_CalNode).Contains("Belgium"));

            app.Click("Workspace", "Edit", "User variables");
            Wait(() => DemetraApp.All(app.Form).OfType<VariablesView>().Any());
            app.Invoke(() =>
            {
                VariablesView view = DemetraApp.All(app.Form).OfType<VariablesView>().First();
                view.Add(new CylaTec.Fmt.TSCollectionDataObject(Series("x1")));
                Assert.Single(DemetraApp.All(view).OfType<ListView>().First().Items);
            });

            string file = Path.Combine(dir, "wks2.xml");
            app.Click("Workspace", "Save AS");
            AnswerFileDialog(file);
            Wait(() => WorkspaceFactory.ActiveWorkspace.Filename == file && !WorkspaceFactory.ActiveWorkspace.IsDirty);
            string calFile = Directory.GetFiles(Path.Combine(dir, "wks2", "Calendars")).Single();
            string varFile = Directory.GetFiles(Path.Combine(dir, "wks2", "Variables")).Single();

            // Workspace > Open reads them back
            NewWorkspace();
            app.Click("Workspace", "Open");
            AnswerFileDialog(file);
            Wait(() => WorkspaceFactory.ActiveWorkspace.Name == "wks2");
            app.Invoke(() =>
            {
                Workspace ws = WorkspaceFactory.ActiveWorkspace;
                Assert.Contains("Belgium", ws.Calendars.Names());
                Assert.Single(ws.Variables.Names());
                Assert.Contains("Belgium", Children(DemetraApp.All(app.Form).OfType<WorkspaceControl>().First().m_CalNode));
            });

            // Import into a new workspace
            NewWorkspace();
            app.Click("Workspace", "Import", "Calendars");
            AnswerFileDialog(calFile);
            Wait(() => WorkspaceFactory.ActiveWorkspace.Calendars.Contains("Belgium"));
            app.Click("Workspace", "Import", "User variables");
            AnswerFileDialog(varFile);
            Wait(() => WorkspaceFactory.ActiveWorkspace.Variables.Names().Length == 1);
            CloseDocuments();
        }

        void CloseDocuments()
        {
            app.Invoke(() =>
            {
                foreach (var d in WorkspaceFactory.DocumentManager.Documents)
                    WorkspaceFactory.DocumentManager.RemoveDocument(d);
            });
        }

        /// <summary>
        /// Seasonal adjustment > Specifications > Tramo-Seats / X12: the new specification's dialog opens, the
        /// transformation is set to log on its grid and OK adds it to the workspace, which saves it; Clone
        /// and Delete in the tree's context menu add a copy and remove it.
        /// </summary>
        [Fact]
        public void NewSpecificationsAreChangedSavedClonedAndDeleted()
        {
            NewWorkspace();
            app.Click("Seasonal adjustment", "Specifications", "Tramo-Seats specification");
            SetLogAndOk(DemetraApp.WaitForm<PrileRix.TramoSeats.TramoSeatsSpecDlg>());
            app.Click("Seasonal adjustment", "Specifications", "X12 specifications");
            SetLogAndOk(DemetraApp.WaitForm<PrileRix.X12.X12SpecDlg>());
            Wait(() => WorkspaceFactory.ActiveWorkspace.X12Specifications.Cast<WKSX12Spec>().Count(x => !x.IsSystem) == 1
                && WorkspaceFactory.ActiveWorkspace.TramoSeatsSpecifications.Cast<WKSTramoSeatsSpec>().Count(x => !x.IsSystem) == 1);

            string file = Path.Combine(dir, "wks3.xml");
            app.Click("Workspace", "Save AS");
            AnswerFileDialog(file);
            Wait(() => WorkspaceFactory.ActiveWorkspace.Filename == file && !WorkspaceFactory.ActiveWorkspace.IsDirty);
            app.Invoke(() =>
            {
                TSContext ctx = WorkspaceFactory.ActiveWorkspace.Context;
                string trs = Directory.GetFiles(Path.Combine(dir, "wks3", "TramoSeatsSpec")).Single();
                Assert.Equal(CylaTec.TransformationFunction.Log, WKSTramoSeatsSpec.LoadFile(trs, ctx).Transform.Function);
                string x12 = Directory.GetFiles(Path.Combine(dir, "wks3", "X12Spec")).Single();
                Assert.Equal(CylaTec.TransformationFunction.Log, WKSX12Spec.LoadFile(x12, ctx).Transform.Function);
            });

            Func<WorkspaceControl, TreeNode> mine = c => c.m_TramoSeatsSpecNode.Nodes.Cast<TreeNode>().First(n => !((WKSTramoSeatsSpec)n.Tag).IsSystem);
            TreeCommand(mine, "Clone");
            Wait(() => WorkspaceFactory.ActiveWorkspace.TramoSeatsSpecifications.Cast<WKSTramoSeatsSpec>().Count(x => !x.IsSystem) == 2);
            TreeCommand(mine, "Delete");
            Wait(() => WorkspaceFactory.ActiveWorkspace.TramoSeatsSpecifications.Cast<WKSTramoSeatsSpec>().Count(x => !x.IsSystem) == 1);
            app.Invoke(() =>
            {
                WorkspaceControl c = DemetraApp.All(app.Form).OfType<WorkspaceControl>().First();
                Assert.Single(c.m_TramoSeatsSpecNode.Nodes.Cast<TreeNode>(), n => !((WKSTramoSeatsSpec)n.Tag).IsSystem);
                // the deleted one's file is gone, the clone stays a Log specification
                WKSTramoSeatsSpec left = WorkspaceFactory.ActiveWorkspace.TramoSeatsSpecifications.Cast<WKSTramoSeatsSpec>().Single(x => !x.IsSystem);
                Assert.Equal(CylaTec.TransformationFunction.Log, left.Element.Transform.Function);
            });
            Assert.Empty(Directory.GetFiles(Path.Combine(dir, "wks3", "TramoSeatsSpec")));
        }

        /// <summary>On the spec dialog's grid, the transformation becomes log (as chosen in the grid), then OK.</summary>
        void SetLogAndOk(Form dlg)
        {
            Assert.NotNull(dlg);
            app.Invoke(() =>
            {
                TreeView tree = DemetraApp.All(dlg).OfType<TreeView>().First();
                PropertyGrid grid = DemetraApp.All(dlg).OfType<PropertyGrid>().First();
                foreach (TreeNode n in All(tree.Nodes))
                {
                    tree.SelectedNode = n;
                    PropertyDescriptor p = grid.SelectedObject == null ? null : TypeDescriptor.GetProperties(grid.SelectedObject)["Transformation"];
                    if (p != null)
                    {
                        p.SetValue(grid.SelectedObject, p.Converter.ConvertFromString("Log"));
                        break;
                    }
                }
                DemetraApp.All(dlg).OfType<Button>().First(b => b.Text == "OK").PerformClick();
            });
        }

        static System.Collections.Generic.IEnumerable<TreeNode> All(TreeNodeCollection nodes)
        {
            foreach (TreeNode n in nodes)
            {
                yield return n;
                foreach (TreeNode c in All(n.Nodes))
                    yield return c;
            }
        }

        /// <summary>
        /// A specification dropped on the main window (the data object the tree's drag hands out) opens a
        /// Tramo-Seats document with it; a dropped one-item processing opens a document on its series.
        /// </summary>
        [Fact]
        public void DroppedSpecificationAndOneItemProcessingOpenAsDocuments()
        {
            NewWorkspace();
            Drop(WorkspaceFactory.ActiveWorkspace.TramoSeatsSpecifications.Cast<WKSTramoSeatsSpec>().First(x => x.Name == "RSA4").GetDataObject());
            Wait(() => WorkspaceFactory.DocumentManager.Documents.OfType<NUITramoSeats>().Any());
            SAProcessing p = new SAProcessing();
            p.Add(new SAItem(CylaTec.SeasonalAdjustment.X12.Specification.RSA3, Series("d1")));
            Drop(new CylaTec.Fmt.SAProcessingDataObject(p));
            Wait(() => WorkspaceFactory.DocumentManager.Documents.OfType<NUIX12>().Any());
            app.Invoke(() =>
            {
                NUIX12 x = WorkspaceFactory.DocumentManager.Documents.OfType<NUIX12>().First();
                Assert.Equal("d1", x.Document.TS.Moniker.Name);
            });
            CloseDocuments();
        }

        void Drop(IDataObject data)
        {
            app.Invoke(() =>
            {
                DragEventArgs e = new DragEventArgs(data, 0, 100, 100, DragDropEffects.Copy, DragDropEffects.Copy);
                typeof(Control).GetMethod("OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(app.Form, new object[] { e });
            });
        }
    }
}
