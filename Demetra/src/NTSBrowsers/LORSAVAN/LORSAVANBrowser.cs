// Browser of the LORSAVAN provider folders, the counterpart of TSWBrowser (same tree of folders,
// "All series" collections and series), over LORSAVANProvider.
using System;
using System.Windows.Forms;
using CylaTec.Fmt;
using CylaTec.LORSAVAN;
using CylaTec.TimeSeries.SimpleTS.Series;
using PrileRix;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using Nevron.UI.WinForm.Controls;
namespace NTSBrowsers.LORSAVAN
{
	/// <summary>
	/// Tree browser of LORSAVAN folders: each folder becomes a node, and a folder holding series
	/// also gets an "All series" node whose children are those series. Nodes tagged as series or as
	/// a collection are turned into TS or TSCollection objects on selection, double-click and drag.
	/// </summary>
	public class LORSAVANBrowser : UserControl, ITSBrowser
	{
		private IContainer components;
		private NTreeView tswTree;
		private TSEventUI selectedTS;
		private TSEventUI processTS;
		private TSCollectionEventUI selectedTSCollection;
		private TSCollectionEventUI processTSCollection;
		/// <summary>
		/// Disposes the designer container, when there is one, before the base control.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose ();
			}
			base.Dispose (disposing);
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent ()
		{
			// Sets up only the layout and the event wiring; the tree itself is built later, in the
			// Load handler.
			this.tswTree = new Nevron.UI.WinForm.Controls.NTreeView ();
			this.SuspendLayout ();
			// 
			// tswTree
			// 
			this.tswTree.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.tswTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tswTree.HideSelection = false;
			this.tswTree.LineColor = System.Drawing.Color.FromArgb (((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
			this.tswTree.Location = new System.Drawing.Point (0, 0);
			this.tswTree.Name = "tswTree";
			this.tswTree.Size = new System.Drawing.Size (306, 334);
			this.tswTree.TabIndex = 0;
			this.tswTree.DoubleClick += new System.EventHandler (this.tswTree_DoubleClick);
			this.tswTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler (this.tswTree_AfterSelect);
			this.tswTree.ItemDrag += new System.Windows.Forms.ItemDragEventHandler (this.tswTree_ItemDrag);
			// 
			// LORSAVANBrowser
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add (this.tswTree);
			this.Name = "LORSAVANBrowser";
			this.Size = new System.Drawing.Size (306, 334);
			this.Load += new System.EventHandler (this.LORSAVANBrowser_Load);
			this.ResumeLayout (false);
		}
		#endregion
		public LORSAVANBrowser ()
		{
			InitializeComponent ();
			this.Text = "LORSAVAN";
		}
		private void Clear ()
		{
			this.tswTree.Nodes.Clear ();
		}
		private void CreateTree ()
		{
			// The root node is labelled with the provider's subfolder and stands for folder null,
			// which is the provider root.
			TreeNode treeNode = new TreeNode (LORSAVANProvider.Instance.SubFolder);
			this.tswTree.Nodes.Add (treeNode);
			this.subtree (treeNode, null);
		}
		private void subtree (TreeNode parent, string folder)
		{
			// folder is relative to the provider root, null for the root itself; FullName turns it
			// into a full path.
			string path = LORSAVANProvider.Instance.FullName (folder);
			if(Directory.Exists(path))
			{
				string[] directories = Directory.GetDirectories (path);
				if(directories != null)
				{
					for(int i = 0; i < directories.Length; i++)
					{
						// The child name is the part after the parent path and its separator: for
						// path root\A and directory root\A\B, name is B. Each child is expanded
						// recursively with its relative path A\B.
						string name = directories [i].Substring (path.Length + 1);
						TreeNode treeNode = new TreeNode (name);
						parent.Nodes.Add (treeNode);
						this.subtree (treeNode, (folder == null) ? name : Path.Combine (folder, name));
					}
				}
				// After the subfolders, the provider is asked for this folder's series. The "All
				// series" node therefore comes after the folder nodes, and only when the folder
				// has at least one series.
				TSMoniker moniker = new TSMoniker (this.Provider.Source, folder);
				TSCollectionInformation info = new TSCollectionInformation (moniker, TSInformationType.BaseInformation);
				if(this.Provider.Get (info))
				{
					if(info.Items.Count > 0)
					{
						TreeNode allNode = new TreeNode ("All series");
						// This tag marks the node as a collection, while the series nodes below
						// carry their own monikers marked as single series. Folder nodes have no
						// tag.
						allNode.Tag = new TSWTag (info.Moniker, true);
						foreach(TSInformation series in info.Items)
						{
							TreeNode seriesNode = new TreeNode (series.Moniker.Name);
							seriesNode.Tag = new TSWTag (series.Moniker, false);
							allNode.Nodes.Add (seriesNode);
						}
						parent.Nodes.Add (allNode);
					}
				}
			}
		}
		/// <summary>
		/// Returns a collection only for a node tagged as a collection, built by the factory with
		/// the requested information; returns null for null, untagged or series nodes.
		/// </summary>
		private TSCollection CreateTSCollection (TreeNode node, TSInformationType type)
		{
			if(node == null)
			{
				return null;
			}
			TSWTag tag = node.Tag as TSWTag;
			if(tag == null || !tag.IsCollection)
			{
				return null;
			}
			return TSFactory.Instance.CreateTSCollection (tag.Moniker, type);
		}
		/// <summary>
		/// The counterpart of CreateTSCollection for series nodes; returns null for any other node.
		/// </summary>
		private TS CreateTS (TreeNode node, TSInformationType type)
		{
			if(node == null)
			{
				return null;
			}
			TSWTag tag = node.Tag as TSWTag;
			if(tag == null || tag.IsCollection)
			{
				return null;
			}
			return TSFactory.Instance.CreateTS (tag.Moniker, type);
		}
		private void tswTree_DoubleClick (object sender, EventArgs e)
		{
			// A series node sends its data to ProcessTS; failing that, a collection node sends its
			// base information to ProcessTSCollection. Nothing is raised for folder nodes or when
			// no handler is attached.
			TreeNode selectedNode = this.tswTree.SelectedNode;
			TS ts = this.CreateTS (selectedNode, TSInformationType.Data);
			if(ts != null)
			{
				if(this.processTS != null)
				{
					this.processTS (ts);
				}
			}
			else
			{
				TSCollection collection = this.CreateTSCollection (selectedNode, TSInformationType.BaseInformation);
				if(collection != null)
				{
					if(this.processTSCollection != null)
					{
						this.processTSCollection (collection);
					}
				}
			}
		}
		private void LORSAVANBrowser_Load (object sender, EventArgs e)
		{
			this.CreateTree ();
		}
		private void tswTree_ItemDrag (object sender, ItemDragEventArgs e)
		{
			TreeNode treeNode = e.Item as TreeNode;
			// Folder nodes have no tag and cannot be dragged.
			if(treeNode == null || treeNode.Tag == null)
			{
				return;
			}
			// The dragged node is selected first, which also raises AfterSelect.
			this.tswTree.SelectedNode = treeNode;
			TS ts = this.CreateTS (treeNode, TSInformationType.Data);
			if(ts != null)
			{
				TSCollectionDataObject.DoDragDrop (this, ts);
			}
			else
			{
				TSCollection collection = this.CreateTSCollection (treeNode, TSInformationType.BaseInformation);
				if(collection != null)
				{
					TSCollectionDataObject.DoDragDrop (this, collection);
				}
			}
		}
		public ITSProvider Provider
		{
			get
			{
				// The provider is a shared single instance, so every browser shows and configures
				// the same one.
				return LORSAVANProvider.Instance;
			}
		}
		public event TSEventUI SelectedTS
		{
			add
			{
				// Handlers are kept in private delegate fields and combined by hand; a field is
				// null when no handler is attached, hence the null checks before each call.
				this.selectedTS = (TSEventUI)System.Delegate.Combine (this.selectedTS, value);
			}
			remove
			{
				this.selectedTS = (TSEventUI)System.Delegate.Remove (this.selectedTS, value);
			}
		}
		public event TSEventUI ProcessTS
		{
			add
			{
				this.processTS = (TSEventUI)System.Delegate.Combine (this.processTS, value);
			}
			remove
			{
				this.processTS = (TSEventUI)System.Delegate.Remove (this.processTS, value);
			}
		}
		public event TSCollectionEventUI SelectedTSCollection
		{
			add
			{
				this.selectedTSCollection = (TSCollectionEventUI)System.Delegate.Combine (this.selectedTSCollection, value);
			}
			remove
			{
				this.selectedTSCollection = (TSCollectionEventUI)System.Delegate.Remove (this.selectedTSCollection, value);
			}
		}
		public event TSCollectionEventUI ProcessTSCollection
		{
			add
			{
				this.processTSCollection = (TSCollectionEventUI)System.Delegate.Combine (this.processTSCollection, value);
			}
			remove
			{
				this.processTSCollection = (TSCollectionEventUI)System.Delegate.Remove (this.processTSCollection, value);
			}
		}
		public object Properties
		{
			get
			{
				return LORSAVANProvider.Instance.Configuration;
			}
			set
			{
				// Only a LORSAVAN configuration is applied; it replaces the provider's
				// configuration and the tree is rebuilt from scratch, while other values are
				// ignored.
				LORSAVANProviderConfiguration configuration = value as LORSAVANProviderConfiguration;
				if(configuration != null)
				{
					LORSAVANProvider.Instance.Configuration = configuration;
					this.Clear ();
					this.CreateTree ();
				}
			}
		}
		public Control Frame
		{
			get
			{
				// The control itself is the frame, and the tree is the presentation.
				return this;
			}
		}
		public Control Presentation
		{
			get
			{
				return this.tswTree;
			}
		}
		private void tswTree_AfterSelect (object sender, TreeViewEventArgs e)
		{
			TreeNode node = e.Node;
			// Selecting a node passes its series to SelectedTS, or null when the node is not a
			// series.
			TS ts = this.CreateTS (node, TSInformationType.Data);
			TSCollection collection = this.CreateTSCollection (node, TSInformationType.BaseInformation);
			if(this.selectedTS != null)
			{
				this.selectedTS (ts);
			}
			if(this.selectedTSCollection != null)
			{
				this.selectedTSCollection (null);
			}
		}
	}
}
