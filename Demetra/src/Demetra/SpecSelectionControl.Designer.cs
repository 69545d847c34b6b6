namespace Demetra
{
	partial class SpecSelectionControl
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.nRadioButtonExistingSpec = new Nevron.UI.WinForm.Controls.NRadioButton();
			this.specList = new Nevron.UI.WinForm.Controls.NComboBox();
			this.nRadioButtonNewSpec = new Nevron.UI.WinForm.Controls.NRadioButton();
			this.panelSpec = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// nRadioButtonExistingSpec
			// 
			this.nRadioButtonExistingSpec.AutoSize = true;
			this.nRadioButtonExistingSpec.ButtonProperties.BorderOffset = 2;
			this.nRadioButtonExistingSpec.Location = new System.Drawing.Point(3, 7);
			this.nRadioButtonExistingSpec.Name = "nRadioButtonExistingSpec";
			this.nRadioButtonExistingSpec.Size = new System.Drawing.Size(89, 17);
			this.nRadioButtonExistingSpec.TabIndex = 0;
			this.nRadioButtonExistingSpec.Text = "Existing Spec";
			this.nRadioButtonExistingSpec.CheckedChanged += new System.EventHandler(this.nRadioButtonExistingSpec_CheckedChanged);
			// 
			// specList
			// 
			this.specList.Enabled = false;
			this.specList.Location = new System.Drawing.Point(97, 7);
			this.specList.Name = "specList";
			this.specList.Size = new System.Drawing.Size(234, 22);
			this.specList.TabIndex = 1;
			this.specList.SelectedIndexChanged += new System.EventHandler(this.nComboBoxSpecList_SelectedIndexChanged);
			// 
			// nRadioButtonNewSpec
			// 
			this.nRadioButtonNewSpec.AutoSize = true;
			this.nRadioButtonNewSpec.ButtonProperties.BorderOffset = 2;
			this.nRadioButtonNewSpec.Location = new System.Drawing.Point(3, 48);
			this.nRadioButtonNewSpec.Name = "nRadioButtonNewSpec";
			this.nRadioButtonNewSpec.Size = new System.Drawing.Size(75, 17);
			this.nRadioButtonNewSpec.TabIndex = 2;
			this.nRadioButtonNewSpec.Text = "New Spec";
			this.nRadioButtonNewSpec.CheckedChanged += new System.EventHandler(this.nRadioButtonNewSpec_CheckedChanged);
			// 
			// panelSpec
			// 
			this.panelSpec.Location = new System.Drawing.Point(97, 48);
			this.panelSpec.Name = "panelSpec";
			this.panelSpec.Size = new System.Drawing.Size(234, 191);
			this.panelSpec.TabIndex = 3;
			// 
			// SpecSelectionControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.panelSpec);
			this.Controls.Add(this.specList);
			this.Controls.Add(this.nRadioButtonNewSpec);
			this.Controls.Add(this.nRadioButtonExistingSpec);
			this.Name = "SpecSelectionControl";
			this.Size = new System.Drawing.Size(351, 258);
			this.Resize += new System.EventHandler(this.SpecSelectionControl_Resize);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private Nevron.UI.WinForm.Controls.NRadioButton nRadioButtonExistingSpec;
		private Nevron.UI.WinForm.Controls.NComboBox specList;
		private Nevron.UI.WinForm.Controls.NRadioButton nRadioButtonNewSpec;
		private System.Windows.Forms.Panel panelSpec;
	}
}
