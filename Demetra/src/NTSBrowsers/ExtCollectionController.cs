/*
 * Mirrors an external collection of data sources as root nodes of a tree view. The provider's
 * Added, Removed and Cleared events are moved onto the UI thread, and each new root is filled by
 * the fillRoot callback supplied by the caller. Command contexts for add, remove, clear and
 * simplify act on the provider and on the settings object, which keeps the latest source, the
 * simplify flag and the starred ids. Starred ids appear twice: as star icons on root nodes and as
 * sub-commands of starredCmd that re-add the source, disabled while it is loaded.
 * DataSourceController supplies a fillRoot that builds a path tree from the provider's
 * identifiers, and turns selection, double-click and drag on Id-tagged nodes into series or
 * collection events.
 */
using Nevron.UI.WinForm.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TSProviders;
using CylaTec.TimeSeries.SimpleTS.Series;
using PrileRix;
using CylaTec.Fmt;

namespace NTSBrowsers {
	public class ExtCollectionController<DS, P>:  IDisposable {

		public const string IMG_STAR= "star";
		public const string IMG_STAR_EMPTY = "star_empty";
		public const string IMG_TSCOL = "tscol";
		public const string IMG_TS = "ts";

		private delegate void DSDelegate(DS t);
		private delegate void DSAction();

        
		/// <summary>
		/// Internal so that the static doFillRoot of DataSourceController can reach it through the
		/// controller argument and cast it.
		/// </summary>
		internal readonly IExtCollection<DS> provider;
		protected readonly IDataSourceFactory<DS, P> factory;
		protected readonly IDataSourceSettings settings;
		protected readonly NTreeView treeView;
		internal readonly NCommandContext addCmd;
		internal readonly NCommandContext removeCmd;
		internal readonly NCommandContext clearCmd;
		internal readonly NCommandContext simplifyCmd;
		internal readonly NCommandContext starredCmd;
		/// <summary>
		/// Called for each new root node before the node is added to the tree; it may replace the
		/// node's Tag and add children.
		/// </summary>
		protected readonly Action<ExtCollectionController<DS, P>, TreeNode, DS> fillRoot;


		public ExtCollectionController(IExtCollection<DS> provider, IDataSourceFactory<DS, P> factory, IDataSourceSettings settings, 
			NTreeView treeView, NCommandContext addCtx, NCommandContext removeCtx, NCommandContext clearCtx, NCommandContext simplifyCtx, 
			NCommandContext starredCtx, Action<ExtCollectionController<DS, P>, TreeNode, DS> fillRoot) {
			this.provider= provider;
			this.factory= factory;
			this.settings= settings;
			this.treeView= treeView;
			this.fillRoot= fillRoot;

			// Handlers are attached before refreshTree runs, so sources already in the provider
			// and sources added later go through the same path.
			provider.Added+= provider_Added;
			provider.Removed+= provider_Removed;
			provider.Cleared+= provider_Cleared;

			treeView.AfterSelect+= treeView_AfterSelect;
			treeView.ItemDrag+= treeView_ItemDrag;
			treeView.NodeMouseDoubleClick+= treeView_NodeMouseDoubleClick;
			treeView.NodeMouseClick+= treeView_NodeMouseClick;
			treeView.ShowRootLines= false;

			// An image list is only built when the tree has none, so a list set by the host keeps
			// its own images; IMG_TSCOL and IMG_TS share one image.
			if (treeView.ImageList == null) {
				ImageList imageList= new ImageList();
				imageList.ColorDepth= ColorDepth.Depth32Bit;
				imageList.TransparentColor = System.Drawing.Color.Transparent;
				imageList.ImageSize= new System.Drawing.Size(16, 16);
				imageList.Images.Add(IMG_STAR, Demetra.Properties.Resources.star);
				imageList.Images.Add(IMG_STAR_EMPTY, Demetra.Properties.Resources.star_empty);
				imageList.Images.Add(IMG_TSCOL, Demetra.Properties.Resources.chain_small);
				imageList.Images.Add(IMG_TS, Demetra.Properties.Resources.chain_small);
				treeView.ImageList = imageList;
			}

			// A null context is replaced by a private one, so the handlers below always have
			// something to attach to.
			this.addCmd= addCtx ?? new NCommandContext();
			this.removeCmd= removeCtx ?? new NCommandContext();
			this.clearCmd= clearCtx ?? new NCommandContext();
			this.simplifyCmd= simplifyCtx ?? new NCommandContext();
			this.starredCmd= starredCtx ?? new NCommandContext();
			
			addCmd.Executed+= addCmd_Executed;
            removeCmd.Executed+= removeCmd_Executed;
			clearCmd.Executed+= clearCmd_Executed;
			simplifyCmd.Executed+= simplifyCmd_Executed;
			// One sub-command per starred id; which of them are enabled is settled by
			// safe_provider_Added during refreshTree.
			starredCmd.Contexts.AddRange(settings.StarredIds.Select(o => createContext(o)).ToArray());
			simplifyCmd.SetChecked(settings.SimplifyTree);

			refreshTree();
		}

		/// <summary>
		/// Tag and Text both start as the raw uid; if the factory cannot parse it, the context
		/// keeps that label and gets no Executed handler, so choosing it does nothing.
		/// </summary>
		private NCommandContext createContext(string uid) {
			NCommandContext cmd = new NCommandContext();
			cmd.Properties.Tag = cmd.Properties.Text= uid;
			DS ds;
			if (factory.TryParse(uid, out ds)) {
				cmd.Properties.Text= factory.ToLabel(ds);
				cmd.Executed+= (o, e) => { Cursor.Current= Cursors.WaitCursor; provider.Add(ds); };
			}
			return cmd;
		}

		/// <summary>
		/// Rebuilds every root by running each source through the normal added path. Remove is
		/// disabled because clearing the nodes drops the selection.
		/// </summary>
		protected void refreshTree() {
			treeView.Nodes.Clear();
			foreach (var ds in provider) {
				provider_Added(ds);
			}
			removeCmd.SetEnabled(false);
			clearCmd.SetEnabled(treeView.Nodes.Count > 0);
		}

		public event TSEventUI SelectedTS;
		protected void fireSelectedTS(TS ts) {
			if (SelectedTS != null) {
				SelectedTS(ts);
			}
		}

		public event TSEventUI ProcessTS;
		protected void fireProcessTS(TS ts) {
			if (ProcessTS != null) {
				ProcessTS(ts);
			}
		}

		public event TSCollectionEventUI SelectedTSCollection;
		protected void fireSelectedTSCollection(TSCollection col) {
			if (SelectedTSCollection != null) {
				SelectedTSCollection(col);
			}
		}

		public event TSCollectionEventUI ProcessTSCollection;
		protected void fireProcessTSCollection(TSCollection col) {
			if (ProcessTSCollection != null) {
				ProcessTSCollection(col);
			}
		}

		/// <summary>
		/// The base form reads the string that safe_provider_Added stores in Tag; it must match
		/// factory.ToString, since removal and starring compare against that string.
		/// </summary>
		protected virtual string GetUid(TreeNode node) {
			return node.Tag.ToString();
		}

		/// <summary>
		/// If the handle exists and the call comes from another thread, Invoke runs the work on the
		/// UI thread and waits; otherwise the work runs directly, including before the handle is
		/// created.
		/// </summary>
		private void provider_Cleared() {
			if (treeView.IsHandleCreated && treeView.InvokeRequired) {
				treeView.Invoke(new DSAction(safe_provider_Cleared));
			} else {
				safe_provider_Cleared();
			}
		}

		private  void safe_provider_Cleared() {
			treeView.Nodes.Clear();
			removeCmd.SetEnabled(false);
			clearCmd.SetEnabled(false);
			// With nothing loaded, every starred source can be added again.
			foreach (NCommandContext cmd in starredCmd.Contexts) {
				cmd.SetEnabled(true);
			}
		}

		private void provider_Removed(DS t) {
			if (treeView.IsHandleCreated && treeView.InvokeRequired) {
				treeView.Invoke(new DSDelegate(safe_provider_Removed), t);
			} else {
				safe_provider_Removed(t);
			}
		}

		private void safe_provider_Removed(DS t) {
			string uid= factory.ToString(t);
			// Remove from the tree
			treeView.Nodes.Cast<TreeNode>().FirstOrDefault(o => uid.Equals(GetUid(o))).Remove();
			clearCmd.SetEnabled(treeView.Nodes.Count > 0);
			// Reset the StarButton
			foreach (NCommandContext cmd in starredCmd.Contexts) {
				if (cmd.Properties.Tag.Equals(uid)) {
					cmd.SetEnabled(true);
				}
			}

		}

		private void provider_Added(DS t) {
			if (treeView.IsHandleCreated && treeView.InvokeRequired) {
				treeView.Invoke(new DSDelegate(safe_provider_Added), t);
			} else {
				safe_provider_Added(t);
			}	
		}

		private void safe_provider_Added(DS t) {
			string uid = factory.ToString(t);
			TreeNode node = new TreeNode(factory.ToLabel(t));
			node.Tag = uid;
			// The icon shows whether the uid is among the starred ids; fillRoot may still replace
			// Tag after this.
			node.ImageKey= node.SelectedImageKey = settings.StarredIds.Contains(uid) ? IMG_STAR : IMG_STAR_EMPTY;
			fillRoot(this, node, t);
			treeView.Nodes.Add(node);
			clearCmd.SetEnabled(treeView.Nodes.Count > 0);
			// Reset the StarButton if it is starred
			foreach (NCommandContext cmd in starredCmd.Contexts) {
				if (cmd.Properties.Tag.Equals(uid)) {
					cmd.SetEnabled(false);
				}
			}
		}

		protected virtual void treeView_AfterSelect(object sender, TreeViewEventArgs e) {
			// Only root nodes, at Level 0, stand for whole sources that can be removed.
			removeCmd.SetEnabled(treeView.SelectedNode != null && treeView.SelectedNode.Level == 0);
		}

		protected virtual void treeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e) {
		}

		/// <summary>
		/// A click on a root node's icon toggles its star. The icon spans x 0 to 16 when root lines
		/// are hidden, as the constructor sets, and 16 to 32 when shown; a click at X=10 toggles
		/// with lines hidden.
		/// </summary>
		void treeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e) {
			if (e.Node != null && e.Node.Level == 0) {
				int minx= treeView.ShowRootLines ? 16 : 0;
				int maxx= minx + 16;
				if (e.X >= minx && e.X <= maxx) {
					// A copy of the ids is edited and written back whole, since the setting is
					// only assigned as a sequence.
					IList<string> list = settings.StarredIds.ToList();
					string uid = GetUid(e.Node);
					if (e.Node.ImageKey == IMG_STAR) {
						// Unstarring drops the id from the settings and removes the matching
						// sub-command.
						if (list.Remove(uid)) {
							settings.StarredIds = list;
							starredCmd.Contexts.Remove(starredCmd.Contexts.Cast<NCommandContext>().First(o => o.Properties.Tag.Equals(uid)));
						}
					} else {
						if (!list.Contains(uid)) {
							list.Add(uid);
							settings.StarredIds = list;
							NCommandContext cmd = createContext(uid);
							starredCmd.Contexts.Add(cmd);
							// The new entry starts disabled because its source is already in the
							// tree.
							cmd.SetEnabled(false);
						}
					}
					// The icon flips on every click in the icon area, even when the list did not
					// change.
					e.Node.ImageKey= e.Node.SelectedImageKey= e.Node.ImageKey == IMG_STAR ? IMG_STAR_EMPTY : IMG_STAR;
				}
			}
		}

		protected virtual void treeView_ItemDrag(object sender, ItemDragEventArgs e) {

		}

		private void addCmd_Executed(object sender, CommandContextEventArgs e) {
			DS id;
			// The editor starts from the last source used if Latest still parses, otherwise from
			// fresh properties.
			P initial= factory.TryParse(settings.Latest, out id) ? factory.ToProperties(id) : factory.CreateProperties();
			var strategy = PropertiesEditorStrategies.Parse(initial.GetType());
			P properties = strategy.Edit(initial);

			// A null result from the editor means the edit was cancelled and nothing is added.
			if (properties != null) {
				id=factory.ToId(properties);
				// Latest is stored before Add so the next edit starts from this source.
				settings.Latest= factory.ToString(id);
				Cursor.Current= Cursors.WaitCursor;
				provider.Add(id);
			}
		}

		private void removeCmd_Executed(object sender, CommandContextEventArgs e) {
			DS id;
			TreeNode node= treeView.SelectedNode;
			// Remove is only enabled with a root selected, so GetUid yields the string form of a
			// whole source.
			if (factory.TryParse(GetUid(node), out id)) {
				provider.Remove(id);
			}
		}

		private void clearCmd_Executed(object sender, CommandContextEventArgs e) {
			provider.Clear();
		}

		private void simplifyCmd_Executed(object sender, CommandContextEventArgs e) {
			// The checked state is flipped and stored before refreshTree, because doFillRoot reads
			// it while rebuilding.
			simplifyCmd.SetChecked(!simplifyCmd.GetChecked());
			settings.SimplifyTree= simplifyCmd.GetChecked();
			refreshTree();
		}

		/// <summary>
		/// Detaches the handlers attached in the constructor.
		/// </summary>
		public void Dispose() {
            provider.Added-= provider_Added;
            provider.Removed-= provider_Removed;
            provider.Cleared-= provider_Cleared;
			
			treeView.AfterSelect-= treeView_AfterSelect;
			treeView.ItemDrag-= treeView_ItemDrag;
			treeView.NodeMouseDoubleClick-= treeView_NodeMouseDoubleClick;
			treeView.NodeMouseClick-= treeView_NodeMouseClick;

			addCmd.Executed-= addCmd_Executed;
			removeCmd.Executed-= removeCmd_Executed;
			clearCmd.Executed-= clearCmd_Executed;
			simplifyCmd.Executed-= simplifyCmd_Executed;
        }
	}	



	/// <summary>
	/// Supplies doFillRoot as the fill callback and reads identifiers and monikers from an
	/// IDataSourceProvider.
	/// </summary>
	public class DataSourceController<DS, P>: ExtCollectionController<DS, P> {
		public DataSourceController(IDataSourceProvider<DS> provider, IDataSourceFactory<DS, P> factory, IDataSourceSettings settings, NTreeView treeView, 
			NCommandContext addButton, NCommandContext removeButton, NCommandContext clearButton, NCommandContext simplifyButton, NCommandContext starredCmd)
			: base(provider, factory, settings, treeView, addButton, removeButton, clearButton, simplifyButton, starredCmd, doFillRoot) {
		}

		#region Static functions used in construction
		/// <summary>
		/// For example root→A→B→{s1,s2} becomes root→{s1,s2}.
		/// </summary>
		private static void Simplify(TreeNode node) {
			// A node with one child that is not a leaf takes that child's children in its place,
			// recursively, so single-child chains collapse. A node with no children at all is
			// left as it is.
			if (node.Nodes.Count == 1 && !node.Nodes[0].IsLeaf()) {
				TreeNode child = node.Nodes[0];
				Simplify(child);
				node.Nodes.Clear();
				TreeNode[] nodes= child.Nodes.Cast<TreeNode>().ToArray();
				child.Nodes.Clear();
				node.Nodes.AddRange(nodes);
			}
		}
		/// <summary>
		/// Returns the number of leaves under a node, a leaf counting as 1, and appends that count
		/// to the text of each non-leaf. For root with A{s1,s2} and s3, A reads "A (2)" and root
		/// "(3)" is appended.
		/// </summary>
		private static int AddCount(TreeNode node) {
			if (node.Nodes.Count == 0) {
				return 1;
			} else {
				int sum = 0;
				foreach (TreeNode child in node.Nodes) {
					sum+= AddCount(child);
				}
				node.Text+= " ("+ sum+ ")";
				return sum;
			}
		}
		private static void doFillRoot(ExtCollectionController<DS, P> controller, TreeNode root, DS t) {
			// Each identifier's path gives one branch: element 0 becomes the root's Tag, the
			// elements from 1 on become nested nodes, and GetOrCreate merges shared prefixes.
			IList<Id> ids= ((IDataSourceProvider<DS>)controller.provider).GetIdentifiers(t);
			// With no identifiers the root keeps its string Tag and has no children.
			if (ids.Count > 0) {
				Id id= ids[0].Path()[0];
				root.Tag= id;
				for (int i = 0; i < ids.Count; i++) {
					Id[] path = ids[i].Path();
					TreeNodeCollection coll = root.Nodes;
					for (int j = 1; j < path.Length; j++) {
						TreeNode node= TreeNodeHelper.GetOrCreate(coll, path[j]);
						node.ImageKey= node.SelectedImageKey=IMG_TS;
						coll= node.Nodes;
					}
				}
				// Simplification runs before counting, so the counts label the collapsed tree.
				if (controller.simplifyCmd.GetChecked()) {
					Simplify(root);
				}
				AddCount(root);
			}
		}
		#endregion

		protected override string GetUid(TreeNode node) {
			// Nodes tagged with an Id take their uid from its Tail; other nodes fall back to the
			// string Tag.
			if (node.Tag is Id) {
				return ((Id)node.Tag).Tail();
			}
			return base.GetUid(node);
		}

		private TSMoniker ToMoniker(Id id) {
			return ((IDataSourceProvider<DS>)provider).ToMoniker(id);
		}

		// A leaf is a series, any other node with an id the collection of the series below it.
		protected override void treeView_AfterSelect(object sender, TreeViewEventArgs e) {
			base.treeView_AfterSelect(sender, e);
			// Nodes not tagged with an Id raise no series event.
			if (!(e.Node.Tag is Id)) return;
			if (e.Node.IsLeaf()) fireSelectedTS(e.Node.GetTS(ToMoniker));
			else fireSelectedTSCollection(e.Node.GetTSCollection(ToMoniker));
		}

		protected override void treeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e) {
			if (!(e.Node.Tag is Id)) return;
			if (e.Node.IsLeaf()) fireProcessTS(e.Node.GetTS(ToMoniker));
			else fireProcessTSCollection(e.Node.GetTSCollection(ToMoniker));
		}

		protected override void treeView_ItemDrag(object sender, ItemDragEventArgs e) {
			// The dragged item may not be a tree node, in which case nothing is dragged.
			TreeNode node = e.Item as TreeNode;
			if (node == null || !(node.Tag is Id)) return;
			if (node.IsLeaf()) TSCollectionDataObject.DoDragDrop(treeView, node.GetTS(ToMoniker));
			else TSCollectionDataObject.DoDragDrop(treeView, node.GetTSCollection(ToMoniker));
		}
	}
}
