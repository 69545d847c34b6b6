namespace NPrileRix
{
    partial class TSProperties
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.nuiPanelLeftBottom = new Nevron.UI.WinForm.Controls.NUIPanel();
            this.tsChart1 = new NPrileRix.TSChart();
            this.nuiPanelLeftTop = new Nevron.UI.WinForm.Controls.NUIPanel();
            this.propTree = new Nevron.UI.WinForm.Controls.NTreeView();
            this.tsGridView1 = new TSGrid.TSGridView();
            this.nuiPanelRight = new Nevron.UI.WinForm.Controls.NUIPanel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.tsMonikerView = new NPrileRix.TSMonikerView();
            this.nuiPanelLeftBottom.SuspendLayout();
            this.nuiPanelLeftTop.SuspendLayout();
            this.nuiPanelRight.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.SuspendLayout();
            // 
            // nuiPanelLeftBottom
            // 
            this.nuiPanelLeftBottom.Controls.Add(this.tsChart1);
            this.nuiPanelLeftBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nuiPanelLeftBottom.Location = new System.Drawing.Point(0, 0);
            this.nuiPanelLeftBottom.Name = "nuiPanelLeftBottom";
            this.nuiPanelLeftBottom.Size = new System.Drawing.Size(289, 201);
            this.nuiPanelLeftBottom.TabIndex = 2;
            this.nuiPanelLeftBottom.Text = "nuiPanel1";
            // 
            // tsChart1
            // 
            this.tsChart1.AllowDrop = true;
            this.tsChart1.ColorScheme = new System.Drawing.Color[] {
        System.Drawing.Color.Black,
        System.Drawing.Color.Blue,
        System.Drawing.Color.Red,
        System.Drawing.Color.Green,
        System.Drawing.Color.Gray,
        System.Drawing.Color.LightBlue,
        System.Drawing.Color.Orange,
        System.Drawing.Color.LightGreen};
            this.tsChart1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tsChart1.Location = new System.Drawing.Point(0, 0);
            this.tsChart1.Name = "tsChart1";
            this.tsChart1.ShowLegend = false;
            this.tsChart1.Size = new System.Drawing.Size(287, 199);
            this.tsChart1.TabIndex = 0;
            this.tsChart1.ToolWindowLayout = false;
            this.tsChart1.TSToolTip = PrileRix.TSToolTipType.Name;
            this.tsChart1.UpdateMode = PrileRix.TSUpdateMode.Replace;
            // 
            // nuiPanelLeftTop
            // 
            this.nuiPanelLeftTop.Controls.Add(this.propTree);
            this.nuiPanelLeftTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nuiPanelLeftTop.Location = new System.Drawing.Point(0, 0);
            this.nuiPanelLeftTop.Name = "nuiPanelLeftTop";
            this.nuiPanelLeftTop.Size = new System.Drawing.Size(289, 175);
            this.nuiPanelLeftTop.TabIndex = 0;
            this.nuiPanelLeftTop.Text = "nuiPanel1";
            // 
            // propTree
            // 
            this.propTree.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.propTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propTree.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
            this.propTree.Location = new System.Drawing.Point(0, 0);
            this.propTree.Name = "propTree";
            this.propTree.Size = new System.Drawing.Size(287, 173);
            this.propTree.TabIndex = 0;
            // 
            // tsGridView1
            // 
            this.tsGridView1.AllowDrop = true;
            this.tsGridView1.DisplayMode = TSGrid.Adaptive.DisplayMode.SingleTS;
            this.tsGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tsGridView1.HoverColor = System.Drawing.Color.Empty;
            this.tsGridView1.Location = new System.Drawing.Point(0, 0);
            this.tsGridView1.Name = "tsGridView1";
            this.tsGridView1.Size = new System.Drawing.Size(269, 378);
            this.tsGridView1.TabIndex = 0;
            this.tsGridView1.ToolWindowLayout = false;
            this.tsGridView1.TSToolTip = PrileRix.TSToolTipType.Name;
            // 
            // nuiPanelRight
            // 
            this.nuiPanelRight.Controls.Add(this.tsGridView1);
            this.nuiPanelRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nuiPanelRight.Location = new System.Drawing.Point(0, 0);
            this.nuiPanelRight.Name = "nuiPanelRight";
            this.nuiPanelRight.Size = new System.Drawing.Size(271, 380);
            this.nuiPanelRight.TabIndex = 0;
            this.nuiPanelRight.Text = "nuiPanel1";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 16);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.nuiPanelRight);
            this.splitContainer1.Size = new System.Drawing.Size(564, 380);
            this.splitContainer1.SplitterDistance = 289;
            this.splitContainer1.TabIndex = 3;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.nuiPanelLeftTop);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.nuiPanelLeftBottom);
            this.splitContainer2.Size = new System.Drawing.Size(289, 380);
            this.splitContainer2.SplitterDistance = 175;
            this.splitContainer2.TabIndex = 0;
            // 
            // tsMonikerView
            // 
            this.tsMonikerView.AllowDrop = true;
            this.tsMonikerView.AutoSize = true;
            this.tsMonikerView.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tsMonikerView.Dock = System.Windows.Forms.DockStyle.Top;
            this.tsMonikerView.Fields = new MonikerField[] {
        default(MonikerField),
        MonikerField.Source};
            this.tsMonikerView.Location = new System.Drawing.Point(0, 0);
            this.tsMonikerView.Name = "tsMonikerView";
            this.tsMonikerView.Size = new System.Drawing.Size(564, 16);
            this.tsMonikerView.TabIndex = 5;
            this.tsMonikerView.ToolWindowLayout = false;
            this.tsMonikerView.TS = null;
            this.tsMonikerView.TSToolTip = PrileRix.TSToolTipType.Name;
            this.tsMonikerView.ValueApparence = Apparence.Label;
            // 
            // TSProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.tsMonikerView);
            this.Name = "TSProperties";
            this.Size = new System.Drawing.Size(564, 396);
            this.nuiPanelLeftBottom.ResumeLayout(false);
            this.nuiPanelLeftTop.ResumeLayout(false);
            this.nuiPanelRight.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
