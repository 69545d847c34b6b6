namespace NTSBrowsers.Excel
{
    partial class ExcelBrowser
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.treeView1 = new Nevron.UI.WinForm.Controls.NTreeView();
            this.nToolbar1 = new Nevron.UI.WinForm.Controls.NToolbar();
            this.nContextMenu1 = new Nevron.UI.WinForm.Controls.NContextMenu();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.AllowDrop = true;
            this.treeView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.HideSelection = false;
            this.treeView1.LineColor = System.Drawing.Color.FromArgb(127, 127, 127);
            this.treeView1.Location = new System.Drawing.Point(0, 20);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(314, 288);
            this.treeView1.TabIndex = 0;
            this.treeView1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseUp);
            this.treeView1.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeView1_DragDrop);
            this.treeView1.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeView1_DragEnter);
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
            // ExcelBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeView1);
            this.Controls.Add(this.nToolbar1);
            this.Name = "ExcelBrowser";
            this.Size = new System.Drawing.Size(314, 308);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Nevron.UI.WinForm.Controls.NTreeView treeView1;
        private Nevron.UI.WinForm.Controls.NToolbar nToolbar1;
        private Nevron.UI.WinForm.Controls.NContextMenu nContextMenu1;
    }
}
