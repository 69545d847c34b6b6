namespace LORVOTRA
{
    partial class DifferencedSeries
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Nevron.UI.WinForm.Controls.NTabControl nTabControl1;
        private Nevron.UI.WinForm.Controls.NTabPage nDataPage;
        private Nevron.UI.WinForm.Controls.NTabPage nPeriodogramPage;
        private Nevron.UI.WinForm.Controls.NTabPage nacPage;
        private Nevron.UI.WinForm.Controls.NTabPage nPACPage;
        private Nevron.UI.WinForm.Controls.NTabControl nTabControl2;
        private Nevron.UI.WinForm.Controls.NTabPage nChartPage;
        private Nevron.UI.WinForm.Controls.NTabPage nTablePage;
        private TSGrid.TSGridView tsTableView;
        private System.Windows.Forms.SplitContainer splitContainer5;
        private PeriodogramView periodogramView;
        private ARSpectrumView arSpectrumView;
        private ACView acView;
        private ACView pacView;
        private NPrileRix.TSChart tsChart1;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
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
            this.nTabControl1 = new Nevron.UI.WinForm.Controls.NTabControl();
            this.nDataPage = new Nevron.UI.WinForm.Controls.NTabPage();
            this.nTabControl2 = new Nevron.UI.WinForm.Controls.NTabControl();
            this.nChartPage = new Nevron.UI.WinForm.Controls.NTabPage();
            this.tsChart1 = new NPrileRix.TSChart();
            this.nTablePage = new Nevron.UI.WinForm.Controls.NTabPage();
            this.tsTableView = new TSGrid.TSGridView();
            this.nPeriodogramPage = new Nevron.UI.WinForm.Controls.NTabPage();
            this.splitContainer5 = new System.Windows.Forms.SplitContainer();
            this.periodogramView = new LORVOTRA.PeriodogramView();
            this.arSpectrumView = new LORVOTRA.ARSpectrumView();
            this.nacPage = new Nevron.UI.WinForm.Controls.NTabPage();
            this.acView = new LORVOTRA.ACView();
            this.nPACPage = new Nevron.UI.WinForm.Controls.NTabPage();
            this.pacView = new LORVOTRA.ACView();
            this.nTabControl1.SuspendLayout();
            this.nDataPage.SuspendLayout();
            this.nTabControl2.SuspendLayout();
            this.nChartPage.SuspendLayout();
            this.nTablePage.SuspendLayout();
            this.nPeriodogramPage.SuspendLayout();
            this.splitContainer5.Panel1.SuspendLayout();
            this.splitContainer5.Panel2.SuspendLayout();
            this.splitContainer5.SuspendLayout();
            this.nacPage.SuspendLayout();
            this.nPACPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // nTabControl1
            // 
            this.nTabControl1.Controls.Add(this.nDataPage);
            this.nTabControl1.Controls.Add(this.nPeriodogramPage);
            this.nTabControl1.Controls.Add(this.nacPage);
            this.nTabControl1.Controls.Add(this.nPACPage);
            this.nTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nTabControl1.Location = new System.Drawing.Point(0, 0);
            this.nTabControl1.Name = "nTabControl1";
            this.nTabControl1.Padding = new System.Windows.Forms.Padding(4, 4, 29, 4);
            this.nTabControl1.Selectable = true;
            this.nTabControl1.SelectedIndex = 1;
            this.nTabControl1.Size = new System.Drawing.Size(425, 285);
            this.nTabControl1.TabAlign = Nevron.UI.WinForm.Controls.TabAlign.Right;
            this.nTabControl1.TabIndex = 2;
            // 
            // nDataPage
            // 
            this.nDataPage.Controls.Add(this.nTabControl2);
            this.nDataPage.Location = new System.Drawing.Point(4, 4);
            this.nDataPage.Name = "nDataPage";
            this.nDataPage.Size = new System.Drawing.Size(392, 277);
            this.nDataPage.TabIndex = 1;
            this.nDataPage.Text = "Data";
            // 
            // nTabControl2
            // 
            this.nTabControl2.Controls.Add(this.nChartPage);
            this.nTabControl2.Controls.Add(this.nTablePage);
            this.nTabControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nTabControl2.Location = new System.Drawing.Point(0, 0);
            this.nTabControl2.Name = "nTabControl2";
            this.nTabControl2.Padding = new System.Windows.Forms.Padding(4, 29, 4, 4);
            this.nTabControl2.Selectable = true;
            this.nTabControl2.SelectedIndex = 0;
            this.nTabControl2.Size = new System.Drawing.Size(392, 277);
            this.nTabControl2.TabIndex = 0;
            // 
            // nChartPage
            // 
            this.nChartPage.Controls.Add(this.tsChart1);
            this.nChartPage.Location = new System.Drawing.Point(4, 29);
            this.nChartPage.Name = "nChartPage";
            this.nChartPage.Size = new System.Drawing.Size(384, 244);
            this.nChartPage.TabIndex = 1;
            this.nChartPage.Text = "Chart";
            // 
            // tsChart1
            // 
            this.tsChart1.AllowDrop = true;
            this.tsChart1.ColorScheme = new System.Drawing.Color[] {
        System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(175)))), ((int)(((byte)(61))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(114)))), ((int)(((byte)(159)))), ((int)(((byte)(207))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(154)))), ((int)(((byte)(5))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(173)))), ((int)(((byte)(127)))), ((int)(((byte)(168))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(143)))), ((int)(((byte)(88)))), ((int)(((byte)(1))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(212)))), ((int)(((byte)(0))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(121)))), ((int)(((byte)(0))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(101)))), ((int)(((byte)(164))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(115)))), ((int)(((byte)(210)))), ((int)(((byte)(21))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(117)))), ((int)(((byte)(79)))), ((int)(((byte)(123))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(125)))), ((int)(((byte)(16))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(160)))), ((int)(((byte)(0))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(206)))), ((int)(((byte)(91)))), ((int)(((byte)(0))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(31)))), ((int)(((byte)(73)))), ((int)(((byte)(135))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(138)))), ((int)(((byte)(226)))), ((int)(((byte)(51))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(52)))), ((int)(((byte)(101))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(185)))), ((int)(((byte)(109))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(40)))), ((int)(((byte)(40))))),
        System.Drawing.Color.FromArgb(((int)(((byte)(252)))), ((int)(((byte)(233)))), ((int)(((byte)(78)))))};
            this.tsChart1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tsChart1.Location = new System.Drawing.Point(0, 0);
            this.tsChart1.Name = "tsChart1";
            this.tsChart1.Size = new System.Drawing.Size(384, 244);
            this.tsChart1.TabIndex = 0;
            this.tsChart1.ToolWindowLayout = false;
            this.tsChart1.TSToolTip = PrileRix.TSToolTipType.None;
            this.tsChart1.UpdateMode = PrileRix.TSUpdateMode.Replace;
            // 
            // nTablePage
            // 
            this.nTablePage.Controls.Add(this.tsTableView);
            this.nTablePage.Location = new System.Drawing.Point(4, 29);
            this.nTablePage.Name = "nTablePage";
            this.nTablePage.Size = new System.Drawing.Size(384, 244);
            this.nTablePage.TabIndex = 2;
            this.nTablePage.Text = "Table";
            // 
            // tsTableView
            // 
            this.tsTableView.AdaptiveBehaviourEnabled = false;
            this.tsTableView.AllowDrop = true;
            this.tsTableView.DisplayMode = TSGrid.Adaptive.DisplayMode.SingleTS;
            this.tsTableView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tsTableView.HoverColor = System.Drawing.Color.Empty;
            this.tsTableView.Location = new System.Drawing.Point(0, 0);
            this.tsTableView.Name = "tsTableView";
            this.tsTableView.RenderStyle = TSGrid.Renderer.RenderingStyle.Fancy;
            this.tsTableView.Size = new System.Drawing.Size(384, 244);
            this.tsTableView.TabIndex = 1;
            this.tsTableView.ToolWindowLayout = false;
            this.tsTableView.TSToolTip = PrileRix.TSToolTipType.None;
            this.tsTableView.UpdateMode = PrileRix.TSUpdateMode.Replace;
            // 
            // nPeriodogramPage
            // 
            this.nPeriodogramPage.Controls.Add(this.splitContainer5);
            this.nPeriodogramPage.Location = new System.Drawing.Point(4, 4);
            this.nPeriodogramPage.Name = "nPeriodogramPage";
            this.nPeriodogramPage.Size = new System.Drawing.Size(392, 277);
            this.nPeriodogramPage.TabIndex = 2;
            this.nPeriodogramPage.Text = "Periodogram";
            // 
            // splitContainer5
            // 
            this.splitContainer5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer5.Location = new System.Drawing.Point(0, 0);
            this.splitContainer5.Name = "splitContainer5";
            this.splitContainer5.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer5.Panel1
            // 
            this.splitContainer5.Panel1.Controls.Add(this.periodogramView);
            // 
            // splitContainer5.Panel2
            // 
            this.splitContainer5.Panel2.Controls.Add(this.arSpectrumView);
            this.splitContainer5.Size = new System.Drawing.Size(392, 277);
            this.splitContainer5.SplitterDistance = 132;
            this.splitContainer5.TabIndex = 3;
            // 
            // periodogramView
            // 
            this.periodogramView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.periodogramView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.periodogramView.Location = new System.Drawing.Point(0, 0);
            this.periodogramView.Name = "periodogramView";
            this.periodogramView.ShowLimit = false;
            this.periodogramView.Size = new System.Drawing.Size(392, 132);
            this.periodogramView.TabIndex = 0;
            this.periodogramView.ToolWindowLayout = false;
            this.periodogramView.TS = null;
            this.periodogramView.TSToolTip = PrileRix.TSToolTipType.None;
            this.periodogramView.UseToolLayout = false;
            this.periodogramView.WindowLength = 1;
            // 
            // arSpectrumView
            // 
            this.arSpectrumView.ARCount = 0;
            this.arSpectrumView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.arSpectrumView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.arSpectrumView.FreqCount = 300;
            this.arSpectrumView.Location = new System.Drawing.Point(0, 0);
            this.arSpectrumView.Name = "arSpectrumView";
            this.arSpectrumView.Size = new System.Drawing.Size(392, 141);
            this.arSpectrumView.TabIndex = 0;
            this.arSpectrumView.ToolWindowLayout = false;
            this.arSpectrumView.TS = null;
            this.arSpectrumView.TSToolTip = PrileRix.TSToolTipType.None;
            // 
            // nacPage
            // 
            this.nacPage.Controls.Add(this.acView);
            this.nacPage.Location = new System.Drawing.Point(4, 4);
            this.nacPage.Name = "nacPage";
            this.nacPage.Size = new System.Drawing.Size(392, 277);
            this.nacPage.TabIndex = 3;
            this.nacPage.Text = "ac";
            // 
            // acView
            // 
            this.acView.BackColor = System.Drawing.SystemColors.Window;
            this.acView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.acView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.acView.Kind = LORVOTRA.ACView.ACKind.Normal;
            this.acView.Length = 36;
            this.acView.Location = new System.Drawing.Point(0, 0);
            this.acView.MeanCorrection = false;
            this.acView.Name = "acView";
            this.acView.Size = new System.Drawing.Size(392, 277);
            this.acView.TabIndex = 2;
            // 
            // nPACPage
            // 
            this.nPACPage.Controls.Add(this.pacView);
            this.nPACPage.Location = new System.Drawing.Point(4, 4);
            this.nPACPage.Name = "nPACPage";
            this.nPACPage.Size = new System.Drawing.Size(392, 277);
            this.nPACPage.TabIndex = 4;
            this.nPACPage.Text = "Pac";
            // 
            // pacView
            // 
            this.pacView.BackColor = System.Drawing.SystemColors.Window;
            this.pacView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pacView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pacView.Kind = LORVOTRA.ACView.ACKind.Partial;
            this.pacView.Length = 36;
            this.pacView.Location = new System.Drawing.Point(0, 0);
            this.pacView.MeanCorrection = false;
            this.pacView.Name = "pacView";
            this.pacView.Size = new System.Drawing.Size(392, 277);
            this.pacView.TabIndex = 2;
            // 
            // DifferencedSeries
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.nTabControl1);
            this.Name = "DifferencedSeries";
            this.Size = new System.Drawing.Size(425, 285);
            this.nTabControl1.ResumeLayout(false);
            this.nDataPage.ResumeLayout(false);
            this.nTabControl2.ResumeLayout(false);
            this.nChartPage.ResumeLayout(false);
            this.nTablePage.ResumeLayout(false);
            this.nPeriodogramPage.ResumeLayout(false);
            this.splitContainer5.Panel1.ResumeLayout(false);
            this.splitContainer5.Panel2.ResumeLayout(false);
            this.splitContainer5.ResumeLayout(false);
            this.nacPage.ResumeLayout(false);
            this.nPACPage.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
