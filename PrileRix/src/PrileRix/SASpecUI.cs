/*
 * Hosts one of three seasonal-adjustment specification editors (TRAMO-SEATS, X12, X13) inside a
 * single panel. The user can either pick a predefined specification by name or edit a new one.
 * Initialize looks at the runtime type of the given specification, records the method in m_method,
 * shows the matching editor, fills the name list and sets the radio buttons. Later calls,
 * including the Specification getter and the name-list handler, branch on m_method. With the
 * default option checked the editors are locked and the list is enabled; with the new option it is
 * the reverse.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.TramoSeats;
using CylaTec.SeasonalAdjustment.X12;
using CylaTec.SeasonalAdjustment.X13;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using PrileRix.TramoSeats;
using PrileRix.X12;
using PrileRix.X13;
using PrileRix;
using SAProcessing = CylaTec.SeasonalAdjustment.SAProcessing;


namespace PrileRix
{
	/// <summary>
	/// Description for SASpecUI.
	/// </summary>
	public class SASpecUI : System.Windows.Forms.UserControl
	{
		TramoSeatsSpecUI m_TramoSeatsSpecUI = new TramoSeatsSpecUI();
		X12SpecUI m_X12SpecUI = new X12SpecUI();
		X13SpecUI m_X13SpecUI = new X13SpecUI();
		/// <summary>
		/// Selects which editor Specification and specList_SelectedIndexChanged consult; Initialize
		/// overwrites it, so TramoSeats holds only until the first call.
		/// </summary>
		SAProcessing.SAMethod m_method = SAProcessing.SAMethod.TramoSeats;
		/// <summary>
		/// Kept from Initialize so that reloading an editor after a list selection reuses the same
		/// domain.
		/// </summary>
		TSDomain m_domain;

		#region Initialization with domain and context

		/// <summary>
		/// Forwards the same context to all three editors, including the hidden ones, so a later
		/// switch of method needs no further call.
		/// </summary>
		public void SetContext(TSContext context)
		{
			m_TramoSeatsSpecUI.SetContext(context);
			m_X12SpecUI.SetContext(context);
			m_X13SpecUI.SetContext(context);
		}

		/// <summary>
		/// Raised from newRB_CheckedChanged whenever the default/new choice flips, including when
		/// Initialize sets the radio buttons.
		/// </summary>
		public event SpecChanging SpecChanged;
		public delegate void SpecChanging();

		#endregion

		public ISASpecification Specification
		{
			get
			{
				// With the default option checked and a name in the list, a fresh specification is
				// built from that name; for example "RSA3" gives the TramoSeats
				// Specification.Create("RSA3"). Otherwise the editor's current specification is
				// returned, and a method outside the three yields null.
				if( m_method == SAProcessing.SAMethod.TramoSeats )
				{
					if( defRB.Checked && specList.Text.Length > 0 )
						return CylaTec.SeasonalAdjustment.TramoSeats.Specification.Create(specList.Text);
					return m_TramoSeatsSpecUI.Specification;
				}
				else if( m_method == SAProcessing.SAMethod.X12 )
				{
					if( defRB.Checked && specList.Text.Length > 0 )
						return CylaTec.SeasonalAdjustment.X12.Specification.Create(specList.Text);
					return m_X12SpecUI.Specification;
				}
				else if ( m_method == SAProcessing.SAMethod.X13)
				{
					if(defRB.Checked && specList.Text.Length >0)
						return CylaTec.SeasonalAdjustment.X13.Specification.Create(specList.Text);
					return m_X13SpecUI.Specification;
				}
				else
					return null;
			}
		}

		public void Initialize(ISASpecification spec, TSDomain domain)
		{
			// Items are cleared first so that the indices 0 to 5 set below line up with the names
			// added in this call.
			specList.Items.Clear();
			m_domain = domain;
			if( spec is CylaTec.SeasonalAdjustment.TramoSeats.Specification )
			{
				specList.Items.Add("RSA0");
				specList.Items.Add("RSA1");
				specList.Items.Add("RSA2");
				specList.Items.Add("RSA3");
				specList.Items.Add("RSA4");
				specList.Items.Add("RSA5");

				// m_method and m_domain must be set before SelectedIndex changes, because that
				// raises specList_SelectedIndexChanged, which uses both to reload the editor.
				m_method = SAProcessing.SAMethod.TramoSeats;
				m_TramoSeatsSpecUI.Visible = true;
				m_X12SpecUI.Visible = false;
				m_X13SpecUI.Visible = false;
				CylaTec.SeasonalAdjustment.TramoSeats.Specification ssSpec = spec as CylaTec.SeasonalAdjustment.TramoSeats.Specification;
				m_TramoSeatsSpecUI.Initialize(ssSpec, domain);

				bool bSys = CylaTec.SeasonalAdjustment.TramoSeats.Specification.IsSystem(ssSpec);
				// Setting these raises newRB_CheckedChanged, which resets read-only state and list
				// enablement and raises SpecChanged.
				defRB.Checked = bSys;
				newRB.Checked = !bSys;

				m_TramoSeatsSpecUI.IsReadOnly = bSys;
				if( bSys )
				{
					// The system specification's text form picks the list entry; for example
					// "TS[RSA2]" selects index 2, which raises the selection handler and reloads
					// the editor from a clone of "RSA2".
					string specName = ssSpec.ToString();
					if( specName == "TS[RSA0]" )
						specList.SelectedIndex = 0;
					if( specName == "TS[RSA1]" )
						specList.SelectedIndex = 1;
					else if( specName == "TS[RSA2]" )
						specList.SelectedIndex = 2;
					else if( specName == "TS[RSA3]" )
						specList.SelectedIndex = 3;
					else if( specName == "TS[RSA4]" )
						specList.SelectedIndex = 4;
					else if( specName == "TS[RSA5]" )
						specList.SelectedIndex = 5;
					m_TramoSeatsSpecUI.IsReadOnly = true;
					defRB.Checked = true;
				}
				else
				{
					// For a user-defined specification the name list is disabled and the editor
					// stays editable.
					newRB.Checked = true;
					specList.Enabled = false;
				}
			}
			else if( spec is CylaTec.SeasonalAdjustment.X12.Specification )
			{
				specList.Items.Add("X11");
				specList.Items.Add("X12[RSA1]");
				specList.Items.Add("X12[RSA2c]");
				specList.Items.Add("X12[RSA3]");
				specList.Items.Add("X12[RSA4c]");
				specList.Items.Add("X12[RSA5c]");

				m_method = SAProcessing.SAMethod.X12;
				m_TramoSeatsSpecUI.Visible = false;
				m_X12SpecUI.Visible = true;
				m_X13SpecUI.Visible = false;

				CylaTec.SeasonalAdjustment.X12.Specification x12Spec = spec as CylaTec.SeasonalAdjustment.X12.Specification;
				m_X12SpecUI.Initialize(x12Spec, domain);

				bool bSys = CylaTec.SeasonalAdjustment.X12.Specification.IsSystem(x12Spec);
				defRB.Checked = bSys;
				newRB.Checked = !bSys;

				m_X12SpecUI.IsReadOnly = bSys;
				if( bSys )
				{
					string specName = x12Spec.ToString();
					if( specName == "X11" )
						specList.SelectedIndex = 0;
					if( specName == "X12[RSA1]" )
						specList.SelectedIndex = 1;
					else if( specName == "X12[RSA2c]" )
						specList.SelectedIndex = 2;
					else if( specName == "X12[RSA3]" )
						specList.SelectedIndex = 3;
					else if( specName == "X12[RSA4c]" )
						specList.SelectedIndex = 4;
					else if( specName == "X12[RSA5c]" )
						specList.SelectedIndex = 5;
					m_X12SpecUI.IsReadOnly = true;
					defRB.Checked = true;
				}
				else
				{
					newRB.Checked = true;
					specList.Enabled = false;
				}
			}
			else if (spec is CylaTec.SeasonalAdjustment.X13.Specification)
			{
				// No names are added to the list for X13, so after the clear above it stays empty
				// and Specification falls back to the X13 editor.
				m_method = SAProcessing.SAMethod.X13;
				m_TramoSeatsSpecUI.Visible = false;
				m_X12SpecUI.Visible = false;
				m_X13SpecUI.Visible = true;

				CylaTec.SeasonalAdjustment.X13.Specification x13Spec = spec as CylaTec.SeasonalAdjustment.X13.Specification;
				m_X13SpecUI.Initialize(x13Spec, domain);

				bool bSys = CylaTec.SeasonalAdjustment.X13.Specification.IsSystem(x13Spec);
				defRB.Checked = bSys;
				newRB.Checked = !bSys;
				m_X13SpecUI.IsReadOnly = bSys;
			}
		}

		/// <summary>
		/// All three editors fill the same panel on top of each other and stay hidden until
		/// Initialize makes the matching one visible.
		/// </summary>
		private void InitSpecControl()
		{
			m_TramoSeatsSpecUI.Visible = false;
			m_X12SpecUI.Visible = false;
			m_X13SpecUI.Visible = false;

			m_TramoSeatsSpecUI.Dock = DockStyle.Fill;
			m_X12SpecUI.Dock = DockStyle.Fill;
			m_X13SpecUI.Dock = DockStyle.Fill;

			panelSpec.Controls.Add( m_TramoSeatsSpecUI );
			panelSpec.Controls.Add( m_X12SpecUI );
			panelSpec.Controls.Add( m_X13SpecUI );

			defRB.Checked = true;
		}


		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.RadioButton defRB;
		private System.Windows.Forms.RadioButton newRB;
		private System.Windows.Forms.ComboBox specList;
		private System.Windows.Forms.Panel panelSpec;

		public SASpecUI()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Must follow InitializeComponent, which creates panelSpec and the radio buttons used
			// here; the editors then start read-only to match the default option checked in
			// InitSpecControl.
			InitSpecControl();

			m_TramoSeatsSpecUI.IsReadOnly = true;
			m_X12SpecUI.IsReadOnly = true;
			m_X13SpecUI.IsReadOnly = true;
		}


		private void existingRB_CheckedChanged(object sender, System.EventArgs e)
		{
			
		}

		/// <summary>
		/// Reloads the editor for the current method with a clone built from the selected name and
		/// the stored domain.
		/// </summary>
		private void specList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if( m_method == SAProcessing.SAMethod.TramoSeats )
			{
				CylaTec.SeasonalAdjustment.TramoSeats.Specification ssSpec = CylaTec.SeasonalAdjustment.TramoSeats.Specification.CreateClone( specList.Text );
				m_TramoSeatsSpecUI.Initialize( ssSpec, m_domain );
			}
			else if( m_method == SAProcessing.SAMethod.X12 )
			{
				CylaTec.SeasonalAdjustment.X12.Specification x12Spec = CylaTec.SeasonalAdjustment.X12.Specification.CreateClone( specList.Text );
				m_X12SpecUI.Initialize( x12Spec, m_domain );
			}
			else if( m_method == SAProcessing.SAMethod.X13)
			{
				CylaTec.SeasonalAdjustment.X13.Specification x13Spec =  CylaTec.SeasonalAdjustment.X13.Specification.CreateClone(specList.Text);
				m_X13SpecUI.Initialize(x13Spec, m_domain);
			}
		}

		/// <summary>
		/// Wired only to newRB; because both radio buttons share a container, checking either one
		/// unchecks the other, so this handler runs on every switch.
		/// </summary>
		private void newRB_CheckedChanged(object sender, System.EventArgs e)
		{
			m_TramoSeatsSpecUI.IsReadOnly = defRB.Checked;
			m_X12SpecUI.IsReadOnly = defRB.Checked;
			m_X13SpecUI.IsReadOnly = defRB.Checked;
			specList.Enabled = defRB.Checked;

			if( SpecChanged != null )
				SpecChanged();
		}


		/// <summary>
		/// Keeps the panel's top-left corner and stretches it to the control's right and bottom
		/// edges; for example, at size 569x284 with the panel at (114, 60) it becomes 455x224.
		/// </summary>
		private void SASpecUI_SizeChanged(object sender, System.EventArgs e)
		{
			Point p = panelSpec.Location;
			Size s = this.Size;
			panelSpec.SetBounds( p.X, p.Y, s.Width-p.X, s.Height-p.Y );
		}


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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
			this.defRB = new System.Windows.Forms.RadioButton();
			this.newRB = new System.Windows.Forms.RadioButton();
			this.specList = new System.Windows.Forms.ComboBox();
			this.panelSpec = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// defRB
			// 
			this.defRB.AutoSize = true;
			this.defRB.Location = new System.Drawing.Point(17, 21);
			this.defRB.Name = "defRB";
			this.defRB.Size = new System.Drawing.Size(87, 17);
			this.defRB.TabIndex = 0;
			this.defRB.TabStop = true;
			this.defRB.Text = "Default Spec";
			this.defRB.UseVisualStyleBackColor = true;
			// 
			// newRB
			// 
			this.newRB.AutoSize = true;
			this.newRB.Location = new System.Drawing.Point(17, 60);
			this.newRB.Name = "newRB";
			this.newRB.Size = new System.Drawing.Size(75, 17);
			this.newRB.TabIndex = 1;
			this.newRB.TabStop = true;
			this.newRB.Text = "New Spec";
			this.newRB.UseVisualStyleBackColor = true;
			this.newRB.CheckedChanged += new System.EventHandler(this.newRB_CheckedChanged);
			// 
			// specList
			// 
			this.specList.FormattingEnabled = true;
			this.specList.Location = new System.Drawing.Point(114, 21);
			this.specList.Name = "specList";
			this.specList.Size = new System.Drawing.Size(114, 21);
			this.specList.TabIndex = 2;
			this.specList.SelectedIndexChanged += new System.EventHandler(this.specList_SelectedIndexChanged);
			// 
			// panelSpec
			// 
			this.panelSpec.Location = new System.Drawing.Point(114, 60);
			this.panelSpec.Name = "panelSpec";
			this.panelSpec.Size = new System.Drawing.Size(440, 210);
			this.panelSpec.TabIndex = 3;
			// 
			// SASpecUI
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelSpec);
			this.Controls.Add(this.specList);
			this.Controls.Add(this.newRB);
			this.Controls.Add(this.defRB);
			this.Name = "SASpecUI";
			this.Size = new System.Drawing.Size(569, 284);
			this.SizeChanged += new System.EventHandler(this.SASpecUI_SizeChanged);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#endregion
	}
}
