/*
 * Shows a workspace's time-series collections as a two-level tree, with collections at the root
 * and their series beneath, and links each node back to the workspace through position tags.
 * Selecting, double-clicking, renaming and dragging a node resolve its tag against the current
 * workspace, then raise the matching event or rename the item. Data dropped from outside is
 * converted into a collection and appended through Add. The m_drag flag rejects drops that start
 * from this same tree. Set and Clear replace or empty the workspace and notify listeners with null
 * selections.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using CylaTec;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace PrileRix
{
    /// <summary>
    /// Tree view of the series collections held by a workspace.
    /// </summary>
    public class TSTree : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Positional tag stored on each node: collPos is the collection's index in the workspace
        /// and tsPos the series index inside it. A tsPos of -1 marks a collection node. Tags hold
        /// only indices, so they stay meaningful only while the tree matches the workspace order.
        /// </summary>
        public class TSTag
        {
            internal int collPos;
            internal int tsPos;

            public TSTag(int coll, int pos)
            {
                collPos = coll; tsPos = pos;
            }
            /// <summary>
            /// Builds the tag for a collection node; the -1 is what every handler tests with tsPos
            /// &lt; 0 or tsPos &gt;= 0.
            /// </summary>
            public TSTag(int coll)
            {
                collPos = coll; tsPos = -1;
            }
        }
        /// <summary>
        /// Parameterless callback raised after the workspace is replaced or cleared.
        /// </summary>
        public delegate void WorkspaceHandler();
        private IContainer components;
        private Nevron.UI.WinForm.Controls.NTreeView nTree;

        /// <summary>
        /// Backing delegate for SelectedTS; it stays null while nobody subscribes, which is why
        /// each raise site checks for null first.
        /// </summary>
        private TSEventUI m_selectedTS;
        public event TSEventUI SelectedTS
        {
            add { m_selectedTS = (TSEventUI)Delegate.Combine(m_selectedTS, value); }
            remove { m_selectedTS = (TSEventUI)Delegate.Remove(m_selectedTS, value); }
        }

        private TSEventUI m_processTS;
        public event TSEventUI ProcessTS
        {
            add { m_processTS = (TSEventUI)Delegate.Combine(m_processTS, value); }
            remove { m_processTS = (TSEventUI)Delegate.Remove(m_processTS, value); }
        }

        private TSCollectionEventUI m_selectedTSCollection;
        public event TSCollectionEventUI SelectedTSCollection
        {
            add { m_selectedTSCollection = (TSCollectionEventUI)Delegate.Combine(m_selectedTSCollection, value); }
            remove { m_selectedTSCollection = (TSCollectionEventUI)Delegate.Remove(m_selectedTSCollection, value); }
        }

        private TSCollectionEventUI m_processTSCollection;
        public event TSCollectionEventUI ProcessTSCollection
        {
            add { m_processTSCollection = (TSCollectionEventUI)Delegate.Combine(m_processTSCollection, value); }
            remove { m_processTSCollection = (TSCollectionEventUI)Delegate.Remove(m_processTSCollection, value); }
        }

        private TSTree.WorkspaceHandler m_workspaceChanged;
        public event TSTree.WorkspaceHandler WorkspaceChanged
        {
            add
            {
                m_workspaceChanged += value;
            }
            remove
            {
                m_workspaceChanged -= value;
            }
        }
        /// <summary>
        /// True only while a drag started from this tree is in progress. Drag handlers then refuse
        /// the drop, and AfterSelect ignores selection changes.
        /// </summary>
        bool m_drag = false;
        /// <summary>
        /// Counter for generated "Tmp N" names; it keeps growing across Add calls and Clear does
        /// not reset it.
        /// </summary>
        int m_tmpIdx = 1;
        /// <summary>
        /// Starts with an empty workspace so Add and the drag checks work before Set is ever
        /// called.
        /// </summary>
        TSWorkspace m_ws = new TSWorkspace();

        public TSTree()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Returns false only for a read-only workspace. An empty collection returns true without
        /// adding anything, so no node is created for it.
        /// </summary>
        public bool Add(TSCollection collection)
        {
            if (m_ws == null)
                m_ws = new TSWorkspace();
            if (m_ws.IsReadOnly)
                return false;
            if (collection.Count == 0)
                return true;
            string cname = collection.Moniker.Name;
            if (cname == null || cname.Length == 0)
            {
                // Generates names until one is free. Example: with m_tmpIdx at 1 and "Tmp 1"
                // already present, it tries "Tmp 1", then "Tmp 2", and leaves the counter at 3.
                do
                {
                    cname = "Tmp " + (m_tmpIdx++).ToString();
                }
                while (m_ws.Contains(cname));
            }
            // Writes the chosen name back so the workspace entry and the node text agree.
            collection.Moniker.Name = cname;
            int pos = m_ws.Add(collection);
            TreeNode node = nTree.Nodes.Add(cname);
            // The position returned by the workspace, not the node count, becomes the tag's
            // collPos.
            node.Tag = new TSTag(pos);
            for (int i = 0; i < collection.Count; ++i)
            {
                TreeNode cnode = node.Nodes.Add(collection[i].Moniker.Name);
                cnode.Tag = new TSTag(pos, i);
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the now-empty tree, then sends null selections so listeners drop any series or
        /// collection they still hold.
        /// </summary>
        public void Clear()
        {
            m_ws.Clear();
            DisplayWorkspace(true);
            if (m_workspaceChanged != null)
                m_workspaceChanged();
            if (m_selectedTS != null)
                m_selectedTS(null);
            if (m_selectedTSCollection != null)
                m_selectedTSCollection(null);
        }

        /// <summary>
        /// Returns null for a null node, a node labelled "Data", an untagged node, or a series the
        /// workspace cannot find. Otherwise it wraps the series or the whole collection for the
        /// clipboard.
        /// </summary>
        public System.Windows.Forms.IDataObject Copy(TreeNode node)
        {
            if (node == null) return null;
            if (node.Text == "Data") return null;
            TSTag tag = node.Tag as TSTag;
            // The else below binds to the inner tsPos test, so it handles tagged collection nodes
            // and not untagged ones.
            if (tag != null)
                if (tag.tsPos >= 0)
                {
                    TS ts = m_ws.Get(tag.collPos, tag.tsPos);
                    if (ts != null)
                        return new CylaTec.Fmt.TSCollectionDataObject(ts);
                }
                else
                {
                    TSCollection coll = m_ws.Get(tag.collPos);
                    return new CylaTec.Fmt.TSCollectionDataObject(coll);
                }
            return null;
        }
        /// <summary>
        /// Mirrors Copy but starts a drag. m_drag is raised around the DoDragDrop call so this
        /// tree's own drop handlers and AfterSelect ignore the drag while the call runs.
        /// </summary>
        private void DragNode(TreeNode node)
        {
            if (node == null)
                return;
            if (node.Text == "Data")
                return;
            TSTag tag = node.Tag as TSTag;
            if (tag != null)
                if (tag.tsPos >= 0)
                {
                    TS ts = m_ws.Get(tag.collPos, tag.tsPos);
                    if (ts != null)
                    {
                        m_drag = true;
                        CylaTec.Fmt.TSCollectionDataObject.DoDragDrop(this, ts);
                        m_drag = false;
                    }
                }
                else
                {
                    TSCollection coll = m_ws.Get(tag.collPos);
                    if (coll != null)
                    {
                        m_drag = true;
                        CylaTec.Fmt.TSCollectionDataObject.DoDragDrop(this, coll);
                        m_drag = false;
                    }
                }
        }
        /// <summary>
        /// Exposes the inner tree control so callers can reach nodes and selection directly.
        /// </summary>
        public TreeView TreeView
        {
            get
            {
                return nTree;
            }
        }
        public TSWorkspace Workspace
        {
            get
            {
                return m_ws;
            }
        }

        /// <summary>
        /// Replaces the workspace and sets label editing to match its read-only state. When refresh
        /// is false, the existing nodes are kept and their tags are resolved against the new
        /// workspace.
        /// </summary>
        public void Set(TSWorkspace ws, bool refresh)
        {
            m_ws = ws;
            nTree.LabelEdit = !m_ws.IsReadOnly;
            if (refresh)
                DisplayWorkspace(false);
            if (m_workspaceChanged != null)
                m_workspaceChanged();
            if (m_selectedTS != null)
                m_selectedTS(null);
            if (m_selectedTSCollection != null)
                m_selectedTSCollection(null);
        }

        /// <summary>
        /// Rebuilds every node from the workspace. collPos is taken from enumeration order; for
        /// example, the second series of the third collection gets the tag (2, 1).
        /// </summary>
        public void DisplayWorkspace(bool expand)
        {
            nTree.Nodes.Clear();
            if (m_ws == null)
                return;
            int i = 0;
            foreach (TSCollection coll in m_ws.Elements())
            {
                string cname = coll.Moniker.Name;
                TreeNode node = nTree.Nodes.Add(cname);
                node.Tag = new TSTag(i, -1);
                for (int j = 0; j < coll.Count; ++j)
                {
                    TreeNode cnode = node.Nodes.Add(coll[j].Moniker.Name);
                    cnode.Tag = new TSTag(i, j);
                }
                ++i;
            }
            // Expands only the root collection nodes; series nodes are leaves.
            if (expand)
                foreach (TreeNode node in nTree.Nodes)
                    node.Expand();
        }

        /// <summary>
        /// Label is null when the edit ends without a new text, so nothing is renamed then. A real
        /// rename updates the series or collection moniker and marks the workspace dirty.
        /// </summary>
        private void afterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if (e.Label != null)
            {

                TSTag tag = e.Node.Tag as TSTag;
                if (tag == null)
                    return;
                if (tag.tsPos >= 0)
                {
                    TS ts = m_ws.Get(tag.collPos, tag.tsPos);
                    if (ts != null)
                    {
                        ts.Moniker.Name = e.Label;
                        m_ws.IsDirty = true;
                    }
                }
                else
                {
                    TSCollection coll = m_ws.Get(tag.collPos);
                    if (coll != null)
                    {
                        coll.Moniker.Name = e.Label;
                        m_ws.IsDirty = true;
                    }
                }
            }
        }

        /// <summary>
        /// Rejects edits on a read-only workspace even if LabelEdit was left on.
        /// </summary>
        private void beforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if (m_ws.IsReadOnly)
                e.CancelEdit = true;
        }

        /// <summary>
        /// Both events fire on every selection: a series node sends (ts, null), a collection node
        /// sends (null, coll), and an untagged node sends (null, null).
        /// </summary>
        private void nTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (m_drag) return;
            if (e.Node.Text == "Data")
                return;
            TSTag tag = e.Node.Tag as TSTag;
            TSCollection coll = null;
            TS ts = null;
            if (tag != null)
                if (tag.tsPos < 0)
                {
                    coll = m_ws.Get(tag.collPos);
                }
                else
                {
                    ts = m_ws.Get(tag.collPos, tag.tsPos);
                }

            if (m_selectedTS != null)
                m_selectedTS(ts);
            if (m_selectedTSCollection != null)
                m_selectedTSCollection(coll);
        }
        /// <summary>
        /// Null when nothing is selected or the selection is a collection node.
        /// </summary>
        public CylaTec.TimeSeries.SimpleTS.Series.TS CurrentTS
        {
            get
            {
                TreeNode node = nTree.SelectedNode;
                if (node == null)
                    return null;
                TSTag tag = node.Tag as TSTag;
                if (tag == null || tag.tsPos < 0)
                    return null;
                return m_ws.Get(tag.collPos, tag.tsPos);
            }
        }
        /// <summary>
        /// Null when nothing is selected or the selection is a series node.
        /// </summary>
        public CylaTec.TimeSeries.SimpleTS.Series.TSCollection CurrentTSCollection
        {
            get
            {
                TreeNode node = nTree.SelectedNode;
                if (node == null)
                    return null;
                TSTag tag = node.Tag as TSTag;
                if (tag == null || tag.tsPos >= 0)
                    return null;
                return m_ws.Get(tag.collPos);
            }
        }

        /// <summary>
        /// Only the clicked node is checked for "Data"; the item processed is taken from the
        /// current selection. The workspace lookup is skipped when the matching process event has
        /// no subscriber.
        /// </summary>
        private void nTree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node.Text == "Data")
                return;
            TreeNode node = nTree.SelectedNode;
            if (node == null)
                return;
            TSTag tag = node.Tag as TSTag;
            if (tag == null)
                return;
            if (tag.tsPos >= 0)
            {
                if (m_processTS != null)
                {
                    TS ts = m_ws.Get(tag.collPos, tag.tsPos);
                    if (ts != null)
                        m_processTS(ts);
                }
            }
            else if (m_processTSCollection != null)
            {
                TSCollection coll = m_ws.Get(tag.collPos);
                if (coll != null)
                    m_processTSCollection(coll);
            }
        }

        /// <summary>
        /// Converts the dropped data through the formatter registry and appends it with Add, which
        /// names it and builds its nodes. Any exception from conversion or Add is discarded and
        /// leaves the tree as it was. Effect is set to Copy even when conversion yields null.
        /// </summary>
        private void nTree_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                if (m_drag ||
                    (m_ws != null && m_ws.IsReadOnly))
                {
                    e.Effect = DragDropEffects.None;
                    return;
                }
                TSCollection collection = CylaTec.Fmt.TSCollectionFormatters.Instance.Create(e.Data);
                if (collection != null)
                    Add(collection);
                e.Effect = DragDropEffects.Copy;
            }
            catch { }
        }

        /// <summary>
        /// Same rule as DragOver: drags from this tree and drops onto a read-only workspace show no
        /// effect.
        /// </summary>
        private void nTree_DragEnter(object sender, DragEventArgs e)
        {
            if (m_drag ||
                (m_ws != null && m_ws.IsReadOnly))
            {
                e.Effect = DragDropEffects.None;
                return;
            }
            e.Effect = DragDropEffects.Copy;
        }

        /// <summary>
        /// Starts a drag of the series or collection behind the dragged node.
        /// </summary>
        private void nTree_ItemDrag(object sender, ItemDragEventArgs e)
        {
            TreeNode node = (TreeNode)e.Item;
            DragNode(node);
        }

        /// <summary>
        /// Re-checks on every move, so the effect follows a read-only change made during the drag.
        /// </summary>
        private void nTree_DragOver(object sender, DragEventArgs e)
        {
            if (m_drag ||
                (m_ws != null && m_ws.IsReadOnly))
            {
                e.Effect = DragDropEffects.None;
                return;
            }
            e.Effect = DragDropEffects.Copy;
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            nTree = new Nevron.UI.WinForm.Controls.NTreeView();
            this.SuspendLayout();
            // 
            // nTree
            // 
            this.nTree.AllowDrop = true;
            this.nTree.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.nTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nTree.HideSelection = false;
            this.nTree.LabelEdit = true;
            this.nTree.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
            this.nTree.Location = new System.Drawing.Point(0, 0);
            this.nTree.Name = "nTree";
            this.nTree.Size = new System.Drawing.Size(344, 309);
            this.nTree.TabIndex = 0;
            this.nTree.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.nTree_NodeMouseDoubleClick);
            this.nTree.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.afterLabelEdit);
            this.nTree.DragDrop += new System.Windows.Forms.DragEventHandler(this.nTree_DragDrop);
            this.nTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.nTree_AfterSelect);
            this.nTree.DragEnter += new System.Windows.Forms.DragEventHandler(this.nTree_DragEnter);
            this.nTree.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.beforeLabelEdit);
            this.nTree.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.nTree_ItemDrag);
            this.nTree.DragOver += new System.Windows.Forms.DragEventHandler(this.nTree_DragOver);
            // 
            // TSTree
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.nTree);
            this.Name = "TSTree";
            this.Size = new System.Drawing.Size(344, 309);
            this.ResumeLayout(false);

        }
        #endregion
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer-managed components; the tree control itself is released by the
            // base class through Controls.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
