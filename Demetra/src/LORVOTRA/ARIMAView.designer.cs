using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IContainer = System.ComponentModel.IContainer;
using ObjectDisposedException = System.ObjectDisposedException;
namespace LORVOTRA {
	public partial class ArimaView {
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) 
		{
			if (disposing
			    && (components != null))
			{
				components.Dispose();
			}
			
			base.Dispose(disposing);
		}
		private void InitializeComponent() 
		{
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.acgfView1 = new LORVOTRA.ACGFView();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.spectrumView1 = new LORVOTRA.SpectrumView();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.nContextMenu = new Nevron.UI.WinForm.Controls.NContextMenu();
			this.nCopy = new Nevron.UI.WinForm.Controls.NCommand();
			this.nExport = new Nevron.UI.WinForm.Controls.NCommand();
			this.nPrintMenu = new Nevron.UI.WinForm.Controls.NCommand();
			this.nPageSetup = new Nevron.UI.WinForm.Controls.NCommand();
			this.nPrintPreview = new Nevron.UI.WinForm.Controls.NCommand();
			this.nPrint = new Nevron.UI.WinForm.Controls.NCommand();
			this.tabPage2.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.acgfView1);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(291, 209);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Auto-correlations (stationary)";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// acgfView1
			// 
			this.acgfView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.acgfView1.Length = 36;
			this.acgfView1.Location = new System.Drawing.Point(3, 3);
			this.acgfView1.Name = "acgfView1";
			this.acgfView1.Size = new System.Drawing.Size(285, 203);
			this.acgfView1.TabIndex = 0;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.spectrumView1);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(291, 209);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Pseudo-spectrum";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// spectrumView1
			// 
			this.spectrumView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.spectrumView1.Location = new System.Drawing.Point(3, 3);
			this.spectrumView1.Name = "spectrumView1";
			this.spectrumView1.Size = new System.Drawing.Size(285, 203);
			this.spectrumView1.TabIndex = 0;
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(299, 235);
			this.tabControl1.TabIndex = 0;
			// 
			// nContextMenu
			// 
			this.nContextMenu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nCopy,
            this.nExport,
            this.nPrintMenu});
			// 
			// nCopy
			// 
			this.nCopy.Properties.Text = "&Copy";
			// 
			// nExport
			// 
			this.nExport.Properties.Text = "&Export";
			// 
			// nPrintMenu
			// 
			this.nPrintMenu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nPageSetup,
            this.nPrintPreview,
            this.nPrint});
			this.nPrintMenu.Properties.Text = "&Print";
			// 
			// nPageSetup
			// 
			this.nPageSetup.Properties.Text = "Page &setup";
			// 
			// nPrintPreview
			// 
			this.nPrintPreview.Properties.Text = "Print pre&view";
			// 
			// nPrint
			// 
			this.nPrint.Properties.Text = "&Print";
			// 
			// ArimaView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabControl1);
			this.Name = "ArimaView";
			this.Size = new System.Drawing.Size(299, 235);
			this.tabPage2.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.TabPage tabPage1;
		private LORVOTRA.SpectrumView spectrumView1;
		private System.Windows.Forms.TabControl tabControl1;
		private LORVOTRA.ACGFView acgfView1;
	}
}
