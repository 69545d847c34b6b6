namespace PrileRix.X13
{
	partial class X13SpecDlg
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

		private void InitializeComponent()
		{
			this.cancelBn = new System.Windows.Forms.Button();
			this.okBn = new System.Windows.Forms.Button();
			this.specUI = new PrileRix.X13.X13SpecUI();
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
			// X13SpecDlg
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
			this.Name = "X13SpecDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "X13SpecDlg";
			this.Load += new System.EventHandler(this.X13SpecDlg_Load);
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Button cancelBn;
		private System.Windows.Forms.Button okBn;
		private X13SpecUI specUI;
	}
}
