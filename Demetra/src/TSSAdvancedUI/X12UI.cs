/*
 * Hosts the results browser for one X12 seasonal-adjustment document: a tree of named nodes on the
 * left picks which result view fills the panel on the right, and a header shows the specification
 * text and the series. DisplayResult sends each node name to a Create method, which builds its
 * docked view once, adds it to rsltPanel, loads it from the document's results and returns it.
 * Show then brings that view to the front. Costlier diagnostics (revision history, sliding spans,
 * moving stability, residual tests) are computed on demand and cached in fields that Clear drops
 * whenever the document is replaced or reports a change. Any exception thrown while building a
 * view becomes an RTF message, and drag-and-drop onto the tree can replace the series, the
 * specification, or both together with their results.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using Nevron.UI.WinForm.Controls;

using CylaTec;

using CylaTec.Data;
using CylaTec.Fmt;

using CylaTec.RTFDocuments;
using CylaTec.RTFDocuments.Implementation;

using CylaTec.Stats;

using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Analysis;
using CylaTec.TimeSeries.SimpleTS.Regression;

using CylaTec.SArima;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.X12;
using CylaTec.SeasonalAdjustment.SAProcessing;

using NPrileRix;

namespace TSSAdvancedUI
{
    /// <summary>
    /// Summary description for X12UI.
    /// </summary>
    public class X12UI : UserControl
    {
        #region Constants
        /// <summary>
        /// Counted in years: multiplied by the domain frequency, so with a frequency of 12 the
        /// revision history needs more than 60 observations in the estimation domain.
        /// </summary>
        const int MINHISTORYLENGTH = 5;
        /// <summary>
        /// Also counted in years: with a frequency of 12 the stability analysis needs at least 96
        /// observations before the moving window is even tried.
        /// </summary>
        const int MINSTABILITYLENGTH = 8;

        /// <summary>
        /// Node keys serve three purposes: they are the TreeNode.Name values the Build*Items
        /// methods assign, the strings DisplayResult compares to pick a view, and the entries
        /// matched against the disabled-items list. Renaming one changes all three at once.
        /// </summary>
        const string MAIN_SUMMARY = "mainSummary";
        const string MAIN_TABLE = "mainTable";
        const string MAIN_CHARTS = "mainCharts";
        const string MAIN_SI = "siRatio";

        const string PREPROCESS_SUMMARY = "preprocessingSummary";
        const string PREPROCESSING_ADJUST = "adjustTable";
        const string PREPROCESSING_ARIMA = "arimaView";
        const string PREPROCESSING_REGS = "regressorsView";
        const string PREPROCESS_RES = "resData";
        const string PREPROCESS_RES_STATS = "resStats";
        const string PREPROCESS_RES_DIST = "resDistribution";

        const string DECOMP_SUMMARY = "decompSummary";
        const string DECOMP_A = "aTable";
        const string DECOMP_B = "bTable";
        const string DECOMP_C = "cTable";
        const string DECOMP_D = "dTable";
        const string DECOMP_E = "eTable";
        const string DECOMP_F = "fTables";

        const string DIAG_SUMMARY = "diagSummary";
        const string DIAG_SEAS = "diagSeas";

        const string DIAG_SLIDINGSPANS = "slidingSpans";
        const string DIAG_SLIDINGSPANS_SEAS = "seasSliding";
        const string DIAG_SLIDINGSPANS_TD = "tdSliding";
        const string DIAG_SLIDINGSPANS_GSA = "gsaSliding";

        const string DIAG_SPECTRAL = "spectralSummary";
        const string DIAG_SPECTRAL_RES = "resSpectrum";
        const string DIAG_SPECTRAL_IRR = "irrSpectrum";
        const string DIAG_SPECTRAL_SA = "saSpectrum";

        const string DIAG_HISTORY = "historySummary";
        const string DIAG_HISTORY_SA = "saHistory";
        const string DIAG_HISTORY_TREND = "trendHistory";
        const string DIAG_HISTORY_TD = "tdHistory";
        const string DIAG_HISTORY_GSA = "gsaHistory";

        const string DIAG_STABILITY = "stabilitySummary";
        const string DIAG_STABILITY_TD = "tdStability";
        const string DIAG_STABILITY_EASTER = "easterStability";
        const string DIAG_STABILITY_ARIMA = "arimaStability";
        #endregion

        #region Members

        /// <summary>
        /// The document whose results are shown. It is only replaced through the Document setter,
        /// which also moves the Changed subscription.
        /// </summary>
        X12Document m_document;
        /// <summary>
        /// Name of the history node last right-clicked. SetPolicy redisplays it after the revision
        /// policy changes.
        /// </summary>
        string m_cur;

        TSSpectrum m_spectrum;
        RevisionHistoryView m_historyView;
        SlidingSpanView m_slidingSpanView;

        /// <summary>
        /// Lazily built processing shared by the revision history and the sliding spans. It is tied
        /// to m_policy, so SetPolicy and Clear null it to force a rebuild.
        /// </summary>
        X12Processing m_processing;
        RevisionHistory m_history;
        SlidingSpans<ISeasonalAdjustment> m_slidingSpans;
        /// <summary>
        /// Moving-window processing used only by the stability views. It is always built with free
        /// parameters, whatever m_policy holds.
        /// </summary>
        MovingProcessing m_mprocessing;

        StabilityView m_stabilityView;

        /// <summary>
        /// Residual test results, cached by CreateNIID until Clear resets them.
        /// </summary>
        NIIDTest
            m_stats;

        ResDataView m_resView;
        ResDistribution m_resDistributionView;

        DecompositionView m_mainCharts;
        SIView m_siView;

        RichTextBox
            m_rtfView;

        TSGrid.TSGridView
            m_table;

        TSListView
            m_tslist;

        SArimaView
            m_arimaView;

        X12Summary
            m_summary;

        IContainer components;
        /// <summary>
        /// Revision policy used when CreateProcessing derives the specification. The three menu
        /// commands switch it through SetPolicy.
        /// </summary>
        EstimationPolicyType m_policy = EstimationPolicyType.FreeParameters;
        private NCommand nRParameters;
        private NTreeView rsltNavigator;
        private NCommand rPolicy;
        private NCommand nROutliers;
        private NCommand nRComplete;
        NContextMenu nX12Menu;
        #endregion
        private NUIPanel rsltPanel;
        private NSplitter nSplitter1;
        private NContextMenu nTreeOptionMenu;
        private NCommand nCommandvisiblenodes2;
        private NCommand nCommandVisibleNodes;

        /// <summary>
        /// InitializeComponent must run first because it creates the commands and the tree used
        /// below. The same handler is attached to both "Visible Nodes" commands, the one in the
        /// general tree menu and the one in the history menu, so either opens the same dialog.
        /// </summary>
        public X12UI(List<string> DisabledItems)
        {
            InitializeComponent();
            m_DisabledItems = DisabledItems;
            this.nCommandVisibleNodes.Click += new CommandEventHandler(nCommandVisibleNodes_Click);
            this.nCommandvisiblenodes2.Click += new CommandEventHandler(nCommandVisibleNodes_Click);
            BuildTree();
        }

        /// <summary>
        /// Leaves m_DisabledItems as its empty initial list, so every node stays in the tree.
        /// </summary>
        public X12UI()
        {
            InitializeComponent();
            this.nCommandVisibleNodes.Click += new CommandEventHandler(nCommandVisibleNodes_Click);
            this.nCommandvisiblenodes2.Click += new CommandEventHandler(nCommandVisibleNodes_Click);
            BuildTree();
        }

        void nCommandVisibleNodes_Click(object sender, CommandEventArgs e)
        {
            ShowVisibleNodesDlg();
        }

        /// <summary>
        /// The dialog gets the same list instance that BuildTree reads afterwards. The tree is
        /// rebuilt only when the dialog closes with OK.
        /// </summary>
        public void ShowVisibleNodesDlg()
        {
            ResultTreeSelectionUI dlg = new ResultTreeSelectionUI();
            dlg.Init(SAMethod.X12, m_DisabledItems);
            if (dlg.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                BuildTree();
            }
        }

        /// <summary>
        /// Rebuilds all four root groups from scratch, then drops the disabled ones. Nodes are
        /// first collected and removed after the walk ends, because removing a node while its
        /// parent's Nodes collection is being enumerated would invalidate the foreach.
        /// </summary>
        private void BuildTree()
        { 
            this.rsltNavigator.Nodes.Clear();
            BuildSummaryItems(this.rsltNavigator);
            BuildPreProcessingItems(this.rsltNavigator);
            BuildDecompositionItems(this.rsltNavigator);
            BuildDiagnosticsItems(this.rsltNavigator);

            foreach (TreeNode node in this.rsltNavigator.Nodes)
            {
                RemoveDisabledNodes(node);
            }
            foreach (TreeNode node in NodesToRemove)
                node.Remove();
        }
        List<string> m_DisabledItems = new List<string>();
        List<TreeNode> NodesToRemove = new List<TreeNode>();
        /// <summary>
        /// Post-order walk: children are visited before their parent is tested. A disabled parent
        /// is queued even when none of its children are, and removing it takes its whole subtree
        /// with it.
        /// </summary>
        void RemoveDisabledNodes(TreeNode node)
        {
            foreach (TreeNode childNode in node.Nodes)
            {
                RemoveDisabledNodes(childNode);
            }

            if (m_DisabledItems.Contains(node.Name))
                NodesToRemove.Add(node);
        }
        /// <summary>
        /// Static variant that fills a tree supplied by the caller without clearing it first and
        /// without removing anything. Disabled nodes are shown as unchecked, so the same node
        /// layout can drive a selection list.
        /// </summary>
        public static void BuildTree(NTreeView rsltNavigator, List<string> DisabledItems)
        {
            BuildSummaryItems(rsltNavigator);
            BuildPreProcessingItems(rsltNavigator);
            BuildDecompositionItems(rsltNavigator);
            BuildDiagnosticsItems(rsltNavigator);
            foreach (TreeNode node in rsltNavigator.Nodes)
            {
                UncheckDisabledNodes(node, DisabledItems);
            }
        }
        /// <summary>
        /// Sets every node's check state explicitly, true or false. Any earlier check state in the
        /// caller's tree is overwritten by the list's contents.
        /// </summary>
        static void UncheckDisabledNodes(TreeNode node, List<string> DisabledItems)
        {
            foreach (TreeNode childNode in node.Nodes)
            {
                UncheckDisabledNodes(childNode, DisabledItems);
            }

            if (DisabledItems.Contains(node.Name))
                node.Checked = false;
            else
                node.Checked = true;
        }

        /// <summary>
        /// With a null parent the node is returned detached. The Build*Items methods use that to
        /// create a root and add it to the tree themselves.
        /// </summary>
        static TreeNode Node(TreeNode parent, string name, string text)
        {
            TreeNode node = new TreeNode();
            node.Name = name;
            node.Text = text;
            if (parent != null)
                parent.Nodes.Add(node);

            return node;
        }

        static void BuildSummaryItems(NTreeView rsltNavigator)
        {
            TreeNode root = Node(null, MAIN_SUMMARY, "Main results");
            Node(root, MAIN_CHARTS, "Charts");
            Node(root, MAIN_TABLE, "Table");
            Node(root, MAIN_SI, "S-I ratio");
            rsltNavigator.Nodes.Add(root);
        }
        static void BuildPreProcessingItems(NTreeView rsltNavigator)
        {
            TreeNode root = Node(null, PREPROCESS_SUMMARY, "Pre-processing (RegArima)");
            Node(root, PREPROCESSING_ADJUST, "Pre-adjustment series");
            Node(root, PREPROCESSING_ARIMA, "Arima");
            Node(root, PREPROCESSING_REGS, "Regressors");
            TreeNode node = Node(root, PREPROCESS_RES, "Residuals");
            Node(node, PREPROCESS_RES_STATS, "Statistics");
            Node(node, PREPROCESS_RES_DIST, "Distribution");
            rsltNavigator.Nodes.Add(root);
        }
        static void BuildDecompositionItems(NTreeView rsltNavigator)
        {
            TreeNode root = Node(null, DECOMP_SUMMARY, "Decomposition (X11)");
            Node(root, DECOMP_A, "A-Tables");
            Node(root, DECOMP_B, "B-Tables");
            Node(root, DECOMP_C, "C-Tables");
            Node(root, DECOMP_D, "D-Tables");
            Node(root, DECOMP_E, "E-Tables");
            Node(root, DECOMP_F, "Quality measures");
            rsltNavigator.Nodes.Add(root);
        }
        static void BuildDiagnosticsItems(NTreeView rsltNavigator)
        {
            TreeNode root = Node(null, DIAG_SUMMARY, "Diagnostics");
            Node(root, DIAG_SEAS, "Seasonality tests");
            TreeNode node = Node(root, DIAG_SPECTRAL, "Spectral analysis");
            Node(node, DIAG_SPECTRAL_RES, "Residuals");
            Node(node, DIAG_SPECTRAL_IRR, "Irregular");
            Node(node, DIAG_SPECTRAL_SA, "SA series (stationary)");
            node = Node(root, DIAG_HISTORY, "Revisions history");
            Node(node, DIAG_HISTORY_SA, "SA series");
            Node(node, DIAG_HISTORY_TREND, "Trend");
            node = Node(root, DIAG_SLIDINGSPANS, "Sliding spans");
            Node(node, DIAG_SLIDINGSPANS_SEAS, "Seasonal");
            Node(node, DIAG_SLIDINGSPANS_TD, "Trading days");
            Node(node, DIAG_SLIDINGSPANS_GSA, "SA series (changes)");
            node = Node(root, DIAG_STABILITY, "Model stability");
            Node(node, DIAG_STABILITY_TD, "Trading days");
            Node(node, DIAG_STABILITY_EASTER, "Easter");
            Node(node, DIAG_STABILITY_ARIMA, "Arima");
            rsltNavigator.Nodes.Add(root);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public X12Document Document
        {
            get { return m_document; }
            set
            {
                // The old document must be unsubscribed and its cached computations cleared before
                // the field changes. Otherwise Changed events from the old document would still
                // arrive and stale history or spans would be reused.
                RemoveDocument();
                m_document = value;
                if (m_document != null)
                {
                    tsMonikerView.TS = m_document.TS;
                    if (m_document.Specification != null)
                        nSpec.Text = m_document.Specification.ToString();
                }
                // The summary view is only handed the document once, when it is first created, so
                // later replacements are pushed to it here.
                if (m_summary != null)
                    m_summary.Document = value;
                SetDocument();
                // Redraws whatever node is currently selected, now using the new document.
                DisplayResult();
            }
        }
        void RemoveDocument()
        {
            if (m_document != null)
            {
                m_document.Changed -= new TSDocumentChanged(Changed);
                Clear();
            }
        }
        void SetDocument()
        {
            if (m_document != null)
                m_document.Changed += new TSDocumentChanged(Changed);
        }

        /// <summary>
        /// Ignores events from other documents and TSDocumentEvent.None. The specification label is
        /// rewritten only for Spec events, but every accepted event discards the cached diagnostics
        /// and redraws the selected node.
        /// </summary>
        void Changed(ITSDocument doc, TSDocumentEvent ev, object spec)
        {
            if (doc == m_document && ev != TSDocumentEvent.None)
            {
                if (m_document != null && m_document.TS != null)
                    tsMonikerView.TS = m_document.TS;

                if (ev == TSDocumentEvent.Spec)
                    nSpec.Text = m_document.Specification.ToString();
                Clear();
                DisplayResult();
            }
        }

        /// <summary>
        /// Only the computed results are dropped. The view controls stay in rsltPanel and are
        /// refilled on their next display.
        /// </summary>
        void Clear()
        {
            m_history = null;
            m_processing = null;
            m_mprocessing = null;
            m_slidingSpans = null;
            m_stats = null;
        }

        /// <summary>
        /// One grid serves three nodes: it is created and docked on first use, then only its
        /// TSCollection is swapped. The mode is 0 for an additive decomposition and 1 otherwise,
        /// and it is passed to Clean for both the final and the pre-adjustment series. The
        /// regressors are shown as they are.
        /// </summary>
        Control CreateTable(string node)
        {
            if (m_table == null)
            {
                this.rsltPanel.SuspendLayout();
                m_table = new TSGrid.TSGridView();
                m_table.BorderStyle = BorderStyle.Fixed3D;
                m_table.Dock = DockStyle.Fill;
                this.m_table.RenderStyle = TSGrid.Renderer.RenderingStyle.Fancy;
                this.m_table.TSDataFormatter = new PrileRix.TableDataFormatter("G6");
                rsltPanel.Controls.Add(m_table);
                this.rsltPanel.ResumeLayout();
            }
            double mode = m_document.Results.Mode == DecompositionMode.Additive ? 0 : 1;
            if (node == MAIN_TABLE)
            {
                m_table.TSCollection = m_document.FinalSeries.Clean(mode, false);
            }
            else if (node == PREPROCESSING_ADJUST)
            {
                m_table.TSCollection = m_document.PreadjustmentSeries.Clean(mode, false);
            }
            else if (node == PREPROCESSING_REGS)
            {
                m_table.TSCollection = m_document.Regressors;
            }
            return m_table;
        }
        /// <summary>
        /// Same pattern as CreateTable: a single list view for the A to E tables, created once and
        /// refilled with the table group for the requested node after Clean with the additive or
        /// multiplicative mode.
        /// </summary>
        Control CreateTSList(string node)
        {
            if (m_tslist == null)
            {
                this.rsltPanel.SuspendLayout();
                m_tslist = new TSListView();
                m_tslist.BorderStyle = BorderStyle.Fixed3D;
                m_tslist.Dock = System.Windows.Forms.DockStyle.Fill;
                m_tslist.SplitterDistance = 50;
                rsltPanel.Controls.Add(m_tslist);
                this.rsltPanel.ResumeLayout();
            }
            double mode = m_document.Results.Mode == DecompositionMode.Additive ? 0 : 1;
            if (node == DECOMP_A)
            {
                m_tslist.Set(m_document.A.Clean(mode, false));
            }
            else if (node == DECOMP_B)
            {
                m_tslist.Set(m_document.B.Clean(mode, false));
            }
            else if (node == DECOMP_C)
            {
                m_tslist.Set(m_document.C.Clean(mode, false));
            }
            else if (node == DECOMP_D)
            {
                m_tslist.Set(m_document.D.Clean(mode, false));
            }
            else if (node == DECOMP_E)
            {
                m_tslist.Set(m_document.E.Clean(mode, false));
            }
            return m_tslist;
        }

        /// <summary>
        /// Returns null when there are no results or the control is not yet on a form, since the
        /// wait cursor is set on the parent form. A name that matches no branch, such as
        /// DECOMP_SUMMARY or DIAG_HISTORY, also yields null, and Show then hides every view.
        /// </summary>
        Control DisplayResult(string node)
        {
            if ((m_document == null) || (m_document.Results == null))
                return null;

            if (ParentForm == null)
                return null;
            
            // The previous cursor is saved so the finally block can restore it on every path,
            // including the early returns inside the try and the exception path.
            Cursor cur = ParentForm.Cursor;
            try
            {
                ParentForm.Cursor = AdvancedCursors.WaitCursor;
                if (node == MAIN_SUMMARY)
                {
                    return CreateSummary();
                }
                else if (node == MAIN_CHARTS)
                {
                    return CreateMainCharts();
                }
                else if ((node == MAIN_TABLE) || (node == PREPROCESSING_ADJUST) || (node == PREPROCESSING_REGS))
                {
                    return CreateTable(node);
                }
                else if ((node == DECOMP_A) || (node == DECOMP_B) || (node == DECOMP_C) || (node == DECOMP_D) || (node == DECOMP_E))
                {
                    return CreateTSList(node);
                }
                else if (node == MAIN_SI)
                {
                    return CreateSI();
                }
                else if ((node == PREPROCESS_SUMMARY) || (node == DECOMP_F) || (node == DIAG_SEAS) ||
                    (node == DIAG_SUMMARY) || (node == PREPROCESS_RES_STATS) || (node == DIAG_SLIDINGSPANS))
                {
                    return CreateRTFDocument(node);
                }
                else if (node == PREPROCESSING_ARIMA)
                {
                    return CreateArima();
                }
                else if ((node == DIAG_SPECTRAL_RES) || (node == DIAG_SPECTRAL_IRR) || (node == DIAG_SPECTRAL_SA))
                {
                    return CreateSpectrum(node);
                }
                else if (node == DIAG_HISTORY_SA)
                {
                    return CreateHistory("CSA");
                }
                else if (node == DIAG_HISTORY_TREND)
                {
                    return CreateHistory("CT");
                }
                else if (node == DIAG_HISTORY_TD)
                {
                    return CreateHistory("CAL");
                }
                else if (node == PREPROCESS_RES)
                {
                    return CreateResView();
                }
                else if (node == PREPROCESS_RES_DIST)
                {
                    return CreateResDistributionView();
                }
                else if ((node == DIAG_SLIDINGSPANS_SEAS) || (node == DIAG_SLIDINGSPANS_TD) ||
                    (node == DIAG_SLIDINGSPANS_GSA))
                {
                    return CreateSlidingSpansView(node);
                }
                else if ((node == DIAG_STABILITY_TD) || (node == DIAG_STABILITY_EASTER) ||
                    (node == DIAG_STABILITY_ARIMA))
                {
                    return CreateStabilityView(node);
                }
                return null;
            }
            catch (Exception ex)
            {
                return CreateMessage(ex.Message);
            }
            finally
            {
                ParentForm.Cursor = cur;
            }
        }

        /// <summary>
        /// CreateRTFDocument(null) only makes sure m_rtfView exists: with a null node it returns
        /// before writing anything. The error text is then rendered to RTF and loaded into that
        /// same shared view.
        /// </summary>
        Control CreateMessage(string msg)
        {
            CreateRTFDocument(null);
            ErrorMessage message = new ErrorMessage(msg, null);
            new CylaTec.RTFDocuments.Document();
            StringWriter writer = new StringWriter();
            message.Document.Write(writer);
            m_rtfView.Rtf = writer.ToString();
            return m_rtfView;
        }

        /// <summary>
        /// Redisplays the current selection. It is used after the document is replaced or changed,
        /// when no AfterSelect event will fire.
        /// </summary>
        void DisplayResult()
        {
            TreeNode node = rsltNavigator.SelectedNode;
            if (node != null)
                Show(DisplayResult(node.Name));
        }

        private void rsltNavigator_AfterSelect(object sender, TreeViewEventArgs e)
        {
            Control ctrl = DisplayResult(e.Node.Name);
            Show(ctrl);
        }

        /// <summary>
        /// All views are docked to fill the same panel, so bringing one to the front hides the
        /// others visually. Only a null control causes every child to be made invisible, which is
        /// how "nothing to show" clears the panel.
        /// </summary>
        void Show(Control ctrl)
        {
            if (ctrl != null)
            {
                ctrl.Visible = true;
                ctrl.BringToFront();
            }
            else
            {
                foreach (Control c in rsltPanel.Controls)
                    c.Visible = false;
            }
        }

        /// <summary>
        /// Pushes the series chosen in the moniker view back into the document. Any redraw then
        /// depends on the document raising Changed.
        /// </summary>
        private void tsMonikerView_Changed(PrileRix.TSEvent ev, object sender)
        {
            if (m_document != null)
                m_document.TS = tsMonikerView.TS;
        }

        private void X12UI_Load(object sender, System.EventArgs e)
        {
            // Selecting the first root node makes the tree raise AfterSelect, so the first group
            // shows as soon as the control loads.
            rsltNavigator.SelectedNode = rsltNavigator.Nodes[0];
        }

        private void nRComplete_Click(object sender, CommandEventArgs e)
        {
            SetPolicy(EstimationPolicyType.Complete);
        }

        private void nROutliers_Click(object sender, CommandEventArgs e)
        {
            SetPolicy(EstimationPolicyType.Outliers);
        }

        private void nRParameters_Click(object sender, CommandEventArgs e)
        {
            SetPolicy(EstimationPolicyType.FreeParameters);
        }

        /// <summary>
        /// Re-choosing the current policy does nothing. Otherwise the processing and history, which
        /// were built with the old policy, are discarded.
        /// </summary>
        void SetPolicy(EstimationPolicyType type)
        {
            if (m_policy == type)
                return;
            m_policy = type;
            m_processing = null;
            m_history = null;
            // The history view is removed and forgotten, so CreateHistory builds a fresh one. The
            // node remembered from the right-click is redisplayed right away, but only if a
            // history view already existed.
            if (m_historyView != null)
            {
                rsltPanel.Controls.Remove(m_historyView);
                m_historyView = null;
                if (m_cur != null)
                {
                    Control ctrl = DisplayResult(m_cur);
                    Show(ctrl);
                }
            }
        }
        /// <summary>
        /// Acts only on the right button and uses the current selection, not the node under the
        /// pointer. History nodes, meaning the "Revisions history" group or any of its direct
        /// children, get the policy menu; every other case gets the visible-nodes menu.
        /// </summary>
        private void rsltNavigator_MouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Right)
                return;

            TreeNode node = rsltNavigator.SelectedNode;

            if (node != null)
            {
                if ((node.Name == DIAG_HISTORY) || ((node.Parent != null) && (node.Parent.Name == DIAG_HISTORY)))
                {
                    m_cur = node.Name;
                    nX12Menu.Show(MousePosition);
                    return;
                }
            }
            this.nTreeOptionMenu.Show(Control.MousePosition);
        }

        /// <summary>
        /// Exactly one of the three policy commands ends up checked, matching m_policy each time
        /// the menu opens.
        /// </summary>
        private void nX12Menu_Showing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            nRParameters.Checked = m_policy == EstimationPolicyType.FreeParameters;
            nROutliers.Checked = m_policy == EstimationPolicyType.Outliers;
            nRComplete.Checked = m_policy == EstimationPolicyType.Complete;
        }

        /// <summary>
        /// Tries three payload kinds in order and stops at the first that applies. First comes a
        /// processing list with exactly one item whose specification is an X12 one; that item is
        /// processed and the series, specification and results are set together. Next comes a bare
        /// X12 specification, then a time series.
        /// </summary>
        private void rsltNavigator_DragDrop(object sender, DragEventArgs e)
        {
            IDataObject data = e.Data;
            CylaTec.SeasonalAdjustment.SAProcessing.SAProcessing slist = SAProcessingDataObject.Decode(data);
            if ((slist != null) && (slist.Count == 1))
            {
                CylaTec.SeasonalAdjustment.X12.Specification spec = slist[0].EstimationSpecification as CylaTec.SeasonalAdjustment.X12.Specification;
                if (spec != null)
                {
                    m_document.Set(slist[0].Series, spec, slist[0].Process() as X12Results);
                    return;
                }
            }
            CylaTec.SeasonalAdjustment.X12.Specification xspec = SASpecificationDataObject.Decode(data) as CylaTec.SeasonalAdjustment.X12.Specification;
            if (xspec != null)
            {
                m_document.Specification = xspec;
                return;
            }
            TS ts = TSCollectionFormatters.Instance.CreateTS(data);
            if (ts != null)
                m_document.TS = ts;
        }

        /// <summary>
        /// Accepts a copy only when the specification's runtime type is exactly the X12
        /// Specification class (a subclass is refused), or when the data can be turned into a time
        /// series. Anything else gets DragDropEffects.None.
        /// </summary>
        private void rsltNavigator_DragEnter(object sender, DragEventArgs e)
        {
            ISASpecification spec = SASpecificationDataObject.Decode(e.Data);
            if ((spec != null) && (spec.GetType() == typeof(CylaTec.SeasonalAdjustment.X12.Specification)))
            {
                e.Effect = DragDropEffects.Copy;
                return;
            }
            if (TSCollectionFormatters.Instance.CreateTS(e.Data) != null)
            {
                e.Effect = DragDropEffects.Copy;
                return;
            }
            e.Effect = DragDropEffects.None;
        }

        #region CreateSpecificView

        /// <summary>
        /// Built once per document and policy. With preprocessing on, the monitor first updates the
        /// specification from the estimated RegArima model, then derives a new one under m_policy.
        /// The processing runs on the full series data.
        /// </summary>
        void CreateProcessing()
        {
            TSData tsData = m_document.TS.TSData;
            if (m_processing == null)
            {
                Monitor monitor = new Monitor();
                CylaTec.SeasonalAdjustment.X12.Specification spec = m_document.Specification;
                if (spec.Basic.UsePreprocessing)
                    spec = monitor.Update(m_document.Specification, m_document.Results.PreProcessing.RegArima);
                spec = monitor.NewSpecification(m_document.Specification, spec, null, m_policy);
                m_processing = new X12Processing(tsData, spec);
            }
        }

        /// <summary>
        /// The estimation-domain length check runs before any processing is built. For example, a
        /// frequency of 4 and 20 observations throw, while 21 go on. The history object is cached
        /// on top of the shared processing.
        /// </summary>
        bool CreateHistoryInformation()
        {
            TSData tsData = m_document.TS.TSData;
            TSDomain domain = m_document.EstimationDomain;
            if (domain.Length <= MINHISTORYLENGTH * domain.Frequency)
                throw new TSException("Not enough information to compute history");
            CreateProcessing();

            if (m_history == null)
                m_history = new RevisionHistory(m_processing, domain);
            return true;
        }

        /// <summary>
        /// Reads the decomposition mode to decide how revisions are measured: absolute differences
        /// for additive, relative differences otherwise. The info string picks which series the
        /// view tracks, for example "CT" for the trend node.
        /// </summary>
        Control CreateHistory(string info)
        {
            if (m_historyView == null)
            {
                m_historyView = new RevisionHistoryView();

                this.rsltPanel.SuspendLayout();
                m_historyView = new RevisionHistoryView();
                m_historyView.Dock = DockStyle.Fill;
                this.rsltPanel.Controls.Add(m_historyView);
                this.rsltPanel.ResumeLayout();
            }
            if (CreateHistoryInformation())
            {
                m_historyView.DiagInfo = m_document.Results.Mode == DecompositionMode.Additive ? 
                    DiagnosticsInfo.AbsoluteDifference : DiagnosticsInfo.RelativeDifference;
                m_historyView.Information = info;
                m_historyView.SetHistory(m_history);
            }
            else
                m_historyView.SetHistory(null);

            return m_historyView;
        }

        /// <summary>
        /// Cached like the other diagnostics, and it reuses the same processing as the revision
        /// history, so a policy change also affects the spans computed afterwards.
        /// </summary>
        void CreateSlidingSpans()
        {
            if (m_slidingSpans != null)
                return;
            CreateProcessing();
            m_slidingSpans = new SlidingSpans<ISeasonalAdjustment>(m_processing, m_document.EstimationDomain);
            if (m_slidingSpans.SpanCount == 0)
                throw new TSException("Not enough observations to make sliding spans analysis");
        }
        /// <summary>
        /// Trading-day spans need preprocessing with at least one trading-day regressor, and this
        /// is checked before any view or computation. The view is emptied first, so a failure later
        /// on leaves no earlier spans showing.
        /// </summary>
        Control CreateSlidingSpansView(string node)
        {
            if (node == DIAG_SLIDINGSPANS_TD)
            {
                if (!m_document.Specification.Basic.UsePreprocessing ||
                    (m_document.Results.PreProcessing.RegArima.X.TDRegsCount == 0))
                    throw new TSException("No information on trading days");
            }
            if (m_slidingSpanView == null)
            {
                this.rsltPanel.SuspendLayout();
                m_slidingSpanView = new SlidingSpanView();
                m_slidingSpanView.BorderStyle = BorderStyle.Fixed3D;
                m_slidingSpanView.Dock = System.Windows.Forms.DockStyle.Fill;
                rsltPanel.Controls.Add(m_slidingSpanView);
                this.rsltPanel.ResumeLayout();
            }
            m_slidingSpanView.SetSlidingSpans(null);

            if ((m_document != null) && (m_document.Results != null))
            {
                CreateSlidingSpans();
                InitSlidingSpan(node);
                if (m_slidingSpans.IsValid)
                    m_slidingSpanView.SetSlidingSpans(m_slidingSpans);
                else
                    throw new TSException("No information to make sliding spans analiysis");
            }
            return m_slidingSpanView;
        }

        /// <summary>
        /// Additive mode scales the threshold to the data: 0.03 times the square root of SumSquare
        /// divided by the number of values. For example, 100 values with a SumSquare of 900 give
        /// 0.03 × 3 = 0.09. Other modes keep the plain 0.03.
        /// </summary>
        void InitSlidingSpan(string node)
        {
            const double SEASPERCENT = 0.03;

            double th = SEASPERCENT;
            DecompositionMode mode = m_slidingSpans.ReferenceInfo.Mode;
            bool rel = mode != DecompositionMode.Additive;
            string spanInfoName = null;
            if (node == "saSliding")
            {
                spanInfoName = "S";
            }
            else if (node == DIAG_SLIDINGSPANS_TD)
            {
                spanInfoName = "TDE";
            }
            else 
                spanInfoName = "CSA";

            m_slidingSpanView.InfoName = spanInfoName;
            if (!rel)
            {
                DescriptiveStatistics stats = new DescriptiveStatistics(m_document.TS.TSData.Values);
                th = SEASPERCENT * Math.Sqrt(stats.SumSquare / (double)stats.Data.Length);
            }
            m_slidingSpanView.Threshold = th;

            // Seasonal and trading-day spans compare levels (relative or absolute). The SA-changes
            // node compares period-to-period growth, or plain period-to-period differences in
            // additive mode.
            if (node == DIAG_SLIDINGSPANS_SEAS)
            {
                m_slidingSpanView.InfoName = "S";
                if (rel)
                    m_slidingSpanView.Info = DiagnosticsInfo.RelativeDifference;
                else
                    m_slidingSpanView.Info = DiagnosticsInfo.AbsoluteDifference;
            }
            else if (node == DIAG_SLIDINGSPANS_TD)
            {
                m_slidingSpanView.InfoName = "TDE";
                if (rel)
                    m_slidingSpanView.Info = DiagnosticsInfo.RelativeDifference;
                else
                    m_slidingSpanView.Info = DiagnosticsInfo.AbsoluteDifference;
            }
            else if (node == DIAG_SLIDINGSPANS_GSA)
            {
                m_slidingSpanView.InfoName = "CSA";
                if (rel)
                    m_slidingSpanView.Info = DiagnosticsInfo.PeriodToPeriodGrowthDifference;
                else
                    m_slidingSpanView.Info = DiagnosticsInfo.PeriodToPeriodDifference;
            }
        }

        /// <summary>
        /// Runs on the series trimmed to the estimation domain. Unlike CreateProcessing it always
        /// uses free parameters, so the revision policy does not affect the stability views.
        /// </summary>
        void CreateMovingProcessing()
        {
            if (m_mprocessing == null)
            {
                TSDomain dom = m_document.EstimationDomain;
                TSData tsData = m_document.TS.TSData.FitToDomain(dom);
                if (dom.Length < MINSTABILITYLENGTH * dom.Frequency)
                    throw new TSException("Not enough information to compute history");

                Monitor monitor = new Monitor();
                CylaTec.SeasonalAdjustment.X12.Specification spec = m_document.Specification;
                if (spec.Basic.UsePreprocessing)
                    spec = monitor.Update(m_document.Specification, m_document.Results.PreProcessing.RegArima);
                spec = monitor.NewSpecification(m_document.Specification, spec, null, EstimationPolicyType.FreeParameters);

                m_mprocessing = new MovingProcessing(new X12Processing(tsData, spec), tsData.Domain);
                // A domain that passes the year test can still be shorter than the moving window.
                // Here m_mprocessing is dropped again before this throws.
                if (dom.Length < m_mprocessing.WindowLength)
                {
                    m_mprocessing = null;
                    throw new TSException("Not enough information to compute history");
                }
            }
        }

        /// <summary>
        /// Every stability node needs preprocessing. The trading-day and Easter nodes also need a
        /// matching regressor in the model; otherwise an explanatory exception is shown in place of
        /// the view.
        /// </summary>
        Control CreateStabilityView(string node)
        {
            if (!m_document.Specification.Basic.UsePreprocessing)
                throw new TSException("No preprocessing. This output is unavailable");

            if ((node == DIAG_STABILITY_TD) && (m_document.Results.PreProcessing.RegArima.X.TDRegsCount == 0))
                throw new TSException("No information on trading days");
            if ((node == DIAG_STABILITY_EASTER) && (m_document.Results.PreProcessing.RegArima.X.Count(typeof(IMovingHoliday)) == 0))
                throw new TSException("No information on easter effect");

            List<string> namelist = new List<string>();
            InitStabilityNames(node, namelist);
            if (namelist.Count == 0)
                throw new TSException("No information");

            // All moving results are fetched before the view is touched, so an exception thrown
            // here leaves the existing stability view as it was.
            CreateMovingProcessing();
            double[][] misc = new double[namelist.Count][];
            for (int i = 0; i < misc.Length; i++)
            {
                misc[i] = m_mprocessing.MovingInfo(namelist[i]);
            }

            if (m_stabilityView == null)
            {
                this.rsltPanel.SuspendLayout();
                m_stabilityView = new StabilityView();
                m_stabilityView.BorderStyle = BorderStyle.Fixed3D;
                m_stabilityView.Dock = System.Windows.Forms.DockStyle.Fill;
                rsltPanel.Controls.Add(m_stabilityView);
                this.rsltPanel.ResumeLayout();
            }
            else
                m_stabilityView.Reset();

            // Names whose moving information came back null are skipped rather than plotted.
            for (int i = 0; i < misc.Length; i++)
            {
                if (misc[i] != null)
                    m_stabilityView.Add(namelist[i], misc[i], null, false);
            }
            m_stabilityView.Display();
            return m_stabilityView;
        }

        /// <summary>
        /// Fills names with the coefficient names that MovingInfo is queried with. A list left
        /// empty makes CreateStabilityView throw "No information".
        /// </summary>
        void InitStabilityNames(string node, List<string> names)
        {
            if (node == DIAG_STABILITY_TD)
            {
                RegressionModel<SArimaStochasticComponent> model = m_document.Results.PreProcessing.RegArima;
                RegressionItemSelection<GregorianCalendarVariables> sel = model.X.Select<GregorianCalendarVariables>();
                if (sel.ItemsCount > 0)
                {
                    // A calendar regressor with a dimension above 2 gets one name per weekday. A
                    // dimension of 1 or 2 gets the single "Week Days" name, and 0 gets none.
                    if (sel[0].Item.Dim > 2)
                    {
                        names.Add("Monday");
                        names.Add("Tuesday");
                        names.Add("Wednesday");
                        names.Add("Thursday");
                        names.Add("Friday");
                        names.Add("Saturday");
                        names.Add("Sunday");
                    }
                    else if (sel[0].Item.Dim > 0)
                        names.Add("Week Days");
                }
            }
            else if (node == DIAG_STABILITY_ARIMA)
            {
                SArimaStochasticComponent sarima = m_document.Results.PreProcessing.RegArima.StochasticComponent;
                // Only orders 1 to 3 produce names, and any other order adds none. For example, P
                // = 2, Q = 1 and BQ = 1 yield Phi[1], Phi[2], Theta[1] and BTheta[1]. The seasonal
                // parts are named only when their order is exactly 1.
                switch (sarima.P)
                {
                    case 1:
                        names.Add("Phi[1]");
                        break;
                    case 2:
                        names.Add("Phi[1]");
                        names.Add("Phi[2]");
                        break;
                    case 3:
                        names.Add("Phi[1]");
                        names.Add("Phi[2]");
                        names.Add("Phi[3]");
                        break;
                }
                switch (sarima.Q)
                {
                    case 1:
                        names.Add("Theta[1]");
                        break;
                    case 2:
                        names.Add("Theta[1]");
                        names.Add("Theta[2]");
                        break;
                    case 3:
                        names.Add("Theta[1]");
                        names.Add("Theta[2]");
                        names.Add("Theta[3]");
                        break;
                }
                if (sarima.BP == 1)
                    names.Add("BPhi[1]");
                if (sarima.BQ == 1)
                    names.Add("BTheta[1]");
            }
            else if (node == DIAG_STABILITY_EASTER)
            {
                names.Add("Easter");
            }
        }

        /// <summary>
        /// The spectrum view is shared by the three spectral nodes. The limit is drawn only for
        /// residuals. The SA series goes through Delta(1, 1) before analysis, matching the node
        /// label "SA series (stationary)".
        /// </summary>
        Control CreateSpectrum(string info)
        {
            if (m_spectrum == null)
            {
                this.rsltPanel.SuspendLayout();
                m_spectrum = new TSSpectrum();
                m_spectrum.Dock = System.Windows.Forms.DockStyle.Fill;
                rsltPanel.Controls.Add(m_spectrum);
                this.rsltPanel.ResumeLayout();
            }
            m_spectrum.ShowLimit = info == DIAG_SPECTRAL_RES;
            TSData data = null;
            if (info == DIAG_SPECTRAL_SA)
            {
                data = m_document.Results.Decomposition.Series(ComponentType.SeasonallyAdjusted, ComponentInformation.Value);
                data = data.Delta(1, 1);
            }
            else if (info == DIAG_SPECTRAL_IRR)
            {
                data = m_document.Results.Decomposition.Series(ComponentType.Irregular, ComponentInformation.Value);
            }
            else if (info == DIAG_SPECTRAL_RES)
            {
                if (!m_document.Specification.Basic.UsePreprocessing)
                {
                    throw new TSException("No preprocessing. This output is unavailable");
                }
                data = m_document.Results.PreProcessing.Residuals.TSValues;
            }
            if (data != null)
                m_spectrum.Set(data);
            return m_spectrum;
        }

        /// <summary>
        /// Throws without preprocessing, then builds the residual tests once. The series frequency
        /// and the ARIMA parameter count are passed along with the residual values.
        /// </summary>
        public bool CreateNIID()
        {
            if (!m_document.Specification.Basic.UsePreprocessing)
            {
                throw new TSException("No preprocessing. This diagnostic is unavailable");
            }

            if (m_stats != null)
                return true;
            TSData tsData = m_document.Results.PreProcessing.Residuals.TSValues;
            m_stats = new NIIDTest(tsData.Values, tsData.Frequency,
                m_document.Results.PreProcessing.RegArima.StochasticComponent.Arima.Specification.ParametersCount, true);
            return true;
        }

        /// <summary>
        /// Throws without preprocessing. Otherwise the residuals view is created once and reloaded
        /// with the preprocessing residuals on every display.
        /// </summary>
        Control CreateResView()
        {
            if (!m_document.Specification.Basic.UsePreprocessing)
            {
                throw new TSException("No preprocessing. This output is unavailable");
            }
            if (m_resView == null)
            {
                this.rsltPanel.SuspendLayout();
                m_resView = new ResDataView();
                m_resView.BorderStyle = BorderStyle.Fixed3D;
                m_resView.Dock = System.Windows.Forms.DockStyle.Fill;
                rsltPanel.Controls.Add(m_resView);
                this.rsltPanel.ResumeLayout();
            }
            m_resView.SetData("Full residuals", m_document.Results.PreProcessing.Residuals.TSValues);
            return m_resView;
        }

        /// <summary>
        /// Same precondition as CreateResView. The distribution view gets the residual values with
        /// their frequency.
        /// </summary>
        Control CreateResDistributionView()
        {
            if (!m_document.Specification.Basic.UsePreprocessing)
            {
                throw new TSException("No preprocessing. This output is unavailable");
            }

            if (m_resDistributionView == null)
            {
                this.rsltPanel.SuspendLayout();
                m_resDistributionView = new ResDistribution();
                m_resDistributionView.BorderStyle = BorderStyle.Fixed3D;
                m_resDistributionView.Dock = System.Windows.Forms.DockStyle.Fill;
                rsltPanel.Controls.Add(m_resDistributionView);
                this.rsltPanel.ResumeLayout();
            }
            TSData tsData = m_document.Results.PreProcessing.Residuals.TSValues;
            m_resDistributionView.SetData("Full residuals", tsData.Frequency, tsData.Values);
            return m_resDistributionView;
        }

        /// <summary>
        /// The document is assigned only at creation time. Later replacements reach the summary
        /// through the Document setter.
        /// </summary>
        Control CreateSummary()
        {
            if (m_summary == null)
            {
                this.rsltPanel.SuspendLayout();
                m_summary = new X12Summary();
                m_summary.BorderStyle = BorderStyle.Fixed3D;
                m_summary.Dock = System.Windows.Forms.DockStyle.Fill;
                m_summary.Document = m_document;
                rsltPanel.Controls.Add(m_summary);
                this.rsltPanel.ResumeLayout();
            }
            return m_summary;
        }

        /// <summary>
        /// The first list holds the series and trend lines, the second the seasonally adjusted
        /// ones. Each component, and its forecast where present, is looked up by name in
        /// FinalSeries and left out when missing. Only the Y series falls back to the document's
        /// raw TS.
        /// </summary>
        Control CreateMainCharts()
        {
            if (m_mainCharts == null)
            {
                this.rsltPanel.SuspendLayout();
                m_mainCharts = new DecompositionView();
                m_mainCharts.BorderStyle = BorderStyle.Fixed3D;
                m_mainCharts.Dock = System.Windows.Forms.DockStyle.Fill;
                rsltPanel.Controls.Add(m_mainCharts);
                this.rsltPanel.ResumeLayout();
            }
            List<TS> series = new List<TS>();
            TS cur = m_document.FinalSeries.Search(CylaTec.SeasonalAdjustment.SASeriesInfo.GetInfo(
                SAComponentType.Y).ToString());
            if (cur != null)
                series.Add(cur);
            else
                series.Add(m_document.TS);
            TS ts = m_document.FinalSeries.Search(CylaTec.SeasonalAdjustment.SASeriesInfo.GetInfo(
                SAComponentType.Y, ComponentInformation.Forecast).ToString());
            if (ts != null)
                series.Add(ts);
            cur = m_document.FinalSeries.Search(CylaTec.SeasonalAdjustment.SASeriesInfo.GetInfo(
                SAComponentType.CT).ToString());
            if (cur != null)
                series.Add(cur);
            ts = m_document.FinalSeries.Search(CylaTec.SeasonalAdjustment.SASeriesInfo.GetInfo(
                SAComponentType.CT, ComponentInformation.Forecast).ToString());
            if (ts != null)
                series.Add(ts);
            cur = m_document.FinalSeries.Search(CylaTec.SeasonalAdjustment.SASeriesInfo.GetInfo(
                SAComponentType.CI).ToString());
            if (cur != null)
                series.Add(cur);

            List<TS> sies = new List<TS>();
            cur = m_document.FinalSeries.Search(CylaTec.SeasonalAdjustment.SASeriesInfo.GetInfo(
                SAComponentType.CSA).ToString());
            if (cur != null)
                sies.Add(cur);
            ts = m_document.FinalSeries.Search(CylaTec.SeasonalAdjustment.SASeriesInfo.GetInfo(
                SAComponentType.CSA, ComponentInformation.Forecast).ToString());
            if (ts != null)
                sies.Add(ts);
            cur = m_document.FinalSeries.Search(CylaTec.SeasonalAdjustment.SASeriesInfo.GetInfo(
                SAComponentType.CI).ToString());
            if (cur != null)
                sies.Add(cur);
            m_mainCharts.Set(series, sies);
            return m_mainCharts;
        }

        /// <summary>
        /// The S-I chart is filled only when both the D10 and D8 tables exist. If either is
        /// missing, the view keeps whatever it showed before.
        /// </summary>
        Control CreateSI()
        {
            if (m_siView == null)
            {
                this.rsltPanel.SuspendLayout();
                m_siView = new SIView();
                m_siView.BorderStyle = BorderStyle.Fixed3D;
                m_siView.Dock = System.Windows.Forms.DockStyle.Fill;
                rsltPanel.Controls.Add(m_siView);
                this.rsltPanel.ResumeLayout();
            }
            if ((m_document == null) || (m_document.Results == null))
                m_siView.Reset();
            else
            {
                TSData tsD10, tsD8;
                if (m_document.Results.X11Results.DTables.TryGetValue("D10", out tsD10) && 
                    m_document.Results.X11Results.DTables.TryGetValue("D8", out tsD8))
                    m_siView.SetSIData(tsD10, tsD8);
            }
            return m_siView;
        }

        /// <summary>
        /// The ARIMA view is cleared before each display, so it always shows exactly the one model
        /// from the current results.
        /// </summary>
        Control CreateArima()
        {
            if (!m_document.Specification.Basic.UsePreprocessing)
            {
                throw new TSException("No preprocessing. This diagnostic is unavailable");
            }
            if (m_arimaView == null)
            {
                this.rsltPanel.SuspendLayout();
                m_arimaView = new SArimaView();
                m_arimaView.BorderStyle = BorderStyle.Fixed3D;
                m_arimaView.Dock = System.Windows.Forms.DockStyle.Fill;
                rsltPanel.Controls.Add(m_arimaView);
                this.rsltPanel.ResumeLayout();
            }
            m_arimaView.Clear();
            m_arimaView.Add("X12 model", m_document.Results.PreProcessing.RegArima.StochasticComponent.Arima);
            m_arimaView.DisplayRtf();
            return m_arimaView;
        }

        /// <summary>
        /// One read-only, non-wrapping RichTextBox serves every text report. The report for the
        /// node is written into a StringWriter and the whole RTF text is replaced at once.
        /// </summary>
        Control CreateRTFDocument(string node)
        {
            if (m_rtfView == null)
            {
                this.rsltPanel.SuspendLayout();
                m_rtfView = new System.Windows.Forms.RichTextBox();
                m_rtfView.BorderStyle = BorderStyle.Fixed3D;
                m_rtfView.ScrollBars = RichTextBoxScrollBars.Both;
                m_rtfView.WordWrap = false;
                m_rtfView.ReadOnly = true;
                m_rtfView.BackColor = Color.White;
                m_rtfView.Dock = System.Windows.Forms.DockStyle.Fill;
                rsltPanel.Controls.Add(m_rtfView);
                this.rsltPanel.ResumeLayout();
            }
            // CreateMessage passes null just to make sure the view exists. It then fills the view
            // itself.
            if (node == null)
                return null;

            StringWriter writer = new StringWriter();
            if (node == PREPROCESS_SUMMARY)
            {
                if (!m_document.Specification.Basic.UsePreprocessing)
                {
                    throw new TSException("No preprocessing. This diagnostic is unavailable");
                }
                RegArimaDocument doc = new RegArimaDocument((TSMoniker)null, m_document.Results.PreProcessing.RegArima);
                doc.Document.Write(writer);
            }
            else if ((node == PREPROCESS_RES_STATS) && CreateNIID())
            {
                if (!m_document.Specification.Basic.UsePreprocessing)
                {
                    throw new TSException("No preprocessing. This diagnostic is unavailable");
                }
                NIIDDocument doc = new NIIDDocument(m_stats);
                doc.Document.Write(writer);
            }
            else if (node == DECOMP_F)
            {
                MStatisticsDocument doc = new MStatisticsDocument(new X12Diagnostics(m_document.Results, true));
                doc.Document.Write(writer);
            }
            else if (node == DIAG_SEAS)
            {
                SeasonalityTestsDocument doc = new SeasonalityTestsDocument(m_document.Results);
                doc.Document.Write(writer);
            }
            else if (node == DIAG_SUMMARY)
            {
                DiagnosticsSummary doc = new DiagnosticsSummary(m_document.Diagnostics);
                doc.Document.Write(writer);
            }
            else if (node == DIAG_SLIDINGSPANS)
            {
                // Reuses the cached sliding spans when present, so the summary and the three span
                // views share one computation.
                CreateSlidingSpans();
                SlidingSpansSummary doc = new SlidingSpansSummary(m_slidingSpans);
                doc.Document.Write(writer);
            }
            m_rtfView.Rtf = writer.ToString();
            return m_rtfView;
        }

        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer's component container is disposed here. The view controls added to
            // rsltPanel belong to the panel's control collection.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.nRParameters = new Nevron.UI.WinForm.Controls.NCommand();
            this.rsltNavigator = new Nevron.UI.WinForm.Controls.NTreeView();
            this.rPolicy = new Nevron.UI.WinForm.Controls.NCommand();
            this.nROutliers = new Nevron.UI.WinForm.Controls.NCommand();
            this.nRComplete = new Nevron.UI.WinForm.Controls.NCommand();
            this.nX12Menu = new Nevron.UI.WinForm.Controls.NContextMenu();
            this.nCommandvisiblenodes2 = new Nevron.UI.WinForm.Controls.NCommand();
            this.rsltPanel = new Nevron.UI.WinForm.Controls.NUIPanel();
            this.nSplitter1 = new Nevron.UI.WinForm.Controls.NSplitter();
            this.nTreeOptionMenu = new Nevron.UI.WinForm.Controls.NContextMenu();
            this.nCommandVisibleNodes = new Nevron.UI.WinForm.Controls.NCommand();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.nSpec = new System.Windows.Forms.Label();
            this.tsMonikerView = new NPrileRix.TSMonikerView();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // nRParameters
            // 
            this.nRParameters.Properties.Text = "Parameters";
            this.nRParameters.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nRParameters_Click);
            // 
            // rsltNavigator
            // 
            this.rsltNavigator.AllowDrop = true;
            this.rsltNavigator.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rsltNavigator.Dock = System.Windows.Forms.DockStyle.Left;
            this.rsltNavigator.HideSelection = false;
            this.rsltNavigator.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
            this.rsltNavigator.Location = new System.Drawing.Point(0, 16);
            this.rsltNavigator.Name = "rsltNavigator";
            this.rsltNavigator.Size = new System.Drawing.Size(150, 367);
            this.rsltNavigator.TabIndex = 4;
            this.rsltNavigator.MouseUp += new System.Windows.Forms.MouseEventHandler(this.rsltNavigator_MouseUp);
            this.rsltNavigator.DragDrop += new System.Windows.Forms.DragEventHandler(this.rsltNavigator_DragDrop);
            this.rsltNavigator.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.rsltNavigator_AfterSelect);
            this.rsltNavigator.DragEnter += new System.Windows.Forms.DragEventHandler(this.rsltNavigator_DragEnter);
            // 
            // rPolicy
            // 
            this.rPolicy.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nRParameters,
            this.nROutliers,
            this.nRComplete});
            this.rPolicy.Properties.Text = "Revision policy";
            // 
            // nROutliers
            // 
            this.nROutliers.Properties.Text = "Outliers";
            this.nROutliers.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nROutliers_Click);
            // 
            // nRComplete
            // 
            this.nRComplete.Properties.Text = "Complete";
            this.nRComplete.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nRComplete_Click);
            // 
            // nX12Menu
            // 
            this.nX12Menu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.rPolicy,
            this.nCommandvisiblenodes2});
            this.nX12Menu.Showing += new System.ComponentModel.CancelEventHandler(this.nX12Menu_Showing);
            // 
            // nCommandvisiblenodes2
            // 
            this.nCommandvisiblenodes2.Properties.Text = "Visible Nodes";
            // 
            // rsltPanel
            // 
            this.rsltPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rsltPanel.Location = new System.Drawing.Point(155, 16);
            this.rsltPanel.Name = "rsltPanel";
            this.rsltPanel.Size = new System.Drawing.Size(402, 367);
            this.rsltPanel.TabIndex = 6;
            this.rsltPanel.Text = "nuiPanel1";
            // 
            // nSplitter1
            // 
            this.nSplitter1.Location = new System.Drawing.Point(150, 16);
            this.nSplitter1.MinimumSize = new System.Drawing.Size(5, 34);
            this.nSplitter1.Name = "nSplitter1";
            this.nSplitter1.Size = new System.Drawing.Size(5, 367);
            this.nSplitter1.TabIndex = 5;
            this.nSplitter1.TabStop = false;
            // 
            // nTreeOptionMenu
            // 
            this.nTreeOptionMenu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nCommandVisibleNodes});
            // 
            // nCommandVisibleNodes
            // 
            this.nCommandVisibleNodes.Properties.Text = "Visible Nodes";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.nSpec);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.tsMonikerView);
            this.splitContainer1.Size = new System.Drawing.Size(557, 16);
            this.splitContainer1.SplitterDistance = 150;
            this.splitContainer1.TabIndex = 8;
            // 
            // nSpec
            // 
            this.nSpec.AutoSize = true;
            this.nSpec.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nSpec.Location = new System.Drawing.Point(0, 0);
            this.nSpec.Name = "nSpec";
            this.nSpec.Size = new System.Drawing.Size(35, 13);
            this.nSpec.TabIndex = 0;
            this.nSpec.Text = "Spec:";
            // 
            // tsMonikerView
            // 
            this.tsMonikerView.AllowDrop = true;
            this.tsMonikerView.AutoSize = true;
            this.tsMonikerView.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tsMonikerView.Dock = System.Windows.Forms.DockStyle.Top;
            this.tsMonikerView.Fields = new NPrileRix.MonikerField[] {
        NPrileRix.MonikerField.Source,
        default(NPrileRix.MonikerField)};
            this.tsMonikerView.Location = new System.Drawing.Point(0, 0);
            this.tsMonikerView.Name = "tsMonikerView";
            this.tsMonikerView.Size = new System.Drawing.Size(403, 16);
            this.tsMonikerView.TabIndex = 8;
            this.tsMonikerView.ToolWindowLayout = false;
            this.tsMonikerView.TS = null;
            this.tsMonikerView.TSToolTip = PrileRix.TSToolTipType.Name;
            this.tsMonikerView.ValueApparence = NPrileRix.Apparence.Label;
            this.tsMonikerView.Changed += new PrileRix.TSControlEvent(this.tsMonikerView_Changed);
            // 
            // X12UI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.rsltPanel);
            this.Controls.Add(this.nSplitter1);
            this.Controls.Add(this.rsltNavigator);
            this.Controls.Add(this.splitContainer1);
            this.Name = "X12UI";
            this.Size = new System.Drawing.Size(557, 383);
            this.Load += new System.EventHandler(this.X12UI_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        /// <summary>
        /// Header strip: its left panel holds the specification label, its right panel the series
        /// moniker view.
        /// </summary>
        private System.Windows.Forms.SplitContainer splitContainer1;
        private NPrileRix.TSMonikerView tsMonikerView;
        /// <summary>
        /// Shows Specification.ToString() and is rewritten by the Document setter and on Spec
        /// change events.
        /// </summary>
        private System.Windows.Forms.Label nSpec;

    }
}
