/*
 * A WinForms control for editing a TramoSeats seasonal adjustment specification one facet at a
 * time. Initialize loads each facet (transformation, calendar, regression, automatic model, arima,
 * outliers, estimation, seats) from a given specification through Clone, or creates defaults for
 * it. Picking a tree node wraps the matching facet in a properties object and shows it in the
 * single property grid. Edits in the grid set the changed flag and raise Changing. The
 * Specification getter builds a new specification that carries only the facets that differ from
 * their defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.SeasonalAdjustment.TramoSeats;

namespace PrileRix.TramoSeats
{
	/// <summary>
	/// The tree sits in a fixed 140-pixel left panel. The right panel holds four nested panels that
	/// fill it, and the property grid sits inside the innermost one.
	/// </summary>
	public class TramoSeatsSpecUI : UserControl
	{
		#region Member fields
		
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.Panel transformPanel;
		private System.Windows.Forms.Panel arimaPanel;
		private System.Windows.Forms.Panel calendarPanel;
		private System.Windows.Forms.Panel seastsPanel;
		private System.Windows.Forms.TreeView treeView;
		private System.Windows.Forms.PropertyGrid specProperties;

		/// <summary>
		/// Given to every specification the getter builds, and made the active context when the
		/// grid gets focus. A non-null context in the specification passed to Initialize replaces
		/// it.
		/// </summary>
		private TSContext m_context;
		private TransformSpec m_transform;
		private AutoModelSpec m_automodel;
		/// <summary>
		/// After Initialize with a specification, this is the Calendar object inside m_regression,
		/// so an edit through either field is seen through the other.
		/// </summary>
		private CalendarSpec m_calendar;
		private RegressionSpec m_regression;
		private ArimaSpec m_arima;
		private OutlierSpec m_outlier;
		private EstimateSpec m_estimate;
		private SeatsSpec m_seats;
		/// <summary>
		/// May be null. When set, it bounds the transform and outlier spans and the domain shown
		/// for regression.
		/// </summary>
		private TSDomain m_domain;

		/// <summary>
		/// Set by any grid edit. Cleared only by Initialize and ResetChanged.
		/// </summary>
		private bool m_changed;
		private bool m_readonly;

		#endregion Member fields

		#region Methods

		/// <summary>
		/// Dispose
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Designer generated code

		/// <summary>
		/// Initialize component
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Transformation");
			System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Calendar effects");
			System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Regression");
			System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("Automatic modelling");
			System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("Arima model");
			System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("Arima modelling", new System.Windows.Forms.TreeNode[] {
            treeNode4,
            treeNode5});
			System.Windows.Forms.TreeNode treeNode7 = new System.Windows.Forms.TreeNode("Outliers detection");
			System.Windows.Forms.TreeNode treeNode8 = new System.Windows.Forms.TreeNode("Estimation");
			System.Windows.Forms.TreeNode treeNode9 = new System.Windows.Forms.TreeNode("Decomposition (Seats)");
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
			treeNode5.Name = "arimaNode";
			treeNode5.Text = "Arima model";
			treeNode6.Name = "mNode";
			treeNode6.Text = "Arima modelling";
			treeNode7.Name = "oNode";
			treeNode7.Text = "Outliers detection";
			treeNode8.Name = "eNode";
			treeNode8.Text = "Estimation";
			treeNode9.Name = "sNode";
			treeNode9.Text = "Decomposition (Seats)";
			this.treeView.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2,
            treeNode3,
            treeNode6,
            treeNode7,
            treeNode8,
            treeNode9});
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
			// TramoSeatsSpecUI
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer1);
			this.Name = "TramoSeatsSpecUI";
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

		#endregion Designer generated code

		/// <summary>
		/// Changing event
		/// </summary>
		public event System.EventHandler Changing;

		/// <summary>
		/// Constructor
		/// </summary>
		public TramoSeatsSpecUI()
		{
			InitializeComponent();
			// Runs the default initialization, so every facet field holds an object and the tree
			// has a selection before any caller provides a specification.
			Initialize(null, null);
		}

		/// <summary>
		/// Set the ts context.
		/// </summary>
		/// <param name="context"></param>
		public void SetContext(TSContext context)
		{
			m_context = context;
		}

		/// <summary>
		/// IsReadOnly
		/// </summary>
		public bool IsReadOnly
		{
			get { return m_readonly; }
			set 
			{ 
				m_readonly = value;
				// Before the control is created the grid is left as is. The new flag applies the
				// next time a facet is shown.
				if (Created)
				{
					ShowFacet();
				}
			}
		}

		/// <summary>
		/// Specification getter.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public CylaTec.SeasonalAdjustment.TramoSeats.Specification Specification
		{
			get
			{
				// Clean changes m_calendar in place, so reading this property also strips the
				// placeholder values from the working calendar.
				Clean();

				CylaTec.SeasonalAdjustment.TramoSeats.Specification spec = new CylaTec.SeasonalAdjustment.TramoSeats.Specification();

				spec.Context = m_context;

				// Facets still at their defaults are not set on the result.
				if (!m_transform.IsDefault)
				{
					spec.Transform = m_transform;
				}
				if (!m_outlier.IsDefault)
				{
					spec.Outlier = m_outlier;
				}
				// Exactly one of AutoModel and Arima is set. When automatic modelling is off, the
				// arima facet is emitted even if it is at its defaults.
				if (m_automodel.IsEnabled)
				{
					spec.AutoModel = m_automodel;
				}
				else
				{
					spec.Arima = m_arima;
				}

				if (!m_estimate.IsDefault)
				{
					spec.Estimate = m_estimate;
				}
				if (!m_regression.IsDefault)
				{
					spec.Regression = m_regression;
				}
				// The calendar is stored under regression. If regression was at its defaults, a
				// fresh RegressionSpec is created to carry only the calendar.
				if (!m_calendar.IsDefault)
				{
					if (spec.Regression == null)
					{
						spec.Regression = new RegressionSpec();
					}
					spec.Regression.Calendar = m_calendar;
				}
				if (!m_seats.IsDefault)
				{
					spec.Seats = m_seats;
				}

				return spec;
			}
		}

		private void Clean()
		{
			// Clean Calendar specification
			if (m_calendar.Holidays == TradingDaysSpecProperties.DUMMY)
			{
				m_calendar.Holidays = null;
			}
			if (m_calendar.UserVariables == TradingDaysSpecProperties.UDUMMY)
			{
				m_calendar.UserVariables = null;
			}
		}

		/// <summary>
		/// IsChanged
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool IsChanged
		{
			get { return m_changed; }
		}

		/// <summary>
		/// Reset IsChanged property
		/// </summary>
		public void ResetChanged()
		{
			m_changed = false;
		}

		/// <summary>
		/// Initialize with a specification
		/// </summary>
		/// <param name="spec">Specification</param>
		/// <param name="domain">Domain</param>
		public void Initialize(CylaTec.SeasonalAdjustment.TramoSeats.Specification spec, TSDomain domain)
		{
			m_domain = domain;
			m_changed = false;

			// Each facet in spec is taken through Clone; a facet that is missing gets a new
			// default object.
			if (spec != null)
			{
				if (spec.Context != null)
				{
					m_context = spec.Context;
				}

				if (spec.Transform != null)
				{
					m_transform = (TransformSpec) spec.Transform.Clone();
				}
				else
				{
					m_transform = new TransformSpec();
				}

				if (spec.AutoModel != null)
				{
					m_automodel = (AutoModelSpec) spec.AutoModel.Clone();
				}
				else
				{
					m_automodel = new AutoModelSpec();
					// A missing automatic model is disabled, so the getter later emits the Arima
					// facet instead.
					m_automodel.IsEnabled = false;
				}

				if (spec.Arima != null)
				{
					m_arima = (ArimaSpec) ((AbstractStochasticComponent) spec.Arima).Clone();
				}
				else
				{
					m_arima = new ArimaSpec();
				}

				if (spec.Outlier != null)
				{
					m_outlier = (OutlierSpec) spec.Outlier.Clone();
				}
				else
				{
					m_outlier = new OutlierSpec();
				}

				if (spec.Regression != null)
				{
					m_regression = (RegressionSpec) spec.Regression.Clone();
				}
				else
				{
					m_regression = new RegressionSpec();
				}

				// Taken from the regression clone so that calendar and regression share one
				// object; a new CalendarSpec is used when there is none.
				m_calendar = m_regression.Calendar;
				if (m_calendar == null)
				{
					m_calendar = new CalendarSpec();
				}

				if (spec.Estimate != null)
				{
					m_estimate = (EstimateSpec) spec.Estimate.Clone();
				}
				else
				{
					m_estimate = new EstimateSpec();
				}

				if (spec.Seats != null)
				{
					m_seats = (SeatsSpec) spec.Seats.Clone();
				}
				else
				{
					m_seats = new SeatsSpec();
				}
			}
			else
			{
				// No specification, do default initialization
				DoDefaultInitialization(domain);
			}

			// Initialize display
			treeView.SelectedNode = treeView.Nodes[0];

			// Both spans are bounded from the first day of the domain's start period to the last
			// day of its last period.
			if (m_domain != null)
			{
				if (m_transform != null)
				{
					m_transform.Span.SetDomain(m_domain.Start.FirstDay, m_domain.LastPeriod.LastDay);
				}
				if (m_outlier != null)
				{
					m_outlier.Span.SetDomain(m_domain.Start.FirstDay, m_domain.LastPeriod.LastDay);
				}
			}

			// Called directly because selecting a node that is already selected does not raise
			// AfterSelect. Without this call the grid would keep showing the old transform object.
			SetTransformSpec();
		}

		private void DoDefaultInitialization(TSDomain domain)
		{
			m_transform = new TransformSpec();
			m_calendar = new CalendarSpec();
			m_regression = new RegressionSpec();
			// Unlike Initialize with a specification, the arima facet here is sized by the domain
			// frequency when a domain is given.
			m_automodel = new AutoModelSpec(false); // Default arima model.
			if (domain == null)
			{
				m_arima = new ArimaSpec();
			}
			else
			{
				m_arima = new ArimaSpec(domain.Frequency);
			}
			m_outlier = new OutlierSpec();
			m_estimate = new EstimateSpec();
			m_seats = new SeatsSpec();
		}

		private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			ShowFacet();
		}

		private void ShowFacet()
		{
			// Dispatches on the node Names set in InitializeComponent. The parent "Arima
			// modelling" node matches none of them, so selecting it clears the grid.
			if (treeView.SelectedNode.Name == "trNode")
			{
				SetTransformSpec();
			}
			else if (treeView.SelectedNode.Name == "calNode")
			{
				SetCalendarSpec();
			}
			else if (treeView.SelectedNode.Name == "aNode")
			{
				SetAutoModelSpec();
			}				
			else if (treeView.SelectedNode.Name == "arimaNode")
			{
				SetArimaModelSpec();
			}
			else if (treeView.SelectedNode.Name == "oNode")
			{
				SetOutlierSpec();
			}
			else if (treeView.SelectedNode.Name == "regNode")
			{
				SetRegressionSpec();
			}
			else if (treeView.SelectedNode.Name == "eNode")
			{
				SetEstimateSpec();
			}
			else if (treeView.SelectedNode.Name == "sNode")
			{
				SetSeatsSpec();
			}
			else
			{
				specProperties.SelectedObject = null;
			}
		}

		private void SetRegressionSpec()
		{
			TSDomain dom = m_domain;

			// The regression facet sees the domain cut to the transform span, so its date choices
			// follow that span.
			if (dom != null && m_transform != null && m_transform.Span != null)
			{
				dom = dom.Select(m_transform.Span);
			}

			RegressionSpecProperties specProp = new RegressionSpecProperties(m_regression,
				dom, 
				m_readonly);

			specProperties.SelectedObject = specProp;
			// Every facet uses this pattern: categorized sort only when the wrapper has
			// categories, then every item is expanded.
			if (specProp.HasCategories)
			{
				specProperties.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			}
			else
			{
				specProperties.PropertySort = System.Windows.Forms.PropertySort.NoSort;
			}
			specProperties.ExpandAllGridItems();
		}

		private void SetEstimateSpec()
		{
			EstimateSpecProperties specProp = new EstimateSpecProperties(m_estimate, m_readonly);

			specProperties.SelectedObject = specProp;
			if (specProp.HasCategories)
			{
				specProperties.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			}
			else
			{
				specProperties.PropertySort = System.Windows.Forms.PropertySort.NoSort;
			}
			specProperties.ExpandAllGridItems();
		}

		private void SetArimaModelSpec()
		{
			ArimaSpecProperties specProp = new ArimaSpecProperties(
				m_arima, 
				m_readonly || m_automodel.IsEnabled);

			specProperties.SelectedObject = specProp;
			if (specProp.HasCategories)
			{
				specProperties.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			}
			else
			{
				specProperties.PropertySort = System.Windows.Forms.PropertySort.NoSort;
			}
			specProperties.ExpandAllGridItems();
		}

		private void SetCalendarSpec()
		{
			CalendarSpecProperties specProp = new CalendarSpecProperties(m_calendar, m_readonly);

			specProperties.SelectedObject = specProp;
			if (specProp.HasCategories)
			{
				specProperties.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			}
			else
			{
				specProperties.PropertySort = System.Windows.Forms.PropertySort.NoSort;
			}
			specProperties.ExpandAllGridItems();
		}

		private void SetOutlierSpec()
		{
			OutlierSpecProperties specProp = new OutlierSpecProperties(m_outlier, m_readonly);

			specProperties.SelectedObject = specProp;
			if (specProp.HasCategories)
			{
				specProperties.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			}
			else
			{
				specProperties.PropertySort = System.Windows.Forms.PropertySort.NoSort;
			}
			specProperties.ExpandAllGridItems();
		}

		private void SetSeatsSpec()
		{
			SeatsSpecProperties specProp = new SeatsSpecProperties(m_seats, m_readonly);

			specProperties.SelectedObject = specProp;
			if (specProp.HasCategories)
			{
				specProperties.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			}
			else
			{
				specProperties.PropertySort = System.Windows.Forms.PropertySort.NoSort;
			}
			specProperties.ExpandAllGridItems();
		}

		private void SetTransformSpec()
		{
			TransformSpecProperties specProp = new TransformSpecProperties(m_transform, m_readonly);

			specProperties.SelectedObject = specProp;
			if (specProp.HasCategories)
			{
				specProperties.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			}
			else
			{
				specProperties.PropertySort = System.Windows.Forms.PropertySort.NoSort;
			}
			specProperties.ExpandAllGridItems();
		}

		private void SetAutoModelSpec()
		{
			AutoModelSpecProperties specProp = new AutoModelSpecProperties(m_automodel, 
				m_readonly);

			specProperties.SelectedObject = specProp;
			if (specProp.HasCategories)
			{
				specProperties.PropertySort = System.Windows.Forms.PropertySort.Categorized;
			}
			else
			{
				specProperties.PropertySort = System.Windows.Forms.PropertySort.NoSort;
			}
			specProperties.ExpandAllGridItems();
		}

		private void specProperties_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			// Changing is raised with the grid as sender and null event arguments.
			m_changed = true;
			if (Changing != null)
			{
				Changing(s, null);
			}
		}

		private void specProperties_Enter(object sender, EventArgs e)
		{
			// Sets the shared static ActiveContext to this control's context each time the grid
			// gains focus. A null context leaves the current active one in place.
			if (m_context != null)
			{
				TSContext.ActiveContext = m_context;
			}
		}

		#endregion Methods
	}
}
