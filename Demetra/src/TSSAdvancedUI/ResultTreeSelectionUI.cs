/*
 * Shows a checkbox tree of result items for one seasonal-adjustment method and records which items
 * the user leaves unticked. Init stores the caller's list and the method, then InitTree fills the
 * tree through that method's BuildTree. While the dialog is open, unticking a node grays its
 * descendants through DisableNodes, and BeforeCheck refuses clicks on gray nodes. Ticking a node
 * clears the gray again through EnableNodes. On OK the shared list is cleared and refilled with
 * the name of every unchecked node, and the dialog closes with an OK result. Init must be called
 * before the form is shown.
 */
using System.Collections.Generic;
namespace TSSAdvancedUI
{
    using Nevron.UI.WinForm.Controls;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using SA = CylaTec.SeasonalAdjustment;

    public class ResultTreeSelectionUI : NForm
	{
        private IContainer components;
        private NButton nButtonCancel;
        private NButton nButtonOK;
        private NTreeView nTreeView1;
        private NUIPanel nuiPanel1;
        private NUIPanel nuiPanel2;

		public ResultTreeSelectionUI()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
        internal SA.SAProcessing.SAMethod m_SaMethod;
        public List<string> m_DisabledItems;
        /// <summary>
        /// Expects a non-null list, because OK clears it and then adds to it.
        /// </summary>
        public void Init(SA.SAProcessing.SAMethod method, List<string> DisabledItems)
        {
            m_DisabledItems = DisabledItems;
            this.m_SaMethod = method;
            Text = "Show/Hide result-" + m_SaMethod.ToString(); 
            InitTree();
        }
        private void InitTree()
        {
            // Methods other than these three leave the tree empty, so OK then returns an empty
            // list.
            if (m_SaMethod == SA.SAProcessing.SAMethod.TramoSeats)
            {
                TramoSeatsUI.BuildTree(nTreeView1, m_DisabledItems);
            }
            else if (m_SaMethod == SA.SAProcessing.SAMethod.X12)
            {
                X12UI.BuildTree(nTreeView1, m_DisabledItems);
            }
            else if (m_SaMethod == SA.SAProcessing.SAMethod.X13)
            {
                X13UI.BuildTree(nTreeView1, m_DisabledItems);
            }
        }

        private void nButtonOK_Click(object sender, EventArgs e)
        {
            // This is the same list object handed to Init, so the caller sees the new hidden items
            // through its own reference.
            m_DisabledItems.Clear();
            foreach (TreeNode n in nTreeView1.Nodes)
            {
                GetDisabledItems(n);
            }
            // The gray pass is run again from each root using the final checked states, so every
            // node under an unchecked or gray parent is left gray.
            foreach (TreeNode n in nTreeView1.Nodes)
            {
                DisableNodes(n, Color.LightGray);
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        /// <summary>
        /// Children are visited before their parent. Only the Checked state counts, so an unchecked
        /// node is listed even when it is grayed.
        /// </summary>
        private void GetDisabledItems(TreeNode node)
        {
            foreach (TreeNode n in node.Nodes)
            {
                GetDisabledItems(n);
            }
            if (!node.Checked)
            {
                m_DisabledItems.Add(node.Name);
            }
        }

        /// <summary>
        /// Only the toggled node's children are walked. The node itself keeps its own colour, which
        /// is gray only if its own parent is unchecked or gray.
        /// </summary>
        private void nTreeView1_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Checked)
            {
                foreach (TreeNode n in e.Node.Nodes)
                {
                    EnableNodes(n, nTreeView1.BackColor);
                }
            }
            else
            {
                foreach (TreeNode n in e.Node.Nodes)
                {
                    DisableNodes(n, Color.LightGray);
                }
            }
        }

        /// <summary>
        /// Gray marks a node under an unchecked ancestor, so it cannot be toggled until that
        /// ancestor is ticked again.
        /// </summary>
        private void nTreeView1_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            if (e.Node.BackColor == Color.LightGray)
            {
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Root nodes are never grayed. A node grays when its parent is unchecked or already gray,
        /// and the walk continues into every child either way.
        /// </summary>
        private void DisableNodes(TreeNode node, Color color)
        {
            if (node.Parent != null)
            {
                // For example, with an unchecked root, its child grays. A checked grandchild also
                // grays, because its parent is now gray.
                if (!node.Parent.Checked || node.Parent.BackColor==color)
                {
                    node.BackColor = color;
                }
            }
            foreach (TreeNode n in node.Nodes)
            {
                DisableNodes(n, color);
            }
        }

        /// <summary>
        /// Descent stops at a node whose parent is unchecked, so the subtree under any unticked
        /// node stays gray.
        /// </summary>
        private void EnableNodes(TreeNode node, Color color)
        {
            if (node.Parent != null)
            {
                if (node.Parent.Checked)
                {
                    // Restores the colour to the tree's own background, which BeforeCheck does not
                    // block.
                    node.BackColor = color;
                    foreach (TreeNode n in node.Nodes)
                    {
                        EnableNodes(n, color);
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.nButtonCancel = new NButton();
            this.nButtonOK = new NButton();
            this.nTreeView1 = new NTreeView();
            this.nuiPanel1 = new NUIPanel();
            this.nuiPanel2 = new NUIPanel();
            this.nuiPanel1.SuspendLayout();
            this.nuiPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // nButtonCancel
            // 
            this.nButtonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.nButtonCancel.DialogResult = DialogResult.Cancel;
            this.nButtonCancel.Location = new Point(139, 20);
            this.nButtonCancel.Name = "nButtonCancel";
            this.nButtonCancel.Size = new Size(75, 23);
            this.nButtonCancel.TabIndex = 0;
            this.nButtonCancel.Text = "Cancel";
            this.nButtonCancel.UseVisualStyleBackColor = false;
            // 
            // nButtonOK
            // 
            this.nButtonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.nButtonOK.DialogResult = DialogResult.OK;
            this.nButtonOK.Location = new Point(51, 20);
            this.nButtonOK.Name = "nButtonOK";
            this.nButtonOK.Size = new Size(75, 23);
            this.nButtonOK.TabIndex = 1;
            this.nButtonOK.Text = "OK";
            this.nButtonOK.UseVisualStyleBackColor = false;
            this.nButtonOK.Click += new EventHandler(this.nButtonOK_Click);
            // 
            // nTreeView1
            // 
            this.nTreeView1.BorderStyle = BorderStyle.None;
            this.nTreeView1.CheckBoxes = true;
            this.nTreeView1.Dock = DockStyle.Fill;
            this.nTreeView1.LineColor = Color.FromArgb(127, 127, 127);
            this.nTreeView1.Location = new Point(0, 0);
            this.nTreeView1.Name = "nTreeView1";
            this.nTreeView1.Size = new Size(217, 374);
            this.nTreeView1.TabIndex = 2;
            this.nTreeView1.AfterCheck += new TreeViewEventHandler(this.nTreeView1_AfterCheck);
            this.nTreeView1.BeforeCheck += new TreeViewCancelEventHandler(this.nTreeView1_BeforeCheck);
            // 
            // nuiPanel1
            // 
            this.nuiPanel1.Controls.Add(this.nTreeView1);
            this.nuiPanel1.Dock = DockStyle.Fill;
            this.nuiPanel1.Location = new Point(0, 0);
            this.nuiPanel1.Name = "nuiPanel1";
            this.nuiPanel1.Size = new Size(219, 376);
            this.nuiPanel1.TabIndex = 3;
            this.nuiPanel1.Text = "nuiPanel1";
            // 
            // nuiPanel2
            // 
            this.nuiPanel2.Controls.Add(this.nButtonOK);
            this.nuiPanel2.Controls.Add(this.nButtonCancel);
            this.nuiPanel2.Dock = DockStyle.Bottom;
            this.nuiPanel2.Location = new Point(0, 328);
            this.nuiPanel2.Name = "nuiPanel2";
            this.nuiPanel2.Size = new Size(219, 48);
            this.nuiPanel2.TabIndex = 4;
            this.nuiPanel2.Text = "nuiPanel2";
            // 
            // ResultTreeSelectionUI
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.nButtonCancel;
            this.ClientSize = new Size(219, 376);
            this.CloseButton = false;
            this.Controls.Add(this.nuiPanel2);
            this.Controls.Add(this.nuiPanel1);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ResultTreeSelectionUI";
            this.ShowCaptionImage = false;
            this.ShowIcon = false;
            this.Text = "Show / Hide result ";
            this.ToolWindow = true;
            this.nuiPanel1.ResumeLayout(false);
            this.nuiPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
