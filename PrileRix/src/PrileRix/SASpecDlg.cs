/*
 * Wraps an SASpecUI control in a fixed-size dialog with OK and Cancel. Callers load a
 * specification with Set, optionally with a time domain. They then show the dialog and read
 * Specification from the control afterwards. Each change the control reports schedules a delayed
 * move of focus to OK.
 */
#region ***  DEPENDENCIES  ***

using System;
using System.Windows.Forms;
using CylaTec.SeasonalAdjustment;
using CylaTec.TimeSeries.SimpleTS.Data;

#endregion

namespace PrileRix
{
  /// <summary>
  /// Summary description for SASpecDlg.
  /// </summary>
  public class SASpecDlg : System.Windows.Forms.Form
  {
    #region ***  MEMBERS, PROPERTIES, METHODS  ***

    private System.Windows.Forms.Button cancelBn;
    private System.Windows.Forms.Button okBn;
    private System.ComponentModel.IContainer components = null;
    private SASpecUI specUI;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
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
      this.specUI = new PrileRix.SASpecUI();
      this.SuspendLayout();
      //
      // cancelBn
      //
      this.cancelBn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cancelBn.Location = new System.Drawing.Point(390, 324);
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
      this.okBn.Location = new System.Drawing.Point(495, 324);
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
      this.specUI.Location = new System.Drawing.Point(0, 0);
      this.specUI.Name = "specUI";
      this.specUI.Size = new System.Drawing.Size(582, 318);
      this.specUI.TabIndex = 8;
      this.specUI.SpecChanged += new PrileRix.SASpecUI.SpecChanging(this.specUI_Changing);
      //
      // SASpecDlg
      //
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.Control;
      this.ClientSize = new System.Drawing.Size(582, 359);
      this.Controls.Add(this.specUI);
      this.Controls.Add(this.cancelBn);
      this.Controls.Add(this.okBn);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Name = "SASpecDlg";
      this.Text = "SASpecDlg";
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Create new specification window
    /// </summary>
    public SASpecDlg()
    {
      InitializeComponent();
    }
    /// <summary>
    /// Returns resulting SA specification
    /// </summary>
    public ISASpecification Specification
    {
      get
      {
        // Read from the control on each call, so it reflects the current edits whether or not OK
        // was pressed.
        return specUI.Specification;
      }
    }
    /// <summary>
    /// Set UI to the specificaiton
    /// </summary>
    public void Set(ISASpecification spec)
    {
      // Same as the two-argument overload with a null domain.
      specUI.Initialize(spec, null);
    }
    /// <summary>
    /// Set UI to the specificaiton, on the given domain
    /// </summary>
    public void Set(ISASpecification spec, TSDomain domain)
    {
      specUI.Initialize(spec, domain);
    }

    #endregion

    #region *** EVENT HANDLING  ***

    private void okBn_Click(object sender, System.EventArgs e)
    {
      this.DialogResult = DialogResult.OK;
      Close();
    }
    private void cancelBn_Click(object sender, System.EventArgs e)
    {
      this.DialogResult = DialogResult.Cancel;
      Close();
    }
    private void UpdateApply()
    {
      okBn.Focus();
    }
    private void specUI_Changing()
    {
      // Hands UpdateApply to DelayedEvent with a delay of 50 instead of calling it inside the
      // control's change notification.
      new DelayedEvent(UpdateApply, 50);
    }

    #endregion
  }
}
