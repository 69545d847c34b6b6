/*
 * A dialog that shows an object in a property grid for editing and closes with OK or Cancel
 * through the buttons' DialogResult values. Callers set Properties before showing it and read the
 * edited object back through the same property. Escape triggers the cancel button.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PrileRix;
using Nevron.UI.WinForm.Controls;

namespace NTSBrowsers
{
    public class AddDataSourceForm : Nevron.UI.WinForm.Controls.NForm
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PropertyGrid propertyGrid1;
        private System.Windows.Forms.Panel panel1;
        private Nevron.UI.WinForm.Controls.NButton okButton;
        private Nevron.UI.WinForm.Controls.NButton cancelButton;

        public AddDataSourceForm()
        {
            InitializeComponent();
            // The window icon is built from the embedded add bitmap through its icon handle.
            this.Icon = System.Drawing.Icon.FromHandle(Demetra.Properties.Resources.add.GetHicon());
            // NoSort lists the properties in the order the type descriptor returns them, not
            // alphabetically.
            this.propertyGrid1.PropertySort = PropertySort.NoSort;
            this.propertyGrid1.ToolbarVisible = false;
        }

        /// <summary>
        /// Reads and writes the property grid's SelectedObject directly, so edits in the grid apply
        /// to the object itself.
        /// </summary>
        public object Properties
        {
            get { return propertyGrid1.SelectedObject; }
            set { propertyGrid1.SelectedObject = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.panel1 = new System.Windows.Forms.Panel();
            this.okButton = new Nevron.UI.WinForm.Controls.NButton();
            this.cancelButton = new Nevron.UI.WinForm.Controls.NButton();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid1.HelpBackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.propertyGrid1.HelpForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.propertyGrid1.LineColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.propertyGrid1.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new System.Drawing.Size(292, 231);
            this.propertyGrid1.TabIndex = 0;
            this.propertyGrid1.ViewBackColor = System.Drawing.Color.FromArgb(245, 245, 245);
            this.propertyGrid1.ViewForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.okButton);
            this.panel1.Controls.Add(this.cancelButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 231);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(292, 35);
            this.panel1.TabIndex = 1;
            // 
            // okButton
            // 
            this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(115, 6);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(104, 24);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "Add datasource";
            this.okButton.UseVisualStyleBackColor = false;
            // 
            // cancelButton
            // 
            this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(225, 6);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(64, 24);
            this.cancelButton.TabIndex = 0;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = false;
            // 
            // AddDataSourceForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Controls.Add(this.propertyGrid1);
            this.Controls.Add(this.panel1);
            this.Name = "AddDataSourceForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add new datasource";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
