namespace TSGrid
{
    partial class TSGridView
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
            this._adaptiveTSGrid = new TSGrid.Adaptive.AdaptiveTSGrid();
            this.SuspendLayout();
            // 
            // _adaptiveTSGrid
            // 
            this._adaptiveTSGrid.AdaptiveBehaviourEnabled = true;
            this._adaptiveTSGrid.AllowDrop = true;
            this._adaptiveTSGrid.BackColor = System.Drawing.SystemColors.Window;
            this._adaptiveTSGrid.Chronology = TSGrid.Chronology.Ascending;
            this._adaptiveTSGrid.DisplayMode = TSGrid.Adaptive.DisplayMode.MultiTS;
            this._adaptiveTSGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._adaptiveTSGrid.EnableSort = true;
            this._adaptiveTSGrid.Location = new System.Drawing.Point(0, 0);
            this._adaptiveTSGrid.Name = "_adaptiveTSGrid";
            this._adaptiveTSGrid.OptimizeMode = SourceGrid.CellOptimizeMode.ForRowsCount;
            this._adaptiveTSGrid.Orientation = PrileRix.TSTableOrientation.Normal;
            this._adaptiveTSGrid.RenderStyle = TSGrid.Renderer.RenderingStyle.Dull;
            this._adaptiveTSGrid.SelectionMode = SourceGrid.GridSelectionMode.Column;
            this._adaptiveTSGrid.Size = new System.Drawing.Size(173, 155);
            this._adaptiveTSGrid.TabIndex = 0;
            this._adaptiveTSGrid.TabStop = true;
            this._adaptiveTSGrid.ToolTipText = "";
            this._adaptiveTSGrid.UpdateMode = PrileRix.TSUpdateMode.UpdatesData;
            // 
            // TSGridView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._adaptiveTSGrid);
            this.Name = "TSGridView";
            this.Size = new System.Drawing.Size(173, 155);
            this.ResumeLayout(false);

        }

        #endregion

        private TSGrid.Adaptive.AdaptiveTSGrid _adaptiveTSGrid;

    }
}
