/*
 * Shows the active workspace as a tree and turns tree actions into workspace operations. The
 * constructor builds a placeholder tree, subscribes to the static WorkspaceFactory switch events
 * and wires every context-menu command to its handler. When a workspace becomes active, its
 * Changed, ElementChanged and StateChanged events are hooked, and FillTree rebuilds the tree,
 * tagging each leaf node with its workspace element. Menu, double-click, rename and drag handlers
 * read that tag from the selected node and call the element or the active workspace. State and
 * default-marker changes patch the matching nodes in place on the UI thread; other changes rebuild
 * the whole tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;

using CylaTec.SeasonalAdjustment.X12;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.SeasonalAdjustment.TramoSeats;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries.SimpleTS;

using CylaTec.Design;

using System.Xml.Serialization;
using System.IO;
using Demetra.Properties;
using PrileRix;
using PrileRix.Calendars;
using log4net;

namespace Demetra
{
    public partial class WorkspaceControl : UserControl
    {
        /// <summary>
        /// Shared by all instances. The constructor logs at debug level, and a successful rename is
        /// logged at info level.
        /// </summary>
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof(WorkspaceControl));

        #region private members

        /// <summary>
        /// Commands are created once per control and reused. nContextMenu1_Showing clears the menu
        /// and re-adds the set that matches the selected node each time the menu opens, so a
        /// command's text, handler and Enabled flag carry over from one showing to the next. The
        /// groups follow the tree: folder-level commands (Add New, Add Existing, Exclude All) and
        /// item-level commands (Open, Exclude, Delete, Clone, Active).
        /// </summary>
        private NCommand nCommandVariablesOpen = new NCommand();
        private NCommand nCommandCalendarsEdit = new NCommand();
        private NCommand nCommandCalendarsOpen = new NCommand();
        private NCommand nCommandCalendarShow = new NCommand();

        private NCommand nCommandTramoAnExcludeAll = new NCommand();
        private NCommand nCommandTramoAnAddNew = new NCommand();
        private NCommand nCommandTramoAnAddExist = new NCommand();


        private NCommand nCommandX12AnExcludeAll = new NCommand();
        private NCommand nCommandX12AnAddNew = new NCommand();
        private NCommand nCommandX12AnAddExist = new NCommand();


        private NCommand nCommandTramoDocOpen = new NCommand();
        private NCommand nCommandTramoDocExclude = new NCommand();
        private NCommand nCommandTramoDocDelete = new NCommand();
        private NCommand nCommandTramoDocClone = new NCommand();

        private NCommand nCommandX12DocOpen = new NCommand();
        private NCommand nCommandX12DocExclude = new NCommand();
        private NCommand nCommandX12DocDelete = new NCommand();
        private NCommand nCommandX12DocClone = new NCommand();

        private NCommand nCommandTramoSpExcludeAll = new NCommand();
        private NCommand nCommandTramoSpAddNew = new NCommand();
        private NCommand nCommandTramoSpAddExist = new NCommand();


        private NCommand nCommandX12SpExcludeAll = new NCommand();
        private NCommand nCommandX12SpAddNew = new NCommand();
        private NCommand nCommandX12SpAddExist = new NCommand();

        /// <summary>
        /// Spec item commands. nContextMenu1_Showing recomputes the Exclude entry's Enabled flag
        /// from the element's read-only state every time the menu is shown, so a value set anywhere
        /// else is overwritten at the next showing.
        /// </summary>
        private NCommand nCommandTramoSpecEdit = new NCommand();
        private NCommand nCommandTramoSpecExclude = new NCommand();
        private NCommand nCommandTramoSpecDelete = new NCommand();
        private NCommand nCommandTramoSpecClone = new NCommand();
        private NCommand nCommandTramoSpecActive = new NCommand();

        private NCommand nCommandX12SpecEdit = new NCommand();
        private NCommand nCommandX12SpecExclude = new NCommand();
        private NCommand nCommandX12SpecDelete = new NCommand();
        private NCommand nCommandX12SpecClone = new NCommand();
        private NCommand nCommandX12SpecActive = new NCommand();

        private NCommand nCommandBatchsExcludeAll = new NCommand();
        private NCommand nCommandBatchsAddNew = new NCommand();
        private NCommand nCommandBatchsAddExist = new NCommand();

        private NCommand nCommandBatchOpen = new NCommand();
        private NCommand nCommandBatchExclude = new NCommand();
        private NCommand nCommandBatchDelete = new NCommand();

        private NCommand nCommandProcessingsExcludeAll = new NCommand();
        private NCommand nCommandProcessingsAddNew = new NCommand();
        private NCommand nCommandProcessingsAddExist = new NCommand();

        private NCommand nCommandProcessingOpen = new NCommand();
        private NCommand nCommandProcessingExclude = new NCommand();
        private NCommand nCommandProcessingDelete = new NCommand();

        private TreeNode m_ActiveNode;

        #endregion private members

        #region public members

        /// <summary>
        /// Fixed folder nodes of the tree. InitTree replaces every one of them with a fresh node,
        /// so a reference kept from before a FillTree call points at a node that is no longer in
        /// the tree. The context menu and the calendar handlers compare the selected node, or its
        /// parent, against these fields by reference.
        /// </summary>
        public TreeNode m_RootNode;
        public TreeNode m_AnalysesNode;
        public TreeNode m_ProcessingNode;
        public TreeNode m_SpecNode;
        public TreeNode m_CalNode;
        public TreeNode m_SeriesNode;
        public TreeNode m_TramoSeatsDocNode;
        public TreeNode m_X12DocNode;
        public TreeNode m_TramoSeatsSpecNode;
        public TreeNode m_X12SpecNode;
        public TreeNode m_UserVarNode;

        #endregion public members

        /// <summary>
        /// InitializeComponent adds a designer node that InitTree removes at once. Until a
        /// workspace becomes active, the tree is a bare skeleton under a root labelled "WKS".
        /// </summary>
        public WorkspaceControl()
        {
            InitializeComponent();
            this.InitTree("WKS");
            LOGGER.Debug("WorkspaceControl initialized");

            // These are static factory events, hooked before any workspace exists. Changing
            // detaches this control from the outgoing workspace, and Changed attaches it to the
            // new one and fills the tree.
            WorkspaceFactory.Changed += WorkspaceFactory_Changed;
            WorkspaceFactory.Changing += WorkspaceFactory_Changing;

            // Each command gets its menu text and click handler here. The Tramo and X12 variants
            // share the same texts and differ only in the handler they run.
            nCommandVariablesOpen.Properties.Text = "Show";
            nCommandVariablesOpen.Click += nCommandVariablesOpen_Click;

            nCommandCalendarsEdit.Properties.Text = "Edit";
            nCommandCalendarsOpen.Properties.Text = "Show";
            nCommandCalendarsEdit.Click += nCommandCalendarsEdit_Click;
            nCommandCalendarsOpen.Click += nCommandCalendarsOpen_Click;

            nCommandCalendarShow.Properties.Text = "Show";
            nCommandCalendarShow.Click += nCommandCalendarShow_Click;


            nCommandTramoAnExcludeAll.Properties.Text = "Exclude All";
            nCommandTramoAnAddNew.Properties.Text = "Add New";
            nCommandTramoAnAddExist.Properties.Text = "Add Existing";

            nCommandTramoAnExcludeAll.Click += nCommandTramoAnExcludeAll_Click;
            nCommandTramoAnAddNew.Click += nCommandTramoAnAddNew_Click;
            nCommandTramoAnAddExist.Click += nCommandTramoAnAddExist_Click;

            nCommandX12AnExcludeAll.Properties.Text = "Exclude All";
            nCommandX12AnAddNew.Properties.Text = "Add New";
            nCommandX12AnAddExist.Properties.Text = "Add Existing";

            nCommandX12AnExcludeAll.Click += nCommandX12AnExcludeAll_Click;
            nCommandX12AnAddNew.Click += nCommandX12AnAddNew_Click;
            nCommandX12AnAddExist.Click += nCommandX12AnAddExist_Click;

            nCommandTramoDocOpen.Properties.Text = "Open";
            nCommandTramoDocExclude.Properties.Text = "Exclude";
            nCommandTramoDocDelete.Properties.Text = "Delete";
            nCommandTramoDocClone.Properties.Text = "Clone";
            nCommandTramoDocOpen.Click += nCommandTramoDocOpen_Click;
            nCommandTramoDocExclude.Click += nCommandTramoDocExclude_Click;
            nCommandTramoDocDelete.Click += nCommandTramoDocDelete_Click;
            nCommandTramoDocClone.Click += nCommandTramoDocClone_Click;

            nCommandX12DocOpen.Properties.Text = "Open";
            nCommandX12DocExclude.Properties.Text = "Exclude";
            nCommandX12DocDelete.Properties.Text = "Delete";
            nCommandX12DocClone.Properties.Text = "Clone";
            nCommandX12DocOpen.Click += nCommandX12DocOpen_Click;
            nCommandX12DocExclude.Click += nCommandX12DocExclude_Click;
            nCommandX12DocDelete.Click += nCommandX12DocDelete_Click;
            nCommandX12DocClone.Click += nCommandX12DocClone_Click;

            nCommandTramoSpExcludeAll.Properties.Text = "Exclude All";
            nCommandTramoSpAddNew.Properties.Text = "Add New";
            nCommandTramoSpAddExist.Properties.Text = "Add Existing";

            nCommandTramoSpExcludeAll.Click += nCommandTramoSpExcludeAll_Click;
            nCommandTramoSpAddNew.Click += nCommandTramoSpAddNew_Click;
            nCommandTramoSpAddExist.Click += nCommandTramoSpAddExist_Click;

            nCommandX12SpExcludeAll.Properties.Text = "Exclude All";
            nCommandX12SpAddNew.Properties.Text = "Add New";
            nCommandX12SpAddExist.Properties.Text = "Add Existing";

            nCommandX12SpExcludeAll.Click += nCommandX12SpExcludeAll_Click;
            nCommandX12SpAddNew.Click += nCommandX12SpAddNew_Click;
            nCommandX12SpAddExist.Click += nCommandX12SpAddExist_Click;

            // The spec Edit command is shown as "Open". Active is the last of the five spec-item
            // entries, and BeginGroup is set on it alone.
            nCommandTramoSpecEdit.Properties.Text = "Open";
            nCommandTramoSpecExclude.Properties.Text = "Exclude";
            nCommandTramoSpecDelete.Properties.Text = "Delete";
            nCommandTramoSpecClone.Properties.Text = "Clone";
            nCommandTramoSpecActive.Properties.Text = "Active";
            nCommandTramoSpecActive.Properties.BeginGroup = true;

            nCommandTramoSpecEdit.Click += nCommandTramoSpecEdit_Click;
            nCommandTramoSpecExclude.Click += nCommandTramoSpecExclude_Click;
            nCommandTramoSpecDelete.Click += nCommandTramoSpecDelete_Click;
            nCommandTramoSpecActive.Click += nCommandTramoSpecActive_Click;
            nCommandTramoSpecClone.Click += nCommandTramoSpecClone_Click;

            nCommandX12SpecEdit.Properties.Text = "Open";
            nCommandX12SpecExclude.Properties.Text = "Exclude";
            nCommandX12SpecDelete.Properties.Text = "Delete";
            nCommandX12SpecClone.Properties.Text = "Clone";
            nCommandX12SpecActive.Properties.Text = "Active";
            nCommandX12SpecActive.Properties.BeginGroup = true;

            nCommandX12SpecEdit.Click += nCommandX12SpecEdit_Click;
            nCommandX12SpecExclude.Click += nCommandX12SpecExclude_Click;
            nCommandX12SpecDelete.Click += nCommandX12SpecDelete_Click;
            nCommandX12SpecActive.Click += nCommandX12SpecActive_Click;
            nCommandX12SpecClone.Click += nCommandX12SpecClone_Click;


            nCommandProcessingsExcludeAll.Properties.Text = "Exclude All";
            nCommandProcessingsAddNew.Properties.Text = "Add New";
            nCommandProcessingsAddExist.Properties.Text = "Add Existing";

            nCommandProcessingsExcludeAll.Click += nCommandProcessingsExcludeAll_Click;
            nCommandProcessingsAddNew.Click += nCommandProcessingsAddNew_Click;
            nCommandProcessingsAddExist.Click += nCommandProcessingsAddExist_Click;

            nCommandProcessingOpen.Properties.Text = "Open";
            nCommandProcessingExclude.Properties.Text = "Exclude";
            nCommandProcessingDelete.Properties.Text = "Delete";

            nCommandProcessingOpen.Click += nCommandProcessingOpen_Click;
            nCommandProcessingExclude.Click += nCommandProcessingExclude_Click;
            nCommandProcessingDelete.Click += nCommandProcessingDelete_Click;

            nCommandBatchsExcludeAll.Properties.Text = "Exclude All";
            nCommandBatchsAddNew.Properties.Text = "Add New";
            nCommandBatchsAddExist.Properties.Text = "Add Existing";
            // Add Existing for batches starts disabled, and so do all three batch item commands
            // below.
            nCommandBatchsAddExist.Enabled = false;

            nCommandBatchsExcludeAll.Click += nCommandBatchsExcludeAll_Click;
            nCommandBatchsAddNew.Click += nCommandBatchsAddNew_Click;
            nCommandBatchsAddExist.Click += nCommandBatchsAddExist_Click;

            nCommandBatchOpen.Properties.Text = "Open";
            nCommandBatchExclude.Properties.Text = "Exclude";
            nCommandBatchDelete.Properties.Text = "Delete";
            nCommandBatchOpen.Enabled = false;
            nCommandBatchExclude.Enabled = false;
            nCommandBatchDelete.Enabled = false;

            nCommandBatchOpen.Click += nCommandBatchOpen_Click;
            nCommandBatchExclude.Click += nCommandBatchExclude_Click;
            nCommandBatchDelete.Click += nCommandBatchDelete_Click;
        }


        /// <summary>
        /// Element attached to the selected node. It is null when nothing is selected or when the
        /// node's Tag is not an IWKSElement, for example a folder node whose Tag FillTree never
        /// sets.
        /// </summary>
        private IWKSElement CurrentElement
        {
            get
            {
                TreeNode selectedNode = nTreeViewWKS.SelectedNode;
                if (selectedNode == null)
                    return null;

                return selectedNode.Tag as IWKSElement;
            }
        }

        /// <summary>
        /// Batch, processing, spec and document item commands all lead to the same DeleteDocument,
        /// ExcludeDocument and OpenDocument helpers. These act on whatever element the selected
        /// node carries, so the handler that runs does not limit the element type.
        /// </summary>
        private void nCommandBatchDelete_Click(object sender, CommandEventArgs e)
        {
            DeleteDocument();
        }

        private void nCommandBatchExclude_Click(object sender, CommandEventArgs e)
        {
            ExcludeDocument();
        }

        private void nCommandBatchOpen_Click(object sender, CommandEventArgs e)
        {
            OpenDocument();
        }

        private void nCommandBatchsAddExist_Click(object sender, CommandEventArgs e)
        {

        }

        /// <summary>
        /// Asks the active workspace for a new processing with null as its source. The document is
        /// opened only when a processing comes back; this matches nCommandProcessingsAddNew_Click.
        /// </summary>
        private void nCommandBatchsAddNew_Click(object sender, CommandEventArgs e)
        {
            Workspace ws = WorkspaceFactory.ActiveWorkspace;
            WKSProcessing wksp = ws.NewSAProcessing(null);
            if (wksp != null)
            {
                wksp.OpenDocument();
            }
        }

        private void nCommandBatchsExcludeAll_Click(object sender, CommandEventArgs e)
        {

        }

        private void nCommandProcessingDelete_Click(object sender, CommandEventArgs e)
        {
            DeleteDocument();
        }

        private void nCommandProcessingExclude_Click(object sender, CommandEventArgs e)
        {
            ExcludeDocument();
        }

        private void nCommandProcessingOpen_Click(object sender, CommandEventArgs e)
        {
            OpenDocument();
        }

        /// <summary>
        /// Loads a processing from a chosen file and adds it to the active workspace. The dialog
        /// starts in the configured workspace directory, and cancelling it does nothing. Any
        /// exception from loading, re-contexting or registering is caught and its message shown.
        /// </summary>
        private void nCommandProcessingsAddExist_Click(object sender, CommandEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.InitialDirectory = Properties.Settings.Default.DefaultDirectories.m_Workspaces;
            dlg.Filter = "XML files|*.xml|All files|*.*";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string fileName = dlg.FileName;
                try
                {
                    SAProcessing proc = WKSProcessing.LoadFile(fileName);
                    // LoadFile can return null instead of throwing. That case gets its own message
                    // and returns before the workspace is touched.
                    if (proc == null)
                    {
                        MessageBox.Show("Unabled to read saprocessing", "Demetra+");
                        return;
                    }
                    fileName = Path.GetFileNameWithoutExtension(fileName);
                    //UPDATE THE CONTEXT (calendars and variables)
                    proc.SetContext(WorkspaceFactory.ActiveWorkspace.Context);
                    //UPDATE THE MONIKER
                    TSMoniker moniker = new TSMoniker(WorkspaceFactory.ActiveWorkspace.Name, fileName, null);
                    // fileName here is the loaded file's name, without its folder and extension.
                    proc.Moniker = moniker;
                    // Called after the context and moniker are assigned, so any dirty flag those
                    // assignments raise is cleared before the processing is added.
                    proc.ResetDirty();
                    
                    // Registered last, passing the loaded object. Add New passes null instead.
                    WorkspaceFactory.ActiveWorkspace.NewSAProcessing(proc);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Demetra+");
                }
            }
        }

        /// <summary>
        /// A null result from NewSAProcessing means nothing was created, and then no document is
        /// opened.
        /// </summary>
        private void nCommandProcessingsAddNew_Click(object sender, CommandEventArgs e)
        {
            Workspace ws = WorkspaceFactory.ActiveWorkspace;
            WKSProcessing wksp = ws.NewSAProcessing(null);
            if (wksp != null)
            {
                wksp.OpenDocument();
            }
        }

        private void nCommandProcessingsExcludeAll_Click(object sender, CommandEventArgs e)
        {

        }

        private void nCommandX12DocDelete_Click(object sender, CommandEventArgs e)
        {
            DeleteDocument();
        }

        private void nCommandX12DocExclude_Click(object sender, CommandEventArgs e)
        {
            ExcludeDocument();
        }

        private void nCommandX12DocOpen_Click(object sender, CommandEventArgs e)
        {
            OpenDocument();
        }

        /// <summary>
        /// Builds a new X12Document from the selected document's element, registers it with the
        /// active workspace and opens it at once. Nothing happens when the selection is not an X12
        /// document or its element is null.
        /// </summary>
        private void nCommandX12DocClone_Click(object sender, CommandEventArgs e)
        {
            WKSX12Doc selected = CurrentElement as WKSX12Doc;
            if (selected != null && selected.Element != null)
            {
                Workspace ws = WorkspaceFactory.ActiveWorkspace;
                X12Document clone = new X12Document(selected.Element);
                var wksDoc = ws.NewX12(clone);
                wksDoc.OpenDocument();
            }
        }

        private void nCommandTramoDocDelete_Click(object sender, CommandEventArgs e)
        {
            DeleteDocument();
        }

        /// <summary>
        /// Same flow as the X12 clone, using TramoSeatsDocument and NewTramoSeats.
        /// </summary>
        private void nCommandTramoDocClone_Click(object sender, CommandEventArgs e)
        {
            WKSTramoSeatsDoc selected = CurrentElement as WKSTramoSeatsDoc;
            if (selected != null && selected.Element != null)
            {
                Workspace ws = WorkspaceFactory.ActiveWorkspace;
                TramoSeatsDocument clone = new TramoSeatsDocument(selected.Element);
                var wksDoc = ws.NewTramoSeats(clone);
                wksDoc.OpenDocument();
            }
        }

        private void nCommandTramoDocExclude_Click(object sender, CommandEventArgs e)
        {
            ExcludeDocument();
        }

        private void nCommandTramoDocOpen_Click(object sender, CommandEventArgs e)
        {
            OpenDocument();
        }

        /// <summary>
        /// Loads an X12 document and names it after the file before adding it. For example,
        /// "retail.xml" becomes "retail". The name is set on the loaded document itself rather than
        /// passed to NewX12, unlike the spec loaders, which pass it as a second argument.
        /// </summary>
        private void nCommandX12AnAddExist_Click(object sender, CommandEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.InitialDirectory = Properties.Settings.Default.DefaultDirectories.m_Workspaces;
            dlg.Filter = "XML files|*.xml|All files|*.*";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string fileName = dlg.FileName;
                try
                {
                    // An exception from loading, renaming or adding is caught below and shown in a
                    // message box. The new document is added but not opened.
                    X12Document doc = WKSX12Doc.LoadFile(fileName);
                    fileName = Path.GetFileNameWithoutExtension(fileName);
                    doc.Name = fileName;
                    WorkspaceFactory.ActiveWorkspace.NewX12(doc);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Demetra+");
                }
            }
        }

        /// <summary>
        /// Called without arguments, the workspace supplies the new document itself. The document
        /// is opened only when the workspace returns one.
        /// </summary>
        private void nCommandX12AnAddNew_Click(object sender, CommandEventArgs e)
        {
            Workspace ws = WorkspaceFactory.ActiveWorkspace;
            WKSDoc<X12Document> wksDoc = ws.NewX12();
            if (wksDoc != null)
            {
                wksDoc.OpenDocument();
            }
        }

        private void nCommandX12AnExcludeAll_Click(object sender, CommandEventArgs e)
        {

        }


        /// <summary>
        /// Same flow as nCommandX12AnAddExist_Click, with TramoSeatsDocument and NewTramoSeats.
        /// </summary>
        private void nCommandTramoAnAddExist_Click(object sender, CommandEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.InitialDirectory = Properties.Settings.Default.DefaultDirectories.m_Workspaces;
            dlg.Filter = "XML files|*.xml|All files|*.*";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string fileName = dlg.FileName;
                try
                {
                    TramoSeatsDocument doc = WKSTramoSeatsDoc.LoadFile(fileName);
                    fileName = Path.GetFileNameWithoutExtension(fileName);
                    doc.Name = fileName;
                    WorkspaceFactory.ActiveWorkspace.NewTramoSeats(doc);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Demetra+");
                }
            }
        }

        private void nCommandTramoAnAddNew_Click(object sender, CommandEventArgs e)
        {
            Workspace ws = WorkspaceFactory.ActiveWorkspace;
            WKSDoc<TramoSeatsDocument> wksDoc = ws.NewTramoSeats();
            if (wksDoc != null)
            {
                wksDoc.OpenDocument();
            }
        }


        private void nCommandTramoAnExcludeAll_Click(object sender, CommandEventArgs e)
        {
        }

        private void nCommandX12SpecDelete_Click(object sender, CommandEventArgs e)
        {
            DeleteDocument();
        }

        private void nCommandX12SpecExclude_Click(object sender, CommandEventArgs e)
        {
            ExcludeDocument();
        }

        private void nCommandX12SpecEdit_Click(object sender, CommandEventArgs e)
        {
            OpenDocument();
        }

        /// <summary>
        /// Toggles the default X12 specification. If the selected spec is already the default,
        /// passing null clears the workspace's default for that specification type. Otherwise the
        /// selected spec is made the default.
        /// </summary>
        private void nCommandX12SpecActive_Click(object sender, CommandEventArgs e)
        {
            WKSX12Spec spc = CurrentElement as WKSX12Spec;
            if (spc != null && spc.IsDefault)
            {
                WorkspaceFactory.ActiveWorkspace.SetDefaultSpec<CylaTec.SeasonalAdjustment.X12.Specification>(null);
                return;
            }
            spc.SetAsDefault();
        }

        /// <summary>
        /// Adds a clone of the selected spec's element as a new X12 specification. No name is
        /// passed here, unlike Add Existing, and the clone is not opened.
        /// </summary>
        private void nCommandX12SpecClone_Click(object sender, CommandEventArgs e)
        {
            WKSX12Spec spc = CurrentElement as WKSX12Spec;
            if (spc != null && spc.Element != null)
            {
                WorkspaceFactory.ActiveWorkspace.NewX12Spec((CylaTec.SeasonalAdjustment.X12.Specification)spc.Element.Clone());
            }
        }

        private void nCommandTramoSpecDelete_Click(object sender, CommandEventArgs e)
        {
            DeleteDocument();
        }

        private void nCommandTramoSpecExclude_Click(object sender, CommandEventArgs e)
        {
            ExcludeDocument();
        }

        private void nCommandTramoSpecEdit_Click(object sender, CommandEventArgs e)
        {
            OpenDocument();
        }

        private void nCommandTramoSpecClone_Click(object sender, CommandEventArgs e)
        {
            WKSTramoSeatsSpec spc = CurrentElement as WKSTramoSeatsSpec;
            if (spc != null && spc.Element != null)
            {
                WorkspaceFactory.ActiveWorkspace.NewTramoSeatsSpec((CylaTec.SeasonalAdjustment.TramoSeats.Specification)spc.Element.Clone());
            }
        }

        /// <summary>
        /// Same toggle as nCommandX12SpecActive_Click, applied to the TramoSeats specification
        /// type.
        /// </summary>
        private void nCommandTramoSpecActive_Click(object sender, CommandEventArgs e)
        {
            WKSTramoSeatsSpec spc = CurrentElement as WKSTramoSeatsSpec;
            if (spc != null && spc.IsDefault)
            {
                WorkspaceFactory.ActiveWorkspace.SetDefaultSpec<CylaTec.SeasonalAdjustment.TramoSeats.Specification>(null);
                return;
            }
            spc.SetAsDefault();
        }

        /// <summary>
        /// Loads a specification, passing the active workspace's context to LoadFile. It is added
        /// under the file's base name, so "spec.xml" is added as "spec". Any exception is shown in
        /// a message box.
        /// </summary>
        private void nCommandX12SpAddExist_Click(object sender, CommandEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.InitialDirectory = Properties.Settings.Default.DefaultDirectories.m_Workspaces;
            dlg.Filter = "XML files|*.xml|All files|*.*";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string fileName = dlg.FileName;
                try
                {
                    CylaTec.SeasonalAdjustment.X12.Specification spc = WKSX12Spec.LoadFile(fileName, WorkspaceFactory.ActiveWorkspace.Context);
                    fileName = Path.GetFileNameWithoutExtension(fileName);
                    WorkspaceFactory.ActiveWorkspace.NewX12Spec(spc, fileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Demetra+");
                }
            }
        }

        /// <summary>
        /// Creation is left to the static New method. The Tramo variant calls New without an
        /// argument.
        /// </summary>
        private void nCommandX12SpAddNew_Click(object sender, CommandEventArgs e)
        {
            WKSX12Spec.New(true);
        }

        private void nCommandX12SpExcludeAll_Click(object sender, CommandEventArgs e)
        {
            
        }

        private void nCommandTramoSpAddExist_Click(object sender, CommandEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.InitialDirectory =  Properties.Settings.Default.DefaultDirectories.m_Workspaces;
            dlg.Filter = "XML files|*.xml|All files|*.*";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string fileName = dlg.FileName;
                try
                {
                    CylaTec.SeasonalAdjustment.TramoSeats.Specification spc = WKSTramoSeatsSpec.LoadFile(fileName, WorkspaceFactory.ActiveWorkspace.Context);
                    fileName = Path.GetFileNameWithoutExtension(fileName);
                    WorkspaceFactory.ActiveWorkspace.NewTramoSeatsSpec(spc, fileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Demetra+");
                }
            }
        }

        private void nCommandTramoSpAddNew_Click(object sender, CommandEventArgs e)
        {
            WKSTramoSeatsSpec.New();
        }

        private void nCommandTramoSpExcludeAll_Click(object sender, CommandEventArgs e)
        {

        }

        /// <summary>
        /// The variables entry goes through the generic OpenDocument path, which acts only on leaf
        /// nodes whose Tag is an IWKSElement.
        /// </summary>
        void nCommandVariablesOpen_Click(object sender, CommandEventArgs e)
        {
            OpenDocument();
        }

        /// <summary>
        /// Opens the element in the selected node's Tag. FillTree sets the Calendars folder's Tag
        /// to the workspace's WKSCalendar, and any node whose Tag is not a WKSCalendar is ignored.
        /// </summary>
        void nCommandCalendarsOpen_Click(object sender, CommandEventArgs e)
        {
            TreeNode selected = nTreeViewWKS.SelectedNode;
            if (selected == null)
                return;
            WKSCalendar element = selected.Tag as WKSCalendar;
            if (element == null)
                return;
            element.OpenDocument();
        }

        /// <summary>
        /// Same guard as the open handler, then hands editing to the WKSCalendar element.
        /// </summary>
        void nCommandCalendarsEdit_Click(object sender, CommandEventArgs e)
        {
            TreeNode selected = nTreeViewWKS.SelectedNode;
            if (selected == null)
                return;
            WKSCalendar element = selected.Tag as WKSCalendar;
            if (element == null)
                return;

            element.Edit();
        }

        void nCommandCalendarsAddNational_Click(object sender, CommandEventArgs e)
        {
        }


        void nCommandCalendarsAddComposite_Click(object sender, CommandEventArgs e)
        {
        }

        void nCommandCalendarsAddChained_Click(object sender, CommandEventArgs e)
        {
        }

        /// <summary>
        /// Opens the calendar named by the selected node. TryOpenCalendar does the lookup through
        /// the node's parent.
        /// </summary>
        void nCommandCalendarShow_Click(object sender, CommandEventArgs e)
        {
            TreeNode selected = nTreeViewWKS.SelectedNode;
            if (selected == null)
                return;

            TryOpenCalendar(selected);
        }

        /// <summary>
        /// Treats the node as a calendar entry only if its parent carries a WKSCalendar, then looks
        /// up the node's text in that calendar collection. A found calendar is wrapped in a new
        /// NUICalendar document and added to the document manager; each successful call adds a new
        /// document. It returns true so a double-click does not fall through to OpenDocument. A
        /// node under any other folder, or a name with no calendar, returns false with no side
        /// effect.
        /// </summary>
        private bool TryOpenCalendar(TreeNode sel)
        {
            string name = sel.Text;
            if (name == null)
                return false;

            TreeNode parent = sel.Parent;
            if (parent == null)
                return false;

            WKSCalendar element = parent.Tag as WKSCalendar;
            if (element == null)
                return false;

            ICalendarProvider cal = element.Element[name];
            if (cal != null)
            {
                NUICalendar nui = NUICalendar.Create(name, cal);
                WorkspaceFactory.DocumentManager.AddDocument(nui);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mise a jour du contextmenu par rapport a l'element selectionne
        /// </summary>
        void nContextMenu1_Showing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            TreeNode selected = nTreeViewWKS.SelectedNode;
            if (selected == null)
            {
                //PAS DE SELECTION, PAS DE MENU
                return;
            }

            // Clearing first makes the branches below the only source of entries. The chain tests
            // each folder node before the test on its children, and the first match wins.
            nContextMenu1.Commands.Clear();

            // The Calendars folder itself gets Open and Edit, while a calendar under it gets only
            // Show.
            if (selected == m_CalNode)
            {
                nContextMenu1.Commands.Add(nCommandCalendarsOpen);
                nContextMenu1.Commands.Add(nCommandCalendarsEdit);
            }
            else if (selected.Parent == m_CalNode)
            {
                nContextMenu1.Commands.Add(nCommandCalendarShow);
            
            }
            else if (selected == m_TramoSeatsDocNode)
            {
                nContextMenu1.Commands.Add(nCommandTramoAnAddNew);
                nContextMenu1.Commands.Add(nCommandTramoAnAddExist);
                nContextMenu1.Commands.Add(nCommandTramoAnExcludeAll);
            }
            else if (selected == m_X12DocNode)
            {
                nContextMenu1.Commands.Add(nCommandX12AnAddNew);
                nContextMenu1.Commands.Add(nCommandX12AnAddExist);
                nContextMenu1.Commands.Add(nCommandX12AnExcludeAll);

            }
            else if (selected == m_TramoSeatsSpecNode)
            {
                nContextMenu1.Commands.Add(nCommandTramoSpAddNew);
                nContextMenu1.Commands.Add(nCommandTramoSpAddExist);
                nContextMenu1.Commands.Add(nCommandTramoSpExcludeAll);
            }
            else if (selected == m_X12SpecNode)
            {
                nContextMenu1.Commands.Add(nCommandX12SpAddNew);
                nContextMenu1.Commands.Add(nCommandX12SpAddExist);
                nContextMenu1.Commands.Add(nCommandX12SpExcludeAll);
            }
            else if (selected == m_ProcessingNode)
            {
                nContextMenu1.Commands.Add(nCommandProcessingsAddNew);
                nContextMenu1.Commands.Add(nCommandProcessingsAddExist);
                nContextMenu1.Commands.Add(nCommandProcessingsExcludeAll);
            }
            else if (selected.Parent == m_TramoSeatsDocNode)
            {
                // Tramo and X12 document nodes get the same four entries, each wired to its own
                // handler. Only Clone depends on the concrete document type.
                nContextMenu1.Commands.Add(nCommandTramoDocOpen);
                nContextMenu1.Commands.Add(nCommandTramoDocExclude);
                nContextMenu1.Commands.Add(nCommandTramoDocDelete);
                nContextMenu1.Commands.Add(nCommandTramoDocClone);
            }
            else if (selected.Parent == m_X12DocNode)
            {
                nContextMenu1.Commands.Add(nCommandX12DocOpen);
                nContextMenu1.Commands.Add(nCommandX12DocExclude);
                nContextMenu1.Commands.Add(nCommandX12DocDelete);
                nContextMenu1.Commands.Add(nCommandX12DocClone);
            }
            else if (selected.Parent == m_TramoSeatsSpecNode)
            {
                // A read-only spec keeps Open, Delete, Clone and Active but gets a disabled
                // Exclude. The flag is set on every showing because one command object serves all
                // spec nodes.
                bool ro = CurrentElement.IsReadOnly;
                nCommandTramoSpecExclude.Enabled = !ro;
                nContextMenu1.Commands.Add(nCommandTramoSpecEdit);
                nContextMenu1.Commands.Add(nCommandTramoSpecExclude);
                nContextMenu1.Commands.Add(nCommandTramoSpecDelete);
                nContextMenu1.Commands.Add(nCommandTramoSpecClone);
                nContextMenu1.Commands.Add(nCommandTramoSpecActive);
            }
            else if (selected.Parent == m_X12SpecNode)
            {
                bool ro = CurrentElement.IsReadOnly;
                nCommandX12SpecExclude.Enabled = !ro;
                nContextMenu1.Commands.Add(nCommandX12SpecEdit);
                nContextMenu1.Commands.Add(nCommandX12SpecExclude);
                nContextMenu1.Commands.Add(nCommandX12SpecDelete);
                nContextMenu1.Commands.Add(nCommandX12SpecClone);
                nContextMenu1.Commands.Add(nCommandX12SpecActive);
            }
            else if (selected.Parent == m_ProcessingNode)
            {
                nContextMenu1.Commands.Add(nCommandProcessingOpen);
                nContextMenu1.Commands.Add(nCommandProcessingExclude);
                nContextMenu1.Commands.Add(nCommandProcessingDelete);
            }

            // Nodes that match no branch, such as the root, the Single processing and
            // Specifications folders, or User defined variables, leave the menu empty. Cancelling
            // stops an empty menu from appearing.
            if (nContextMenu1.Commands.Count == 0)
                e.Cancel = true;
        }

        /// <summary>
        /// Edits the workspace's calendar manager through a property dialog bound to a
        /// CalendarManagerProperties wrapper. Only on OK is the manager cleared, refilled from the
        /// wrapper and the workspace calendar element marked dirty; Cancel skips all three steps.
        /// </summary>
        private void EditCalendar()
        {
            PropertiesDlg dlg = new PropertiesDlg();
            CalendarManager cal = WorkspaceFactory.ActiveWorkspace.Calendars;
            CalendarManagerProperties mngr = new CalendarManagerProperties(cal);
            dlg.SelectedObject = mngr;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                mngr = (CalendarManagerProperties)dlg.SelectedObject;
                cal.Clear();
                mngr.CopyTo(cal);
                WorkspaceFactory.ActiveWorkspace.WKSCalendar.IsDirty = true;
            }
        }

        /// <summary>
        /// Removes the selected element from the active workspace, but only for a leaf node that
        /// has a Tag. Folders with children are skipped.
        /// </summary>
        private void nCommandRemove_Click(object sender, CommandEventArgs e)
        {
            TreeNode n = nTreeViewWKS.SelectedNode;
            if (n != null && n.Nodes.Count == 0)
            {
                if (n.Tag == null)
                    return;

                IWKSElement elem = (IWKSElement)n.Tag;
                WorkspaceFactory.ActiveWorkspace.Remove(elem);
            }
        }

        /// <summary>
        /// Chooses by node text. The Specifications and the Single processing folders both contain
        /// nodes labelled "TramoSeats" and "X12", so either one leads to a new document, never a
        /// new specification.
        /// </summary>
        private void nCommandAdd_Click(object sender, CommandEventArgs e)
        {
            TreeNode n = nTreeViewWKS.SelectedNode;
            if (n == null)
                return;

            if (n.Text == "TramoSeats")
                WorkspaceFactory.ActiveWorkspace.NewTramoSeats();
            else if (n.Text == "X12")
                WorkspaceFactory.ActiveWorkspace.NewX12();
        }

        /// <summary>
        /// Runs while the factory switches workspace and detaches this control's three handlers
        /// from the workspace that is still active. This depends on Changing being raised before
        /// ActiveWorkspace changes. Otherwise the handlers would be removed from the incoming
        /// workspace, and the old one would keep calling this control.
        /// </summary>
        void WorkspaceFactory_Changing()
        {
            Workspace ws = WorkspaceFactory.ActiveWorkspace;
            if (ws != null)
            {
                ws.Changed -= WKChanged;
                ws.ElementChanged -= WKElementChanged;
                ws.StateChanged -= ws_StateChanged;
            }
        }

        /// <summary>
        /// Attaches the same three handlers to the newly active workspace and rebuilds the tree. A
        /// null workspace returns early, leaving the tree's previous contents in place.
        /// </summary>
        void WorkspaceFactory_Changed()
        {
            Workspace ws = WorkspaceFactory.ActiveWorkspace;
            if (ws == null)
                return;

            ws.Changed += WKChanged;
            ws.ElementChanged += WKElementChanged;
            ws.StateChanged += ws_StateChanged;

            FillTree();
        }

        /// <summary>
        /// StateChanged may arrive on a thread other than the UI thread. In that case SafeChanged
        /// runs synchronously through Invoke, because the tree's nodes may only be changed on the
        /// thread that owns the control. newstate is not used; the state is read again from the
        /// element.
        /// </summary>
        void ws_StateChanged(IWKSElement elem, WKState newstate)
        {
            if (this.InvokeRequired)
            {
                nTreeViewWKS.Invoke(new Action<IWKSElement>(this.SafeChanged), elem);
            }
            else
            {
                this.SafeChanged(elem);
            }
        }

        /// <summary>
        /// Walks the descendants of every top-level node, so the root node itself is never
        /// compared. FillTree never tags the root.
        /// </summary>
        void SafeChanged(IWKSElement elem)
        {
            foreach (TreeNode n in nTreeViewWKS.Nodes)
            {
                this.ChangeStateRecursive(n, elem);
            }
        }

        /// <summary>
        /// Updates each node whose Tag is the same object as elem, rewriting its text as name plus
        /// state suffix and setting its state icon. For example, an element named "Retail" in state
        /// New becomes "Retail (New)" with state image 1. Recursion stops at a matching node but
        /// continues through its siblings, so the children of a match are not visited.
        /// </summary>
        void ChangeStateRecursive(TreeNode treeNode, IWKSElement elem)
        {
            foreach (TreeNode n in treeNode.Nodes)
            {
                if (n.Tag != null && n.Tag == elem)
                {
                    n.Text = elem.Name + this.StringFromState(elem.State);
                    n.StateImageIndex =this.IndexFromState(elem.State);
                }
                else
                {
                    this.ChangeStateRecursive(n, elem);
                }
            }
        }

        /// <summary>
        /// Same marshalling as ws_StateChanged, here through the control's own Invoke.
        /// </summary>
        void WKElementChanged(IWKSElement elem, WKSElementEvent ev)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<IWKSElement, WKSElementEvent>(SafeElementChanged), elem, ev);
            }
            else
            {
                this.SafeElementChanged(elem, ev);
            }
        }

        /// <summary>
        /// A Default event only recolours and re-icons matching nodes in place. Every other element
        /// event rebuilds the whole tree through FillTree, replacing all nodes.
        /// </summary>
        void SafeElementChanged(IWKSElement elem, WKSElementEvent ev)
        {
            if (ev == WKSElementEvent.Default)
            {
                foreach (TreeNode n in nTreeViewWKS.Nodes)
                {
                    this.ChangeDefaultRecursive(n, elem);
                }
            }
            else
            {
                FillTree();
            }
        }

        /// <summary>
        /// Unlike ChangeStateRecursive, this recurses into every node, matching or not. A default
        /// element gets image 10, keyed "large_checkmark.ico" in the designer, and the configured
        /// active colour; any other matching node gets image 0 and black text. FillTree gives
        /// default processings image 11 instead, so a processing repainted here ends up with 10.
        /// </summary>
        void ChangeDefaultRecursive(TreeNode treeNode, IWKSElement elem)
        {
            foreach (TreeNode n in treeNode.Nodes)
            {
                if (n.Tag == elem)
                {
                    if (elem.IsDefault)
                    {
                        n.ImageIndex = 10;
                        n.SelectedImageIndex = 10;
                        n.ForeColor = Settings.Default.WKSSetting.m_ActiveColor;
                    }
                    else
                    {
                        n.ImageIndex = 0;
                        n.SelectedImageIndex = 0;
                        n.ForeColor = Color.Black;
                    }
                }
                this.ChangeDefaultRecursive(n, elem);
            }
        }

        /// <summary>
        /// Any workspace-level change rebuilds the whole tree.
        /// </summary>
        private void WKChanged(WKSEvent ev)
        {
            FillTree();
        }


        /// <summary>
        /// Maps a state to an index in imageList2, the tree's StateImageList: Modified is 0, rising
        /// through New, Output, Refreshed and Processed to Saved at 5. Undefined and any unlisted
        /// value give -1, which shows no state image.
        /// </summary>
        private int IndexFromState(WKState state)
        {
            switch (state)
            {
                case WKState.Undefined:
                    return -1;

                case WKState.Modified:
                    return 0;

                case WKState.New:
                    return 1;

                case WKState.Output:
                    return 2;

                case WKState.Refreshed:
                    return 3;

                case WKState.Processed:
                    return 4;

                case WKState.Saved:
                    return 5;
                    
            }

            return -1;

        }

        /// <summary>
        /// Returns the suffix appended to an element's name in its node text, with a leading space,
        /// such as " (Saved)". Undefined and unlisted states give an empty suffix, so those nodes
        /// show the bare name. The rename handler logs the node text, including this suffix, as the
        /// old name.
        /// </summary>
        private string StringFromState(WKState state)
        {
            switch (state)
            {
                case WKState.Undefined:
                    return "";

                case WKState.Modified:
                    return " (Modified)" ;

                case WKState.New:
                    return  " (New)";


                case WKState.Output:
                    return " (Output)" ;


                case WKState.Refreshed:
                    return " (Refreshed)";


                case WKState.Processed:
                    return " (Processed)";


                case WKState.Saved:
                    return " (Saved)" ;

            }

            return "" ;

        }

        #region INIT TREE

        /// <summary>
        /// Clears the tree and rebuilds the fixed skeleton: a root named after the workspace,
        /// containing Single processing (TramoSeats, X12), Multi-processing, Specifications
        /// (TramoSeats, X12), Calendars and User defined variables. Every public node field is
        /// reassigned here, and the image indexes refer to imageList1 in the designer's order.
        /// </summary>
        private void InitTree(string wksname)
        {
            //CLEAR THE TREE 
            nTreeViewWKS.Nodes.Clear();

            //BUILD THE DIFFERENT NODES
            m_RootNode = nTreeViewWKS.Nodes.Add(wksname);
            m_AnalysesNode = m_RootNode.Nodes.Add("Single processing");
            m_ProcessingNode = m_RootNode.Nodes.Add("Multi-processing");
            m_SpecNode = m_RootNode.Nodes.Add("Specifications");
            m_CalNode = m_RootNode.Nodes.Add("Calendars");
            m_UserVarNode = m_RootNode.Nodes.Add("User defined variables");
            m_TramoSeatsSpecNode = m_SpecNode. Nodes.Add("TramoSeats");
            m_X12SpecNode = m_SpecNode.Nodes.Add("X12");
            m_TramoSeatsDocNode = m_AnalysesNode.Nodes.Add("TramoSeats");
            m_X12DocNode = m_AnalysesNode.Nodes.Add("X12");

            //CHANGING NODES IMAGES
            m_RootNode.ImageIndex = 9;
            m_RootNode.SelectedImageIndex = 9;

            m_CalNode.ImageIndex = 8;
            m_CalNode.SelectedImageIndex = 8;

            m_SpecNode.ImageIndex = 7;
            m_SpecNode.SelectedImageIndex = 7;

            m_TramoSeatsSpecNode.ImageIndex = 3;
            m_TramoSeatsSpecNode.SelectedImageIndex = 3;

            m_X12SpecNode.ImageIndex = 12;
            m_X12SpecNode.SelectedImageIndex = 12;

            m_ProcessingNode.ImageIndex = 11;
            m_ProcessingNode.SelectedImageIndex = 11;

            m_AnalysesNode.ImageIndex = 5;
            m_AnalysesNode.SelectedImageIndex = 5;

            m_TramoSeatsDocNode.ImageIndex = 1;
            m_TramoSeatsDocNode.SelectedImageIndex = 1;

            m_X12DocNode.ImageIndex = 13;
            m_X12DocNode.SelectedImageIndex = 13;

            m_UserVarNode.ImageIndex = 14;
            m_UserVarNode.SelectedImageIndex = 14;
        }

        /// <summary>
        /// Rebuilds the whole tree from ActiveWorkspace, which is dereferenced without a check and
        /// so must be set. Each spec, document and processing becomes a child node tagged with its
        /// element, labelled with name plus state suffix, given a state image, and highlighted when
        /// it is the default. Calendars are listed by name when the manager exists. Each call
        /// discards all previous nodes, selection and expansion before expanding the tree again.
        /// </summary>
        public void FillTree()
        {
            this.InitTree(WorkspaceFactory.ActiveWorkspace.Name);

            // Specs are iterated as their concrete types, while the documents and processings
            // below only need IWKSElement.
            foreach (WKSTramoSeatsSpec spec in WorkspaceFactory.ActiveWorkspace.TramoSeatsSpecifications)
            {
                TreeNode n = m_TramoSeatsSpecNode. Nodes.Add(spec.Name + StringFromState(spec.State));
                n.Tag = spec;
                n.StateImageIndex = this.IndexFromState(spec.State);
                if (spec.IsDefault)
                {
                    n.ImageIndex = 10;
                    n.SelectedImageIndex = 10;
                    n.ForeColor = Settings.Default.WKSSetting.m_ActiveColor;
                }
            }

            m_TramoSeatsSpecNode.ExpandAll();

            foreach (WKSX12Spec spec in WorkspaceFactory.ActiveWorkspace.X12Specifications)
            {
                TreeNode n =  m_X12SpecNode.Nodes.Add(spec.Name + StringFromState(spec.State));
                n.Tag = spec;
                n.StateImageIndex = this.IndexFromState(spec.State);
                if (spec.IsDefault)
                {
                    n.ImageIndex = 10;
                    n.SelectedImageIndex = 10;
                    n.ForeColor = Settings.Default.WKSSetting.m_ActiveColor;
                }
            }

            m_X12SpecNode.ExpandAll();

            foreach (IWKSElement spec in WorkspaceFactory.ActiveWorkspace.TramoSeatsDocuments)
            {
                TreeNode n = m_TramoSeatsDocNode.Nodes.Add(spec.Name + StringFromState(spec.State));
                n.Tag = spec;
                n.StateImageIndex = this.IndexFromState(spec.State);
                if (spec.IsDefault)
                {
                    n.ImageIndex = 10;
                    n.SelectedImageIndex = 10;
                    n.ForeColor = Settings.Default.WKSSetting.m_ActiveColor;
                }
            }

            m_TramoSeatsDocNode.ExpandAll();

            foreach (IWKSElement spec in WorkspaceFactory.ActiveWorkspace.X12Documents)
            {
                TreeNode n = m_X12DocNode.Nodes.Add(spec.Name + StringFromState(spec.State));
                n.Tag = spec;
                n.StateImageIndex = this.IndexFromState(spec.State);
                if (spec.IsDefault)
                {
                    n.ImageIndex = 10;
                    n.SelectedImageIndex = 10;
                    n.ForeColor = Settings.Default.WKSSetting.m_ActiveColor;
                }
            }

            m_X12DocNode.ExpandAll();


            // Default processings get image 11, the same icon as the Multi-processing folder,
            // instead of the checkmark used in the other lists.
            foreach (IWKSElement spec in WorkspaceFactory.ActiveWorkspace.Processings)
            {
                TreeNode n =  m_ProcessingNode.Nodes.Add(spec.Name + StringFromState(spec.State));
                n.Tag = spec;
                n.StateImageIndex = this.IndexFromState(spec.State);
                if (spec.IsDefault)
                {
                    n.ImageIndex = 11;
                    n.SelectedImageIndex = 11;
                    n.ForeColor = Settings.Default.WKSSetting.m_ActiveColor;
                }
            }

            m_ProcessingNode.ExpandAll();

            // The Calendars and User defined variables folders get element Tags, which the
            // calendar commands and OpenDocument depend on. The other folders stay untagged, so
            // they cannot be renamed.
            m_CalNode.Tag = WorkspaceFactory.ActiveWorkspace.WKSCalendar;

            m_UserVarNode.Tag = WorkspaceFactory.ActiveWorkspace.WKSVariables;

            CalendarManager cal = WorkspaceFactory.ActiveWorkspace.Calendars;
            if (cal != null)
            {
                IList<string> names =cal.Names();
                foreach (string name in names)
                {
                    // Each calendar child node carries the manager's entry as its Tag.
                    // TryOpenCalendar instead finds the calendar by node text through the parent's
                    // Tag.
                    TreeNode n = m_CalNode.Nodes.Add(name);
                    n.Tag = cal[name];
                }
            }

            // ExpandAll on the root already expands every descendant, including the two folders
            // below.
            m_RootNode.ExpandAll();
            m_SpecNode.ExpandAll();
            m_AnalysesNode.ExpandAll();
        }

        #endregion INIT TREE

        #region EVENTS

        /// <summary>
        /// base.OnMouseUp raises this control's own MouseUp for the tree's mouse-up. A right click
        /// pops up the context menu at the cursor's screen position, and nContextMenu1_Showing then
        /// fills or cancels it.
        /// </summary>
        private void nTreeViewWKS_MouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Right)
            {
                nContextMenu1.Show(MousePosition);
            }
        }

        /// <summary>
        /// Label editing is allowed only for nodes with a Tag, so folder names cannot be edited.
        /// The check uses the selected node, which NodeMouseClick sets on a right click.
        /// </summary>
        void nTreeViewWKS_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            TreeNode selected = nTreeViewWKS.SelectedNode;
            if (selected == null)
                return;
            if (selected.Tag == null)
                e.CancelEdit = true;
        }

        /// <summary>
        /// A null label means the edit ended without new text, and an empty label is ignored; in
        /// both cases the element is not touched. Otherwise the element decides through CanRename.
        /// On success its Name takes the new label and the node shows that label until the next
        /// refresh. On refusal a warning is shown and CancelEdit restores the old text.
        /// </summary>
        void nTreeViewWKS_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            TreeNode selected = nTreeViewWKS.SelectedNode;
            if (selected == null)
                return;

            if (selected.Tag != null && e.Label != null && e.Label != "")
            {
                IWKSElement elem = (IWKSElement)selected.Tag;
                if (elem.CanRename(e.Label))
                {
                    elem.Name = e.Label;
                    LOGGER.Info("Named changed from " + selected.Text + " to " + e.Label);
                }
                else
                {
                    MessageBox.Show(e.Label + "Already in use. Choose another name", "Warning");
                    e.CancelEdit = true;
                }
            }
        }

        /// <summary>
        /// A double click tries the calendar path first. Only when that returns false is the
        /// selected node opened as a document.
        /// </summary>
        private void nTreeViewWKS_MouseDoubleClick(Object sender, MouseEventArgs e)
        {
            TreeNode selected = nTreeViewWKS.SelectedNode;
            if (selected == null)
                return;

            //DOES THE CALENDAR MUST BE OPENED ?
            if (TryOpenCalendar(selected))
                return;

            OpenDocument();
        }

        /// <summary>
        /// Makes the selected node's element the default and returns true, or returns false when
        /// nothing is selected or the node carries no element.
        /// </summary>
        private bool SetDefault()
        {
            TreeNode selected = nTreeViewWKS.SelectedNode;
            if (selected == null)
                return false;

            IWKSElement elem = selected.Tag as IWKSElement;
            if (elem != null)
            {
                elem.SetAsDefault();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only leaf nodes are opened, so folders with children never reach their Tag. The element
        /// opens its document only when it is not already open. Its document, if any, then becomes
        /// the active document, so a repeated request just re-activates it.
        /// </summary>
        private void OpenDocument()
        {
            TreeNode selected = nTreeViewWKS.SelectedNode;
            if (selected == null || selected.Nodes.Count != 0)
                return;

            IWKSElement elem = selected.Tag as IWKSElement;

            if (elem == null)
                return;

            if (!elem.IsOpen)
            {
                elem.OpenDocument();
            }

            if (elem.Document != null)
            {
                 WorkspaceFactory.DocumentManager.ActiveDocument = elem.Document;
            }
        }

        /// <summary>
        /// Saves only an element whose document is not open, and does nothing for untagged nodes.
        /// </summary>
        private void SaveDocument()
        {
            TreeNode selected = nTreeViewWKS.SelectedNode;
            if (selected == null)
                return;

            IWKSElement elem = selected.Tag as IWKSElement;

            if (elem != null && !elem.IsOpen)
            {
                elem.Save();
            }
        }

        /// <summary>
        /// Deletion is handed to the element. The tree changes only if the workspace then raises
        /// Changed or ElementChanged, which rebuild it.
        /// </summary>
        private void DeleteDocument()
        {
            TreeNode selected = nTreeViewWKS.SelectedNode;
            if (selected == null)
                return;

            IWKSElement elem = selected.Tag as IWKSElement;

            if (elem != null)
            {
                elem.DeleteDocument();
            }
        }

        /// <summary>
        /// Exclusion is handed to the element in the same way as deletion, with the same reliance
        /// on workspace events to update the tree.
        /// </summary>
        private void ExcludeDocument()
        {
            TreeNode selected = nTreeViewWKS.SelectedNode;
            if (selected == null)
                return;

            IWKSElement elem = selected.Tag as IWKSElement;

            if (elem != null)
            {
                elem.ExcludeDocument();
            }
        }

        /// <summary>
        /// A right click selects the clicked node, so the context menu and the commands it runs act
        /// on that node rather than on the earlier selection.
        /// </summary>
        private void nTreeViewWKS_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                nTreeViewWKS.SelectedNode = e.Node;
            }
        }

        /// <summary>
        /// Dragging selects the dragged node and lets its element start the drag-and-drop against
        /// the parent form. Nodes without an element start no drag.
        /// </summary>
        private void nTreeViewWKS_ItemDrag(object sender, ItemDragEventArgs e)
        {
            TreeNode sel = e.Item as TreeNode;
            if (sel == null)
                return;

            nTreeViewWKS.SelectedNode = sel;
            IWKSElement elem = sel.Tag as IWKSElement;
            if (elem != null)
            {
                elem.DoDragDrop(this.ParentForm);
            }
        }
        #endregion EVENTS
    }
}
