namespace NTSBrowsers
{
	partial class Browsers
	{
		/// <summary>
		///  Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		///  Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		///  Required method for Designer support - do not modify
		///  the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.nTabControl1 = new Nevron.UI.WinForm.Controls.NTabControl();
            this.SuspendLayout();
            // 
            // nTabControl1
            // 
            this.nTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nTabControl1.Location = new System.Drawing.Point(0, 0);
            this.nTabControl1.Name = "nTabControl1";
            this.nTabControl1.Padding = new System.Windows.Forms.Padding(4, 24, 4, 4);
            this.nTabControl1.Selectable = true;
            this.nTabControl1.SelectedIndex = -1;
            this.nTabControl1.Size = new System.Drawing.Size(446, 442);
            this.nTabControl1.TabIndex = 0;
            // 
            // Browsers
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.nTabControl1);
            this.Name = "Browsers";
            this.Size = new System.Drawing.Size(446, 442);
            this.ResumeLayout(false);

		}

		#endregion

        private Nevron.UI.WinForm.Controls.NTabControl nTabControl1;
	}
}
