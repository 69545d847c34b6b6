/*
 * Browses a RESTful time-series service: each tree root is a registered service with its map
 * hierarchy below it, and double-clicking a map fills the list with that map's series. The
 * controller built in the constructor handles adding, removing, clearing and starring services,
 * and calls FillRoot to populate a root. Selecting, double-clicking or dragging a list item builds
 * a moniker from the series and listUri, then raises SelectedTS or ProcessTS or starts a drag.
 * Dragging a map node drags the whole map as a collection. The latest source id and the starred
 * ids are kept in the application settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TSProviders.RESTfulWS;
using PrileRix;
using Restretto;
using Nevron.UI.WinForm.Controls;
using Demetra.Properties;
using NPrileRix;
using CylaTec.Fmt;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace NTSBrowsers.RESTfulWS {

    public partial class RESTfulWSBrowser : UserControl, ITSBrowser, IDataSourceSettings {
        /// <summary>
        /// Image keys for tree nodes; the shown code gives map nodes IMG_TS.
        /// </summary>
        const string IMG_STAR = "star";
        const string IMG_STAR_EMPTY = "star_empty";
        const string IMG_TSCOL = "tscol";
        const string IMG_TS = "ts";
        private readonly RESTfulWSProvider provider;
        private readonly ExtCollectionController<Uri, RESTfulWSProperties> controller;
        private RESTfulWSDataSourceIdFactory factory = RESTfulWSDataSourceIdFactory.Instance;
        /// <summary>
        /// The service URI captured when the list was last filled. The list handlers build monikers
        /// from this rather than from CurrentUri, so moving the tree selection later does not
        /// change which service the listed series belong to.
        /// </summary>
        private Uri listUri;

        public RESTfulWSBrowser() {
            InitializeComponent();
            Text = "RESTfulWS";
            provider = RESTfulWSProvider.Instance;

            // These contexts are shown in the toolbar and also passed to the controller below.
            var addCtx = NevronHelper.CreateContext(Resources.add, "Add", "Add a service");
            var removeCtx = NevronHelper.CreateContext(Resources.delete, "Remove", "Remove the selected service");
            var clearCtx = NevronHelper.CreateContext(Resources.cross, "Clear", "Clear all services");
            var starredCtx = NevronHelper.CreateContext(Resources.star, "", "");

            var addCmd = NCommand.FromContext(addCtx);
            addCmd.Properties.Style = CommandStyle.Image;
            // The gear button is a drop-down that holds the remove and clear commands.
            var gearCmd = new NCommand();
            NevronHelper.SetStyle(gearCmd.Properties, CommandStyle.Image);
            NevronHelper.SetImage(gearCmd.Properties, Resources.gear);
            gearCmd.Properties.DropDownBehaviour = DropDownBehaviour.WholeCommand;
            NevronHelper.AddContext(gearCmd.Commands, removeCtx, clearCtx);
            var starredCmd = NevronHelper.WatchContext(starredCtx);
            starredCmd.Properties.Style = CommandStyle.Image;
            starredCmd.Properties.DropDownBehaviour = DropDownBehaviour.WholeCommand;
            NevronHelper.AddCommand(nToolbar1.Commands, addCmd, gearCmd, starredCmd);

            // The controller is created after the toolbar commands exist and receives the same
            // contexts. It calls FillRoot with a root node and that root's Uri.
            controller = new ExtCollectionController<Uri, RESTfulWSProperties>(
                provider, RESTfulWSDataSourceIdFactory.Instance, this, nTreeView1, addCtx, removeCtx, clearCtx, null, starredCtx, FillRoot);
        }

        /// <summary>
        /// Adds one subtree per map returned for service t. The cast holds because the constructor
        /// passes RESTfulWSProvider.Instance as the provider.
        /// </summary>
        private static void FillRoot(ExtCollectionController<Uri, RESTfulWSProperties> controller, TreeNode root, Uri t) {
            foreach (var map in ((RESTfulWSProvider)controller.provider).GetMaps(t)) {
                AddMaps(root.Nodes, map);
            }
        }

        /// <summary>
        /// Recursive: every map, leaf or not, gets Tag = map and the IMG_TS image, and a null
        /// Childs marks a leaf. For example, map A with children B and C yields node A holding
        /// nodes B and C.
        /// </summary>
        private static void AddMaps(TreeNodeCollection col, Map map) {
            var node = col.Add(map.Label);
            node.Tag = map;
            node.ImageKey = node.SelectedImageKey = IMG_TS;
            if (map.Childs != null) {
                foreach (var m in map.Childs) {
                    AddMaps(node.Nodes, m);
                }
            }
        }

        #region ITSBrowser Members

        public event TSEventUI SelectedTS;
        public event TSEventUI ProcessTS;
        public event TSCollectionEventUI SelectedTSCollection;
        public event TSCollectionEventUI ProcessTSCollection;

        public ITSProvider Provider {
            get { return provider; }
        }

        /// <summary>
        /// Sets are ignored and reads always return null.
        /// </summary>
        public object Properties {
            get {
                return null;
            }
            set {
            }
        }

        #endregion

        public System.Windows.Forms.Control Frame {
            get {
                return this;
            }
        }

        public System.Windows.Forms.Control Presentation {
            get {
                return nTreeView1;
            }
        }

        /// <summary>
        /// Walks up to the level-0 ancestor and parses that root's Tag string as a service Uri.
        /// Returns null if nothing is selected or the parse fails.
        /// </summary>
        private Uri CurrentUri {
            get {
                if (nTreeView1.SelectedNode == null) {
                    return null;
                }
                var root = nTreeView1.SelectedNode;
                while (root.Level != 0) {
                    root = root.Parent;
                }
                Uri ret;
                if (!RESTfulWSDataSourceIdFactory.Instance.TryParse(root.Tag.ToString(), out ret)) {
                    return null;
                }
                return ret;
            }
        }

        private void nTreeView1_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e) {
            // Level-0 nodes are services rather than maps, so they have no series to list.
            if (e.Node.Level == 0) return;

            nListView1.Items.Clear();

            listUri = CurrentUri;
            // Each series becomes an item through create. If the result is empty, the list is
            // disabled and gets a "No data" item with no Tag.
            nListView1.Items.AddRange(provider.GetTimeSeries(listUri, (Map)e.Node.Tag).Select(create).ToArray());
            nListView1.Enabled = nListView1.Items.Count > 0;
            if (nListView1.Items.Count == 0) {
                nListView1.Items.Add("No data");
            }
        }

        private System.Windows.Forms.ListViewItem create(TimeSeries ts) {
            // Falls back to the Id when the series has no label.
            return new System.Windows.Forms.ListViewItem() { Text = ts.Label ?? ts.Id, Tag = ts };
        }

        private void nListView1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
            if (e.Button == System.Windows.Forms.MouseButtons.Right) {
                this.nContextMenu1.Show(nListView1.PointToScreen(e.Location));
            }
        }

        private void nTreeView1_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e) {
            TreeNode itemDrag = (TreeNode)e.Item;
            // The node is selected first so that CurrentUri below resolves from the dragged node.
            // Service roots are not tagged with a Map, so they are not dragged.
            nTreeView1.SelectedNode = itemDrag;
            if (itemDrag == null || !(itemDrag.Tag is Map)) {
                return;
            }
            Map map = (Map)itemDrag.Tag;
            TSCollectionDataObject.DoDragDrop(nTreeView1,
                TSFactory.Instance.CreateTSCollection(provider.ToMoniker(CurrentUri, map), TSInformationType.Data));
        }

        private void copyLinkCmd_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e) {
            // Copies only the first selected series' Uri.
            if (nListView1.SelectedItems.Count == 0) return;
            TimeSeries ts = (TimeSeries)nListView1.SelectedItems[0].Tag;
            System.Windows.Forms.Clipboard.SetText(ts.Uri.ToString());
        }

        #region IDataSourceSettings Members

        /// <summary>
        /// Backed directly by the application settings.
        /// </summary>
        public string Latest { get { return Settings.Default.RESTfulWSDataSourceId; } set { Settings.Default.RESTfulWSDataSourceId = value; } }

        public bool SimplifyTree { get { return true; } set { } }

        /// <summary>
        /// Returns an empty sequence when the setting has never been stored. The setter replaces
        /// the whole stored collection.
        /// </summary>
        public IEnumerable<string> StarredIds {
            get {
                return Settings.Default.RESTfulWSStarredIds != null
                    ? Settings.Default.RESTfulWSStarredIds.Cast<string>() : new string[0]; ;
            }
            set {
                var col = new System.Collections.Specialized.StringCollection();
                col.AddRange(value.ToArray());
                Settings.Default.RESTfulWSStarredIds = col;
            }
        }

        #endregion

        private void nListView1_SelectedIndexChanged(object sender, EventArgs e) {
            if (nListView1.SelectedItems.Count == 0) return;

            if (SelectedTS != null) {
                // Uses the first selected item and listUri. Nothing is built when no handler is
                // attached.
                TimeSeries ts = (TimeSeries)nListView1.SelectedItems[0].Tag;
                SelectedTS(TSFactory.Instance.CreateTS(provider.ToMoniker(listUri, ts), TSInformationType.Data));
            }
        }

        private void nListView1_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e) {
            if (e.Item == null) return;
            // ts is null when the item is not a ListViewItem or its Tag is not a TimeSeries, such
            // as the placeholder item, and no drag starts in that case.
            TimeSeries ts = e.Item is System.Windows.Forms.ListViewItem ? ((System.Windows.Forms.ListViewItem)e.Item).Tag as TimeSeries : null;
            if (ts != null) {
                TSCollectionDataObject.DoDragDrop(nListView1, TSFactory.Instance.CreateTS(provider.ToMoniker(listUri, ts), TSInformationType.Data));
            }
        }

        /// <summary>
        /// Processes only the first selected series, and only when a ProcessTS handler is attached.
        /// </summary>
        private void nListView1_DoubleClick(object sender, EventArgs e) {
            if (nListView1.SelectedItems.Count == 0) return;
            if (ProcessTS != null) {
                TimeSeries ts = (TimeSeries)nListView1.SelectedItems[0].Tag;
                ProcessTS(TSFactory.Instance.CreateTS(provider.ToMoniker(listUri, ts), TSInformationType.Data));
            }
        }
    }
}
