/*
 * Loads a seasonal-adjustment item into a property grid beside a TramoSeatsUI view, so the user
 * can try specification edits. Set keeps one clone of the item's specification as a restore point
 * and gives another to the document and the grid. Apply pushes the grid's specification into the
 * document, Restore rebuilds both from the restore point, and Save raises SaveSpecification. The
 * toolbar's Enabled flags follow these steps, and a null m_curspec marks that nothing is loaded.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace TSSAdvancedUI
{
	public class TramoSeatsDetails : UserControl
	{
		public delegate void SaveSpecificationEvent(CylaTec.SeasonalAdjustment.TramoSeats.Specification spec);

		public event SaveSpecificationEvent SaveSpecification;
		public TramoSeatsDetails()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// The document must exist before Set or Clear runs, since both call Document.Set, and
			// the designer code leaves it null.
			CylaTec.SeasonalAdjustment.SAProcessing.TramoSeatsDocument doc = new
				CylaTec.SeasonalAdjustment.SAProcessing.TramoSeatsDocument("tmp");

			tramoSeatsUI.Document = doc;
		}

		
		/// <summary>
		/// When true, Set loads PointSpecification; otherwise it loads EstimationSpecification.
		/// </summary>
		bool m_rsltSpec = false;
		public bool UseResultSpec { get { return m_rsltSpec; } set { m_rsltSpec = value; } }

		/// <summary>
		/// Restore point; while null, the button handlers for Apply and Restore do nothing.
		/// </summary>
		CylaTec.SeasonalAdjustment.TramoSeats.Specification m_curspec;


		#region Set
		public void Set ( CylaTec.SeasonalAdjustment.SAProcessing.SAItem item )
		{
			// Save is shown only if SaveSpecification has a subscriber at the moment Set is
			// called.
			if ( SaveSpecification != null )
				saveBn.Visible = true;
			else
				saveBn.Visible = false;

			saveBn.Enabled = false;

			// Clearing first means an item without a series, data or matching specification leaves
			// the control empty instead of showing the previous item.
			Clear ( );
			
			CylaTec.TimeSeries.SimpleTS.Series.TS ts =
				CylaTec.TimeSeries.SimpleTS.Series.TSFactory.Instance.GetTS( item.Moniker );

			if ( ts == null || ts.TSData == null )
				return;

			CylaTec.SeasonalAdjustment.TramoSeats.Specification spec = ( m_rsltSpec ) ? item.PointSpecification as CylaTec.SeasonalAdjustment.TramoSeats.Specification : item.EstimationSpecification as CylaTec.SeasonalAdjustment.TramoSeats.Specification;

			if ( spec == null )
				return;

			// Keep a separate copy as the restore point, and give the document and the property
			// grid another one, so edits never reach the item's own specification.
			m_curspec = spec.Clone ( ) as CylaTec.SeasonalAdjustment.TramoSeats.Specification;
			spec = spec.Clone ( ) as CylaTec.SeasonalAdjustment.TramoSeats.Specification;

			// The processing result is cast with as, so a result of another type reaches the
			// document as null.
			tramoSeatsUI.Document.Set ( ts, spec,
				CylaTec.SeasonalAdjustment.SAProcessing.SAManager.Instance.Process ( item ) as CylaTec.SeasonalAdjustment.TramoSeats.TramoSeatsResults
				);

			PrileRix.TramoSeats.SpecProperties prop = new PrileRix.TramoSeats.SpecProperties ( spec, ts.TSData.Domain );

			this.specProps.SelectedObject = prop;
		}

		private void Clear ( )
		{
			tramoSeatsUI.Document.Set(null, null);

			m_curspec = null;
			
			specProps.SelectedObject = null;

			applyBn.Enabled = restoreBn.Enabled = saveBn.Enabled = false;
		}

		#endregion
		#region UI Components

		private SplitContainer splitContainer1;
		private TramoSeatsUI tramoSeatsUI;
		private ToolStrip toolStrip1;
		private PropertyGrid specProps;
		private ToolStripButton applyBn;
		private ToolStripButton restoreBn;
		private ToolStripButton saveBn;
		private IContainer components;
		#endregion


		#region Spec Component Handlers

		private void applyBn_Click ( object sender, System.EventArgs e )
		{
			if ( m_curspec == null )
				return;

			PrileRix.TramoSeats.SpecProperties dp = this.specProps.SelectedObject as PrileRix.TramoSeats.SpecProperties;

			if ( dp != null )
			{
				// Restore and Save are enabled once the edited specification is in the document.
				tramoSeatsUI.Document.Specification = dp.Specification;

				applyBn.Enabled = false;
				restoreBn.Enabled = true;
				saveBn.Enabled = true;
			}
		}
		
		private void restoreBn_Click ( object sender, System.EventArgs e )
		{
			if ( m_curspec == null )
				return;

			// Each restore makes a fresh clone, leaving m_curspec untouched so restore can be
			// repeated after later edits.
			CylaTec.SeasonalAdjustment.TramoSeats.Specification spec =
				m_curspec.Clone ( ) as CylaTec.SeasonalAdjustment.TramoSeats.Specification;

			// The document's series is present here, because m_curspec is only set after Set has
			// found one.
			specProps.SelectedObject = new PrileRix.TramoSeats.SpecProperties ( spec,
				this.tramoSeatsUI.Document.TS.TSData.Domain );
			
			tramoSeatsUI.Document.Specification = spec;

			applyBn.Enabled = false;
			saveBn.Enabled = true;
		}

		private void saveBn_Click ( object sender, System.EventArgs e )
		{
			if ( SaveSpecification != null )
			{
				// This sends the document's applied specification, not grid edits that have not
				// yet been applied.
				SaveSpecification ( tramoSeatsUI.Document.Specification );
				saveBn.Enabled = false;
			}
		}

		private void specProps_PropertyValueChanged ( object s, PropertyValueChangedEventArgs e )
		{
			// Any grid edit makes Apply available; nothing reaches the document until it is
			// clicked.
			applyBn.Enabled = true;
		}

		#endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TramoSeatsDetails));
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.specProps = new System.Windows.Forms.PropertyGrid();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.applyBn = new System.Windows.Forms.ToolStripButton();
			this.restoreBn = new System.Windows.Forms.ToolStripButton();
			this.saveBn = new System.Windows.Forms.ToolStripButton();
			this.tramoSeatsUI = new TSSAdvancedUI.TramoSeatsUI();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.specProps);
			this.splitContainer1.Panel1.Controls.Add(this.toolStrip1);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.tramoSeatsUI);
			this.splitContainer1.Size = new System.Drawing.Size(559, 371);
			this.splitContainer1.SplitterDistance = 163;
			this.splitContainer1.TabIndex = 0;
			// 
			// specProps
			// 
			this.specProps.Dock = System.Windows.Forms.DockStyle.Fill;
			this.specProps.HelpBackColor = System.Drawing.SystemColors.Info;
			this.specProps.Location = new System.Drawing.Point(0, 25);
			this.specProps.Name = "specProps";
			this.specProps.PropertySort = System.Windows.Forms.PropertySort.NoSort;
			this.specProps.Size = new System.Drawing.Size(163, 346);
			this.specProps.TabIndex = 0;
			this.specProps.ToolbarVisible = false;
			this.specProps.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.specProps_PropertyValueChanged);
			// 
			// toolStrip1
			// 
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.applyBn,
            this.restoreBn,
            this.saveBn});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(163, 25);
			this.toolStrip1.TabIndex = 1;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// applyBn
			// 
			this.applyBn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.applyBn.Image = ((System.Drawing.Image)(resources.GetObject("applyBn.Image")));
			this.applyBn.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.applyBn.Name = "applyBn";
			this.applyBn.Size = new System.Drawing.Size(38, 22);
			this.applyBn.Text = "Apply";
			this.applyBn.Click += new System.EventHandler(this.applyBn_Click);
			// 
			// restoreBn
			// 
			this.restoreBn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.restoreBn.Image = ((System.Drawing.Image)(resources.GetObject("restoreBn.Image")));
			this.restoreBn.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.restoreBn.Name = "restoreBn";
			this.restoreBn.Size = new System.Drawing.Size(49, 22);
			this.restoreBn.Text = "Restore";
			this.restoreBn.Click += new System.EventHandler(this.restoreBn_Click);
			// 
			// saveBn
			// 
			this.saveBn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.saveBn.Image = ((System.Drawing.Image)(resources.GetObject("saveBn.Image")));
			this.saveBn.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.saveBn.Name = "saveBn";
			this.saveBn.Size = new System.Drawing.Size(35, 22);
			this.saveBn.Text = "Save";
			this.saveBn.Click += new System.EventHandler(this.saveBn_Click);
			// 
			// tramoSeatsUI
			// 
			this.tramoSeatsUI.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tramoSeatsUI.Document = null;
			this.tramoSeatsUI.Location = new System.Drawing.Point(0, 0);
			this.tramoSeatsUI.Name = "tramoSeatsUI";
			this.tramoSeatsUI.Size = new System.Drawing.Size(392, 371);
			this.tramoSeatsUI.TabIndex = 0;
			// 
			// TramoSeatsDetails
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer1);
			this.Name = "TramoSeatsDetails";
			this.Size = new System.Drawing.Size(559, 371);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel1.PerformLayout();
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
