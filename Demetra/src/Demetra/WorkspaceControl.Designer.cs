namespace Demetra
{
    partial class WorkspaceControl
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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Node0");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkspaceControl));
            this.nTreeViewWKS = new Nevron.UI.WinForm.Controls.NTreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.nContextMenu1 = new Nevron.UI.WinForm.Controls.NContextMenu();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.SuspendLayout();
            // 
            // nTreeViewWKS
            // 
            this.nTreeViewWKS.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.nTreeViewWKS.CustomDraw = false;
            this.nTreeViewWKS.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nTreeViewWKS.HideSelection = false;
            this.nTreeViewWKS.ImageIndex = 0;
            this.nTreeViewWKS.ImageList = this.imageList1;
            this.nTreeViewWKS.LabelEdit = true;
            this.nTreeViewWKS.LineColor = System.Drawing.SystemColors.ControlDark;
            this.nTreeViewWKS.Location = new System.Drawing.Point(0, 0);
            this.nTreeViewWKS.Name = "nTreeViewWKS";
            treeNode1.Name = "Node0";
            treeNode1.StateImageIndex = 0;
            treeNode1.Text = "Node0";
            this.nTreeViewWKS.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1});
            this.nTreeViewWKS.SelectedImageIndex = 0;
            this.nTreeViewWKS.Size = new System.Drawing.Size(315, 462);
            this.nTreeViewWKS.StateImageList = this.imageList2;
            this.nTreeViewWKS.TabIndex = 1;
            this.nTreeViewWKS.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.nTreeViewWKS_MouseDoubleClick);
            this.nTreeViewWKS.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.nTreeViewWKS_AfterLabelEdit);
            this.nTreeViewWKS.MouseUp += new System.Windows.Forms.MouseEventHandler(this.nTreeViewWKS_MouseUp);
            this.nTreeViewWKS.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.nTreeViewWKS_NodeMouseClick);
            this.nTreeViewWKS.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.nTreeViewWKS_BeforeLabelEdit);
            this.nTreeViewWKS.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.nTreeViewWKS_ItemDrag);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "page_white.png");
            this.imageList1.Images.SetKeyName(1, "tag_blue.png");
            this.imageList1.Images.SetKeyName(2, "tag_red.png");
            this.imageList1.Images.SetKeyName(3, "blog-blue.png");
            this.imageList1.Images.SetKeyName(4, "blog.png");
            this.imageList1.Images.SetKeyName(5, "flask.png");
            this.imageList1.Images.SetKeyName(6, "cog.png");
            this.imageList1.Images.SetKeyName(7, "wooden-box-label.png");
            this.imageList1.Images.SetKeyName(8, "calendar-day.png");
            this.imageList1.Images.SetKeyName(9, "folder_wrench.png");
            this.imageList1.Images.SetKeyName(10, "large_checkmark.ico");
            this.imageList1.Images.SetKeyName(11, "flasks.png");
            this.imageList1.Images.SetKeyName(12, "blog-yellow.png");
            this.imageList1.Images.SetKeyName(13, "tag_yellow.png");
            this.imageList1.Images.SetKeyName(14, "large_magic_wand.ico");
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "medium_pencil.ico");
            this.imageList2.Images.SetKeyName(1, "File.New.ico");
            this.imageList2.Images.SetKeyName(2, "printer.ico");
            this.imageList2.Images.SetKeyName(3, "medium_refresh.ico");
            this.imageList2.Images.SetKeyName(4, "large_transmission.ico");
            this.imageList2.Images.SetKeyName(5, "floppy.ico");
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "WKS files|*.wks|All files|*.*";
            // 
            // nContextMenu1
            // 
            this.nContextMenu1.Showing += new System.ComponentModel.CancelEventHandler(this.nContextMenu1_Showing);
            // 
            // WorkspaceControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.nTreeViewWKS);
            this.DoubleBuffered = true;
            this.Name = "WorkspaceControl";
            this.Size = new System.Drawing.Size(315, 462);
            this.ResumeLayout(false);

        }

        #endregion

        private Nevron.UI.WinForm.Controls.NTreeView nTreeViewWKS;
        private Nevron.UI.WinForm.Controls.NContextMenu nContextMenu1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ImageList imageList2;
    }
}
