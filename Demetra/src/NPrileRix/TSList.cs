/*
 * Shows a collection of time series as a details list view, with one row per series, its TS in the
 * row's Tag, and one column per entry of m_info. Cells carry no stored text; the owner-draw
 * handler asks TSInfoTool for each value while painting, so RedrawTS only invalidates rows and
 * RedrawAll rebuilds rows and columns. Keyboard shortcuts, the context menu and drag and drop all
 * route into the inherited collection and data-transfer members, gated by the lock state, the
 * update mode and the Interactive flag. Header clicks install a TSItemComparer, and a static drag
 * owner shared by all instances stops a list from accepting its own drag.
 */
using System;
using System.Windows.Forms;
using CylaTec.Fmt;
using CylaTec.TimeSeries.SimpleTS.Series;
using PrileRix;
using Nevron.UI.WinForm.Controls;

using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Security;
using System.Security.Permissions;

namespace NPrileRix
{
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(ListBox))]
    public class TSList : ATSCollectionView, ITSList
    {

        #region fields

        private System.ComponentModel.IContainer components;
        private Nevron.UI.WinForm.Controls.NListView nList;
        private NContextMenu m_menu;
        /// <summary>
        /// Static, so shared by every TSList: it holds the list that started the current drag, and
        /// the drag handlers compare it with nList to refuse drops of a list's own items.
        /// </summary>
        private static Control g_dragowner;

        #endregion
        
        #region disposition

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.nList = new Nevron.UI.WinForm.Controls.NListView();
            this.SuspendLayout();
            // 
            // nList
            // 
            this.nList.AllowDrop = true;
            this.nList.AlternateRowColorBackColor = System.Drawing.Color.Empty;
            this.nList.BackColor = System.Drawing.Color.FromArgb(245, 245, 245);
            this.nList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nList.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            this.nList.FullRowSelect = true;
            this.nList.ItemCustomDraw = false;
            this.nList.Location = new System.Drawing.Point(0, 0);
            this.nList.Name = "nList";
            this.nList.OwnerDraw = true;
            this.nList.Size = new System.Drawing.Size(267, 366);
            this.nList.TabIndex = 0;
            this.nList.UseCompatibleStateImageBehavior = false;
            this.nList.View = System.Windows.Forms.View.Details;
            this.nList.SelectedIndexChanged += new System.EventHandler(this.nList_SelectedIndexChanged);
            this.nList.MouseUp += new System.Windows.Forms.MouseEventHandler(this.nList_MouseUp);
            this.nList.DragDrop += new System.Windows.Forms.DragEventHandler(this.nList_DragDrop);
            this.nList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.nList_ColumnClick);
            this.nList.DragEnter += new System.Windows.Forms.DragEventHandler(this.nList_DragEnter);
            this.nList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.nList_KeyDown);
            this.nList.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.nList_ItemDrag);
            this.nList.DragOver += new System.Windows.Forms.DragEventHandler(this.nList_DragOver);
            this.nList.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.nList_DrawSubItem);
            // 
            // TSList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.nList);
            this.Name = "TSList";
            this.Size = new System.Drawing.Size(267, 366);
            this.ResumeLayout(false);

        }
        #endregion

        #region constructor


        
        /// <summary>
        /// Information shown per column, in column order: column i shows m_info[i], and the
        /// painting, header and sorting code all index it by column number.
        /// </summary>
        private TSInfoType[] m_info = new TSInfoType[] { TSInfoType.Name, TSInfoType.Start, TSInfoType.End, TSInfoType.Length };
        private bool m_interactive = true;
        private bool m_ascending = true;
        /// <summary>
        /// Context-menu commands created in InitCommands; UpdateCommands toggles their enabled
        /// state.
        /// </summary>
        private NCommandContext m_copy, m_copyall, m_paste, m_remove, m_removeall, m_sel, m_sel1, m_sel2, m_sel4, m_sel12, m_order, m_unlock;
        /// <summary>
        /// Index of the last header clicked, or -1 before any click; it decides whether a click
        /// toggles the sort direction.
        /// </summary>
        private int m_lastcolumn = -1;


        public TSList()
        {
            InitializeComponent();
            InitCommands();
        }


        /// <summary>
        /// Builds the context-menu commands. Each Executed lambda forwards to a public method, so
        /// the menu and outside callers run the same code.
        /// </summary>
        private void InitCommands()
        {
            m_copy = new NCommandContext();
            m_copy.Properties.Text = "&Copy";
            m_copy.Executed += (sender, e) => CopySelection();
                        
            m_remove = new NCommandContext();
            m_remove.Properties.Text = "&Remove";
            m_remove.Executed += (sender, e) => RemoveSelection();


            m_paste = new NCommandContext();
            m_paste.Properties.Text = "&Paste";
            m_paste.Executed += (sender, e) => Paste();
                        

            m_copyall = new NCommandContext();
            m_copyall.Properties.BeginGroup = true;
            m_copyall.Properties.Text = "Copy &all";
            m_copyall.Executed += (sender, e) => CopyAll();
                                    
                        
            m_removeall = new NCommandContext();
            m_removeall.Properties.Text = "Remove al&l";
            m_removeall.Executed += (sender, e) => RemovelAll();
            

            // m_sel has no Executed handler; it only holds the four frequency commands added to it
            // below.
            m_sel = new NCommandContext();
            m_sel.Properties.Text = "&Select by frequency";
            m_sel.Properties.BeginGroup = true;

            m_sel12 = new NCommandContext();
            m_sel12.Properties.Text = "&Month";
            m_sel12.Executed += (sender, e) => SelectFrequency(12);
                        
            m_sel4 = new NCommandContext();
            m_sel4.Properties.Text = "&Quarter";
            m_sel4.Executed += (sender, e) => SelectFrequency(4);
                        
            m_sel2 = new NCommandContext();
            m_sel2.Properties.Text = "&Half-year";
            m_sel2.Executed += (sender, e) => SelectFrequency(2);
                        
            m_sel1 = new NCommandContext();
            m_sel1.Properties.Text = "&Year";
            m_sel1.Executed += (sender, e) => SelectFrequency(1);
            


            m_order = new NCommandContext();
            m_order.Properties.Text = "&Original order";
            m_order.Executed += (sender, e) => ResetOriginalOrder();
            
            m_unlock = new NCommandContext();
            m_unlock.Properties.Text = "&Unlock";
            m_unlock.Executed += (sender, e) => Unlock();

            m_sel.Contexts.AddRange(new NCommandContext[] { m_sel12, m_sel4, m_sel2, m_sel1 });


            m_menu = new NContextMenu();
            NevronHelper.AddContext(m_menu.Commands,m_copy,
                m_remove, m_paste,
                m_copyall, m_removeall,
                m_sel, m_order, m_unlock);


            // Enabled states are recomputed from the current selection, lock state and clipboard
            // each time the menu is about to show.
            m_menu.Showing += new System.ComponentModel.CancelEventHandler((object sender, CancelEventArgs e) => UpdateCommands());

        }


        /// <summary>
        /// Returns a new array on each call, holding the eight top-level commands in menu order;
        /// the frequency commands are reached through m_sel.
        /// </summary>
        public NCommandContext[] CommandContexts
        {
            get
            {
                return new NCommandContext[] { 
                    m_copy, m_remove, m_paste,
                    m_copyall, m_removeall, 
                    m_sel, m_order, m_unlock
                };
            }
        }

        public void UpdateCommands()
        {            
            // Editing counts as locked when the collection is locked, updates are off or the
            // control is not interactive. In that state only Unlock is enabled and remove,
            // remove-all and paste are disabled, while Copy stays enabled whenever rows are
            // selected.
            bool lok = m_collection.IsLocked || m_update == TSUpdateMode.None || !m_interactive;
            m_unlock.SetEnabled(lok);
            m_removeall.SetEnabled(!lok);

            bool sel = nList.SelectedItems.Count > 0;            
            m_remove.SetEnabled(sel && !lok);            
            m_copy.SetEnabled(sel);
            m_paste.SetEnabled(!lok && Clipboard.GetDataObject() != null);
        }

        #endregion

        #region events
        private void nList_KeyDown(object sender, KeyEventArgs e)
        {
            if (!m_interactive)
                return;
            switch (e.KeyCode)
            {                
                // Delete removes the selected series from the collection itself, not just from the
                // view.
                case Keys.Delete:
                    DeleteSelection();
                    e.Handled = true;
                    break;
                // Cut is copy then delete, in that order, so the copy runs while the rows are
                // still present and selected.
                case Keys.X:
                    if (e.Control)
                    {
                        CopySelection();
                        DeleteSelection();
                        e.Handled = true;
                    }
                    break;
                case Keys.C:
                    if (e.Control)
                    {
                        CopySelection();
                        e.Handled = true;
                    }
                    break;
                case Keys.V:
                    if (e.Control)
                    {
                        // The focused row index, or -1 with no focused row, is passed to Insert,
                        // which pastes through dataTransfer without using the position.
                        int index = nList.FocusedItem != null ? nList.FocusedItem.Index : -1;
                        Insert(index, Clipboard.GetDataObject());
                        e.Handled = true;
                    }
                    break;
                case Keys.W:
                    break;
            }
        }

        private void Insert(int pos, System.Windows.Forms.IDataObject iDataObject)
        {
            dataTransfer.Paste(iDataObject);
        }


        private void DeleteSelection()
        {
            m_collection.Remove(Selection);
        }
        
        
        private void nList_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // A single series is dragged as itself; several are first gathered into a new
            // collection so the drop receives one object.
            IList<TS> sel = Selection;
            if (sel == null || sel.Count == 0)
                return;
            if (sel.Count == 1)
            {
                // g_dragowner is set around DoDragDrop so this list's own drag handlers see the
                // drag as local and refuse it. It is cleared once the call returns.
                g_dragowner = nList;
                TSCollectionDataObject.DoDragDrop(nList, sel[0]);
                g_dragowner = null;
                
            }
            else
            {
                TSCollection coll = TSFactory.Instance.CreateTSCollection();
                foreach (TS ts in sel)
                {
                    coll.Add(ts);
                }
                g_dragowner = nList;
                TSCollectionDataObject.DoDragDrop(nList, coll);
                g_dragowner = null;
                
            }
        }

        private void nList_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            // The background is drawn for every cell, so columns past the end of m_info still get
            // painted, empty.
            e.DrawBackground();

            if (m_info.Length == 0)
                return;
            TS ts = e.Item.Tag as TS;
            if (ts != null)
            {
                // Column 0 always draws text, using an empty string when the info is null; other
                // columns draw only when TSInfoTool returns text.
                if (e.Header.Index == 0)
                {
                    string text = TSInfoTool.GetInfo(ts, m_info[0]) ?? string.Empty;
                    // Selected rows swap foreground and background colours to show the highlight; the
                    // background is filled first (Mono's TextRenderer paints no background colour).
                    if (e.Item.Selected)
                    {
                        using (Brush b = new SolidBrush(nList.ForeColor))
                            e.Graphics.FillRectangle(b, e.Bounds);
                        TextRenderer.DrawText(e.Graphics, text,
                          nList.Font, e.Bounds, nList.BackColor, nList.ForeColor, TextFormatFlags.WordEllipsis);
                    }
                    else
                        TextRenderer.DrawText(e.Graphics, text,
                          nList.Font, e.Bounds, nList.ForeColor, nList.BackColor, TextFormatFlags.WordEllipsis);
                }
                else if (e.Header.Index < m_info.Length)
                {
                    string text = TSInfoTool.GetInfo(ts, m_info[e.Header.Index]);
                    if (text != null)
                        TextRenderer.DrawText(e.Graphics, text,
                          nList.Font, e.Bounds, nList.ForeColor, nList.BackColor, TextFormatFlags.WordEllipsis);
                }
            }
            
            // The focus rectangle is drawn per sub-item, so a focused row gets one rectangle in
            // each column.
            if (e.Item.Focused)
            {
                e.DrawFocusRectangle(e.Bounds);
            }
        }




        private void nList_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // Copy is offered only when updates are allowed, the drag did not start in this list
            // and the list is interactive; otherwise the cursor shows that no drop is possible.
            e.Effect = (UpdateMode == TSUpdateMode.None || g_dragowner == nList || !m_interactive) ?
              DragDropEffects.None : DragDropEffects.Copy;
        }

        private void nList_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            e.Effect = (UpdateMode == TSUpdateMode.None || g_dragowner == nList || !m_interactive) ?
              DragDropEffects.None : DragDropEffects.Copy;
        }

        private void nList_DragDrop(object sender, DragEventArgs e)
        {
            if (UpdateMode == TSUpdateMode.None || g_dragowner == nList || !m_interactive)
                e.Effect = DragDropEffects.None;                        
            dataTransfer.Paste(e.Data);
        }

        private void nList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each change of the list view's selection is reported to listeners as a Selection
            // event.
            FireChanged(TSEvent.Selection);
        }
        #endregion

        #region display

        private void DisplayHeaders()
        {
            // Headers are rebuilt from m_info, one column per entry titled with the enum name;
            // with no entries the list has no columns.
            nList.Columns.Clear(); //delete all headers
            if (m_info.Length == 0)
                return;
            foreach (TSInfoType type in m_info)
            {
                nList.Columns.Add(type.ToString());
            }
            nList.Columns[0].Width = 120;  //first col always same width.
        }

        /// <summary>
        /// Cells hold no text: the item only gets one empty sub-item per extra column, and
        /// nList_DrawSubItem paints values from the Tag. A series whose data status is undefined is
        /// asked for its definition.
        /// </summary>
        private void Add(TS ts)
        {
            System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem();
            item.Tag = ts;
            for (int i = 1; i < m_info.Length; i++)
            {
                item.SubItems.Add(new ListViewItem.ListViewSubItem());
            }
            item = nList.Items.Add(item);
            if (ts.HasData == TSStatus.Undefined)
                ts.Query(TSInformationType.Definition);
        }

        /// <summary>
        /// Fills the list from the collection in one AddRange batch. Rows follow the collection's
        /// element order unless a sorter is set on the list view.
        /// </summary>
        private void Add()
        {
            if (m_collection == null || m_collection.Count==0)                    
                return;
            System.Windows.Forms.ListViewItem[] items = new System.Windows.Forms.ListViewItem[m_collection.Count];
            int k = 0;
            foreach (TS ts in m_collection.Elements())
            {
                ListViewItem item = new ListViewItem();
                item.Tag = ts;
                for (int i = 1; i < m_info.Length; i++)
                {
                    item.SubItems.Add(new ListViewItem.ListViewSubItem());
                }
                if (ts.HasData == TSStatus.Undefined)
                    ts.Query(TSInformationType.Definition);
                items[k++] = item;
            }            
            nList.Items.AddRange(items);            
        }
        
        
        /// <summary>
        /// Finds rows by comparing each Tag with ts and invalidates their rectangles, so only those
        /// rows repaint from the series' current data. A ts not in the list changes nothing.
        /// </summary>
        protected override void RedrawTS(TS ts)
        {            
            foreach (ListViewItem item in nList.Items)
            {
                if (item.Tag == ts)
                {
                    nList.Invalidate(nList.GetItemRect(item.Index));
                }
            }
        }

        /// <summary>
        /// Called after Information changes, since both the column count and the per-row sub-item
        /// count come from m_info.
        /// </summary>
        public override void RedrawAll()
        {
            nList.SuspendLayout();
            nList.Items.Clear();
            this.DisplayHeaders();
            this.Add();
            nList.ResumeLayout();
        }
        #endregion


        #region selection
    

        public override IList<TS> Selection
        {
            // Builds a new list on each read, in the list view's selected-items order; the result
            // is a snapshot and does not follow later selection changes.
            get { return this.nList.SelectedItems.Cast<ListViewItem>().Select(o => (TS)o.Tag).ToList(); }
        }

        public override void Select(IList<TS> ts, object sender)
        {
            // Otherwise the current selection is cleared and every row whose series is in ts is
            // selected; series in ts that have no row are passed over.
            if (sender == this)
                return;
            nList.SelectedIndices.Clear();
            foreach (ListViewItem item in nList.Items)
            {
                TS tmpts = item.Tag as TS;
                if (ts.Contains(tmpts))
                    item.Selected = true;                
            }    
        }
        #endregion


        #region properties

        public override Control Presentation
        {
            get
            {
                return nList;
            }
        }

        [System.ComponentModel.Category("PrileRix")]
        public bool MultiSelection
        {
            get
            {
                return nList.MultiSelect;
            }
            set
            {
                nList.MultiSelect = value;
            }
        }

        [System.ComponentModel.Category("PrileRix")]
        public bool ShowHeader
        {
            get
            {
                return nList.HeaderStyle != System.Windows.Forms.ColumnHeaderStyle.None;
            }
            set
            {
                // Shown headers are clickable, which is what lets nList_ColumnClick sort.
                nList.HeaderStyle = value ? ColumnHeaderStyle.Clickable : System.Windows.Forms.ColumnHeaderStyle.None;              
            }
        }


        [System.ComponentModel.Category("PrileRix")]
        public bool Sortable
        {
            get { return m_sortable; }
            set { m_sortable = value; }
        }



        [System.ComponentModel.Category("PrileRix")]
        public TSInfoType[] Information
        {
            // The getter returns a copy and the setter stores a clone, so editing an array passed
            // in or out does not change the columns. A null value falls back to the name column
            // alone, and every assignment rebuilds the list.
            get { return m_info.ToArray(); }
            set
            {
                m_info = value==null ? new TSInfoType[] { TSInfoType.Name } : (TSInfoType[])value.Clone();
                RedrawAll();
            }
        }

        private TSInfoType m_sortinfo = TSInfoType.Name;
        private bool m_sortable = false;

        [System.ComponentModel.Category("PrileRix")]
        public TSInfoType SortInfo
        {
            get { return m_sortinfo; }
            set
            {
                m_sortinfo = value;                
            }
        }        


        [System.ComponentModel.Category("PrileRix")]
        public bool Interactive
        {
            get { return m_interactive; }
            set { m_interactive = value; }
        }
        #endregion


        #region sorting

        private void nList_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if(!m_interactive)
                return;
            int index = e.Column;
            // Clicking the same column again flips the direction, while clicking a new column
            // keeps the current direction. For example, after column 1 has been sorted descending,
            // clicking column 2 also sorts descending. Assigning the sorter makes the ListView
            // re-sort its items.
            if (index < m_info.Length && index >= 0)
            {
                if (m_lastcolumn == e.Column)
                {
                    m_ascending = !m_ascending;
                }
                else
                    m_lastcolumn = e.Column;
                nList.ListViewItemSorter = new TSItemComparer(m_info[index], m_ascending);
            }
        }
        #endregion

        #region Menu

        /// <summary>
        /// Replaces the selection with every row whose series has data of the given frequency (12,
        /// 4, 2 or 1 from the menu); rows without data are never selected.
        /// </summary>
        public void SelectFrequency(int freq)
        {
            nList.SelectedIndices.Clear();
            foreach (ListViewItem item in nList.Items)
            {
                TS ts = item.Tag as TS;
                if (ts.TSData != null && ts.TSData.Frequency == freq)
                {
                    nList.SelectedIndices.Add(item.Index);
                }
            }
        }

        private void nList_MouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // Only the right button opens the context menu, placed at the mouse's current screen
            // position.
            if (e.Button == MouseButtons.Right)
            {
                this.m_menu.Show(Control.MousePosition);
            }
        }

        public void CopySelection()
        {
            dataTransfer.Copy(false);
        }

        /// <summary>
        /// The sorter must be cleared before refilling; with it still set, the rows added by Add
        /// would be sorted again instead of following the collection's order.
        /// </summary>
        public void ResetOriginalOrder()
        {
            nList.Items.Clear();
            nList.ListViewItemSorter = null;
            Add();
        }

        public void Paste()
        {
            dataTransfer.Paste(Clipboard.GetDataObject());
        }

        public void RemoveSelection()
        {
            m_collection.Remove(Selection);
        }

        public void RemovelAll()
        {
            m_collection.Clear();
        }

        private void nSel1_Click(object sender, CommandEventArgs e)
        {
            SelectFrequency(1);
        }

        private void nSel4_Click(object sender, CommandEventArgs e)
        {
            SelectFrequency(4);
        }

        public void Unlock()
        {
            // Only a locked collection is replaced: a new collection from the factory receives all
            // its series through Append, becomes this view's collection, and listeners get a
            // Content event. An unlocked collection is left as it is.
            if (m_collection.IsLocked)
            {
                TSCollection uc = TSFactory.Instance.CreateTSCollection();
                uc.Append(m_collection);
                m_collection = uc;
                FireChanged(TSEvent.Content);
            }            
        }

        /// <summary>
        /// Same as CopySelection except for the true flag passed to dataTransfer.Copy.
        /// </summary>
        public void CopyAll()
        {
            dataTransfer.Copy(true);
        }
        #endregion
    }
}
