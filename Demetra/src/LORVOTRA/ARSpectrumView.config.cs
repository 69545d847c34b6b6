/*
 * Designer half of the spectrum view. It creates a chart control that fills the view and loads the
 * chart's saved state from resources. It also builds a context menu with Copy, Export and a Print
 * submenu (page setup, preview, print), and wires each command and the chart's mouse and key
 * events to handlers in the other half of the class.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Resources;

using Nevron.Chart;
using Nevron.Chart.WinForm;
using Nevron.GraphicsCore;
using Nevron.UI.WinForm.Controls;

using NPrileRix;

namespace LORVOTRA
{
    public partial class ARSpectrumView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it stays null unless other code
            // fills it, and then only the base disposal runs.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ARSpectrumView));
            this.nChartControl1 = new Nevron.Chart.WinForm.NChartControl();
            this.nContextMenu = new Nevron.UI.WinForm.Controls.NContextMenu();
            this.nCopy = new Nevron.UI.WinForm.Controls.NCommand();
            this.nExport = new Nevron.UI.WinForm.Controls.NCommand();
            this.nPrintMenu = new Nevron.UI.WinForm.Controls.NCommand();
            this.nPageSetup = new Nevron.UI.WinForm.Controls.NCommand();
            this.nPrintPreview = new Nevron.UI.WinForm.Controls.NCommand();
            this.nPrint = new Nevron.UI.WinForm.Controls.NCommand();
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
            this.nChartControl1.Size = new System.Drawing.Size(150, 150);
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
            this.nExport,
            this.nPrintMenu});
            // 
            // nCopy
            // 
            this.nCopy.Properties.Text = "&Copy";
            this.nCopy.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCopy_Click);
            // 
            // nExport
            // 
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
            // ARSpectrumView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.nChartControl1);
            this.Name = "ARSpectrumView";
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// The menu is not attached to the chart control; nChartControl1_MouseDown shows it
        /// explicitly on a right click.
        /// </summary>
        private Nevron.Chart.WinForm.NChartControl nChartControl1;
        private Nevron.UI.WinForm.Controls.NContextMenu nContextMenu;
        private Nevron.UI.WinForm.Controls.NCommand nCopy;
        private Nevron.UI.WinForm.Controls.NCommand nExport;
        private Nevron.UI.WinForm.Controls.NCommand nPrintMenu;
        private Nevron.UI.WinForm.Controls.NCommand nPageSetup;
        private Nevron.UI.WinForm.Controls.NCommand nPrintPreview;
        private Nevron.UI.WinForm.Controls.NCommand nPrint;
    }
}
