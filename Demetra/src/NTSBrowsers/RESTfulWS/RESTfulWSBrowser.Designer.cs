namespace NTSBrowsers.RESTfulWS {
    partial class RESTfulWSBrowser {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent() {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.nTreeView1 = new Nevron.UI.WinForm.Controls.NTreeView();
            this.nToolbar1 = new Nevron.UI.WinForm.Controls.NToolbar();
            this.nListView1 = new Nevron.UI.WinForm.Controls.NListView();
            this.Series = new System.Windows.Forms.ColumnHeader();
            this.nContextMenu1 = new Nevron.UI.WinForm.Controls.NContextMenu();
            this.copyLinkCmd = new Nevron.UI.WinForm.Controls.NCommand();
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
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.nTreeView1);
            this.splitContainer1.Panel1.Controls.Add(this.nToolbar1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.nListView1);
            this.splitContainer1.Size = new System.Drawing.Size(483, 398);
            this.splitContainer1.SplitterDistance = 261;
            this.splitContainer1.TabIndex = 0;
            // 
            // nTreeView1
            // 
            this.nTreeView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.nTreeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nTreeView1.HideSelection = false;
            this.nTreeView1.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
            this.nTreeView1.Location = new System.Drawing.Point(0, 20);
            this.nTreeView1.Name = "nTreeView1";
            this.nTreeView1.ShowRootLines = false;
            this.nTreeView1.Size = new System.Drawing.Size(483, 241);
            this.nTreeView1.TabIndex = 0;
            this.nTreeView1.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.nTreeView1_NodeMouseDoubleClick);
            this.nTreeView1.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.nTreeView1_ItemDrag);
            // 
            // nToolbar1
            // 
            this.nToolbar1.Dock = System.Windows.Forms.DockStyle.Top;
            this.nToolbar1.HasGripper = false;
            this.nToolbar1.Location = new System.Drawing.Point(0, 0);
            this.nToolbar1.Name = "nToolbar1";
            this.nToolbar1.Size = new System.Drawing.Size(20, 20);
            this.nToolbar1.Text = "nToolbar1";
            // 
            // nListView1
            // 
            this.nListView1.AlternateRowColorBackColor = System.Drawing.Color.Empty;
            this.nListView1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(245)))), ((int)(((byte)(245)))));
            this.nListView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Series});
            this.nListView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nListView1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.nListView1.HideSelection = false;
            this.nListView1.Location = new System.Drawing.Point(0, 0);
            this.nListView1.MultiSelect = false;
            this.nListView1.Name = "nListView1";
            this.nListView1.Size = new System.Drawing.Size(483, 133);
            this.nListView1.TabIndex = 0;
            this.nListView1.UseCompatibleStateImageBehavior = false;
            this.nListView1.View = System.Windows.Forms.View.Details;
            this.nListView1.SelectedIndexChanged += new System.EventHandler(this.nListView1_SelectedIndexChanged);
            this.nListView1.DoubleClick += new System.EventHandler(this.nListView1_DoubleClick);
            this.nListView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.nListView1_MouseDown);
            this.nListView1.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.nListView1_ItemDrag);
            // 
            // Series
            // 
            this.Series.Text = "Series";
            this.Series.Width = 417;
            // 
            // nContextMenu1
            // 
            this.nContextMenu1.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.copyLinkCmd});
            // 
            // copyLinkCmd
            // 
            this.copyLinkCmd.Properties.ImageInfo.Image = global::Demetra.Properties.Resources.chain_small;
            this.copyLinkCmd.Properties.Text = "Copy TimeSeries link";
            this.copyLinkCmd.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.copyLinkCmd_Click);
            // 
            // RESTfulWSBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "RESTfulWSBrowser";
            this.Size = new System.Drawing.Size(483, 398);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private Nevron.UI.WinForm.Controls.NTreeView nTreeView1;
        private Nevron.UI.WinForm.Controls.NToolbar nToolbar1;
        private Nevron.UI.WinForm.Controls.NContextMenu nContextMenu1;
        private Nevron.UI.WinForm.Controls.NCommand copyLinkCmd;
        private Nevron.UI.WinForm.Controls.NListView nListView1;
        private System.Windows.Forms.ColumnHeader Series;
    }
}
