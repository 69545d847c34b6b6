namespace TSSAdvancedUI
{
    partial class TSListView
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
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tsList = new NPrileRix.TSList();
            this.tsGrid = new TSGrid.TSGridView();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tsList);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.tsGrid);
            this.splitContainer1.Size = new System.Drawing.Size(449, 205);
            this.splitContainer1.SplitterDistance = 100;
            this.splitContainer1.TabIndex = 0;
            // 
            // tsList
            // 
            this.tsList.AllowDrop = true;
            this.tsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tsList.Information = new PrileRix.TSInfoType[] {
        PrileRix.TSInfoType.Name};
            this.tsList.Interactive = false;
            this.tsList.Location = new System.Drawing.Point(0, 0);
            this.tsList.MultiSelection = false;
            this.tsList.Name = "tsList";
            this.tsList.ShowHeader = false;
            this.tsList.Size = new System.Drawing.Size(100, 205);
            this.tsList.Sortable = false;
            this.tsList.SortInfo = PrileRix.TSInfoType.Identifier;
            this.tsList.TabIndex = 0;
            this.tsList.ToolWindowLayout = false;
            this.tsList.TSToolTip = PrileRix.TSToolTipType.Name;
            this.tsList.UpdateMode = PrileRix.TSUpdateMode.None;
            this.tsList.Changed += new PrileRix.TSControlEvent(this.tsList_Changed);
            // 
            // tsGrid
            // 
            this.tsGrid.AdaptiveBehaviourEnabled = false;
            this.tsGrid.AllowDrop = true;
            this.tsGrid.DisplayMode = TSGrid.Adaptive.DisplayMode.SingleTS;
            this.tsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tsGrid.HoverColor = System.Drawing.Color.Empty;
            this.tsGrid.Location = new System.Drawing.Point(0, 0);
            this.tsGrid.Name = "tsGrid";
            this.tsGrid.RenderStyle = TSGrid.Renderer.RenderingStyle.Fancy;
            this.tsGrid.Size = new System.Drawing.Size(345, 205);
            this.tsGrid.TabIndex = 0;
            this.tsGrid.ToolWindowLayout = false;
            this.tsGrid.TSToolTip = PrileRix.TSToolTipType.Name;
            this.tsGrid.UpdateMode = PrileRix.TSUpdateMode.None;
            // 
            // TSListView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "TSListView";
            this.Size = new System.Drawing.Size(449, 205);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private NPrileRix.TSList tsList;
        private TSGrid.TSGridView tsGrid;
    }
}
