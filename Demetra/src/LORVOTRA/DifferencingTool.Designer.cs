namespace LORVOTRA
{
    partial class DifferencingTool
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
            this.tsMonikerView1 = new NPrileRix.TSMonikerView();
            this.nToolbar1 = new Nevron.UI.WinForm.Controls.NToolbar();
            this.nregOrder = new Nevron.UI.WinForm.Controls.NComboBoxCommand();
            this.nseasOrder = new Nevron.UI.WinForm.Controls.NComboBoxCommand();
            this.nAuto = new Nevron.UI.WinForm.Controls.NCommand();
            this.nComboBoxCommand1 = new Nevron.UI.WinForm.Controls.NComboBoxCommand();
            this.differencedSeries = new LORVOTRA.DifferencedSeries();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.tsMonikerView1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.nToolbar1);
            this.splitContainer1.Size = new System.Drawing.Size(399, 27);
            this.splitContainer1.SplitterDistance = 195;
            this.splitContainer1.TabIndex = 3;
            // 
            // tsMonikerView1
            // 
            this.tsMonikerView1.AllowDrop = true;
            this.tsMonikerView1.AutoSize = true;
            this.tsMonikerView1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tsMonikerView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tsMonikerView1.Fields = new NPrileRix.MonikerField[1];
            this.tsMonikerView1.Location = new System.Drawing.Point(0, 0);
            this.tsMonikerView1.Name = "tsMonikerView1";
            this.tsMonikerView1.Size = new System.Drawing.Size(195, 27);
            this.tsMonikerView1.TabIndex = 2;
            this.tsMonikerView1.ToolWindowLayout = false;
            this.tsMonikerView1.TS = null;
            this.tsMonikerView1.TSToolTip = PrileRix.TSToolTipType.Name;
            this.tsMonikerView1.ValueApparence = NPrileRix.Apparence.TextBox;
            this.tsMonikerView1.Changed += new PrileRix.TSControlEvent(this.tsMonikerView1_Changed);
            // 
            // nToolbar1
            // 
            this.nToolbar1.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nregOrder,
            this.nseasOrder,
            this.nAuto});
            this.nToolbar1.Dock = System.Windows.Forms.DockStyle.Top;
            this.nToolbar1.Location = new System.Drawing.Point(0, 0);
            this.nToolbar1.Name = "nToolbar1";
            this.nToolbar1.Size = new System.Drawing.Size(192, 26);
            this.nToolbar1.Text = "nToolbar1";
            // 
            // nregOrder
            // 
            this.nregOrder.ControlText = "Reg:";
            this.nregOrder.ListProperties.ColumnOnLeft = false;
            this.nregOrder.PrefferedWidth = 60;
            this.nregOrder.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.ShowWhenNeeded;
            this.nregOrder.Properties.Style = Nevron.UI.WinForm.Controls.CommandStyle.Flat;
            this.nregOrder.Properties.Text = "Regular";
            this.nregOrder.Properties.TooltipText = "Regular";
            this.nregOrder.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nregOrder_Click);
            // 
            // nseasOrder
            // 
            this.nseasOrder.ControlText = "Seas:";
            this.nseasOrder.ListProperties.ColumnOnLeft = false;
            this.nseasOrder.PrefferedWidth = 60;
            this.nseasOrder.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.ShowWhenNeeded;
            this.nseasOrder.Properties.Style = Nevron.UI.WinForm.Controls.CommandStyle.Flat;
            this.nseasOrder.Properties.Text = "Seas.";
            this.nseasOrder.Properties.TooltipText = "Seasonal";
            this.nseasOrder.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nseasOrder_Click);
            // 
            // nAuto
            // 
            this.nAuto.Properties.Style = Nevron.UI.WinForm.Controls.CommandStyle.Flat;
            this.nAuto.Properties.Text = "Estimate";
            this.nAuto.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nAuto_Click);
            // 
            // nComboBoxCommand1
            // 
            this.nComboBoxCommand1.ControlText = "";
            this.nComboBoxCommand1.PrefferedWidth = 60;
            this.nComboBoxCommand1.Properties.ShowArrowStyle = Nevron.UI.WinForm.Controls.ShowArrowStyle.ShowWhenNeeded;
            this.nComboBoxCommand1.Properties.Text = "Regular";
            // 
            // differencedSeries
            // 
            this.differencedSeries.Dock = System.Windows.Forms.DockStyle.Fill;
            this.differencedSeries.Location = new System.Drawing.Point(0, 27);
            this.differencedSeries.Name = "differencedSeries";
            this.differencedSeries.Size = new System.Drawing.Size(399, 274);
            this.differencedSeries.TabIndex = 4;
            // 
            // DifferencingTool
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.differencedSeries);
            this.Controls.Add(this.splitContainer1);
            this.Name = "DifferencingTool";
            this.Size = new System.Drawing.Size(399, 301);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private NPrileRix.TSMonikerView tsMonikerView1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private Nevron.UI.WinForm.Controls.NToolbar nToolbar1;
        private Nevron.UI.WinForm.Controls.NComboBoxCommand nregOrder;
        private Nevron.UI.WinForm.Controls.NComboBoxCommand nseasOrder;
        private Nevron.UI.WinForm.Controls.NComboBoxCommand nComboBoxCommand1;
        private Nevron.UI.WinForm.Controls.NCommand nAuto;
        private DifferencedSeries differencedSeries;
    }
}
