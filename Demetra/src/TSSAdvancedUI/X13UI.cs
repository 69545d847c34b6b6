/*
 * Shows the results of an X13 seasonal adjustment document in a user control: a tree on the left
 * picks which result view fills the panel on the right. BuildTree fills the tree with fixed named
 * nodes and drops those whose names are in the disabled list. Selecting a node passes its name to
 * DisplayResult, which dispatches to one Create method; each builds a single reusable view control
 * once, refills it from the document and brings it to the front. Costly analyses are cached in
 * fields, and Clear drops them when the document changes. Exceptions raised while building a view
 * are shown as an error document in the shared rich text view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Forms;

using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.SeasonalAdjustment.X13;
using CylaTec.TimeSeries.SimpleTS.Series;

using Nevron.UI.WinForm.Controls;

using TSGrid;
using Nevron.UI.WinForm.Docking;

namespace TSSAdvancedUI
{
    public class X13UI : System.Windows.Forms.UserControl
	{
		// TREE
		const string MAIN_SUMMARY = "mainSummary";
		const string MAIN_TABLE = "mainTable";
		const string MAIN_CHARTS = "mainCharts";
		const string MAIN_SI = "siRatio";

		const string PREPROCESS_SUMMARY = "preprocessingSummary";
		const string PREPROCESSING_ADJUST = "adjustTable";
		const string PREPROCESSING_ARIMA = "arimaView";
		const string PREPROCESS_RES = "resData";
		const string PREPROCESS_RES_STATS = "resStats";
		const string PREPROCESS_RES_DIST = "resDistribution";

		const string DECOMP_SUMMARY = "decompSummary";
		const string DECOMP_B = "bTable";
		const string DECOMP_C = "cTable";
		const string DECOMP_D = "dTable";
		const string DECOMP_E = "eTable";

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
		const string DIAG_STABILITY_ARIMA = "arimaStability";

		/// <summary>
		/// Names of the nodes to leave out of the tree. The same list instance is handed to the
		/// selection dialog before BuildTree runs again.
		/// </summary>
		private List<string> m_DisabledItems = new List<string>();
		/// <summary>
		/// Disabled nodes are collected here during the recursive walk and removed only afterwards,
		/// because removing a node from a Nodes collection that a foreach is enumerating would
		/// break the enumeration.
		/// </summary>
		private List<TreeNode> NodesToRemove = new List<TreeNode>();

		/// <summary>
		/// A history needs an estimation domain longer than this many periods of the series
		/// frequency. For monthly data, 60 observations throw and 61 pass.
		/// </summary>
		private const int MINHISTORYLENGTH = 5;
		/// <summary>
		/// Moving processing needs at least this many periods of the frequency. For quarterly data,
		/// 31 observations throw and 32 pass.
		/// </summary>
		private const int MINSTABILITYLENGTH = 8;

		/// <summary>
		/// The document currently displayed. Only the Document setter replaces it, and the setter
		/// also moves the Changed subscription.
		/// </summary>
		private X13Document m_document;

		/// <summary>
		/// The disabled list is stored before BuildTree, so the first tree already omits disabled
		/// nodes. Both "Visible Nodes" commands, one in each context menu, share one handler.
		/// </summary>
		public X13UI(List<string> DisabledItems)
		{
			m_DisabledItems = DisabledItems;
			InitializeComponent();
			nCommandVisibleNodes.Click += new CommandEventHandler(nCommandVisibleNodes_Click);
			nCommandvisiblenodes2.Click += new CommandEventHandler(nCommandVisibleNodes_Click);
			BuildTree();

		}
		/// <summary>
		/// With no list given, m_DisabledItems keeps its empty default, so every node is built.
		/// </summary>
		public X13UI()
		{
			InitializeComponent();
			nCommandVisibleNodes.Click += new CommandEventHandler(nCommandVisibleNodes_Click);
			nCommandvisiblenodes2.Click += new CommandEventHandler(nCommandVisibleNodes_Click);
			BuildTree();
		}

		private void nCommandVisibleNodes_Click(object sender, CommandEventArgs e)
		{
			ShowVisibleNodesDlg();
		}

		/// <summary>
		/// The tree is rebuilt only when the dialog closes with OK. Cancelling leaves the current
		/// tree and selection untouched.
		/// </summary>
		public void ShowVisibleNodesDlg()
		{
			ResultTreeSelectionUI frm = new ResultTreeSelectionUI();
			frm.Init(SAMethod.X13, m_DisabledItems);

			if (frm.ShowDialog(this) == DialogResult.OK)
			{
				BuildTree();
			}

		}

		/// <summary>
		/// Clears the tree, then adds the four root groups in a fixed order: summary,
		/// pre-processing, decomposition, diagnostics. X13UI_Load then selects whichever root ends
		/// up first.
		/// </summary>
		private void BuildTree()
		{
			rsltNavigator.Nodes.Clear();
			BuildSummaryItems(rsltNavigator);
			BuildPreProcessingItems(rsltNavigator);
			BuildDecompositionItems(rsltNavigator);
			BuildDiagnosticsItems(rsltNavigator);
			foreach (TreeNode node in rsltNavigator.Nodes)
			{
				RemoveDisabledNodes(node);
			}

			// This second pass detaches the nodes collected by the walk above. Removing a parent
			// also takes its children with it.
			foreach (TreeNode node in NodesToRemove)
			{
				node.Remove();
			}
		}

		/// <summary>
		/// Children are visited before the node itself. A disabled parent is therefore queued after
		/// its disabled children, and removing it detaches the whole branch.
		/// </summary>
		private void RemoveDisabledNodes(TreeNode node)
		{
			foreach (TreeNode subnode in node.Nodes)
			{
				RemoveDisabledNodes(subnode);
			}
			if (m_DisabledItems.Contains(node.Name))
			{
				NodesToRemove.Add(node);
			}

		}

		/// <summary>
		/// Static method to builde the tree if needed outside the UI
		/// </summary>
		public static void BuildTree(NTreeView rsltNavigator, List<string> DisabledItems)
		{
			// Unlike the instance BuildTree, this appends to the given tree without clearing it
			// and keeps every node. It only sets each node's Checked state from the list, so the
			// caller sees all nodes with their enabled state.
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
		/// Checked is set in both directions, so a node's check box matches the list whatever state
		/// it had before.
		/// </summary>
		private static void UncheckDisabledNodes(TreeNode node, List<string> DisabledItems)
		{
			foreach (TreeNode subnode in node.Nodes)
			{
				UncheckDisabledNodes(subnode, DisabledItems);
			}
			if (DisabledItems.Contains(node.Name))
			{
				node.Checked = false;
			}	
			else
			{
				node.Checked = true;
			}
		}

		/// <summary>
		/// With a null parent the node stays detached, and the caller adds the root to the tree
		/// itself. With a parent it is appended as that parent's last child, so call order sets
		/// display order.
		/// </summary>
		static TreeNode Node(TreeNode parent, string name, string text)
		{
			TreeNode node = new TreeNode();
			node.Name = name;
			node.Text = text;
			if (parent != null)
			{
				parent.Nodes.Add(node);
			}
			return node;
		}


		private static void BuildSummaryItems(NTreeView rsltNavigator)
		{
			TreeNode main = Node(null, MAIN_SUMMARY, "Main results");
			Node(main, MAIN_CHARTS, "Charts");
			Node(main, MAIN_TABLE, "Table");
			Node(main, MAIN_SI, "S-I ratio");
			rsltNavigator.Nodes.Add(main);
		}

		private static void BuildPreProcessingItems(NTreeView rsltNavigator)
		{
			TreeNode pre = Node(null, PREPROCESS_SUMMARY, "Pre-processing (RegArima)");
			Node(pre, PREPROCESSING_ADJUST, "Pre-adjustment series");
			TreeNode resNode = Node(pre, PREPROCESS_RES, "Residuals");
			Node(resNode, PREPROCESS_RES_STATS, "Statistics");
			Node(resNode, PREPROCESS_RES_DIST, "Distribution");
			rsltNavigator.Nodes.Add(pre);
		}

		private static void BuildDecompositionItems(NTreeView rsltNavigator)
		{
			TreeNode decomp = Node(null, DECOMP_SUMMARY, "Decomposition (X11)");
			Node(decomp, DECOMP_B, "B-Tables");
			Node(decomp, DECOMP_C, "C-Tables");
			Node(decomp, DECOMP_D, "D-Tables");
			Node(decomp, DECOMP_E, "E-Tables");
			rsltNavigator.Nodes.Add(decomp);
		}

		/// <summary>
		/// Each diagnostics sub-group is a node with its own children. Several group nodes, such as
		/// the spectral, history and stability groups, have no branch in DisplayResult, so
		/// selecting them shows no view.
		/// </summary>
		private static void BuildDiagnosticsItems(NTreeView rsltNavigator)
		{
			TreeNode diag = Node(null, DIAG_SUMMARY, "Diagnostics");
			Node(diag, DIAG_SEAS, "Seasonality tests");

			TreeNode specNode = Node(diag, DIAG_SPECTRAL, "Spectral analysis");
			Node(specNode, DIAG_SPECTRAL_RES, "Residuals");
			Node(specNode, DIAG_SPECTRAL_IRR, "Irregular");
			Node(specNode, DIAG_SPECTRAL_SA, "SA series (stationary)");

			TreeNode histNode = Node(diag, DIAG_HISTORY, "Revisions history");
			Node(histNode, DIAG_HISTORY_SA, "SA series");
			Node(histNode, DIAG_HISTORY_TREND, "Trend");

			TreeNode moveNode = Node(diag, DIAG_SLIDINGSPANS, "Sliding spans");
			Node(moveNode, DIAG_SLIDINGSPANS_SEAS, "Seasonal");
			Node(moveNode, DIAG_SLIDINGSPANS_TD, "Trading days");
			Node(moveNode, DIAG_SLIDINGSPANS_GSA, "SA series (changes)");

			TreeNode stNode = Node(diag, DIAG_STABILITY, "Model stability");
			Node(stNode, DIAG_STABILITY_TD, "Trading days");
			Node(stNode, DIAG_STABILITY_ARIMA, "Arima");
			rsltNavigator.Nodes.Add(diag);
		}

		/// <summary>
		/// The revision policy used when CreateProcessing builds the re-run processing. It starts
		/// at FreeParameters and is changed only through the context menu on the history nodes.
		/// </summary>
		private CylaTec.SeasonalAdjustment.EstimationPolicyType m_policy = 
			CylaTec.SeasonalAdjustment.EstimationPolicyType.FreeParameters;




		/// <summary>
		/// The setter order matters. It first unsubscribes from and clears the caches of the old
		/// document, then stores the new one and updates the series label. It passes the document
		/// to the summary view if that exists, subscribes, and finally redisplays the selected
		/// node. Setting null leaves nothing subscribed, and the redisplay hides every view.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public X13Document Document 
		{
			get { return m_document; }
			set 
			{ 
				RemoveDocument();
				m_document = value;
				if (m_document != null) 
				{
					tsMonikerView.TS = m_document.TS;
				}
				if (m_summary != null) 
				{
					m_summary.Document = value;
				}
				SetDocument();
				DisplayResult();
			}
		}

		private void RemoveDocument()
		{
			// Unsubscribing with a freshly created delegate works because delegates compare equal
			// when their target and method match.
			if (m_document != null) 
			{
				m_document.Changed -= new TSDocumentChanged(Changed);
				Clear();
			}
		}

		private void SetDocument()
		{
			if (m_document != null) 
			{
				m_document.Changed += new TSDocumentChanged(Changed);
			}
		}

		/// <summary>
		/// Events from any other document and None events are ignored. Otherwise the series label
		/// is refreshed when the document still has a series, the cached analyses are dropped, and
		/// the current node is redrawn from the new results.
		/// </summary>
		private void Changed(ITSDocument doc, TSDocumentEvent ev, object spec)
		{
			if (doc == m_document && ev != TSDocumentEvent.None) 
			{
				if (m_document != null) 
				{
					if (m_document.TS != null) 
					{
						tsMonikerView.TS = m_document.TS;
					}
				}
				Clear();
				DisplayResult();
			}
		}

		/// <summary>
		/// Resets only the computed analyses. View controls and the revision policy are kept, and
		/// each view is refilled the next time it is displayed.
		/// </summary>
		private void Clear()
		{
			m_history = null;
			m_processing = null;
			m_mprocessing = null;
			m_regModel = null;
			m_slidingSpans = null;
			m_stats = null;
		}


		/// <summary>
		/// Created on first display of the main summary. Afterwards it receives new documents from
		/// the Document setter.
		/// </summary>
		X13Summary m_summary;

		/// <summary>
		/// One grid is created on first use and then shared by the main table, the pre-adjustment
		/// table and the B to E tables; only its TSCollection changes per node. Any exception here
		/// returns null, so Show hides every view instead of showing an error message.
		/// </summary>
		private Control CreateTable(string node)
		{
			try
			{
				if (m_table == null) 
				{
					rsltPanel.SuspendLayout();
					
					m_table = new TSGridView();
					m_table.BorderStyle = BorderStyle.Fixed3D;
					m_table.Dock = DockStyle.Fill; 
					m_table.RenderStyle = TSGrid.Renderer.RenderingStyle.Fancy;
					m_table.TSDataFormatter = new PrileRix.TableDataFormatter("G6");
					rsltPanel.Controls.Add(m_table);
					rsltPanel.ResumeLayout();
				}

				// The value passed to Clean depends on the decomposition mode: 1 for
				// multiplicative, 0 otherwise.
				double zvalue = m_document.Results.Mode == DecompositionMode.Multiplicative ? 1.0 : 0.0;
			
				if (node == MAIN_TABLE) 
				{
					m_table.TSCollection =  m_document.FinalSeries.Clean(zvalue, false);
				}
				else if (node == PREPROCESSING_ADJUST )
				{
					m_table.TSCollection = m_document.PreadjustmentSeries.Clean(zvalue, false);
				}
				else if (node == DECOMP_B )
				{
					m_table.TSCollection = m_document.B.Clean(zvalue, false);
				}
				else if (node == DECOMP_C)
				{
					m_table.TSCollection = m_document.C.Clean(zvalue, false);
				}
				else if (node == DECOMP_D)
				{
					m_table.TSCollection = m_document.D.Clean(zvalue, false);
				}
				else if (node == DECOMP_E)
				{
					m_table.TSCollection = m_document.E.Clean(zvalue, false);
				}
				return m_table;
			}
			catch 
			{
				return null;
			}
		}


		/// <summary>
		/// Returns null when there is no document or result yet, or when the control is not hosted
		/// on a form, since the wait cursor is set on ParentForm. The finally block restores the
		/// old cursor even when a view throws. Exceptions become an error-message view, and node
		/// names without a branch return null, which hides all views.
		/// </summary>
		private Control DisplayResult(string node)
		{
			if (m_document == null || m_document.Results == null) 
			{
				return null;
			}

			if (ParentForm == null) 
			{
				return null;
			}

			Cursor old = ParentForm.Cursor;

			try
			{
				ParentForm.Cursor = AdvancedCursors.WaitCursor;
			
				if (node == MAIN_SUMMARY) 
				{
					return CreateSummary();
				}
				else if ( node == MAIN_CHARTS) 
				{
					return CreateMainCharts();
				}
				else if (node == MAIN_TABLE || node == PREPROCESSING_ADJUST || 
					node == DECOMP_B || node == DECOMP_C || node == DECOMP_D || node == DECOMP_E)
				{
					return CreateTable(node);
				}
				else if (node == MAIN_SI) 
				{
					return CreateSI();
				}
				else if (node == PREPROCESS_SUMMARY) 
				{
					return CreateRTFDocument(node);
				}
				else if (node == PREPROCESS_RES_STATS) 
				{
					return CreateRTFDocument(node);
				}
				else if (node == DIAG_SEAS) 
				{
					return CreateRTFDocument(node);
				}
				else if (node == DIAG_SUMMARY) 
				{
					return CreateRTFDocument(node);
				}
				else if (node == DIAG_SPECTRAL_RES ||
					node == DIAG_SPECTRAL_IRR ||
					node == DIAG_SPECTRAL_SA)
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
				else if (node == DIAG_SLIDINGSPANS) 
				{
					return CreateRTFDocument(node);
				}
				else if (node == DIAG_SLIDINGSPANS_SEAS ||
					node == DIAG_SLIDINGSPANS_TD ||
					node == DIAG_SLIDINGSPANS_GSA) 
				{
					return CreateSlidingSpansView(node);
				}
				else if (node == DIAG_STABILITY_TD ||
					node == DIAG_STABILITY_ARIMA)
				{
					return CreateStabilityView(node);
				}
				else 
				{
					return null;
				}
			}
			catch (Exception le)
			{
				return CreateMessage(le.Message);
			}
			finally
			{
				ParentForm.Cursor = old;
			}
		}

		/// <summary>
		/// Calling CreateRTFDocument with null only makes sure the rich text box exists, without
		/// writing any content. The error document is then rendered into the same box, replacing
		/// whatever result it held.
		/// </summary>
		private Control CreateMessage(string msg)
		{
			CreateRTFDocument(null);
			CylaTec.RTFDocuments.Document doc = 
				new CylaTec.RTFDocuments.Implementation.ErrorMessage(msg, null).Document;
			StringWriter wr = new StringWriter();
			doc.Write(wr);
			m_rtfView.Rtf = wr.ToString();
			return m_rtfView;
		}

		/// <summary>
		/// Redisplays the selected node, for example after a new document or a change event. With
		/// no selection nothing is redrawn.
		/// </summary>
		private void DisplayResult()
		{
			TreeNode node = rsltNavigator.SelectedNode;
			if (node != null) 
			{
			    Show(DisplayResult(node.Name));
			}
		}

		private void rsltNavigator_AfterSelect(object sender, TreeViewEventArgs e)
		{
			Control ctrl = DisplayResult(e.Node.Name);
			Show(ctrl);
		}
		
		/// <summary>
		/// Every view is docked Fill in the same panel, so the one brought to the front covers the
		/// others, which stay visible behind it. Only a null control hides every child of the
		/// panel; that is how empty or failed nodes clear the display.
		/// </summary>
		private void Show(Control ctrl)
		{
			if (ctrl != null) 
			{
				ctrl.Visible = true;
				ctrl.BringToFront();
			}
			else foreach (Control c in rsltPanel.Controls) 
				 {
					c.Visible = false;
				 }
		}

		/// <summary>
		/// A series dropped on or edited in the label is written back into the document.
		/// </summary>
		private void tsMonikerView_Changed(PrileRix.TSEvent ev, object sender)
		{
			if (m_document != null) 
			{
				m_document.TS = tsMonikerView.TS;
			}
		}

		/// <summary>
		/// Selecting the first root fires AfterSelect, so the control shows a view as soon as it
		/// loads.
		/// </summary>
		private void X13UI_Load(object sender, EventArgs e)
		{
			rsltNavigator.SelectedNode = rsltNavigator.Nodes[0];
		}


		private void nRComplete_Click(object sender, CommandEventArgs e)
		{
			SetPolicy(CylaTec.SeasonalAdjustment.EstimationPolicyType.Complete);
		}

		private void nROutliers_Click(object sender, CommandEventArgs e)
		{
			SetPolicy(CylaTec.SeasonalAdjustment.EstimationPolicyType.Outliers);
		}

		private void nRParameters_Click(object sender, CommandEventArgs e)
		{
			SetPolicy(CylaTec.SeasonalAdjustment.EstimationPolicyType.FreeParameters);
		}

		/// <summary>
		/// Does nothing when the policy is unchanged. Otherwise the cached processing and history
		/// are dropped so they are rebuilt with the new policy. The view is redrawn at once only
		/// when a history view already exists and a history node was right-clicked earlier.
		/// </summary>
		private void SetPolicy(CylaTec.SeasonalAdjustment.EstimationPolicyType type)
		{
			if (m_policy == type) 
			{
				return;
			}

			m_policy = type;
			m_processing = null;
			m_history = null;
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
		/// Acts only on the right button, and uses the tree's selected node, not necessarily the
		/// node under the pointer. The history group and its children get the revision-policy menu
		/// and store their name in m_cur. Every other case opens the tree options menu.
		/// </summary>
		private void rsltNavigator_MouseUp(object sender, MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button != MouseButtons.Right) 
			{
				return;
			}

			TreeNode node = rsltNavigator.SelectedNode;
			if (node != null) 
			{
				if (node.Name == DIAG_HISTORY ||
					(node.Parent != null && node.Parent.Name == DIAG_HISTORY)) 
				{
					m_cur = node.Name;
					nX13Menu.Show(Control.MousePosition);
					return;
				}
			}
			nTreeOptionMenu.Show(Control.MousePosition);

		}

		
		/// <summary>
		/// Name of the history node last right-clicked. SetPolicy uses it to redisplay that node
		/// after the policy changes.
		/// </summary>
		string m_cur;

		/// <summary>
		/// Ticks exactly one of the three policy commands, matching m_policy each time the menu
		/// opens.
		/// </summary>
		private void nX13Menu_Showing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			nRParameters.Checked = (m_policy == CylaTec.SeasonalAdjustment.EstimationPolicyType.FreeParameters);
			nROutliers.Checked = (m_policy == CylaTec.SeasonalAdjustment.EstimationPolicyType.Outliers);
			nRComplete.Checked = (m_policy == CylaTec.SeasonalAdjustment.EstimationPolicyType.Complete);
		}

		


		/// <summary>
		/// An X13 specification in the drag data takes priority and replaces the document's
		/// specification. Otherwise the data is tried as a time series, and a non-null result
		/// replaces the document's series.
		/// </summary>
		private void rsltNavigator_DragDrop(object sender, DragEventArgs e)
		{
			CylaTec.SeasonalAdjustment.ISASpecification spec = CylaTec.Fmt.SASpecificationDataObject.Decode(e.Data);
			CylaTec.SeasonalAdjustment.X13.Specification m_x13Spec = spec as CylaTec.SeasonalAdjustment.X13.Specification;
			if (m_x13Spec != null) 
			{
				m_document.Specification = m_x13Spec;
			}
			else 
			{
				CylaTec.TimeSeries.SimpleTS.Series.TS ts = CylaTec.Fmt.TSCollectionFormatters.Instance.CreateTS(e.Data);
				if (ts != null) 
				{
					m_document.TS = ts;
				}
			}
		}
		

		/// <summary>
		/// The specification check here compares the exact type, so a subclass of Specification is
		/// not accepted by this branch. DragDrop uses "as", which would accept one. When no
		/// specification matches, the drop is allowed only if the data converts to a series.
		/// </summary>
		private void rsltNavigator_DragEnter(object sender, DragEventArgs e)
		{
			CylaTec.SeasonalAdjustment.ISASpecification spec = CylaTec.Fmt.SASpecificationDataObject.Decode(e.Data);
			if (spec != null && spec.GetType() == typeof(CylaTec.SeasonalAdjustment.X13.Specification)) 
			{
				e.Effect = DragDropEffects.Copy;
				return;
			}
			CylaTec.TimeSeries.SimpleTS.Series.TS ts = CylaTec.Fmt.TSCollectionFormatters.Instance.CreateTS(e.Data);
			if (ts != null) 
			{
				e.Effect = DragDropEffects.Copy;
			}
			else 
			{
				e.Effect = DragDropEffects.None;
			}				
		}


		/// <summary>
		/// The document's Changed delegate holds a reference to this control. Unsubscribing first
		/// stops a disposed control from being called back or kept alive by the document.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				RemoveDocument();
			}
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: the series label is docked at the top, the tree on the left with a
		/// splitter beside it, and the result panel fills the rest. The order in which the controls
		/// are added decides how docking shares out the space.
		/// </summary>
		private void InitializeComponent()
		{
			this.rsltNavigator = new Nevron.UI.WinForm.Controls.NTreeView();
			this.nSplitter1 = new Nevron.UI.WinForm.Controls.NSplitter();
			this.rsltPanel = new Nevron.UI.WinForm.Controls.NUIPanel();
			this.tsMonikerView = new NPrileRix.TSMonikerView();
			this.nX13Menu = new Nevron.UI.WinForm.Controls.NContextMenu();
			this.rPolicy = new Nevron.UI.WinForm.Controls.NCommand();
			this.nRParameters = new Nevron.UI.WinForm.Controls.NCommand();
			this.nROutliers = new Nevron.UI.WinForm.Controls.NCommand();
			this.nRComplete = new Nevron.UI.WinForm.Controls.NCommand();
			this.nCommandvisiblenodes2 = new Nevron.UI.WinForm.Controls.NCommand();
			this.nTreeOptionMenu = new Nevron.UI.WinForm.Controls.NContextMenu();
			this.nCommandVisibleNodes = new Nevron.UI.WinForm.Controls.NCommand();
			this.SuspendLayout();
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
			this.rsltNavigator.Size = new System.Drawing.Size(150, 350);
			this.rsltNavigator.TabIndex = 0;
			this.rsltNavigator.MouseUp += new System.Windows.Forms.MouseEventHandler(this.rsltNavigator_MouseUp);
			this.rsltNavigator.DragDrop += new System.Windows.Forms.DragEventHandler(this.rsltNavigator_DragDrop);
			this.rsltNavigator.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.rsltNavigator_AfterSelect);
			this.rsltNavigator.DragEnter += new System.Windows.Forms.DragEventHandler(this.rsltNavigator_DragEnter);
			// 
			// nSplitter1
			// 
			this.nSplitter1.Location = new System.Drawing.Point(150, 16);
			this.nSplitter1.MinimumSize = new System.Drawing.Size(5, 34);
			this.nSplitter1.Name = "nSplitter1";
			this.nSplitter1.Size = new System.Drawing.Size(5, 350);
			this.nSplitter1.TabIndex = 1;
			this.nSplitter1.TabStop = false;
			// 
			// rsltPanel
			// 
			this.rsltPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rsltPanel.Location = new System.Drawing.Point(155, 16);
			this.rsltPanel.Name = "rsltPanel";
			this.rsltPanel.Size = new System.Drawing.Size(436, 350);
			this.rsltPanel.TabIndex = 2;
			this.rsltPanel.Text = "nuiPanel1";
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
			this.tsMonikerView.Size = new System.Drawing.Size(591, 16);
			this.tsMonikerView.TabIndex = 3;
			this.tsMonikerView.ToolWindowLayout = false;
			this.tsMonikerView.TS = null;
			this.tsMonikerView.TSToolTip = PrileRix.TSToolTipType.None;
			this.tsMonikerView.ValueApparence = NPrileRix.Apparence.Label;
			this.tsMonikerView.Changed += new PrileRix.TSControlEvent(this.tsMonikerView_Changed);
			// 
			// nX13Menu
			// 
			this.nX13Menu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.rPolicy,
            this.nCommandvisiblenodes2});
			this.nX13Menu.Showing += new System.ComponentModel.CancelEventHandler(this.nX13Menu_Showing);
			// 
			// rPolicy
			// 
			this.rPolicy.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nRParameters,
            this.nROutliers,
            this.nRComplete});
			this.rPolicy.Properties.Text = "Revision policy";
			// 
			// nRParameters
			// 
			this.nRParameters.Properties.Text = "Parameters";
			this.nRParameters.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nRParameters_Click);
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
			// nCommandvisiblenodes2
			// 
			this.nCommandvisiblenodes2.Properties.Text = "Visible Nodes";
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
			// X13UI
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.rsltPanel);
			this.Controls.Add(this.nSplitter1);
			this.Controls.Add(this.rsltNavigator);
			this.Controls.Add(this.tsMonikerView);
			this.Name = "X13UI";
			this.Size = new System.Drawing.Size(591, 366);
			this.Load += new System.EventHandler(this.X13UI_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}


		/// <summary>
		/// Shared grid, reused by every table node.
		/// </summary>
		private TSGridView m_table;
		/// <summary>
		/// Shared rich text view, used by all text-document nodes and by error messages.
		/// </summary>
		private System.Windows.Forms.RichTextBox m_rtfView;
		

		/// <summary>
		/// The document is assigned only when the summary is created. Later documents reach it
		/// through the Document setter.
		/// </summary>
		private Control CreateSummary()
		{
			if (m_summary == null) 
			{
				rsltPanel.SuspendLayout();
				m_summary = new X13Summary();
				m_summary.BorderStyle = BorderStyle.Fixed3D;
				m_summary.Dock = DockStyle.Fill; 
				m_summary.Document = m_document;
				rsltPanel.Controls.Add(m_summary);
				rsltPanel.ResumeLayout();
			}
			return m_summary;
		}

		DecompositionView m_mainCharts;

		/// <summary>
		/// The first chart list holds the SA series, falling back to the raw input series when no
		/// SA series is found, then the CI and S components when present. The second list holds the
		/// calendar effects TDE and MHE when present. Each series is found by the name that
		/// SASeriesInfo gives its component type.
		/// </summary>
		private Control CreateMainCharts()
		{
			if (m_mainCharts == null) 
			{
				rsltPanel.SuspendLayout();
				m_mainCharts = new DecompositionView();
				m_mainCharts.BorderStyle = BorderStyle.Fixed3D;
				m_mainCharts.Dock = DockStyle.Fill; 
				rsltPanel.Controls.Add(m_mainCharts);
				rsltPanel.ResumeLayout();
			}

			List<TS> mainTseries = new List<TS>();
			TS sa = m_document.FinalSeries.Search(SASeriesInfo.GetInfo(SAComponentType.SA).ToString());
			if (sa != null) 
			{
				mainTseries.Add(sa);
			}
			else 
			{
				mainTseries.Add(m_document.TS);
			}

			TS varCy = m_document.FinalSeries.Search(SASeriesInfo.GetInfo(
				SAComponentType.CI).ToString());
			if (varCy != null) 
			{
				mainTseries.Add(varCy);
			}
			
			TS seasonal = m_document.FinalSeries.Search(SASeriesInfo.GetInfo(
				SAComponentType.S).ToString());
			if (seasonal != null) 
			{
				mainTseries.Add(seasonal);
			}

			List<TS> factors = new List<TS>();

			TS tde = m_document.FinalSeries.Search(SASeriesInfo.GetInfo(
				SAComponentType.TDE).ToString());
			if (tde != null) 
			{
				factors.Add(tde);
			}

			TS hol = m_document.FinalSeries.Search(SASeriesInfo.GetInfo(
				SAComponentType.MHE).ToString());
			if (hol != null) 
			{
				factors.Add(hol);
			}
			
			m_mainCharts.Set(mainTseries, factors);

			return m_mainCharts;
		}


		private SIView m_siView;

		/// <summary>
		/// S-I data is set only when both the D10 and the D8 tables are present. If either is
		/// missing, SetSIData is not called. Without results the view is reset.
		/// </summary>
		private Control CreateSI()
		{
			if (m_siView == null) 
			{
				rsltPanel.SuspendLayout();
				m_siView = new SIView();
				m_siView.BorderStyle = BorderStyle.Fixed3D;
				m_siView.Dock = DockStyle.Fill; 
				rsltPanel.Controls.Add(m_siView);
				rsltPanel.ResumeLayout();
			}
			if (m_document == null || m_document.Results == null)
			{
				m_siView.Reset();
			}
			else
			{
				CylaTec.TimeSeries.SimpleTS.Data.TSData d10;
				CylaTec.TimeSeries.SimpleTS.Data.TSData d8;

				if (m_document.Results.X11Results.DTables.TryGetValue("D10", out d10) &&
					m_document.Results.X11Results.DTables.TryGetValue("D8", out d8))
				{
					m_siView.SetSIData(d10, d8);
				}
			}
			return m_siView;
		}

		/// <summary>
		/// A null node only ensures the shared box exists and returns it unchanged. For any other
		/// node a document is built according to the node. When none is built, for example because
		/// the residual tests failed, nothing is written, so the box receives the writer's empty
		/// output in place of its previous text.
		/// </summary>
		private Control CreateRTFDocument(string node)
		{
			if (m_rtfView == null) 
			{
				rsltPanel.SuspendLayout();
				m_rtfView = new System.Windows.Forms.RichTextBox();
				m_rtfView.BorderStyle = BorderStyle.Fixed3D;
				m_rtfView.ScrollBars = RichTextBoxScrollBars.Both;
				m_rtfView.WordWrap = false;
				m_rtfView.ReadOnly = true;
				m_rtfView.BackColor = System.Drawing.Color.White;
				m_rtfView.Dock = DockStyle.Fill; 
				rsltPanel.Controls.Add(m_rtfView);
				rsltPanel.ResumeLayout();
			}

			if (node == null)
			{
				return m_rtfView;
			}

			CylaTec.RTFDocuments.Document doc = null;

			if (node == PREPROCESS_SUMMARY) 
			{
				doc = new CylaTec.RTFDocuments.Implementation.RegArimaDocument(
					null,
					m_document.Results.PreProcessing.RegArima).Document;
			}
			else if (node == PREPROCESS_RES_STATS) 
			{
				if (CreateNIID()) 
				{
					doc = new CylaTec.RTFDocuments.Implementation.NIIDDocument(m_stats).Document;
				}
			}
			else if (node == DIAG_SEAS)
			{
				doc = new CylaTec.RTFDocuments.Implementation.SeasonalityTestsDocument(
					m_document.Results).Document;
			}
			else if (node == DIAG_SUMMARY) 
			{
				doc = new CylaTec.RTFDocuments.Implementation.DiagnosticsSummary(
					m_document.Diagnostics).Document;
			}
			else if (node == DIAG_SLIDINGSPANS) 
			{
				// This throws when there are no spans, and the exception reaches DisplayResult's
				// catch as an error message.
				CreateSlidingSpans();
				doc = new CylaTec.RTFDocuments.Implementation.SlidingSpansSummary(m_slidingSpans).Document;
			}
			StringWriter wr = new StringWriter();
			if (doc != null)
			{
				doc.Write(wr);
			}
			m_rtfView.Rtf = wr.ToString();
	
			return m_rtfView;
		}


		/// <summary>
		/// The model is cached. If construction throws, false is returned and the field stays null,
		/// so the next caller tries again.
		/// </summary>
		private bool CreateSsfRegModel()
		{
			if (m_regModel != null) 
			{
				return true;
			}
			try
			{
				m_regModel =
					new CylaTec.TimeSeries.SimpleTS.Regression.SsfRegArimaModel(m_document.Results.PreProcessing.RegArima);
				return true;
			}
			catch
			{
				return false;
			}
		}


		/// <summary>
		/// The processing is rebuilt only when the cache is empty. The monitor first updates the
		/// document's specification from the estimated RegArima model, then derives a new
		/// specification for m_policy. The processing runs on the full series data, not fitted to
		/// the estimation domain.
		/// </summary>
		private void CreateProcessing()
		{
			CylaTec.TimeSeries.SimpleTS.Data.TSData data = m_document.TS.TSData;
			if (m_processing == null)
			{
				CylaTec.SeasonalAdjustment.X13.Monitor mon = new CylaTec.SeasonalAdjustment.X13.Monitor();
				CylaTec.SeasonalAdjustment.X13.Specification spec = mon.Update(m_document.Specification, m_document.Results.PreProcessing.RegArima);
				spec = mon.NewSpecification(m_document.Specification, spec, null, m_policy);
				m_processing = new CylaTec.SeasonalAdjustment.X13.X13Processing(data, spec);
			}
		}

		/// <summary>
		/// Throws instead of returning false when the domain is too short, so the message reaches
		/// the user through DisplayResult. For example, 5 years of quarterly data, 20 observations,
		/// is not more than 5 × 4 and throws.
		/// </summary>
		private bool CreateHistoryInformation()
		{
			CylaTec.TimeSeries.SimpleTS.Data.TSDomain domain = m_document.EstimationDomain;


			if (domain.Length <= MINHISTORYLENGTH * domain.Frequency) 
			{
				throw new CylaTec.TimeSeries.TSException(
					"Not enough information to compute history");
			}
			CreateProcessing();
			if (m_history == null)
			{
				m_history = new CylaTec.TimeSeries.SimpleTS.Analysis.RevisionHistory(
					m_processing, domain);
			}
			return true;
		}

		private RevisionHistoryView m_historyView;

		/// <summary>
		/// The view is created once and kept until SetPolicy removes it. It then receives the
		/// cached history with the requested output name.
		/// </summary>
		private Control CreateHistory(string info)
		{
			if (m_historyView == null) 
			{
				m_historyView = new RevisionHistoryView();
				rsltPanel.SuspendLayout();
				m_historyView = new RevisionHistoryView();
				m_historyView.Dock = DockStyle.Fill;
				rsltPanel.Controls.Add(m_historyView);
				rsltPanel.ResumeLayout();
			}

			if (CreateHistoryInformation())
			{
				m_historyView.Information = info;
				m_historyView.SetHistory(m_history);
			}
			else 
			{
				m_historyView.SetHistory(null);
			}
			return m_historyView;
		}


		/// <summary>
		/// The sliding spans analysis runs on the same cached processing as the history, over the
		/// document's estimation domain.
		/// </summary>
		private void CreateSlidingSpans()
		{
			if (m_slidingSpans != null) 
			{
				return;
			}
			CreateProcessing();

			m_slidingSpans =
				new CylaTec.TimeSeries.SimpleTS.Analysis.SlidingSpans<CylaTec.SeasonalAdjustment.ISeasonalAdjustment>(
				m_processing, m_document.EstimationDomain);
			if (m_slidingSpans.SpanCount == 0)
			{
				throw new CylaTec.TimeSeries.TSException(
					"Not enough observations to make sliding spans analysis");
			}
		}

		private SlidingSpanView m_slidingSpanView;

		/// <summary>
		/// A trading-days request is rejected before any view is touched when the model has no
		/// trading-day regressors. The view is emptied with null before recomputing, so a failure
		/// below leaves it blank rather than showing stale spans.
		/// </summary>
		private Control CreateSlidingSpansView(string node)
		{
			if (node == DIAG_SLIDINGSPANS_TD && 
				m_document.Results.PreProcessing.RegArima.X.TDRegsCount == 0) 
			{
				throw new CylaTec.TimeSeries.TSException(
					"No information on trading days");
			}

			if (m_slidingSpanView == null) 
			{
				rsltPanel.SuspendLayout();
				m_slidingSpanView = new SlidingSpanView();
				m_slidingSpanView.BorderStyle = BorderStyle.Fixed3D;
				m_slidingSpanView.Dock = DockStyle.Fill; 
				rsltPanel.Controls.Add(m_slidingSpanView);
				rsltPanel.ResumeLayout();
			}
			m_slidingSpanView.SetSlidingSpans(null);
			if (m_document != null && m_document.Results != null) 
			{
				CreateSlidingSpans();
				InitSlidingSpan(node);
				if (m_slidingSpans.IsValid) 
				{
					m_slidingSpanView.SetSlidingSpans(m_slidingSpans);
				}
				else 
				{
					throw new CylaTec.TimeSeries.TSException("No information to make sliding spans analiysis");
				}
			}
			return m_slidingSpanView;
		}


		/// <summary>
		/// The threshold defaults to 0.03. In non-additive modes it is replaced by the square root
		/// of SumSquare divided by the count, taken over the reference output being examined. For
		/// example, SumSquare 0.0036 over 4 values gives 0.03. The difference type is relative or
		/// absolute for the S and TDE outputs, and period-to-period growth or plain difference for
		/// CSA, chosen by mode.
		/// </summary>
		private void InitSlidingSpan(string node)
		{
			double th = 3e-2;
			CylaTec.SeasonalAdjustment.DecompositionMode mode = 
				m_slidingSpans.ReferenceInfo.Mode;

			bool isAdditive = mode == CylaTec.SeasonalAdjustment.DecompositionMode.Additive;

			string info = null;

			if (node == DIAG_SLIDINGSPANS_SEAS) 
			{
				info = "S";
			}
			else if (node == DIAG_SLIDINGSPANS_TD) 
			{
				info = "TDE";
			}
			else 
			{
				info = "CSA";
			}
			m_slidingSpanView.InfoName = info;
			if (!isAdditive) 
			{
				CylaTec.TimeSeries.SimpleTS.Data.TSData data =
					m_slidingSpans.ReferenceInfo.TSOutput(m_slidingSpanView.InfoName);
				if (data != null) 
				{
					CylaTec.Data.DescriptiveStatistics stats = new CylaTec.Data.DescriptiveStatistics(data.Values);
					th = Math.Sqrt(stats.SumSquare / stats.Data.Length);
				}
			}
			m_slidingSpanView.Threshold = th;
			if (node == DIAG_SLIDINGSPANS_SEAS)
			{
				m_slidingSpanView.InfoName = "S";
				if (!isAdditive) 
				{
					m_slidingSpanView.Info =
						CylaTec.TimeSeries.SimpleTS.Analysis.DiagnosticsInfo.RelativeDifference;
				}
				else 
				{
					m_slidingSpanView.Info =
						CylaTec.TimeSeries.SimpleTS.Analysis.DiagnosticsInfo.AbsoluteDifference;
				}
			}
			else if (node == DIAG_SLIDINGSPANS_TD) 
			{
				m_slidingSpanView.InfoName = "TDE";
				if (!isAdditive) 
				{
					m_slidingSpanView.Info =
						CylaTec.TimeSeries.SimpleTS.Analysis.DiagnosticsInfo.RelativeDifference;
				}
				else 
				{
					m_slidingSpanView.Info =
						CylaTec.TimeSeries.SimpleTS.Analysis.DiagnosticsInfo.AbsoluteDifference;
				}
			}
			else if (node == DIAG_SLIDINGSPANS_GSA) 
			{
				m_slidingSpanView.InfoName = "CSA";
				if (!isAdditive) 
				{
					m_slidingSpanView.Info =
						CylaTec.TimeSeries.SimpleTS.Analysis.DiagnosticsInfo.PeriodToPeriodGrowthDifference;
				}
				else 
				{
					m_slidingSpanView.Info =
						CylaTec.TimeSeries.SimpleTS.Analysis.DiagnosticsInfo.PeriodToPeriodDifference;
				}
			}
		}


		private TSSpectrum m_spectrum;

		/// <summary>
		/// The SA series is differenced with Delta(1, 1) before its spectrum is taken, while the
		/// irregular is used as it is. The residual branch depends on the state-space model. When
		/// it cannot be built, data stays null, Set is not called, and the spectrum keeps what it
		/// showed before.
		/// </summary>
		private Control CreateSpectrum(string info)
		{
			if (m_spectrum == null) 
			{
				rsltPanel.SuspendLayout();
				m_spectrum = new TSSpectrum();
				m_spectrum.Dock = DockStyle.Fill; 
				rsltPanel.Controls.Add(m_spectrum);
				rsltPanel.ResumeLayout();
			}

			CylaTec.TimeSeries.SimpleTS.Data.TSData data = null;

			if (info == DIAG_SPECTRAL_SA)
			{
				data = m_document.Results.Decomposition.Series(
					CylaTec.TimeSeries.SimpleTS.Data.ComponentType.SeasonallyAdjusted,
					CylaTec.TimeSeries.SimpleTS.Data.ComponentInformation.Value);
				data = data.Delta(1, 1);
			}
			else if (info == DIAG_SPECTRAL_IRR) 
			{
				data = m_document.Results.Decomposition.Series(
					CylaTec.TimeSeries.SimpleTS.Data.ComponentType.Irregular,
					CylaTec.TimeSeries.SimpleTS.Data.ComponentInformation.Value);
			}
			else if (info == DIAG_SPECTRAL_RES) 
			{
				if (CreateSsfRegModel()) 
				{
					data = m_regModel.SsfResiduals();
				}
			}

			if (data != null) 
			{
				m_spectrum.Set(data);
			}

			return m_spectrum;
		}

		/// <summary>
		/// Unlike CreateProcessing, the data is fitted to the estimation domain and the policy is
		/// always FreeParameters. A domain shorter than eight periods of the frequency throws
		/// before anything is built. A domain shorter than the moving window throws afterwards and
		/// clears the cache, so the next call retries.
		/// </summary>
		private void CreateMovingProcessing()
		{
			if (m_mprocessing == null) 
			{
				CylaTec.TimeSeries.SimpleTS.Data.TSDomain domain = 
					m_document.EstimationDomain;
				CylaTec.TimeSeries.SimpleTS.Data.TSData data = 
					m_document.TS.TSData.FitToDomain(domain);


				if (domain.Length < MINSTABILITYLENGTH * domain.Frequency) 
				{
					throw new CylaTec.TimeSeries.TSException(
						"Not enough information to compute history");
				}

				CylaTec.SeasonalAdjustment.X13.Monitor mon = new CylaTec.SeasonalAdjustment.X13.Monitor();
				CylaTec.SeasonalAdjustment.X13.Specification spec = mon.Update(m_document.Specification, m_document.Results.PreProcessing.RegArima);
				spec = mon.NewSpecification(m_document.Specification, spec, null, CylaTec.SeasonalAdjustment.EstimationPolicyType.FreeParameters);

				m_mprocessing = new CylaTec.TimeSeries.SimpleTS.Analysis.MovingProcessing(
					new CylaTec.SeasonalAdjustment.X13.X13Processing(data, spec),
					data.Domain);

				if (domain.Length < m_mprocessing.WindowLength)
				{
					m_mprocessing = null;
					throw new CylaTec.TimeSeries.TSException(
						"Not enough information to compute history");
				}
			}
		}

		private StabilityView m_stabilityView;

		/// <summary>
		/// Steps run in a fixed order: reject trading days without regressors, collect parameter
		/// names, reject an empty list, build or reuse the moving processing, then fetch one series
		/// per name. The view is created on first use or reset otherwise. Names whose series is
		/// null are skipped.
		/// </summary>
		private Control CreateStabilityView(string node)
		{
			if (node == DIAG_STABILITY_TD && 
				m_document.Results.PreProcessing.RegArima.X.TDRegsCount == 0) 
			{
				throw new CylaTec.TimeSeries.TSException(
					"No information on trading days");
			}

			List<string> names = new List<string>();
			InitStabilityNames(node, names);

			if (names.Count == 0)
			{
				throw new CylaTec.TimeSeries.TSException(
					"No information");
			}

			CreateMovingProcessing();

			double[][] values = new double[names.Count][];

			for (int i = 0; i < values.Length; i++) 
			{
				values[i] = m_mprocessing.MovingInfo(names[i]);
			}

			if (m_stabilityView == null)
			{
				rsltPanel.SuspendLayout();
				m_stabilityView = new StabilityView();
				m_stabilityView.BorderStyle = BorderStyle.Fixed3D;
				m_stabilityView.Dock = DockStyle.Fill;
				rsltPanel.Controls.Add(m_stabilityView);
				rsltPanel.ResumeLayout();
			}
			else 
			{
				m_stabilityView.Reset();
			}

			for (int i = 0; i < values.Length; i++) 
			{
				if (values[i] != null) 
				{
					m_stabilityView.Add(names[i], values[i], null, false);
				}
			}
			
			m_stabilityView.Display();

			return m_stabilityView;
		}


		/// <summary>
		/// With calendar regressors, a dimension above 2 gives seven day names, while dimension 1
		/// or 2 gives one name. For the ARIMA node, P and Q each add up to three names, and values
		/// outside 1 to 3 add none. BP and BQ add a name only when they equal 1. For example, P =
		/// 2, Q = 1, BQ = 1 gives Phi[1], Phi[2], Theta[1], BTheta[1].
		/// </summary>
		private void InitStabilityNames(string node, List<string> names)
		{
			if (node == DIAG_STABILITY_TD) 
			{
				CylaTec.TimeSeries.SimpleTS.Regression.RegressionModel<
					CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent>
					model = m_document.Results.PreProcessing.RegArima;

				CylaTec.TimeSeries.SimpleTS.Regression.RegressionItemSelection<
					CylaTec.TimeSeries.SimpleTS.Regression.GregorianCalendarVariables> all =
					model.X.Select<CylaTec.TimeSeries.SimpleTS.Regression.GregorianCalendarVariables>();
				
				if (all.ItemsCount > 0) 
				{
					if (all[0].Item.Dim > 2) 
					{
						names.Add("Monday");
						names.Add("Tuesday");
						names.Add("Wednesday");
						names.Add("Thursday");
						names.Add("Friday");
						names.Add("Saturday");
						names.Add("Sunday");
					}
					else if (all[0].Item.Dim > 0) 
					{
						names.Add("Week Days");
					}				
				}
			}
			else if (node == DIAG_STABILITY_ARIMA) 
			{
				CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent stochastic =
					m_document.Results.PreProcessing.RegArima.StochasticComponent;

				switch (stochastic.P) 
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

				switch (stochastic.Q) 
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
				if (stochastic.BP == 1) 
				{
					names.Add("BPhi[1]");
				}
				if (stochastic.BQ == 1) 
				{
					names.Add("BTheta[1]");
				}

			}
		}

		/// <summary>
		/// The test is cached until Clear runs. It is computed from the state-space residuals and
		/// their frequency, with the count of ARIMA parameters as the third argument. When the
		/// model cannot be built, false is returned and no test is stored.
		/// </summary>
		public bool CreateNIID()
		{
			if (m_stats != null) 
			{
				return true;
			}

			if (!CreateSsfRegModel()) 
			{
				return false;
			}
			CylaTec.TimeSeries.SimpleTS.Data.TSData data = m_regModel.SsfResiduals();

			m_stats = new CylaTec.Stats.NIIDTest(
				data.Values,
				data.Frequency,
				m_document.Results.PreProcessing.RegArima.StochasticComponent.Arima.Specification.ParametersCount,
				true);
			return true;
		}
		private ResDataView m_resView;

		/// <summary>
		/// Returns null when the state-space model cannot be built, which makes Show hide every
		/// view. Otherwise the residuals are recomputed from the cached model on each display.
		/// </summary>
		private Control CreateResView()
		{
			CreateSsfRegModel();
			if (m_regModel == null) 
			{
				return null;
			}
			if (m_resView == null) 
			{
				rsltPanel.SuspendLayout();
				m_resView = new ResDataView();
				m_resView.BorderStyle = BorderStyle.Fixed3D;
				m_resView.Dock = DockStyle.Fill;
				rsltPanel.Controls.Add(m_resView);
				rsltPanel.ResumeLayout();
			}
			m_resView.SetData("One-step ahead residuals", m_regModel.SsfResiduals());
			return m_resView;
		}

		private ResDistribution m_resDistributionView;

		/// <summary>
		/// Same rule as the residual view: a null model returns null. Otherwise the residual values
		/// and their frequency are passed to the distribution view.
		/// </summary>
		private Control CreateResDistributionView()
		{
			CreateSsfRegModel();
			if (m_regModel == null) 
			{
				return null;
			}
			if (m_resDistributionView == null) 
			{
				rsltPanel.SuspendLayout();
				m_resDistributionView = new ResDistribution();
				m_resDistributionView.BorderStyle = BorderStyle.Fixed3D;
				m_resDistributionView.Dock = DockStyle.Fill;
				rsltPanel.Controls.Add(m_resDistributionView);
				rsltPanel.ResumeLayout();
			}
			CylaTec.TimeSeries.SimpleTS.Data.TSData data = m_regModel.SsfResiduals();
			m_resDistributionView.SetData("One-step ahead residuals", data.Frequency, data.Values);
			return m_resDistributionView;
		}


		/// <summary>
		/// Lazily built analyses. Null means not yet computed for the current document, and Clear
		/// resets all of them when the document changes.
		/// </summary>
		private CylaTec.SeasonalAdjustment.X13.X13Processing m_processing;
		private CylaTec.TimeSeries.SimpleTS.Analysis.RevisionHistory m_history;
		private CylaTec.TimeSeries.SimpleTS.Analysis.SlidingSpans<
			CylaTec.SeasonalAdjustment.ISeasonalAdjustment> m_slidingSpans;
		private CylaTec.TimeSeries.SimpleTS.Regression.SsfRegArimaModel m_regModel;
		private CylaTec.TimeSeries.SimpleTS.Analysis.MovingProcessing m_mprocessing;
		private CylaTec.Stats.NIIDTest m_stats;
		private Nevron.UI.WinForm.Controls.NTreeView rsltNavigator;
		private Nevron.UI.WinForm.Controls.NSplitter nSplitter1;
		private Nevron.UI.WinForm.Controls.NUIPanel rsltPanel;
		private NPrileRix.TSMonikerView tsMonikerView;
		private Nevron.UI.WinForm.Controls.NContextMenu nX13Menu;
		private Nevron.UI.WinForm.Controls.NCommand rPolicy;
		private Nevron.UI.WinForm.Controls.NCommand nRParameters;
		private Nevron.UI.WinForm.Controls.NCommand nROutliers;
		private Nevron.UI.WinForm.Controls.NCommand nRComplete;
		private Nevron.UI.WinForm.Controls.NContextMenu nTreeOptionMenu;
		private IContainer components;


		private Nevron.UI.WinForm.Controls.NCommand nCommandvisiblenodes2;
		private Nevron.UI.WinForm.Controls.NCommand nCommandVisibleNodes;
	}
}
