/*
 * Hosts one seasonal-adjustment batch (an SAProcessing shown in a MultiAnalysisView) as a dockable
 * document and builds the menu commands that drive it. New and Create build the document, either
 * from the items chosen in a wizard or empty. The commands forward user actions to the view: run
 * or stop, edit the item list, set priorities, refresh with an estimation policy, generate output,
 * save, and add the batch to the active workspace. The document reaches its workspace entry by
 * searching the workspace with itself, so it is linked to an entry only after AddToWorkspace or
 * OpenDocument. UpdateCommands re-derives which commands are enabled from the view's and the
 * processing's current flags.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;

using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;
using Nevron.GraphicsCore;
using TSSAdvancedUI;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace Demetra {
    //
    // A MultiAnalysisView to allow the management of multi-doc views
    //
    [System.Runtime.InteropServices.ComVisible(false)]
    internal class NUIMultiProcessing : NUIDocument , IActiveDocument {
        /// <summary>
        /// Counter shared by all instances that GetNextName pre-increments, so names for new empty
        /// batches run on from 1 within the process.
        /// </summary>
        private static int g_ID;

#region Private members
        /// <summary>
        /// The view that owns the processing; every command handler and state query goes through
        /// it, and Close sets it to null, so no other member may be called after Close.
        /// </summary>
        private MultiAnalysisView    m_processing;
        /// <summary>
        /// Menu commands. Some are top-level entries returned by GetCommands, and the others are
        /// reached as their sub-commands.
        /// </summary>
        private NCommand             m_run, m_ocmd, m_save, m_add, m_order, m_refresh,
                                        m_current, m_rconcurrent, m_rpartialconcurrent, m_rcurrent,
                                            m_rarima, m_rloutliers, m_routliers, m_rparams, m_rforecasts,
                                            m_ureports,
                                        m_edit, m_def, m_cut, m_copy, m_paste, m_delete, m_priority, m_logpriority, m_levelpriority;
        /// <summary>
        /// Copy of the processing taken in Create when the document is built; the processing shown
        /// in the view keeps changing separately from it.
        /// </summary>
        private SAProcessing m_initialProcessing;
#endregion

        /// <summary>
        /// Private: documents are built only through Create, which also sets the bounds and the
        /// initial copy.
        /// </summary>
        private NUIMultiProcessing(string txt, int idx, MultiAnalysisView ctrl)
            : base(txt, idx, ctrl)  {
            m_processing = ctrl;

            // State changes raised by the view are pushed to the workspace entry, if there is one,
            // so the workspace tree follows the run.
            m_processing.Changed += delegate(WKState newstate) {
                Notify(newstate);
            };

            m_run = new NCommand();
                m_run.Properties.Text = "&Run";
                // The same command toggles: while a run is going it stops it, otherwise it starts
                // one; UpdateCommands relabels it "&Stop" or "&Run" to match.
                m_run.Click += delegate(object sender, CommandEventArgs e) {
                    if (m_processing.IsRunning)
                        m_processing.Stop();
                    else
                        m_processing.Start();
                };

            m_order = new NCommand();
                m_order.Properties.Text = "&Initial order";
                m_order.Click += delegate(object sender, CommandEventArgs e) {
                    // Re-sorts the view's items by their key criterion.
                    m_processing.SetOrder(SAItemComparer.Criterion.Key);
                };

            m_edit = new NCommand();
                m_edit.Properties.Text = "&Edit";
                m_edit.Properties.BeginGroup = true;

            m_def   = new NCommand();
                m_def.Properties.Text = "&Add items";
                // Opens the wizard on this document's name and the active workspace context; the
                // items it returns are appended, and a run starts straight away only if the user
                // ticked execute in the wizard.
                m_def.Click += delegate(object sender, CommandEventArgs e) {
                    FormMultiAnalysisWizard f = new FormMultiAnalysisWizard(txt, WorkspaceFactory.ActiveWorkspace.Context);
                    f.ShowDialog(Form1.Current());
                    f.Dispose();
                    if (f.Items.Count != 0)
                        m_processing.Add(f.Items);
                    if (f.Execute)
                        m_processing.Start();
                };
            m_cut = new NCommand();
                m_cut.Properties.Text = "C&ut";
                m_cut.Properties.BeginGroup = true;
                m_cut.Click += delegate(object sender, CommandEventArgs e) {
                    m_processing.CutSelection();
                };
            m_copy = new NCommand();
                m_copy.Properties.Text = "&Copy";
                m_copy.Click += delegate(object sender, CommandEventArgs e) {
                    m_processing.CopySelection();
                };
            m_paste = new NCommand();
                m_paste.Properties.Text = "&Paste";
                m_paste.Click += delegate(object sender, CommandEventArgs e) {
                    m_processing.Paste();
                };
            m_delete = new NCommand();
                m_delete.Properties.Text = "&Delete";
                m_delete.Click += delegate(object sender, CommandEventArgs e) {
                    m_processing.DeleteSelection();
                };
            // Sub-commands appear under Edit in this order, with Add items first.
            m_edit.Commands.AddRange(new NCommand[] { m_def, m_paste, m_cut, m_copy, m_delete });

            m_levelpriority = new NCommand();
                m_levelpriority.Properties.Text = "&Level-based";
                m_levelpriority.Click += delegate(object sender, CommandEventArgs e) {
                    // Both priority commands pass true together with the chosen definition,
                    // level-based or log-based.
                    m_processing.SetPriority(true, SAItemPriorityDefinition.Level);
                };
            m_logpriority = new NCommand();
                m_logpriority.Properties.Text = "Lo&g-based";
                m_logpriority.Click += delegate(object sender, CommandEventArgs e) {
                    m_processing.SetPriority(true, SAItemPriorityDefinition.Log);
                };
            m_priority = new NCommand();
                m_priority.Properties.Text = "&Priority";
                m_priority.Commands.AddRange(new NCommand[] { m_levelpriority, m_logpriority });

            m_ocmd   = new NCommand();
                m_ocmd.Properties.BeginGroup = true;
                m_ocmd.Properties.Text = "Generate &output";
                // Output is generated only when the output form returns OK; the moniker is first
                // brought in line with the workspace entry, so the output controller gets the
                // current source and name.
                m_ocmd.Click += delegate(object sender, CommandEventArgs e) {
                    FormOutput f = new FormOutput();
                    if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                        CheckMoniker();
                        OutputController oc = new OutputController();
                        oc.Text = this.Text;
                        oc.Set(m_processing.Processing.Moniker, f.Output, m_processing.Processing.Items());
                        oc.Show(m_processing);
                        // The workspace entry is looked up once here and captured by the closing
                        // handler, which uses the static Notify overload; when the output window
                        // closes, that entry's state becomes Output, and nothing happens if the
                        // batch was not registered.
                        WKSProcessing processing = WorkspaceFactory.ActiveWorkspace.Processings.Search(this) as WKSProcessing;
                        oc.FormClosed += new FormClosedEventHandler(delegate(object xsender, FormClosedEventArgs xe) {
                            Notify(processing, WKState.Output);
                        });
                    }
                    f.Dispose();
                };
            m_save = new NCommand();
                m_save.Properties.Text = "&Save";
                m_save.Click +=new CommandEventHandler(Save);

            m_refresh = new NCommand();
                m_refresh.Properties.Text = "Re&fresh";
                m_rforecasts = new NCommand();
                    m_rforecasts.Properties.Text = "Use forecasts";
                    m_rforecasts.Click += delegate(object sender, CommandEventArgs e) {
                    };

                m_rparams = new NCommand();
                    m_rparams.Properties.Text = "&Parameters";
                    m_rparams.Click +=delegate(object sender,CommandEventArgs e) {
                         // Each refresh command asks for confirmation in Refresh and then
                         // re-estimates with its own estimation policy.
                         Refresh(EstimationPolicyType.FreeParameters);
                    };
                m_rloutliers = new NCommand();
                    m_rloutliers.Properties.Text = "&Last outliers (+params)";
                    m_rloutliers.Click +=delegate(object sender,CommandEventArgs e) {
                        Refresh(EstimationPolicyType.LastOutliers);
                    };
                m_routliers = new NCommand();
                    m_routliers.Properties.Text = "All &outliers (+params)";
                    m_routliers.Click +=delegate(object sender,CommandEventArgs e) {
                        Refresh(EstimationPolicyType.Outliers);
                    };
                m_rarima = new NCommand();
                    m_rarima.Properties.Text = "&Arima and outliers (+params)";
                    m_rarima.Click +=delegate(object sender,CommandEventArgs e) {
                        Refresh(EstimationPolicyType.Outliers_StochasticComponent);
                    };
                m_rconcurrent = new NCommand();
                    m_rconcurrent.Properties.Text = "&Concurrent adjustment";
                    m_rconcurrent.Click +=delegate(object sender,CommandEventArgs e) {
                        Refresh(EstimationPolicyType.Complete);
                    };
                m_rpartialconcurrent = new NCommand();
                    m_rpartialconcurrent.Properties.Text = "&Partial concurrent adjustment";
                    m_rpartialconcurrent.Click +=delegate(object sender,CommandEventArgs e) {
                        Refresh(EstimationPolicyType.Complete);
                    };
                    // These four commands are sub-commands of the partial concurrent refresh,
                    // which gives a second menu level under Refresh.
                    m_rpartialconcurrent.Commands.Add(m_rparams);
                    m_rpartialconcurrent.Commands.Add(m_rloutliers);
                    m_rpartialconcurrent.Commands.Add(m_routliers);
                    m_rpartialconcurrent.Commands.Add(m_rarima);
                m_rcurrent = new NCommand();
                    m_rcurrent.Properties.Text = "Current &adjustment (partial)";
                    m_rcurrent.Click +=delegate(object sender,CommandEventArgs e) {
                        Refresh(EstimationPolicyType.UseForecasts);
                    };
                m_ureports = new NCommand();
                    m_ureports.Properties.Text = "&Update reports";
                    m_ureports.Click +=delegate(object sender,CommandEventArgs e) {
                        m_processing.RefreshReports();
                    };


                // Refresh menu order: current adjustment, then partial concurrent (with its
                // sub-menu), then concurrent.
                m_refresh.Commands.Add(m_rcurrent);
                m_refresh.Commands.Add(m_rpartialconcurrent);
                m_refresh.Commands.Add(m_rconcurrent);

            m_add   = new NCommand();
                m_add.Properties.BeginGroup = true;
                m_add.Properties.Text = "Add to &workspace";
                m_add.Click +=new CommandEventHandler(AddToWorkspace);
        }

        /// <summary>
        /// Nothing changes if the user cancels. After a confirmed refresh, the processing is
        /// refreshed, all items are redrawn, a new run starts, and the workspace entry is marked
        /// Refreshed.
        /// </summary>
        private void Refresh(EstimationPolicyType policy) {
            if (MessageBox.Show("Are you sure you want to refresh the data?", "Demetra+", MessageBoxButtons.OKCancel)
                        == DialogResult.Cancel)
                return;
            // For LastOutliers the processing's Refresh receives null instead of the policy value;
            // every other policy is passed as it is.
            if (policy == EstimationPolicyType.LastOutliers)
                m_processing.Processing.Refresh(null);
            else
                m_processing.Processing.Refresh(policy);
            m_processing.RedrawAll();
            m_processing.Start();
            Notify(WKState.Refreshed);
        }

        /// <summary>
        /// With bwizard false it returns an empty, interactive batch with a generated name. With
        /// the wizard it returns null when no items were chosen; otherwise it builds a
        /// non-interactive document named by the wizard.
        /// </summary>
        public static NUIMultiProcessing New(bool bwizard) {
            SAProcessing p = new SAProcessing();
            if (bwizard) {
                FormMultiAnalysisWizard f = new FormMultiAnalysisWizard(null, WorkspaceFactory.ActiveWorkspace.Context);
                f.ShowDialog(Form1.Current());
                // a closed dialog is not disposed by ShowDialog: its series views would go on taking the factory's events
                f.Dispose();
                if (f.Items.Count != 0) {
                    p.AddRange(f.Items);
                    NUIMultiProcessing nui = Create(f.ProcessingName, p, false);
                    // Registration with the workspace happens before the run is queued, so the
                    // state changes raised by the run reach the new entry.
                    if (nui != null)
                        if (f.AddToWorkspace)
                            nui.AddToWorkspace();
                    // nui comes straight from Create, which always returns a new document, so it
                    // is not null here.
                    // started once the caller has shown the document: its views are then updated on their own thread
                    if (f.Execute)
                        Form1.Current().BeginInvoke(new Func<bool>(nui.m_processing.Start));
                    return nui;
                }
                else
                    return null;

            }
            else {
                // Example: the first empty batch made in a session is named "SAProcessing-1", the
                // next "SAProcessing-2".
                return Create(GetNextName(), p, true);
            }

        }

        /// <summary>
        /// Wraps an existing processing in a new view and document. It is used by New and by
        /// WKSProcessing.OpenDocument.
        /// </summary>
        public static NUIMultiProcessing Create(string name, SAProcessing processing, bool interactive) {
            // A processing without a moniker gets one with no source and the document name as id;
            // AddToWorkspace and CheckMoniker later replace it with one naming the workspace.
            if (processing.Moniker == null)
                processing.Moniker = new TSMoniker(null, name, null);

            MultiAnalysisView ctrl = new MultiAnalysisView();
            // Drag and drop onto the view is allowed only for interactive documents; the wizard
            // path passes false.
            ctrl.AllowDrop = interactive;
            ctrl.Processing = processing;
            ctrl.Dock = DockStyle.Fill;
            // The object initializer runs after the constructor, so the command wiring already
            // exists when the bounds and the initial copy are set.
            NUIMultiProcessing doc = new NUIMultiProcessing(name, -1, ctrl)
            {
                PrefferedBounds = new Rectangle(Form1.Current().NextPoint(), new Size(800, 500)),
                m_initialProcessing = new SAProcessing(processing)
            };
            return doc;
        }

        /// <summary>
        /// Open editors are closed first. A non-empty batch that is not in the workspace triggers a
        /// yes/no prompt to add it; an empty batch is closed without asking.
        /// </summary>
        public void Close() {
            m_processing.CloseEditors();
            Workspace ws = WorkspaceFactory.ActiveWorkspace;
            if (m_processing.Processing.Count > 0 && !ws.Processings.Contains(this)) {
                DialogResult rslt = MessageBox.Show(Form.ActiveForm, this.Text + " doesn't belong to the workspace. Do you want to add it to the current worspace?", "Demetra+", MessageBoxButtons.YesNo);
                if (rslt == DialogResult.Yes)
                    AddToWorkspace();
            }

            // The workspace closes the document before the processing monitor is shut down and the
            // view reference is dropped.
            ws.CloseDocument(this);
            m_processing.CloseProcessingMonitor();
            m_processing = null;
        }

        private void AddToWorkspace(Object sender, CommandEventArgs e) {
            AddToWorkspace();
        }

        /// <summary>
        /// Only a batch registered in the workspace can be saved; otherwise the click does nothing.
        /// A successful entry Save is not required before the refresh and Saved notification.
        /// </summary>
        private void Save(Object sender, CommandEventArgs e) {
            WKSProcessing wks = WorkspaceFactory.ActiveWorkspace.Processings.Search(this) as WKSProcessing;

            if (wks != null) {
                wks.Save();
                RefreshInfo();
                Notify(WKState.Saved);
            }
        }

        public void RefreshInfo() {
            m_processing.RefreshInfo();
        }

        /// <summary>
        /// Registers the batch as a new workspace entry that points back to this document.
        /// </summary>
        private void AddToWorkspace() {
            WKSProcessing wks = new WKSProcessing(WorkspaceFactory.ActiveWorkspace, m_processing.Processing, Text);
            wks.Document = this;
            String name;
            // The workspace returns the name it actually used, which may differ from the requested
            // Text; the document title and the moniker both follow that returned name.
            WorkspaceFactory.ActiveWorkspace.Processings.Add(wks, out name);
            Text = name;
            // The moniker now names the workspace as source and the entry name as id, which is the
            // pair CheckMoniker compares against.
            TSMoniker moniker = new TSMoniker(WorkspaceFactory.ActiveWorkspace.Name, name, null);
            m_processing.Processing.Moniker = moniker;
            // The workspace is told a new element exists only after the name and moniker are
            // final.
            WorkspaceFactory.ActiveWorkspace.Notify(wks, WKSElementEvent.New);
        }

        public void Activate() {
        }

        /// <summary>
        /// While a run is going, only Run (now labelled Stop) stays enabled among the commands
        /// touched here; Edit, Update reports, Refresh, Output, Save and Initial order are
        /// disabled, and the method returns before any other flag is read.
        /// </summary>
        public void UpdateCommands() {
            if(m_processing.IsRunning){
                m_run.Properties.Text = "&Stop";
                m_run.Enabled = true;
                m_edit.Enabled= false;
                m_ureports.Enabled = false;

                m_refresh.Enabled = false;
                m_ocmd.Enabled= false;
                m_save.Enabled= false;
                m_order.Enabled=false;
                return;
            }
            m_run.Properties.Text = "&Run";
            m_edit.Enabled= true;
            m_order.Enabled=true;

            // Flags are read once and then combined. Example: an initialized, unprocessed,
            // registered batch with no selection enables Run, disables Copy, Cut, Delete, reports
            // and output, and disables Add.
            Boolean init = m_processing.Processing.IsInitialized;
            Boolean isnew = m_processing.Processing.IsNew;
            Boolean processed = m_processing.Processing.IsProcessed;
            Boolean bRegistered = WorkspaceFactory.ActiveWorkspace.Processings.Contains(this);
            Boolean sel = m_processing.HasSelection;

            m_run.Enabled = init && !processed;
            m_copy.Enabled = sel;
            m_cut.Enabled = sel;
            m_delete.Enabled = sel;
            // Paste is enabled whenever the clipboard holds any data object, whatever its format.
            m_paste.Enabled = (Clipboard.GetDataObject() != null) ;
            m_ureports.Enabled = processed;
            m_ocmd.Enabled	= processed;
            m_refresh.Enabled = ! isnew;
            m_add.Enabled = !bRegistered;
            // Save needs both a workspace entry and unsaved changes in the processing.
            m_save.Enabled = (bRegistered && m_processing.Processing.IsDirty);

        }

        /// <summary>
        /// Only top-level entries are returned; the edit, priority and refresh sub-commands hang
        /// from these.
        /// </summary>
        public NCommand[] GetCommands() {
            return new NCommand[] {m_run, m_ureports,  m_refresh,
                m_edit, m_priority,

                 m_ocmd, m_save, m_add, m_order};
        }

        /// <summary>
        /// Brings the moniker up to date with the workspace entry. Nothing is done when the
        /// processing has no moniker or the batch is not registered.
        /// </summary>
        private void CheckMoniker() {
            TSMoniker moniker = m_processing.Processing.Moniker;
            if (moniker == null)
                return;
            WKSProcessing wks = WorkspaceFactory.ActiveWorkspace.Processings.Search(this) as WKSProcessing;
            if (wks == null)
                return;
             // A mismatch in either the source or the id, for instance after the entry was
             // renamed, replaces the moniker with one built from the current workspace and entry
             // names.
             if (moniker.Source != WorkspaceFactory.ActiveWorkspace.Name ||
                        moniker.Id != wks.Name) {
                moniker = new TSMoniker(WorkspaceFactory.ActiveWorkspace.Name, wks.Name, null);
                m_processing.Processing.Moniker = moniker;
            }
        }

        private static string GetNextName() {
            StringBuilder builder = new StringBuilder();
            builder.Append("SAProcessing-").Append(++g_ID);
            return builder.ToString();
        }

        /// <summary>
        /// Sets the state on this document's workspace entry; for a batch not in the workspace the
        /// call does nothing.
        /// </summary>
        private void Notify(WKState newstate) {
            WKSProcessing wks = WorkspaceFactory.ActiveWorkspace.Processings.Search(this) as WKSProcessing;

            if (wks != null) {
                wks.State = newstate;
            }
        }

        /// <summary>
        /// Variant for a caller that already holds the entry; a null entry is ignored.
        /// </summary>
        private static void Notify(WKSProcessing processing, WKState newstate) {
            if (processing != null) {
                processing.State = newstate;
            }
        }
    }
}
