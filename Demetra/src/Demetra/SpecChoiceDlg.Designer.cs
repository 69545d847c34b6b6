using Nevron.UI.WinForm.Controls;
namespace Demetra {
	partial class SpecChoiceDlg {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.okBn = new Nevron.UI.WinForm.Controls.NButton();
            this.nGroupBox1 = new Nevron.UI.WinForm.Controls.NGroupBox();
            this.nRadioButtonX12 = new Nevron.UI.WinForm.Controls.NRadioButton();
            this.nRadioButtonTramo = new Nevron.UI.WinForm.Controls.NRadioButton();
            this.nGroupBox2 = new Nevron.UI.WinForm.Controls.NGroupBox();
            this.specList = new Nevron.UI.WinForm.Controls.NListBox();
            this.nGroupBox1.SuspendLayout();
            this.nGroupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // okBn
            // 
            this.okBn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okBn.Enabled = false;
            this.okBn.Location = new System.Drawing.Point(130, 240);
            this.okBn.Name = "okBn";
            this.okBn.Size = new System.Drawing.Size(60, 23);
            this.okBn.TabIndex = 0;
            this.okBn.Text = "OK";
            this.okBn.UseVisualStyleBackColor = false;
            this.okBn.Click += new System.EventHandler(this.okBn_Click);
            // 
            // nGroupBox1
            // 
            this.nGroupBox1.Controls.Add(this.nRadioButtonX12);
            this.nGroupBox1.Controls.Add(this.nRadioButtonTramo);
            this.nGroupBox1.Location = new System.Drawing.Point(12, 12);
            this.nGroupBox1.Name = "nGroupBox1";
            this.nGroupBox1.Size = new System.Drawing.Size(184, 71);
            this.nGroupBox1.TabIndex = 5;
            this.nGroupBox1.TabStop = false;
            this.nGroupBox1.Text = "Method";
            // 
            // nRadioButtonX12
            // 
            this.nRadioButtonX12.AutoSize = true;
            this.nRadioButtonX12.ButtonProperties.BorderOffset = 2;
            this.nRadioButtonX12.Location = new System.Drawing.Point(6, 49);
            this.nRadioButtonX12.Name = "nRadioButtonX12";
            this.nRadioButtonX12.Size = new System.Drawing.Size(44, 17);
            this.nRadioButtonX12.TabIndex = 6;
            this.nRadioButtonX12.Text = "X12";
            this.nRadioButtonX12.Click += new System.EventHandler(this.nRadioButtonX12_CheckedChanged);
            this.nRadioButtonX12.CheckedChanged += new System.EventHandler(this.nRadioButtonX12_CheckedChanged);
            // 
            // nRadioButtonTramo
            // 
            this.nRadioButtonTramo.AutoSize = true;
            this.nRadioButtonTramo.ButtonProperties.BorderOffset = 2;
            this.nRadioButtonTramo.Location = new System.Drawing.Point(6, 28);
            this.nRadioButtonTramo.Name = "nRadioButtonTramo";
            this.nRadioButtonTramo.Size = new System.Drawing.Size(82, 17);
            this.nRadioButtonTramo.TabIndex = 5;
            this.nRadioButtonTramo.Text = "TramoSeats";
            this.nRadioButtonTramo.Click += new System.EventHandler(this.nRadioButtonTramo_CheckedChanged);
            this.nRadioButtonTramo.CheckedChanged += new System.EventHandler(this.nRadioButtonTramo_CheckedChanged);
            // 
            // nGroupBox2
            // 
            this.nGroupBox2.Controls.Add(this.specList);
            this.nGroupBox2.Location = new System.Drawing.Point(12, 89);
            this.nGroupBox2.Name = "nGroupBox2";
            this.nGroupBox2.Size = new System.Drawing.Size(184, 145);
            this.nGroupBox2.TabIndex = 7;
            this.nGroupBox2.TabStop = false;
            this.nGroupBox2.Text = "Specification";
            // 
            // specList
            // 
            this.specList.Location = new System.Drawing.Point(6, 19);
            this.specList.Name = "specList";
            this.specList.Size = new System.Drawing.Size(172, 104);
            this.specList.TabIndex = 7;
            this.specList.SelectedIndexChanged += new System.EventHandler(this.specList_SelectedIndexChanged);
            // 
            // SpecChoiceDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(209, 284);
            this.CloseButton = false;
            this.Controls.Add(this.nGroupBox1);
            this.Controls.Add(this.okBn);
            this.Controls.Add(this.nGroupBox2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SpecChoiceDlg";
            this.Text = "Choose default specification";
            this.nGroupBox1.ResumeLayout(false);
            this.nGroupBox1.PerformLayout();
            this.nGroupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#endregion

		private Nevron.UI.WinForm.Controls.NButton okBn;
		private Nevron.UI.WinForm.Controls.NGroupBox nGroupBox1;
		private Nevron.UI.WinForm.Controls.NRadioButton nRadioButtonX12;
		private Nevron.UI.WinForm.Controls.NRadioButton nRadioButtonTramo;
		private Nevron.UI.WinForm.Controls.NGroupBox nGroupBox2;
		private Nevron.UI.WinForm.Controls.NListBox specList;
    }
}
