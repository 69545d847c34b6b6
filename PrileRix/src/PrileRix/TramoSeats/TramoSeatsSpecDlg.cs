/*
 * Edits a TramoSeats specification in a fixed-size form that holds a TramoSeatsSpecUI above two
 * buttons. Specification, IsReadOnly, IsChanged and both Set overloads only forward to that
 * editor. The caller constructs the form with a context, loads a specification through Set and
 * then shows the form. The Load handler labels the buttons by mode, and okBn_Click and
 * cancelBn_Click branch on the same mode.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.SeasonalAdjustment.TramoSeats;

namespace PrileRix.TramoSeats
{
	/// <summary>
	/// Dialog editing a TramoSeats specification (the X12SpecDlg pattern): modal, OK/Cancel; modeless,
	/// Apply raises Changed with the current specification and the dialog stays open; read-only,
	/// only Close.
	/// </summary>
	public class TramoSeatsSpecDlg : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.Button cancelBn;
		private System.Windows.Forms.Button okBn;
		private TramoSeatsSpecUI specUI;

		public TramoSeatsSpecDlg(TSContext context)
		{
			InitializeComponent();

			// The context can only be passed after InitializeComponent, because specUI does not
			// exist before it.
			specUI.SetContext(context);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.cancelBn = new System.Windows.Forms.Button();
			this.okBn = new System.Windows.Forms.Button();
			this.specUI = new PrileRix.TramoSeats.TramoSeatsSpecUI();
			this.SuspendLayout();
			// 
			// cancelBn
			// 
			this.cancelBn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelBn.Location = new System.Drawing.Point(288, 239);
			this.cancelBn.Name = "cancelBn";
			this.cancelBn.Size = new System.Drawing.Size(75, 23);
			this.cancelBn.TabIndex = 7;
			this.cancelBn.Text = "Cancel";
			this.cancelBn.UseVisualStyleBackColor = true;
			this.cancelBn.Click += new System.EventHandler(this.cancelBn_Click);
			// 
			// okBn
			// 
			this.okBn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okBn.Location = new System.Drawing.Point(393, 239);
			this.okBn.Name = "okBn";
			this.okBn.Size = new System.Drawing.Size(75, 23);
			this.okBn.TabIndex = 6;
			this.okBn.Text = "OK";
			this.okBn.UseVisualStyleBackColor = true;
			this.okBn.Click += new System.EventHandler(this.okBn_Click);
			// 
			// specUI
			// 
			this.specUI.Dock = System.Windows.Forms.DockStyle.Top;
			this.specUI.IsReadOnly = false;
			this.specUI.Location = new System.Drawing.Point(0, 0);
			this.specUI.Name = "specUI";
			this.specUI.Size = new System.Drawing.Size(485, 221);
			this.specUI.TabIndex = 8;
			this.specUI.Changing += new System.EventHandler(this.specUI_Changing);
			// 
			// TramoSeatsSpecDlg
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(485, 277);
			this.Controls.Add(this.specUI);
			this.Controls.Add(this.cancelBn);
			this.Controls.Add(this.okBn);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TramoSeatsSpecDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "TramoSeatsSpecDlg";
			this.Load += new System.EventHandler(this.TramoSeatsSpecDlg_Load);
			this.ResumeLayout(false);

		}
		#endregion

		#region Specification

		public CylaTec.SeasonalAdjustment.TramoSeats.Specification Specification
		{
			get { return specUI.Specification; }
		}

		public bool IsReadOnly
		{
			get { return specUI.IsReadOnly; }
			set { specUI.IsReadOnly = value; }
		}

		public bool IsChanged
		{
			get { return specUI.IsChanged; }
		}

		public void Set(CylaTec.SeasonalAdjustment.TramoSeats.Specification spec)
		{
			// Loading without a domain is the same as passing a null domain.
			Set(spec, null);
		}

		public void Set(CylaTec.SeasonalAdjustment.TramoSeats.Specification spec, TSDomain domain)
		{
			specUI.Initialize(spec, domain);
		}

		#endregion

		#region Form closed
		public event SpecChanged Changed;

		/// <summary>
		/// Shown with ShowDialog or read-only, OK closes the dialog, and the caller reads Specification. Shown
		/// modeless, this is Apply: Changed receives the current setup, the change flag is reset,
		/// and the dialog stays open.
		/// </summary>
		private void okBn_Click(object sender, System.EventArgs e)
		{
			// IsReadOnly is checked as well as Modal, so a read-only dialog shown modeless closes
			// on its Close button instead of raising Changed.
			if (this.Modal || IsReadOnly)
			{
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
			else
			{
				if (Changed != null)
					Changed(Specification);
				// The flag is reset after Changed is raised, so IsChanged then covers only the
				// edits made since the last Apply.
				specUI.ResetChanged();
			}
		}

		private void cancelBn_Click(object sender, System.EventArgs e)
		{
			// In modeless use this Close button raises nothing, so edits made since the last Apply
			// are not sent.
			if (this.Modal)
				this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void TramoSeatsSpecDlg_Load(object sender, System.EventArgs e)
		{
			// Read-only is tested first because it wins over both the modal and the modeless
			// labels; okBn_Click then treats the renamed button as Close.
			if (IsReadOnly)
			{
				okBn.Text = "Close";
				cancelBn.Visible = false;
				return;
			}

			// Modal is only known once the form is shown, so the labels are set here and not in
			// the constructor.
			if (this.Modal)
			{
				okBn.Text = "OK";
				cancelBn.Text = "Cancel";
				cancelBn.Visible = true;
			}
			else
			{
				okBn.Text = "Apply";
				cancelBn.Text = "Close";
				cancelBn.Visible = true;
			}
		}

		private void UpdateApply()
		{
			okBn.Focus();
		}

		private void specUI_Changing(object sender, System.EventArgs e)
		{
			DelayedEvent de = new DelayedEvent(new DelayedEvent.Function(UpdateApply), 50);
		}
		#endregion
	}
}
