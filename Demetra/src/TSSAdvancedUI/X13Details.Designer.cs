namespace TSSAdvancedUI
{
    using System;

    partial class X13Details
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(X13Details));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.specProps = new System.Windows.Forms.PropertyGrid();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.x13UI = new global::TSSAdvancedUI.X13UI();
            this.applyBn = new System.Windows.Forms.ToolStripButton();
            this.restoreBn = new System.Windows.Forms.ToolStripButton();
            this.saveBn = new System.Windows.Forms.ToolStripButton();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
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
            this.splitContainer1.Panel1.Controls.Add(this.specProps);
            this.splitContainer1.Panel1.Controls.Add(this.toolStrip1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.x13UI);
            this.splitContainer1.Size = new System.Drawing.Size(527, 361);
            this.splitContainer1.SplitterDistance = 153;
            this.splitContainer1.TabIndex = 1;
            // 
            // specProps
            // 
            this.specProps.Dock = System.Windows.Forms.DockStyle.Fill;
            this.specProps.HelpBackColor = System.Drawing.SystemColors.Info;
            this.specProps.Location = new System.Drawing.Point(0, 25);
            this.specProps.Name = "specProps";
            this.specProps.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this.specProps.Size = new System.Drawing.Size(153, 336);
            this.specProps.TabIndex = 0;
            this.specProps.ToolbarVisible = false;
            this.specProps.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.specProps_PropertyValueChanged);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.applyBn,
            this.restoreBn,
            this.saveBn});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(153, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // x13UI
            // 
            this.x13UI.Dock = System.Windows.Forms.DockStyle.Fill;
            this.x13UI.Document = null;
            this.x13UI.Location = new System.Drawing.Point(0, 0);
            this.x13UI.Name = "x13UI";
            this.x13UI.Size = new System.Drawing.Size(370, 361);
            this.x13UI.TabIndex = 0;
            // 
            // applyBn
            // 
            this.applyBn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.applyBn.Image = ((System.Drawing.Image)(resources.GetObject("applyBn.Image")));
            this.applyBn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.applyBn.Name = "applyBn";
            this.applyBn.Size = new System.Drawing.Size(38, 22);
            this.applyBn.Text = "Apply";
            this.applyBn.Click += new System.EventHandler(this.applyBn_Click);
            // 
            // restoreBn
            // 
            this.restoreBn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.restoreBn.Image = ((System.Drawing.Image)(resources.GetObject("restoreBn.Image")));
            this.restoreBn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.restoreBn.Name = "restoreBn";
            this.restoreBn.Size = new System.Drawing.Size(49, 22);
            this.restoreBn.Text = "Restore";
            this.restoreBn.Click += new System.EventHandler(this.restoreBn_Click);
            // 
            // saveBn
            // 
            this.saveBn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.saveBn.Image = ((System.Drawing.Image)(resources.GetObject("saveBn.Image")));
            this.saveBn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveBn.Name = "saveBn";
            this.saveBn.Size = new System.Drawing.Size(35, 22);
            this.saveBn.Text = "Save";
            this.saveBn.Click += new System.EventHandler(this.saveBn_Click);
            // 
            // X13Details
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "X13Details";
            this.Size = new System.Drawing.Size(527, 361);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.PropertyGrid specProps;
        private TSSAdvancedUI.X13UI x13UI;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton applyBn;
        private System.Windows.Forms.ToolStripButton restoreBn;
        private System.Windows.Forms.ToolStripButton saveBn;
    }
}
