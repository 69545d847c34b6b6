namespace LORVOTRA
{
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Drawing;
    using System.ComponentModel;
    using CylaTec;
    using CylaTec.Data;
    using NPrileRix;
    using Nevron.Chart.WinForm;
    using Nevron.UI.WinForm.Controls;
    using Nevron.Chart;
    using Nevron.Dom;
    using Nevron.GraphicsCore;

    partial class SpectrumView
    {
        #region Class Data

        private IContainer components;
        private Nevron.Chart.WinForm.NChartControl nChartControl1;
        private Nevron.UI.WinForm.Controls.NContextMenu nContextMenu;
        private Nevron.UI.WinForm.Controls.NCommand nCopy;
        private Nevron.UI.WinForm.Controls.NCommand nExport;
        private Nevron.UI.WinForm.Controls.NCommand nPrintMenu;
        private Nevron.UI.WinForm.Controls.NCommand nPageSetup;
        private Nevron.UI.WinForm.Controls.NCommand nPrintPreview;
        private Nevron.UI.WinForm.Controls.NCommand nPrint;
        private Nevron.UI.WinForm.Controls.NCommand nCopyModels;

        #endregion

        #region Protected

        /// <summary>
        /// Called when [dispose].
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpectrumView));
            this.nChartControl1 = new Nevron.Chart.WinForm.NChartControl();
            this.nContextMenu = new Nevron.UI.WinForm.Controls.NContextMenu();
            this.nCopy = new Nevron.UI.WinForm.Controls.NCommand();
            this.nExport = new Nevron.UI.WinForm.Controls.NCommand();
            this.nPrintMenu = new Nevron.UI.WinForm.Controls.NCommand();
            this.nPageSetup = new Nevron.UI.WinForm.Controls.NCommand();
            this.nPrintPreview = new Nevron.UI.WinForm.Controls.NCommand();
            this.nPrint = new Nevron.UI.WinForm.Controls.NCommand();
            this.nCopyModels = new Nevron.UI.WinForm.Controls.NCommand();
            this.SuspendLayout();
            // 
            // nChartControl1
            // 
            this.nChartControl1.AutoRefresh = false;
            this.nChartControl1.BackColor = System.Drawing.SystemColors.Control;
            this.nChartControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nChartControl1.InputKeys = new System.Windows.Forms.Keys[0];
            this.nChartControl1.Location = new System.Drawing.Point(0, 0);
            this.nChartControl1.Name = "nChartControl1";
            this.nChartControl1.Size = new System.Drawing.Size(359, 213);
            this.nChartControl1.State = ((Nevron.Chart.WinForm.NState)(resources.GetObject("nChartControl1.State")));
            this.nChartControl1.TabIndex = 0;
            this.nChartControl1.Text = "nChartControl1";
            this.nChartControl1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.nChartControl1_MouseDown);
            this.nChartControl1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.nChartControl1_KeyDown);
            // 
            // nContextMenu
            // 
            this.nContextMenu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nCopy,
            this.nCopyModels,
            this.nExport,
            this.nPrintMenu});
            this.nContextMenu.Showing += new System.ComponentModel.CancelEventHandler(this.nContextMenu_Showing);
            // 
            // nCopy
            // 
            this.nCopy.Properties.Text = "&Copy";
            this.nCopy.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(nCopy_Click);
            // 
            // nExport
            // 
            this.nExport.Properties.BeginGroup = true;
            this.nExport.Properties.Text = "&Export";
            this.nExport.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.exportCmd_Click);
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
            this.nPageSetup.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.pageSetupCmd_Click);
            // 
            // nPrintPreview
            // 
            this.nPrintPreview.Properties.Text = "Print pre&view";
            this.nPrintPreview.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.printPreviewCmd_Click);
            // 
            // nPrint
            // 
            this.nPrint.Properties.Text = "&Print";
            this.nPrint.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.printCmd_Click);
            // 
            // nCopyModels
            // 
            this.nCopyModels.Properties.Text = "Copy models";
            this.nCopyModels.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCopyModels_Click);
            // 
            // SpectrumView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.nChartControl1);
            this.Name = "SpectrumView";
            this.Size = new System.Drawing.Size(359, 213);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
