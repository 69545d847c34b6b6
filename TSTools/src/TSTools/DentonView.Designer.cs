namespace TSTools
{
  partial class DentonView
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
      this.splitContainer1 = new System.Windows.Forms.SplitContainer();
      this.splitContainer2 = new System.Windows.Forms.SplitContainer();
      this.tsInput = new NPrileRix.TSChart();
      this.tsDel = new NPrileRix.TSChart();
      this.algProperties = new System.Windows.Forms.PropertyGrid();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      this.splitContainer2.Panel1.SuspendLayout();
      this.splitContainer2.Panel2.SuspendLayout();
      this.splitContainer2.SuspendLayout();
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
      this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
      // 
      // splitContainer1.Panel2
      // 
      this.splitContainer1.Panel2.Controls.Add(this.algProperties);
      this.splitContainer1.Size = new System.Drawing.Size(356, 246);
      this.splitContainer1.SplitterDistance = 233;
      this.splitContainer1.TabIndex = 1;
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
      this.splitContainer2.Panel1.Controls.Add(this.tsInput);
      // 
      // splitContainer2.Panel2
      // 
      this.splitContainer2.Panel2.Controls.Add(this.tsDel);
      this.splitContainer2.Size = new System.Drawing.Size(233, 246);
      this.splitContainer2.SplitterDistance = 160;
      this.splitContainer2.TabIndex = 1;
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
      this.tsInput.Size = new System.Drawing.Size(233, 160);
      this.tsInput.TabIndex = 0;
      this.tsInput.ToolWindowLayout = false;
      this.tsInput.TSToolTip = PrileRix.TSToolTipType.None;
      this.tsInput.UpdateMode = PrileRix.TSUpdateMode.Replace;
      this.tsInput.Changed += new PrileRix.TSControlEvent(this.tsInput_Changed);
      // 
      // tsDel
      // 
      this.tsDel.AllowDrop = true;
      this.tsDel.ColorScheme = new System.Drawing.Color[] {
        System.Drawing.Color.Black,
        System.Drawing.Color.Blue,
        System.Drawing.Color.Red,
        System.Drawing.Color.Green,
        System.Drawing.Color.Gray,
        System.Drawing.Color.LightBlue,
        System.Drawing.Color.Orange,
        System.Drawing.Color.LightGreen};
      this.tsDel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tsDel.Location = new System.Drawing.Point(0, 0);
      this.tsDel.Name = "tsCycle";
      this.tsDel.Size = new System.Drawing.Size(233, 82);
      this.tsDel.TabIndex = 0;
      this.tsDel.ToolWindowLayout = false;
      this.tsDel.TSToolTip = PrileRix.TSToolTipType.None;
      this.tsDel.UpdateMode = PrileRix.TSUpdateMode.Append;
      // 
      // algProperties
      // 
      this.algProperties.Dock = System.Windows.Forms.DockStyle.Fill;
      this.algProperties.Location = new System.Drawing.Point(0, 0);
      this.algProperties.Name = "algProperties";
      this.algProperties.Size = new System.Drawing.Size(119, 246);
      this.algProperties.TabIndex = 0;
      this.algProperties.ToolbarVisible = false;
      this.algProperties.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.algProperties_PropertyValueChanged);
      // 
      // DentonView
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.splitContainer1);
      this.Name = "DentonView";
      this.Size = new System.Drawing.Size(356, 246);
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel2.ResumeLayout(false);
      this.splitContainer1.ResumeLayout(false);
      this.splitContainer2.Panel1.ResumeLayout(false);
      this.splitContainer2.Panel2.ResumeLayout(false);
      this.splitContainer2.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.SplitContainer splitContainer1;
    private System.Windows.Forms.SplitContainer splitContainer2;
    private NPrileRix.TSChart tsInput;
    private NPrileRix.TSChart tsDel;
    private System.Windows.Forms.PropertyGrid algProperties;
  }
}
