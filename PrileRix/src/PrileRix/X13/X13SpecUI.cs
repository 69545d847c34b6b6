/*
 * A user control for editing an X13 seasonal adjustment specification, with the spec kept as
 * separate per-section objects (basic, transform, regression, outlier, estimate, X11). The tree on
 * the left picks a section. ShowFacet wraps that section's object in a properties class and shows
 * it in the PropertyGrid. Grid edits set the changed flag and raise Changing. The Specification
 * getter builds a new Specification from the held objects. Initialize loads a spec and domain; the
 * constructor calls it with nulls so every section starts with defaults.
 */
namespace PrileRix.X13 {
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using CylaTec.TimeSeries.SimpleTS.Data;
	using CylaTec.TimeSeries.SimpleTS.Regression;
	using CylaTec.SeasonalAdjustment.X13;
	using CylaTec.SeasonalAdjustment.LORSAVAN;
	using PrileRix.LORSAVAN;

	/// <summary>
	/// Summary description for X13SpecUI.
	/// </summary>
	public class X13SpecUI : System.Windows.Forms.UserControl
	{
		#region Events
		/// <summary>Occurs when any values is changed in this control.</summary>
		public event EventHandler Changing;
		#endregion
		#region Variables

		/// <summary>
		/// Replaced in Initialize only when the incoming spec carries a non-null context, so a
		/// context set by SetContext survives loading a spec without one.
		/// </summary>
		TSContext m_context;

		BasicSpec m_basic;
		//spec: basic
		TransformSpec m_transform;
		//spec: transform
		AutoModelSpec m_automodel;
		//spec: automodel
		RegressionSpec m_regression;
		//spec: calendar
		OutlierSpec m_outlier;
		//spec: outlier
		EstimateSpec m_estimate;
		//spec: estimate
		X11Spec m_x11;
		//spec: x13filter
		TSDomain m_domain;

		/// <summary>
		/// Set by grid edits; cleared by Initialize and ResetChanged.
		/// </summary>
		bool m_changed;
		/// <summary>
		/// Passed to each properties wrapper when it is built, so a new value only shows after
		/// ShowFacet rebuilds the wrapper.
		/// </summary>
		bool m_readonly;

		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.TreeView treeView;
		private System.Windows.Forms.Panel transformPanel;
		private System.Windows.Forms.Panel arimaPanel;
		private System.Windows.Forms.Panel calendarPanel;
		private System.Windows.Forms.Panel seastsPanel;
		private System.Windows.Forms.PropertyGrid specProperties;
		private System.ComponentModel.IContainer components;
		#endregion

		public X13SpecUI()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// A null spec runs DoDefaultInitialization, so the section fields are filled before
			// any facet is shown. A null domain skips the span setup.
			Initialize(null, null);
		}

		/// <summary>
		/// Set the context of the regression variables.
		/// </summary>
		/// <param name="context">The context to be set.</param>
		public void SetContext(TSContext context)
		{
			this.m_context = context;
		}
		/// <summary>
		/// Gets or sets whether the displayed specification is read-only.
		/// </summary>
		public bool IsReadOnly
		{
			get { return m_readonly; }
			set
			{
				m_readonly = value;
				// Before the control is created, the grid is not refreshed; the flag is picked up
				// by the next facet shown.
				if (this.Created)
					ShowFacet();
			}
		}
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public Specification Specification
		{
			get
			{
				// The result holds the control's own section objects, not copies. Basic and X11
				// are always set. Sections that report IsDefault stay null, and Initialize turns
				// null sections back into new default specs.
				Specification result = new Specification();
				result.Context = m_context;
				result.Basic = m_basic;
				if (!m_transform.IsDefault)
					result.Transform = m_transform;
				if (!m_outlier.IsDefault)
					result.Outlier = m_outlier;
				if (!m_estimate.IsDefault)
					result.Estimate = m_estimate;
				if (!m_regression.IsDefault)
					result.Regression = m_regression;
				result.X11 = m_x11;
				return result;
			}
		}

		/// <summary>
		/// Re-initialize the control with a new spec set.
		/// </summary>
		/// <param name="spec">The specification to display.</param>
		/// <param name="domain">The domain of the series.</param>
		public void Initialize(Specification spec, TSDomain domain)
		{
			m_changed = false;
			m_domain = domain;

			if (null != spec)
			{
				// Sections are cloned from the incoming spec, or built from it for Basic. Grid
				// edits therefore work on these objects until the Specification getter hands them
				// out.
				m_basic = new BasicSpec(spec.Basic);

				if (null != spec.Context)
					m_context = spec.Context;

				if (null != spec.Transform)
					m_transform = (TransformSpec) spec.Transform.Clone();
				else
					m_transform = new TransformSpec();

				if (null != spec.Outlier)
					m_outlier = (OutlierSpec) spec.Outlier.Clone();
				else
					m_outlier = new OutlierSpec();

				if (null != spec.Regression)
					m_regression = (RegressionSpec) spec.Regression.Clone();
				else
					m_regression = new RegressionSpec();
				// A loaded regression spec may lack trading days, so one is added here to match
				// what DoDefaultInitialization sets up.
				if (null == m_regression.TradingDays)
					m_regression.TradingDays = new TDVariablesSpec();

				if (null != spec.Estimate)
					m_estimate = (EstimateSpec) spec.Estimate.Clone();
				else
					m_estimate = new EstimateSpec();

				if (null != spec.X11)
					m_x11 = (X11Spec) spec.X11.Clone();
				else
					m_x11 = new X11Spec();
			}
			else
				DoDefaultInitialization(domain);
			
			// Selecting node 0 (Transformation) raises AfterSelect only if the selection actually
			// changes.
			treeView.SelectedNode = treeView.Nodes[0];

			if (m_domain != null)
			{
				// Both spans are bounded from the first day of the domain's start period to the
				// last day of its last period.
				m_basic.Span.SetDomain(m_domain.Start.FirstDay, m_domain.LastPeriod.LastDay);
				if (null != m_outlier)
					m_outlier.Span.SetDomain(m_domain.Start.FirstDay, m_domain.LastPeriod.LastDay);
			}

			// Shows the transform facet even when node 0 was already selected and AfterSelect did
			// not fire.
			SetTransformSpec();
		}

		/// <summary>
		/// Gets whether any changes has been committed to this document.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public bool IsChanged
		{
			get { return m_changed; }
		}
		/// <summary>
		/// Reset changed flags
		/// </summary>
		public void ResetChanged()
		{
			m_changed = false;
		}

		/// <summary>
		/// Builds a fresh default object for every section, including the automodel spec. It does
		/// not touch the context or the domain.
		/// </summary>
		private void DoDefaultInitialization(TSDomain domain)
		{
			m_basic = new BasicSpec();
			m_transform = new TransformSpec();
			m_regression = new RegressionSpec();
			m_regression.TradingDays = new TDVariablesSpec();
			m_automodel = new AutoModelSpec();
			m_outlier = new OutlierSpec();
			m_estimate = new EstimateSpec();
			m_x11 = new X11Spec();
		}

		#region Control Events
		private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			ShowFacet();
		}


		private void ShowFacet()
		{
			// Matches the node Names set in InitializeComponent. "aNode" (Automatic modelling) and
			// any other name fall through and clear the grid.
			if (treeView.SelectedNode.Name == "trNode")
				SetTransformSpec();
			else if (treeView.SelectedNode.Name == "calNode")
				SetCalendarSpec();
			else if (treeView.SelectedNode.Name == "oNode")
				SetOutlierSpec();
			else if (treeView.SelectedNode.Name == "regNode")
				SetRegressionSpec();
			else if (treeView.SelectedNode.Name == "eNode")
				SetEstimateSpec();
			else if (treeView.SelectedNode.Name == "sNode")
				SetX11Spec();
			else
				specProperties.SelectedObject = null;

			specProperties.ExpandAllGridItems();
		}

		private void SetRegressionSpec()
		{
			// The domain is narrowed to the basic span, so the regression wrapper sees only the
			// selected period range. It stays null when there is no domain.
			var domain = m_domain;

			if (domain != null)
				domain = domain.Select(m_basic.Span);

			var rs = new RegressionSpecProperties(m_regression, domain, m_readonly);
			specProperties.SelectedObject = rs;
			if (rs.HasCategories)
				specProperties.PropertySort = PropertySort.Categorized;
			else
				specProperties.PropertySort = PropertySort.NoSort;
		}
		private void SetEstimateSpec()
		{
			EstimateSpecProperties properties = new EstimateSpecProperties(m_estimate, m_readonly);
			specProperties.SelectedObject = properties;
			if (properties.HasCategories)
				specProperties.PropertySort = PropertySort.Categorized;
			else
				specProperties.PropertySort = PropertySort.NoSort;
		}
		private void SetCalendarSpec()
		{
			CalendarSpecProperties properties = new CalendarSpecProperties(m_regression, m_readonly, false);
			specProperties.SelectedObject = properties;
			if (properties.HasCategories)
				specProperties.PropertySort = PropertySort.Categorized;
			else
				specProperties.PropertySort = PropertySort.NoSort;
		}

		private void SetOutlierSpec()
		{
			OutlierSpecProperties osp = new OutlierSpecProperties(m_outlier, m_readonly);
			specProperties.SelectedObject = osp;
			if (osp.HasCategories)
				specProperties.PropertySort = PropertySort.Categorized;
			else
				specProperties.PropertySort = PropertySort.NoSort;
		}

		private void SetX11Spec()
		{
			// Frequency is passed as 0 when no domain is loaded. The last argument is true when
			// preprocessing is turned off.
			X11SpecProperties properties = new X11SpecProperties(m_x11, m_domain != null ? m_domain.Frequency : 0, m_readonly, !m_basic.UsePreprocessing);
			specProperties.SelectedObject = properties;
			if (properties.HasCategories)
				specProperties.PropertySort = PropertySort.Categorized;
			else
				specProperties.PropertySort = PropertySort.NoSort;
		}

		private void SetTransformSpec()
		{
			TransformSpecProperties properties = new TransformSpecProperties(m_transform, m_readonly);
			specProperties.SelectedObject = properties;
			if (properties.HasCategories)
				specProperties.PropertySort = PropertySort.Categorized;
			else
				specProperties.PropertySort = PropertySort.NoSort;
		}

		private void SetAutoModelSpec()
		{
		}

		/// <summary>
		/// The flag is set before Changing fires, so handlers already see IsChanged as true. The
		/// event arguments are null.
		/// </summary>
		private void specProperties_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			m_changed = true;
			if (Changing != null)
				Changing(s, null);
		}

		/// <summary>
		/// Makes this control's context the global active context whenever the grid gets focus, so
		/// code that reads TSContext.ActiveContext while editing sees this control's context.
		/// </summary>
		private void specProperties_Enter(object sender, EventArgs e)
		{
			if (m_context != null)
				TSContext.ActiveContext = m_context;
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The components container is only disposed on an explicit dispose, not from a
			// finalizer.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the seven tree nodes whose Names ShowFacet tests; renaming a node here silently
		/// blanks its facet. The four panels are nested, each filling its parent, with the property
		/// grid innermost.
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Transformation");
			System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Calendar effects");
			System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Regression");
			System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("Automatic modelling");
			System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("Outliers detection");
			System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("Estimation");
			System.Windows.Forms.TreeNode treeNode7 = new System.Windows.Forms.TreeNode("Decomposition (X11)");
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
			this.splitContainer1.Size = new System.Drawing.Size(440, 210);
			this.splitContainer1.SplitterDistance = 140;
			this.splitContainer1.TabIndex = 0;
			// 
			// treeView
			// 
			this.treeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView.HideSelection = false;
			this.treeView.Location = new System.Drawing.Point(0, 0);
			this.treeView.Name = "treeView";
			treeNode1.Name = "trNode";
			treeNode1.Text = "Transformation";
			treeNode2.Name = "calNode";
			treeNode2.Text = "Calendar effects";
			treeNode3.Name = "regNode";
			treeNode3.Text = "Regression";
			treeNode4.Name = "aNode";
			treeNode4.Text = "Automatic modelling";
			treeNode5.Name = "oNode";
			treeNode5.Text = "Outliers detection";
			treeNode6.Name = "eNode";
			treeNode6.Text = "Estimation";
			treeNode7.Name = "sNode";
			treeNode7.Text = "Decomposition (X11)";
			this.treeView.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2,
            treeNode3,
            treeNode4,
            treeNode5,
            treeNode6,
            treeNode7});
			this.treeView.Size = new System.Drawing.Size(140, 210);
			this.treeView.TabIndex = 0;
			this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
			// 
			// transformPanel
			// 
			this.transformPanel.Controls.Add(this.arimaPanel);
			this.transformPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.transformPanel.Location = new System.Drawing.Point(0, 0);
			this.transformPanel.Name = "transformPanel";
			this.transformPanel.Size = new System.Drawing.Size(296, 210);
			this.transformPanel.TabIndex = 0;
			// 
			// arimaPanel
			// 
			this.arimaPanel.Controls.Add(this.calendarPanel);
			this.arimaPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.arimaPanel.Location = new System.Drawing.Point(0, 0);
			this.arimaPanel.Name = "arimaPanel";
			this.arimaPanel.Size = new System.Drawing.Size(296, 210);
			this.arimaPanel.TabIndex = 0;
			// 
			// calendarPanel
			// 
			this.calendarPanel.Controls.Add(this.seastsPanel);
			this.calendarPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.calendarPanel.Location = new System.Drawing.Point(0, 0);
			this.calendarPanel.Name = "calendarPanel";
			this.calendarPanel.Size = new System.Drawing.Size(296, 210);
			this.calendarPanel.TabIndex = 0;
			// 
			// seastsPanel
			// 
			this.seastsPanel.Controls.Add(this.specProperties);
			this.seastsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.seastsPanel.Location = new System.Drawing.Point(0, 0);
			this.seastsPanel.Name = "seastsPanel";
			this.seastsPanel.Size = new System.Drawing.Size(296, 210);
			this.seastsPanel.TabIndex = 0;
			// 
			// specProperties
			// 
			this.specProperties.CategoryForeColor = System.Drawing.SystemColors.HotTrack;
			this.specProperties.Dock = System.Windows.Forms.DockStyle.Fill;
			this.specProperties.Location = new System.Drawing.Point(0, 0);
			this.specProperties.Name = "specProperties";
			this.specProperties.PropertySort = System.Windows.Forms.PropertySort.NoSort;
			this.specProperties.Size = new System.Drawing.Size(296, 210);
			this.specProperties.TabIndex = 0;
			this.specProperties.ToolbarVisible = false;
			this.specProperties.Enter += new System.EventHandler(this.specProperties_Enter);
			this.specProperties.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.specProperties_PropertyValueChanged);
			// 
			// X13SpecUI
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer1);
			this.Name = "X13SpecUI";
			this.Size = new System.Drawing.Size(440, 210);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.transformPanel.ResumeLayout(false);
			this.arimaPanel.ResumeLayout(false);
			this.calendarPanel.ResumeLayout(false);
			this.seastsPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
