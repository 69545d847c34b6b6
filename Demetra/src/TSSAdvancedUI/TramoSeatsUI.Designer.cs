using System;
using Nevron.UI.WinForm.Controls;

namespace TSSAdvancedUI
{
    partial class TramoSeatsUI
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private NTreeView rsltNavigator;
        private NSplitter nSplitter1;
        private NUIPanel rsltPanel;
        private NContextMenu nTramoMenu;
        private NCommand rPolicy;
        private NCommand nRParameters;
        private NCommand nROutliers;
        private NCommand nRComplete;
        private NContextMenu nTreeOptionMenu;
        private NCommand nCommandVisibleNodes;
        private NCommand nCommandvisiblenodes2;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private NPrileRix.TSMonikerView tsMonikerView;
        private System.Windows.Forms.Label nSpec;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                RemoveDocument();
                if (components != null)
                {
                    components.Dispose();
                }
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
            this.rsltNavigator = new Nevron.UI.WinForm.Controls.NTreeView();
            this.nSplitter1 = new Nevron.UI.WinForm.Controls.NSplitter();
            this.rsltPanel = new Nevron.UI.WinForm.Controls.NUIPanel();
            this.nTramoMenu = new Nevron.UI.WinForm.Controls.NContextMenu();
            this.rPolicy = new Nevron.UI.WinForm.Controls.NCommand();
            this.nRParameters = new Nevron.UI.WinForm.Controls.NCommand();
            this.nROutliers = new Nevron.UI.WinForm.Controls.NCommand();
            this.nRComplete = new Nevron.UI.WinForm.Controls.NCommand();
            this.nCommandvisiblenodes2 = new Nevron.UI.WinForm.Controls.NCommand();
            this.nTreeOptionMenu = new Nevron.UI.WinForm.Controls.NContextMenu();
            this.nCommandVisibleNodes = new Nevron.UI.WinForm.Controls.NCommand();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.nSpec = new System.Windows.Forms.Label();
            this.tsMonikerView = new NPrileRix.TSMonikerView();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // rsltNavigator
            // 
            this.rsltNavigator.AllowDrop = true;
            this.rsltNavigator.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rsltNavigator.CustomDraw = false;
            this.rsltNavigator.Dock = System.Windows.Forms.DockStyle.Left;
            this.rsltNavigator.HideSelection = false;
            this.rsltNavigator.LineColor = System.Drawing.SystemColors.ControlDark;
            this.rsltNavigator.Location = new System.Drawing.Point(0, 15);
            this.rsltNavigator.Name = "rsltNavigator";
            this.rsltNavigator.Size = new System.Drawing.Size(150, 331);
            this.rsltNavigator.TabIndex = 1;
            this.rsltNavigator.MouseUp += new System.Windows.Forms.MouseEventHandler(this.rsltNavigator_MouseUp);
            this.rsltNavigator.DragDrop += new System.Windows.Forms.DragEventHandler(this.rsltNavigator_DragDrop);
            this.rsltNavigator.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.rsltNavigator_AfterSelect);
            this.rsltNavigator.DragEnter += new System.Windows.Forms.DragEventHandler(this.rsltNavigator_DragEnter);
            // 
            // nSplitter1
            // 
            this.nSplitter1.Location = new System.Drawing.Point(150, 15);
            this.nSplitter1.MinimumSize = new System.Drawing.Size(5, 34);
            this.nSplitter1.Name = "nSplitter1";
            this.nSplitter1.Size = new System.Drawing.Size(5, 331);
            this.nSplitter1.TabIndex = 2;
            this.nSplitter1.TabStop = false;
            // 
            // rsltPanel
            // 
            this.rsltPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rsltPanel.Location = new System.Drawing.Point(155, 15);
            this.rsltPanel.Name = "rsltPanel";
            this.rsltPanel.Size = new System.Drawing.Size(476, 331);
            this.rsltPanel.TabIndex = 3;
            this.rsltPanel.Text = "nuiPanel1";
            // 
            // nTramoMenu
            // 
            this.nTramoMenu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.rPolicy,
            this.nCommandvisiblenodes2});
            this.nTramoMenu.Showing += new System.ComponentModel.CancelEventHandler(this.nTramoMenu_Showing);
            // 
            // rPolicy
            // 
            this.rPolicy.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nRParameters,
            this.nROutliers,
            this.nRComplete});
            this.rPolicy.Properties.Text = "Revision policy";
            // 
            // nRParameters
            // 
            this.nRParameters.Properties.Text = "Parameters";
            this.nRParameters.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nRParameters_Click);
            // 
            // nROutliers
            // 
            this.nROutliers.Properties.Text = "Outliers";
            this.nROutliers.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nROutliers_Click);
            // 
            // nRComplete
            // 
            this.nRComplete.Properties.Text = "Complete";
            this.nRComplete.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nRComplete_Click);
            // 
            // nCommandvisiblenodes2
            // 
            this.nCommandvisiblenodes2.Properties.Text = "Visible Nodes";
            // 
            // nTreeOptionMenu
            // 
            this.nTreeOptionMenu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nCommandVisibleNodes});
            // 
            // nCommandVisibleNodes
            // 
            this.nCommandVisibleNodes.Properties.Text = "Visible Nodes";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.nSpec);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.tsMonikerView);
            this.splitContainer1.Size = new System.Drawing.Size(631, 15);
            this.splitContainer1.SplitterDistance = 147;
            this.splitContainer1.TabIndex = 5;
            // 
            // nSpec
            // 
            this.nSpec.AutoSize = true;
            this.nSpec.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nSpec.Location = new System.Drawing.Point(0, 0);
            this.nSpec.Name = "nSpec";
            this.nSpec.Size = new System.Drawing.Size(35, 13);
            this.nSpec.TabIndex = 0;
            this.nSpec.Text = "Spec:";
            // 
            // tsMonikerView
            // 
            this.tsMonikerView.AllowDrop = true;
            this.tsMonikerView.AutoSize = true;
            this.tsMonikerView.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tsMonikerView.Dock = System.Windows.Forms.DockStyle.Top;
            this.tsMonikerView.Fields = new NPrileRix.MonikerField[] {
        NPrileRix.MonikerField.Source,
        default(NPrileRix.MonikerField)};
            this.tsMonikerView.Location = new System.Drawing.Point(0, 0);
            this.tsMonikerView.Name = "tsMonikerView";
            this.tsMonikerView.Size = new System.Drawing.Size(480, 16);
            this.tsMonikerView.TabIndex = 5;
            this.tsMonikerView.ToolWindowLayout = false;
            this.tsMonikerView.TS = null;
            this.tsMonikerView.TSToolTip = PrileRix.TSToolTipType.None;
            this.tsMonikerView.ValueApparence = NPrileRix.Apparence.Label;
            this.tsMonikerView.Changed += new PrileRix.TSControlEvent(this.tsMonikerView_Changed);
            // 
            // TramoSeatsUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.rsltPanel);
            this.Controls.Add(this.nSplitter1);
            this.Controls.Add(this.rsltNavigator);
            this.Controls.Add(this.splitContainer1);
            this.Name = "TramoSeatsUI";
            this.Size = new System.Drawing.Size(631, 346);
            this.Load += new System.EventHandler(this.TramoSeatsUI_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
