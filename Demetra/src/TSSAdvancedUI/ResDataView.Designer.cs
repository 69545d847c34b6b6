namespace TSSAdvancedUI
{
    partial class ResDataView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.tsChart = new NPrileRix.TSChart();
            this.nSplitter1 = new Nevron.UI.WinForm.Controls.NSplitter();
            this.tsGridView = new TSGrid.TSGridView();
            this.SuspendLayout();
            // 
            // tsChart
            // 
            this.tsChart.AllowDrop = true;
            this.tsChart.ColorScheme = new System.Drawing.Color[] {
        System.Drawing.Color.Black,
        System.Drawing.Color.Blue,
        System.Drawing.Color.Red,
        System.Drawing.Color.Green,
        System.Drawing.Color.Gray,
        System.Drawing.Color.LightBlue,
        System.Drawing.Color.Orange,
        System.Drawing.Color.LightGreen};
            this.tsChart.Dock = System.Windows.Forms.DockStyle.Top;
            this.tsChart.Location = new System.Drawing.Point(0, 0);
            this.tsChart.Name = "tsChart";
            this.tsChart.ShowAxis = true;
            this.tsChart.ShowBars = true;
            this.tsChart.ShowLegend = false;
            this.tsChart.ShowTitle = true;
            this.tsChart.Size = new System.Drawing.Size(330, 115);
            this.tsChart.TabIndex = 1;
            this.tsChart.Title = "";
            this.tsChart.ToolWindowLayout = false;
            this.tsChart.TSToolTip = PrileRix.TSToolTipType.None;
            this.tsChart.UpdateMode = PrileRix.TSUpdateMode.None;
            // 
            // nSplitter1
            // 
            this.nSplitter1.Dock = System.Windows.Forms.DockStyle.Top;
            this.nSplitter1.Location = new System.Drawing.Point(0, 115);
            this.nSplitter1.MinimumSize = new System.Drawing.Size(34, 5);
            this.nSplitter1.Name = "nSplitter1";
            this.nSplitter1.Size = new System.Drawing.Size(330, 5);
            this.nSplitter1.TabIndex = 2;
            this.nSplitter1.TabStop = false;
            this.nSplitter1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.nSplitter1_SplitterMoved);
            // 
            // tsGridView
            // 
            this.tsGridView.DisplayMode = TSGrid.Adaptive.DisplayMode.SingleTS;
            this.tsGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tsGridView.HoverColor = System.Drawing.Color.Empty;
            this.tsGridView.Location = new System.Drawing.Point(0, 120);
            this.tsGridView.Name = "tsGridView";
            this.tsGridView.Size = new System.Drawing.Size(330, 151);
            this.tsGridView.TabIndex = 3;
            this.tsGridView.ToolWindowLayout = false;
            this.tsGridView.TSToolTip = PrileRix.TSToolTipType.None;
            // 
            // ResDataView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tsGridView);
            this.Controls.Add(this.nSplitter1);
            this.Controls.Add(this.tsChart);
            this.Name = "ResDataView";
            this.Size = new System.Drawing.Size(330, 271);
            this.Resize += new System.EventHandler(this.ResDataView_Resize);
            this.ResumeLayout(false);

        }

        #endregion

        private NPrileRix.TSChart tsChart;
        private Nevron.UI.WinForm.Controls.NSplitter nSplitter1;
        private TSGrid.TSGridView tsGridView;


    }
}
