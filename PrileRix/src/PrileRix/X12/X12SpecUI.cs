/*
 * A Windows Forms control that edits an X12 seasonal adjustment specification: a tree on the left
 * lists its sections, and a property grid on the right edits the one that is selected. The control
 * keeps its own working copy of each sub-spec. Initialize clones these from a given Specification,
 * or builds defaults when none is given. Each tree selection wraps the matching copy in a
 * properties object for the grid, and each grid edit marks the control changed and raises
 * Changing. Reading Specification first normalizes the copies and then assembles a new
 * Specification from them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CylaTec;
using PrileRix.LORSAVAN;
using CylaTec.TimeSeries;
using CylaTec.SeasonalAdjustment;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.SeasonalAdjustment.LORSAVAN;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.SeasonalAdjustment.X12;

namespace PrileRix.X12
{
	public class X12SpecUI : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.Panel transformPanel;
		private System.Windows.Forms.Panel arimaPanel;
		private System.Windows.Forms.Panel calendarPanel;
		private System.Windows.Forms.Panel seastsPanel;
		private System.Windows.Forms.TreeView treeView;
		private System.Windows.Forms.PropertyGrid specProperties;

		/// <summary>
		/// Raised after every value edited in the grid, with the grid as sender and null event
		/// arguments.
		/// </summary>
		public event EventHandler Changing;
		
		/// <summary>
		/// Made the active context whenever the control or its grid gains focus.
		/// </summary>
		private TSContext m_context;
		/// <summary>
		/// Working copies edited by the grid; Initialize or the default path sets every one of
		/// them, so the handlers can dereference them without null checks.
		/// </summary>
		private BasicSpec m_basic;
		private TransformSpec m_transform;
		private AutoModelSpec m_automodel;
		private ArimaSpec m_arima;
		private RegressionSpec m_regression;
		private OutlierSpec m_outlier;
		private EstimateSpec m_estimate;
		private X11Spec m_x11;
		/// <summary>
		/// Optional series domain; when null, spans get no bounds and X11 sees an undefined
		/// frequency.
		/// </summary>
		private TSDomain m_domain;
		/// <summary>
		/// Set by any grid edit; cleared by Initialize and ResetChanged.
		/// </summary>
		private bool m_changed;
		private bool m_readonly;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}		

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Basic");
			System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Transformation");
			System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Calendar effects");
			System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("Regression");
			System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("Automatic modelling");
			System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("Arima");
			System.Windows.Forms.TreeNode treeNode7 = new System.Windows.Forms.TreeNode("Arima modelling", new System.Windows.Forms.TreeNode[] {
            treeNode5,
            treeNode6});
			System.Windows.Forms.TreeNode treeNode8 = new System.Windows.Forms.TreeNode("Outliers detection");
			System.Windows.Forms.TreeNode treeNode9 = new System.Windows.Forms.TreeNode("Estimation");
			System.Windows.Forms.TreeNode treeNode10 = new System.Windows.Forms.TreeNode("Decomposition (X11)");
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.treeView = new System.Windows.Forms.TreeView();
			this.transformPanel = new System.Windows.Forms.Panel();
			this.arimaPanel = new System.Windows.Forms.Panel();
			this.calendarPanel = new System.Windows.Forms.Panel();
			this.seastsPanel = new System.Windows.Forms.Panel();
			this.specProperties = new System.Windows.Forms.PropertyGrid();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.transformPanel.SuspendLayout();
			this.arimaPanel.SuspendLayout();
			this.calendarPanel.SuspendLayout();
			this.seastsPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainer1.IsSplitterFixed = true;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.treeView);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.transformPanel);
			this.splitContainer1.Size = new System.Drawing.Size(440, 220);
			this.splitContainer1.SplitterDistance = 140;
			this.splitContainer1.TabIndex = 0;
			// 
			// treeView
			// 
			this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView.HideSelection = false;
			this.treeView.Location = new System.Drawing.Point(0, 0);
			this.treeView.Name = "treeView";
			treeNode1.Name = "bNode";
			treeNode1.Text = "Basic";
			treeNode2.Name = "trNode";
			treeNode2.Text = "Transformation";
			treeNode3.Name = "calNode";
			treeNode3.Text = "Calendar effects";
			treeNode4.Name = "regNode";
			treeNode4.Text = "Regression";
			treeNode5.Name = "aNode";
			treeNode5.Text = "Automatic modelling";
			treeNode6.Name = "arimaNode";
			treeNode6.Text = "Arima";
			treeNode7.Name = "mNode";
			treeNode7.Text = "Arima modelling";
			treeNode8.Name = "oNode";
			treeNode8.Text = "Outliers detection";
			treeNode9.Name = "eNode";
			treeNode9.Text = "Estimation";
			treeNode10.Name = "sNode";
			treeNode10.Text = "Decomposition (X11)";
			this.treeView.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2,
            treeNode3,
            treeNode4,
            treeNode7,
            treeNode8,
            treeNode9,
            treeNode10});
			this.treeView.Size = new System.Drawing.Size(140, 220);
			this.treeView.TabIndex = 0;
			this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
			// 
			// transformPanel
			// 
			this.transformPanel.Controls.Add(this.arimaPanel);
			this.transformPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transformPanel.Location = new System.Drawing.Point(0, 0);
			this.transformPanel.Name = "transformPanel";
			this.transformPanel.Size = new System.Drawing.Size(296, 220);
			this.transformPanel.TabIndex = 0;
			// 
			// arimaPanel
			// 
			this.arimaPanel.Controls.Add(this.calendarPanel);
			this.arimaPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.arimaPanel.Location = new System.Drawing.Point(0, 0);
			this.arimaPanel.Name = "arimaPanel";
			this.arimaPanel.Size = new System.Drawing.Size(296, 220);
			this.arimaPanel.TabIndex = 0;
			// 
			// calendarPanel
			// 
			this.calendarPanel.Controls.Add(this.seastsPanel);
			this.calendarPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.calendarPanel.Location = new System.Drawing.Point(0, 0);
			this.calendarPanel.Name = "calendarPanel";
			this.calendarPanel.Size = new System.Drawing.Size(296, 220);
			this.calendarPanel.TabIndex = 0;
			// 
			// seastsPanel
			// 
			this.seastsPanel.Controls.Add(this.specProperties);
			this.seastsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.seastsPanel.Location = new System.Drawing.Point(0, 0);
			this.seastsPanel.Name = "seastsPanel";
			this.seastsPanel.Size = new System.Drawing.Size(296, 220);
			this.seastsPanel.TabIndex = 0;
			// 
			// specProperties
			// 
			this.specProperties.CategoryForeColor = System.Drawing.SystemColors.HotTrack;
			this.specProperties.Dock = System.Windows.Forms.DockStyle.Fill;
			this.specProperties.Location = new System.Drawing.Point(0, 0);
			this.specProperties.Name = "specProperties";
			this.specProperties.PropertySort = System.Windows.Forms.PropertySort.NoSort;
			this.specProperties.Size = new System.Drawing.Size(296, 220);
			this.specProperties.TabIndex = 0;
			this.specProperties.ToolbarVisible = false;
			this.specProperties.Enter += new System.EventHandler(this.X12SpecUI_Enter);
			this.specProperties.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.specProperties_PropertyValueChanged);
			// 
			// X12SpecUI
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer1);
			this.Name = "X12SpecUI";
			this.Size = new System.Drawing.Size(440, 220);
			this.Enter += new System.EventHandler(this.X12SpecUI_Enter);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.transformPanel.ResumeLayout(false);
			this.arimaPanel.ResumeLayout(false);
			this.calendarPanel.ResumeLayout(false);
			this.seastsPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public X12SpecUI()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Filling the working copies with defaults here means Specification and the facet
			// handlers work before any caller supplies a spec.
			Initialize(null, null);
		}

		public void SetContext(TSContext context)
		{
			m_context = context;
		}

		public bool IsReadOnly
		{
			get
			{
				return m_readonly;
			}
			set
			{
				m_readonly = value;
				// Before the handle exists there is no grid to redraw, so only the flag is stored.
				if(Created)
					ShowFacet();
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public Specification Specification
		{
			get
			{
				// Both calls change the working copies themselves, not just the returned object,
				// so reading this property can alter what the grid shows next.
				Clean();
				Check();
				Specification spec = new Specification();
				spec.Context = m_context;
				spec.Basic = m_basic;
				// Parts that are still at their defaults are left unset on the result; Basic and
				// X11 are always included.
				if(!m_transform.IsDefault)
					spec.Transform = m_transform;
				// Automatic modelling and an explicit ARIMA model are exclusive: only one of the
				// two is ever put on the result.
				if(m_automodel.IsEnabled)
					spec.AutoModel = m_automodel;
				else
					spec.Arima = m_arima;
				if(!m_outlier.IsDefault)
					spec.Outlier = m_outlier;
				if(!m_estimate.IsDefault)
					spec.Estimate = m_estimate;
				if(!m_regression.IsDefault)
					spec.Regression = m_regression;
				spec.X11 = m_x11;
				return spec;
			}
		}

		private void Clean()
		{
			// The grid's placeholder for holidays or user variables is turned back into null so
			// that it never reaches the output spec.
			if(TradingDaysSpecProperties.DUMMY == m_regression.TradingDays.Holidays)
				m_regression.TradingDays.Holidays = null;
			// The null test stops a null placeholder from matching an unset UserVariables and
			// clearing it for no reason.
			if(TradingDaysSpecProperties.UDUMMY != null && TradingDaysSpecProperties.UDUMMY == m_regression.TradingDays.UserVariables)
				m_regression.TradingDays.UserVariables = null;
		}

		public void Initialize(Specification spec, TSDomain domain)
		{
			// Loading a spec counts as unchanged, even though Check below may rewrite some values.
			m_changed = false;
			m_domain = domain;
			if(spec != null)
			{
				m_basic = new BasicSpec(spec.Basic);
				// A spec without a context keeps the one set earlier through SetContext.
				if(spec.Context != null)
					m_context = spec.Context;
				if(spec.Transform != null)
					m_transform = (TransformSpec)spec.Transform.Clone();
				else
					m_transform = new TransformSpec();
				if(spec.AutoModel != null)
					m_automodel = (AutoModelSpec)spec.AutoModel.Clone();
				else
				{
					m_automodel = new AutoModelSpec();
					m_automodel.IsEnabled = false;
				}
				if(spec.Arima != null)
					m_arima = (ArimaSpec)((AbstractStochasticComponent)spec.Arima).Clone();
				else
					m_arima = new ArimaSpec();
				if(spec.Outlier != null)
					m_outlier = (OutlierSpec)spec.Outlier.Clone();
				else
					m_outlier = new OutlierSpec();
				if(spec.Regression != null)
					m_regression = (RegressionSpec)spec.Regression.Clone();
				else
					m_regression = new RegressionSpec();
				// The calendar facet and Clean read TradingDays without checking it, so it is made
				// non-null here.
				if(m_regression.TradingDays == null)
					m_regression.TradingDays = new TDVariablesSpec();
				if(spec.Estimate != null)
					m_estimate = (EstimateSpec)spec.Estimate.Clone();
				else
					m_estimate = new EstimateSpec();
				if(spec.X11 != null)
					m_x11 = (X11Spec)spec.X11.Clone();
				else
					m_x11 = new X11Spec();
			}
			else
				DoDefaultInitialization(domain);
			Check();
			// Selecting the first node fires AfterSelect only if the selection actually moves;
			// SetBasicSpec below refreshes the grid in either case.
			treeView.SelectedNode = treeView.Nodes[0];
			if(m_domain != null)
			{
				if(m_transform != null)
					m_basic.Span.SetDomain(m_domain.Start.FirstDay, m_domain.LastPeriod.LastDay);
				if(m_outlier != null)
					m_outlier.Span.SetDomain(m_domain.Start.FirstDay, m_domain.LastPeriod.LastDay);
			}
			SetBasicSpec();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsChanged
		{
			get
			{
				return m_changed;
			}
		}

		public void ResetChanged()
		{
			m_changed = false;
		}

		private void DoDefaultInitialization(TSDomain domain)
		{
			m_basic = new BasicSpec();
			m_transform = new TransformSpec();
			m_regression = new RegressionSpec();
			m_regression.TradingDays = new TDVariablesSpec();
			m_automodel = new AutoModelSpec(false);
			if(domain == null)
				m_arima = new ArimaSpec();
			else
				m_arima = new ArimaSpec(domain.Frequency);
			m_outlier = new OutlierSpec();
			m_estimate = new EstimateSpec();
			m_x11 = new X11Spec();
		}

		private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			ShowFacet();
		}

		private void ShowFacet()
		{
			// The parent node mNode matches no branch, so selecting it leaves the grid empty.
			if(treeView.SelectedNode.Name == "bNode")
				SetBasicSpec();
			else if(treeView.SelectedNode.Name == "trNode")
				SetTransformSpec();
			else if(treeView.SelectedNode.Name == "calNode")
				SetCalendarSpec();
			else if(treeView.SelectedNode.Name == "aNode")
				SetAutoModelSpec();
			else if(treeView.SelectedNode.Name == "arimaNode")
				SetArimaModelSpec();
			else if(treeView.SelectedNode.Name == "oNode")
				SetOutlierSpec();
			else if(treeView.SelectedNode.Name == "regNode")
				SetRegressionSpec();
			else if(treeView.SelectedNode.Name == "eNode")
				SetEstimateSpec();
			else if(treeView.SelectedNode.Name == "sNode")
				SetX11Spec();
			else 
				specProperties.SelectedObject = null;
			// Runs after every facet so that nested properties are shown already expanded.
			specProperties.ExpandAllGridItems();
		}

		private void SetRegressionSpec()
		{
			TSDomain d = m_domain;
			if(d != null && m_transform != null && m_basic.Span != null)
				d = d.Select(m_basic.Span);
			// Every facet except Basic becomes read-only when preprocessing is off, as well as
			// when the control is read-only.
			RegressionSpecProperties res = new RegressionSpecProperties(m_regression, d, m_readonly || !m_basic.UsePreprocessing);
			specProperties.SelectedObject = res;
			if(res.HasCategories)
			{
				specProperties.PropertySort = PropertySort.Categorized;
			}
			else
				specProperties.PropertySort = PropertySort.NoSort;
		}

		private void SetEstimateSpec()
		{
			EstimateSpecProperties res = new EstimateSpecProperties(m_estimate, m_readonly || !m_basic.UsePreprocessing);
			specProperties.SelectedObject = res;
			if(res.HasCategories)
			{
				specProperties.PropertySort = PropertySort.Categorized;
			}
			else
				specProperties.PropertySort = PropertySort.NoSort;
		}

		private void SetCalendarSpec()
		{
			bool preadjust = (m_transform.Adjust != LengthOfPeriodType.None);
			// Normalizing before the properties object is built ensures the grid shows trading-day
			// options that agree with the preadjustment.
			if(preadjust)
				CheckPreadjust();
			CalendarSpecProperties res = new CalendarSpecProperties(m_regression, m_readonly || !m_basic.UsePreprocessing, preadjust);
			specProperties.SelectedObject = res;
			if(res.HasCategories)
			{
				specProperties.PropertySort = PropertySort.Categorized;
			}
			else
				specProperties.PropertySort = PropertySort.NoSort;
		}

		private void SetOutlierSpec()
		{
			OutlierSpecProperties res = new OutlierSpecProperties(m_outlier, m_readonly || !m_basic.UsePreprocessing);
			specProperties.SelectedObject = res;
			if(res.HasCategories)
			{
				specProperties.PropertySort = PropertySort.Categorized;
			}
			else
				specProperties.PropertySort = PropertySort.NoSort;
		}

		private void SetX11Spec()
		{
			// The mode is reconciled with the transformation first; for example, with
			// preprocessing on and Function None, the grid opens on Multiplicative whatever was
			// stored.
			CheckMode();
			// Unlike the other facets, X11 receives the read-only flag and the no-preprocessing
			// flag as two separate arguments.
			X11SpecProperties res = new X11SpecProperties(m_x11, m_domain != null ? m_domain.Frequency : TSFrequency.Undefined, m_readonly, !m_basic.UsePreprocessing);
			if(res.HasCategories)
			{
				specProperties.PropertySort = PropertySort.Categorized;
			}
			else
				specProperties.PropertySort = PropertySort.NoSort;
			// The sort is set before the object is assigned, and Refresh then repaints the grid
			// with both.
			specProperties.SelectedObject = res;
			specProperties.Refresh();
		}

		private void Check()
		{
			// CheckMode runs before CheckPreadjust; the two change different sub-specs, so their
			// order does not affect the result.
			CheckMode();
			CheckPreadjust();
		}

		/// <summary>
		/// Without preprocessing, the user's decomposition mode is kept and only an Undefined mode is
		/// replaced. With preprocessing, the transformation function decides the mode; under Log,
		/// LogAdditive is the only mode kept besides Additive.
		/// </summary>
		private void CheckMode()
		{
			if(m_basic.UsePreprocessing == false)
			{
				if(m_x11.Mode == DecompositionMode.Undefined)
					m_x11.Mode = DecompositionMode.Additive;
				return;
			}
			// These tests run one after another without else; example: preprocessing on, Log,
			// Multiplicative mode gives Additive, while LogAdditive is kept.
			if(m_transform.Function == TransformationFunction.Logistic)
				m_x11.Mode = DecompositionMode.Undefined;
			if(m_transform.Function == TransformationFunction.None)
				m_x11.Mode = DecompositionMode.Multiplicative;
			if(m_transform.Function == TransformationFunction.Log)
				if(m_x11.Mode != DecompositionMode.LogAdditive)
					m_x11.Mode = DecompositionMode.Additive;
		}

		/// <summary>
		/// When the transformation preadjusts for length of period, trading days must not model it
		/// again: LPOption is cleared, and Td and Td1Coef are swapped for their variants without leap
		/// year.
		/// </summary>
		private void CheckPreadjust()
		{
			bool preadjust = (m_transform.Adjust != LengthOfPeriodType.None);
			if(preadjust && m_regression.TradingDays != null)
			{
				m_regression.TradingDays.LPOption = LengthOfPeriodOption.None;
				// Only the two leap-year trading-day options are swapped; any other option is left
				// unchanged.
				if(m_regression.TradingDays.TDOption == TradingDaysOption.Td)
					m_regression.TradingDays.TDOption = TradingDaysOption.TdNoLpYear;
				else if(m_regression.TradingDays.TDOption == TradingDaysOption.Td1Coef)
					m_regression.TradingDays.TDOption = TradingDaysOption.Td1NoLpYear;
			}
		}

		private void SetBasicSpec()
		{
			BasicSpecProperties res = new BasicSpecProperties(m_basic, m_readonly);
			specProperties.SelectedObject = res;
		    if(res.HasCategories)
		    {
		        specProperties.PropertySort = PropertySort.Categorized;
		    }
			else
				specProperties.PropertySort = PropertySort.NoSort;
		}

		private void SetTransformSpec()
		{
			TransformSpecProperties res = new TransformSpecProperties(m_transform, m_readonly || !m_basic.UsePreprocessing);
			specProperties.SelectedObject = res;
			if(res.HasCategories)
			{
				specProperties.PropertySort = PropertySort.Categorized;
			}
			else
				specProperties.PropertySort = PropertySort.NoSort;
		}

		private void SetAutoModelSpec()
		{
			AutoModelSpecProperties res = new AutoModelSpecProperties(m_automodel, m_readonly || !m_basic.UsePreprocessing);
			specProperties.SelectedObject = res;
			if(res.HasCategories)
			{
				specProperties.PropertySort = PropertySort.Categorized;
			}
			else
				specProperties.PropertySort = PropertySort.NoSort;
		}

		private void SetArimaModelSpec()
		{
			// An explicit ARIMA model is also locked while automatic modelling is enabled, because
			// Specification then ignores it.
			ArimaSpecProperties res = new ArimaSpecProperties(m_arima, m_readonly || m_automodel.IsEnabled || !m_basic.UsePreprocessing);
			specProperties.SelectedObject = res;
			if(res.HasCategories)
			{
				specProperties.PropertySort = PropertySort.Categorized;
			}
			else
				specProperties.PropertySort = PropertySort.NoSort;
			specProperties.ExpandAllGridItems();
		}

		private void specProperties_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			m_changed = true;
			if(Changing != null)
				Changing(s, null);
		}

		private void X12SpecUI_Enter(object sender, System.EventArgs e)
		{
			// Shared with the grid's Enter, so clicking straight into the grid also makes this
			// context active.
			if(m_context != null)
				TSContext.ActiveContext = m_context;
		}
	}
}
