/*
 * A two-list picker dialog. Set splits the given strings between an available list and a chosen
 * list. The arrow buttons move items between the two lists and re-sort the list that received
 * them. Each move ends with updateBns, which enables or disables the arrow buttons. OK copies the
 * chosen texts into Selection, and Cancel sets it to null. The caller reads Selection after the
 * dialog closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PrileRix
{
/// <summary>
/// Class that allows selection from list of items (with ordering)
/// </summary>
    public class ListSelectorDlg : System.Windows.Forms.Form
    {
        /// <summary>
        /// Null until OK or Cancel is clicked. After OK it holds the chosen texts in the chosen
        /// list's display order, and after Cancel it is null again.
        /// </summary>
        private IList<string> m_sel;

        public ListSelectorDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only inputList is cleared here, so anything already in selList stays and new chosen
        /// items are added to it.
        /// </summary>
        public void Set(IList<string> input, IList<string> sel)
        {
            inputList.Items.Clear();
            int index = 0;
            if (input != null)
            {
                foreach (string s in input)
                {
                    // When sel is null every input string goes to selList. For example, input
                    // {a,b} with sel null puts both on the chosen side, while sel {b} puts a on
                    // the available side and b on the chosen side.
                    if (sel != null && !sel.Contains(s))
                    {
                        ListViewItem item = new ListViewItem(s);
                        // The Tag records the item's position in input, counted across both lists,
                        // so with input {a,b,c} the tags are 0, 1 and 2.
                        item.Tag = index++;
                        inputList.Items.Add(item);
                    }
                    else
                    {
                        ListViewItem item = new ListViewItem(s);
                        item.Tag = index++;
                        selList.Items.Add(item);
                    }
                }
            }
            // Each list gets its own ItemSorter, which the later Sort calls use to re-order items
            // after a move.
            inputList.Sorting = SortOrder.Ascending;
            inputList.ListViewItemSorter = new ItemSorter();
            selList.Sorting = SortOrder.Ascending;
            selList.ListViewItemSorter = new ItemSorter();
        }

        /// <summary>
        /// Returns null if the dialog was cancelled or closed without OK.
        /// </summary>
        public IList<string> Selection
        {
            get { return m_sel; }
        }

        /// <summary>
        /// Moves the items selected in inputList into selList. The same ListViewItem objects are
        /// moved rather than copied, so their Tag values go with them.
        /// </summary>
        private void addOneBn_Click(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection it = inputList.SelectedItems;
            foreach (ListViewItem item in it)
            {
                inputList.Items.Remove(item);
                selList.Items.Add(item);
            }
            // Appended items land at the end, so the list is re-sorted to restore its order.
            selList.Sort();
            updateBns();
        }

        private void addAllBn_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in inputList.Items)
            {
                inputList.Items.Remove(item);
                selList.Items.Add(item);
            }
            selList.Sort();
            updateBns();
        }

        private void removeOneBn_Click(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection it = selList.SelectedItems;
            foreach (ListViewItem item in it)
            {
                selList.Items.Remove(item);
                inputList.Items.Add(item);
            }
            inputList.Sort();
            updateBns();
        }

        private void removeAllBn_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in selList.Items)
            {
                selList.Items.Remove(item);
                inputList.Items.Add(item);
            }
            inputList.Sort();
            updateBns();
        }

        /// <summary>
        /// The button's DialogResult is also Cancel, so ShowDialog reports Cancel.
        /// </summary>
        private void cancelBn_Click(object sender, EventArgs e)
        {
            m_sel = null;
            Close();
        }

        private void okBn_Click(object sender, EventArgs e)
        {
            // A new list is built on every OK click, so a list returned by an earlier OK is not
            // changed.
            m_sel = new List<string>();
            foreach (ListViewItem item in selList.Items)
            {
                m_sel.Add(item.Text);
            }
            Close();
        }

        private void inputList_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateBns();
        }

        private void selList_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateBns();
        }

        /// <summary>
        /// The "all" arrows depend on how many items a list holds. The single arrows depend on how
        /// many are selected in it.
        /// </summary>
        private void updateBns()
        {
            addAllBn.Enabled = (inputList.Items.Count > 0);
            removeAllBn.Enabled = (selList.Items.Count > 0);
            addOneBn.Enabled = (inputList.SelectedItems.Count > 0);
            removeOneBn.Enabled = (selList.SelectedItems.Count > 0);
        }

        #region vars

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button okBn;
        private System.Windows.Forms.Button cancelBn;
        private System.Windows.Forms.Button addOneBn;
        private System.Windows.Forms.Button addAllBn;
        private System.Windows.Forms.Button removeOneBn;
        private System.Windows.Forms.Button removeAllBn;
        private System.Windows.Forms.ListView inputList;
        private System.Windows.Forms.ListView selList;

        #endregion

        #region Windows

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes components only when called from Dispose, not from a finaliser.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.okBn = new System.Windows.Forms.Button();
            this.cancelBn = new System.Windows.Forms.Button();
            this.addOneBn = new System.Windows.Forms.Button();
            this.addAllBn = new System.Windows.Forms.Button();
            this.removeOneBn = new System.Windows.Forms.Button();
            this.removeAllBn = new System.Windows.Forms.Button();
            this.inputList = new System.Windows.Forms.ListView();
            this.selList = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // okBn
            // 
            this.okBn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okBn.Location = new System.Drawing.Point(354, 193);
            this.okBn.Name = "okBn";
            this.okBn.Size = new System.Drawing.Size(53, 23);
            this.okBn.TabIndex = 4;
            this.okBn.Text = "OK";
            this.okBn.UseVisualStyleBackColor = true;
            this.okBn.Click += new System.EventHandler(this.okBn_Click);
            // 
            // cancelBn
            // 
            this.cancelBn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBn.Location = new System.Drawing.Point(292, 193);
            this.cancelBn.Name = "cancelBn";
            this.cancelBn.Size = new System.Drawing.Size(56, 23);
            this.cancelBn.TabIndex = 5;
            this.cancelBn.Text = "Cancel";
            this.cancelBn.UseVisualStyleBackColor = true;
            this.cancelBn.Click += new System.EventHandler(this.cancelBn_Click);
            // 
            // addOneBn
            // 
            this.addOneBn.Location = new System.Drawing.Point(193, 17);
            this.addOneBn.Name = "addOneBn";
            this.addOneBn.Size = new System.Drawing.Size(35, 23);
            this.addOneBn.TabIndex = 8;
            this.addOneBn.Text = ">";
            this.addOneBn.UseVisualStyleBackColor = true;
            this.addOneBn.Click += new System.EventHandler(this.addOneBn_Click);
            // 
            // addAllBn
            // 
            this.addAllBn.Location = new System.Drawing.Point(192, 46);
            this.addAllBn.Name = "addAllBn";
            this.addAllBn.Size = new System.Drawing.Size(36, 23);
            this.addAllBn.TabIndex = 9;
            this.addAllBn.Text = ">>";
            this.addAllBn.UseVisualStyleBackColor = true;
            this.addAllBn.Click += new System.EventHandler(this.addAllBn_Click);
            // 
            // removeOneBn
            // 
            this.removeOneBn.Location = new System.Drawing.Point(193, 122);
            this.removeOneBn.Name = "removeOneBn";
            this.removeOneBn.Size = new System.Drawing.Size(35, 23);
            this.removeOneBn.TabIndex = 10;
            this.removeOneBn.Text = "<";
            this.removeOneBn.UseVisualStyleBackColor = true;
            this.removeOneBn.Click += new System.EventHandler(this.removeOneBn_Click);
            // 
            // removeAllBn
            // 
            this.removeAllBn.Location = new System.Drawing.Point(193, 151);
            this.removeAllBn.Name = "removeAllBn";
            this.removeAllBn.Size = new System.Drawing.Size(35, 23);
            this.removeAllBn.TabIndex = 11;
            this.removeAllBn.Text = "<<";
            this.removeAllBn.UseVisualStyleBackColor = true;
            this.removeAllBn.Click += new System.EventHandler(this.removeAllBn_Click);
            // 
            // inputList
            // 
            this.inputList.Location = new System.Drawing.Point(12, 17);
            this.inputList.Name = "inputList";
            this.inputList.Size = new System.Drawing.Size(173, 160);
            this.inputList.TabIndex = 12;
            this.inputList.UseCompatibleStateImageBehavior = false;
            this.inputList.View = System.Windows.Forms.View.List;
            this.inputList.SelectedIndexChanged += new System.EventHandler(this.inputList_SelectedIndexChanged);
            // 
            // selList
            // 
            this.selList.Location = new System.Drawing.Point(236, 17);
            this.selList.Name = "selList";
            this.selList.Size = new System.Drawing.Size(173, 160);
            this.selList.TabIndex = 13;
            this.selList.UseCompatibleStateImageBehavior = false;
            this.selList.View = System.Windows.Forms.View.List;
            this.selList.SelectedIndexChanged += new System.EventHandler(this.selList_SelectedIndexChanged);
            // 
            // ListSelectorDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(421, 228);
            this.Controls.Add(this.selList);
            this.Controls.Add(this.inputList);
            this.Controls.Add(this.removeAllBn);
            this.Controls.Add(this.removeOneBn);
            this.Controls.Add(this.addAllBn);
            this.Controls.Add(this.addOneBn);
            this.Controls.Add(this.okBn);
            this.Controls.Add(this.cancelBn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ListSelector";
            this.Text = "ListSelector";
            this.ResumeLayout(false);

        }
        #endregion

        #endregion

    }
}
