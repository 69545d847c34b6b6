namespace TSTools
{
    partial class TSExpanderView
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.PropertyGrid algProperties;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private NPrileRix.TSChart tsInput;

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
            this.algProperties = new System.Windows.Forms.PropertyGrid();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tsInput = new NPrileRix.TSChart();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // algProperties
            // 
            this.algProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.algProperties.Location = new System.Drawing.Point(0, 0);
            this.algProperties.Name = "algProperties";
            this.algProperties.Size = new System.Drawing.Size(114, 242);
            this.algProperties.TabIndex = 0;
            this.algProperties.ToolbarVisible = false;
            this.algProperties.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.algProperties_PropertyValueChanged);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tsInput);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.algProperties);
            this.splitContainer1.Size = new System.Drawing.Size(338, 242);
            this.splitContainer1.SplitterDistance = 220;
            this.splitContainer1.TabIndex = 1;
            // 
            // tsInput
            // 
            this.tsInput.AllowDrop = true;
            this.tsInput.ColorScheme = new System.Drawing.Color[] {
        System.Drawing.Color.Black,
        System.Drawing.Color.Blue,
        System.Drawing.Color.Red,
        System.Drawing.Color.Green,
        System.Drawing.Color.Gray,
        System.Drawing.Color.LightBlue,
        System.Drawing.Color.Orange,
        System.Drawing.Color.LightGreen};
            this.tsInput.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tsInput.Location = new System.Drawing.Point(0, 0);
            this.tsInput.Name = "tsInput";
            this.tsInput.Size = new System.Drawing.Size(220, 242);
            this.tsInput.TabIndex = 1;
            this.tsInput.ToolWindowLayout = false;
            this.tsInput.TSToolTip = PrileRix.TSToolTipType.LastObs;
            this.tsInput.UpdateMode = PrileRix.TSUpdateMode.Replace;
            this.tsInput.Changed += new PrileRix.TSControlEvent(this.tsInput_Changed);
            // 
            // TSExpanderView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "TSExpanderView";
            this.Size = new System.Drawing.Size(338, 242);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
