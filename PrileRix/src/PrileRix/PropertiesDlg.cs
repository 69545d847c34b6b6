/*
 * Hosts a PropertyGrid that edits whatever object is assigned to SelectedObject, and works either
 * modal or modeless. Shown modally, OK and Cancel close the dialog with the matching result. Shown
 * modelessly, the buttons read Apply and Close. Apply raises Changed with the edited object only
 * if a grid edit happened since the last Apply. IsChanged exposes that edit flag and lets callers
 * reset it.
 */
#region ***  DEPENDENCIES  ***

using System;
using System.Windows.Forms;
using System.ComponentModel;

#endregion

namespace PrileRix
{
  /// <summary>
  /// Shows GUI to work with arbitary object properties
  /// </summary>
  public class PropertiesDlg : System.Windows.Forms.Form
  {
    #region ***  MEMBERS, PROPERTIES AND METHODS  ***

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button okBn;
    private System.Windows.Forms.Button cancelBn;
    private System.Windows.Forms.PropertyGrid propertyGrid1;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null)) 
      {
        components.Dispose();
      }
      base.Dispose(disposing );
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.okBn = new System.Windows.Forms.Button();
      this.cancelBn = new System.Windows.Forms.Button();
      this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
      this.SuspendLayout();
      //
      // okBn
      //
      this.okBn.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.okBn.Location = new System.Drawing.Point(274, 355);
      this.okBn.Name = "okBn";
      this.okBn.Size = new System.Drawing.Size(60, 26);
      this.okBn.TabIndex = 11;
      this.okBn.Text = "OK";
      this.okBn.UseVisualStyleBackColor = true;
      this.okBn.Click += new System.EventHandler(this.okBn_Click);
      //
      // cancelBn
      //
      this.cancelBn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.cancelBn.Location = new System.Drawing.Point(179, 355);
      this.cancelBn.Name = "cancelBn";
      this.cancelBn.Size = new System.Drawing.Size(60, 26);
      this.cancelBn.TabIndex = 10;
      this.cancelBn.Text = "Cancel";
      this.cancelBn.UseVisualStyleBackColor = true;
      this.cancelBn.Click += new System.EventHandler(this.cancelBn_Click);
      //
      // propertyGrid1
      //
      this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Top;
      this.propertyGrid1.HelpBackColor = System.Drawing.SystemColors.Info;
      this.propertyGrid1.Location = new System.Drawing.Point(0, 0);
      this.propertyGrid1.Name = "propertyGrid1";
      this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.Categorized;
      this.propertyGrid1.Size = new System.Drawing.Size(346, 345);
      this.propertyGrid1.TabIndex = 9;
      this.propertyGrid1.ToolbarVisible = false;
      this.propertyGrid1.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid1_PropertyValueChanged);
      //
      // PropertiesDlg
      //
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(346, 391);
      this.Controls.Add(this.okBn);
      this.Controls.Add(this.cancelBn);
      this.Controls.Add(this.propertyGrid1);
      this.Name = "PropertiesDlg";
      this.Text = "PropertiesDlg";
      this.Load += new System.EventHandler(this.PropertiesDlg_Load);
      this.ResumeLayout(false);

    }
    #endregion 
    /// <summary>
    /// Create new properties window
    /// </summary>
    public PropertiesDlg()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Delegate for changed event
    /// </summary>
    public delegate void PropertiesChanged(Object obj);
    /// <summary>
    /// Event rised when modeless dialog is closed. It happens when selection is
    /// changed by user.
    /// </summary>
    public event PropertiesChanged Changed;
    /// <summary>
    /// Selected object for view/edit
    /// </summary>
    public Object SelectedObject
    {
      get { return propertyGrid1.SelectedObject; }
      // The grid writes edits straight to the assigned object, so closing with Cancel does not
      // undo them.
      set { propertyGrid1.SelectedObject = value;}
    }
    private bool m_changed = false;
    /// <summary>
    /// Shows whether some changes happend in UI
    /// </summary>
    public bool IsChanged
    {
      get { return m_changed; }
      set { m_changed = value; }
    }
    #endregion
    #region *** EVENT HANDLING  ***

    private void okBn_Click(object sender, System.EventArgs e)
    {
      this.DialogResult = DialogResult.OK;
      // A modal dialog closes here; a modeless one stays open so Apply can be pressed again.
      if (this.Modal)
        Close();
      else
      {
        // The flag is cleared after Changed is raised, so a second Apply with no new edits raises
        // nothing.
        if (m_changed && (Changed != null))
        {
          Changed(propertyGrid1.SelectedObject);
          m_changed = false;
        }
      }
    }
    private void cancelBn_Click(object sender, System.EventArgs e)
    {
      this.DialogResult = DialogResult.Cancel;
      Close();
    }
    #endregion
    #region *** OTHER EVENT HANLDING ***

    private void PropertiesDlg_Load(object sender, EventArgs e)
    {
      // Modal is known only once the form is shown, so the labels are chosen on Load rather than
      // in the constructor.
      if (this.Modal)
      {
        cancelBn.Text = "Cancel";
        okBn.Text = "OK";
      }
      else
      {
        cancelBn.Text = "Close";
        okBn.Text = "Apply";
      }
    }
    private void propertyGrid1_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
    {
      // Set by any grid edit; it is cleared only by Apply or by a caller through IsChanged.
      m_changed = true;
    }
    #endregion
  }
}
