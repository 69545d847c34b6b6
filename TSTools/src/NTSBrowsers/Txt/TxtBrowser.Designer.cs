namespace NTSBrowsers.Txt
{
    partial class TxtBrowser
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private global::System.ComponentModel.IContainer components = null;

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
            this.nToolbar1 = new Nevron.UI.WinForm.Controls.NToolbar();
            this.nOpen = new Nevron.UI.WinForm.Controls.NCommand();
            this.nOptions = new Nevron.UI.WinForm.Controls.NCommand();
            this.openFileDialog = new global::System.Windows.Forms.OpenFileDialog();
            this.tsTree = new PrileRix.TSTree();
            this.SuspendLayout();
            // 
            // nToolbar1
            // 
            this.nToolbar1.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nOpen,
            this.nOptions});
            this.nToolbar1.Dock = global::System.Windows.Forms.DockStyle.Top;
            this.nToolbar1.HasGripper = false;
            this.nToolbar1.Location = new global::System.Drawing.Point(0, 0);
            this.nToolbar1.Name = "nToolbar1";
            this.nToolbar1.Size = new global::System.Drawing.Size(48, 26);
            this.nToolbar1.Text = "nToolbar1";
            // 
            // nOpen
            // 
            this.nOpen.Properties.ImageInfo.Image = global::TSTools.Properties.Resources.add;
            this.nOpen.Properties.Style = Nevron.UI.WinForm.Controls.CommandStyle.ImageAndText;
            this.nOpen.Properties.Text = "Open";
            this.nOpen.Properties.TooltipText = "Open";
            this.nOpen.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nOpen_Click);
            // 
            // nOptions
            // 
            this.nOptions.Enabled = false;
            this.nOptions.Properties.ImageInfo.Image = global::TSTools.Properties.Resources.gear;
            this.nOptions.Properties.Style = Nevron.UI.WinForm.Controls.CommandStyle.ImageAndText;
            this.nOptions.Properties.Text = "Options...";
            this.nOptions.Properties.TooltipText = "Options";
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "xml";
            this.openFileDialog.FileName = "openFileDialog";
            this.openFileDialog.Filter = "xml files|*.xml|All files|*.*";
            // 
            // tsTree
            // 
            this.tsTree.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.tsTree.Location = new global::System.Drawing.Point(0, 26);
            this.tsTree.Name = "tsTree";
            this.tsTree.Size = new global::System.Drawing.Size(290, 312);
            this.tsTree.TabIndex = 5;
            this.tsTree.ProcessTSCollection += new PrileRix.TSCollectionEventUI(this.tsTree_ProcessTSCollection);
            this.tsTree.SelectedTS += new PrileRix.TSEventUI(this.tsTree_SelectedTS);
            this.tsTree.ProcessTS += new PrileRix.TSEventUI(this.tsTree_ProcessTS);
            this.tsTree.SelectedTSCollection += new PrileRix.TSCollectionEventUI(this.tsTree_SelectedTSCollection);
            // 
            // TxtBrowser
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tsTree);
            this.Controls.Add(this.nToolbar1);
            this.Name = "TxtBrowser";
            this.Size = new global::System.Drawing.Size(290, 338);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private global::System.Windows.Forms.OpenFileDialog openFileDialog;
        private Nevron.UI.WinForm.Controls.NToolbar nToolbar1;
        private Nevron.UI.WinForm.Controls.NCommand nOpen;
        private Nevron.UI.WinForm.Controls.NCommand nOptions;
        private PrileRix.TSTree tsTree;
    }
}
