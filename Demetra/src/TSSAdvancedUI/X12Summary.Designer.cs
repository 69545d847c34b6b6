namespace TSSAdvancedUI
{
    partial class X12Summary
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
            this.siView = new TSSAdvancedUI.SIView();
            this.nSplitter2 = new Nevron.UI.WinForm.Controls.NSplitter();
            this.tsChart = new NPrileRix.TSChart();
            this.nSplitter1 = new Nevron.UI.WinForm.Controls.NSplitter();
            this.richTB = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // siView
            // 
            this.siView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.siView.Location = new System.Drawing.Point(243, 249);
            this.siView.Name = "siView";
            this.siView.Size = new System.Drawing.Size(204, 58);
            this.siView.TabIndex = 13;
            this.siView.UseToolLayout = true;
            // 
            // nSplitter2
            // 
            this.nSplitter2.Location = new System.Drawing.Point(238, 249);
            this.nSplitter2.MinimumSize = new System.Drawing.Size(5, 34);
            this.nSplitter2.Name = "nSplitter2";
            this.nSplitter2.Size = new System.Drawing.Size(5, 58);
            this.nSplitter2.TabIndex = 15;
            this.nSplitter2.TabStop = false;
            this.nSplitter2.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.nSplitter2_SplitterMoved);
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
            this.tsChart.Dock = System.Windows.Forms.DockStyle.Left;
            this.tsChart.Location = new System.Drawing.Point(0, 249);
            this.tsChart.Name = "tsChart";
            this.tsChart.ShowLegend = false;
            this.tsChart.Size = new System.Drawing.Size(238, 58);
            this.tsChart.TabIndex = 14;
            this.tsChart.ToolWindowLayout = false;
            this.tsChart.TSToolTip = PrileRix.TSToolTipType.Name;
            this.tsChart.UpdateMode = PrileRix.TSUpdateMode.Append;
            // 
            // nSplitter1
            // 
            this.nSplitter1.Dock = System.Windows.Forms.DockStyle.Top;
            this.nSplitter1.Location = new System.Drawing.Point(0, 244);
            this.nSplitter1.MinimumSize = new System.Drawing.Size(34, 5);
            this.nSplitter1.Name = "nSplitter1";
            this.nSplitter1.Size = new System.Drawing.Size(447, 5);
            this.nSplitter1.TabIndex = 12;
            this.nSplitter1.TabStop = false;
            this.nSplitter1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.nSplitter1_SplitterMoved);
            // 
            // richTB
            // 
            this.richTB.BackColor = System.Drawing.Color.White;
            this.richTB.Dock = System.Windows.Forms.DockStyle.Top;
            this.richTB.Location = new System.Drawing.Point(0, 0);
            this.richTB.Name = "richTB";
            this.richTB.ReadOnly = true;
            this.richTB.Size = new System.Drawing.Size(447, 244);
            this.richTB.TabIndex = 11;
            this.richTB.Text = "";
            // 
            // X12Summary
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.siView);
            this.Controls.Add(this.nSplitter2);
            this.Controls.Add(this.tsChart);
            this.Controls.Add(this.nSplitter1);
            this.Controls.Add(this.richTB);
            this.Name = "X12Summary";
            this.Size = new System.Drawing.Size(447, 307);
            this.Resize += new System.EventHandler(this.X12Summary_Resize);
            this.ResumeLayout(false);

        }

        #endregion

        private SIView siView;
        private Nevron.UI.WinForm.Controls.NSplitter nSplitter2;
        private NPrileRix.TSChart tsChart;
        private Nevron.UI.WinForm.Controls.NSplitter nSplitter1;
        private System.Windows.Forms.RichTextBox richTB;

    }
}
