/*
 * Puts a toolbar of four commands (New, Open, Save, Paste) above a TSTree and connects it to the
 * shared XmlProvider singleton. New, and any accepted Properties value, swap in an empty
 * workspace. Open sends the chosen file through Load, which turns it into a read-only workspace of
 * collection monikers. Save copies the editable tree workspace into a Workspace, writes it through
 * the provider, and then rebuilds the tree from identifiers for the saved file. Paste appends a
 * collection built from the clipboard, and the tree's four events are raised again unchanged.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;

using TSSXml.WS;

using CylaTec.TimeSeries.SimpleTS.Series;
using PrileRix;
using CylaTec.Xml;

namespace CylaTec.Xml
{
	/// <summary>
	/// Toolbar panel over a TSTree that starts, opens, saves and pastes workspaces through the
	/// XmlProvider singleton and passes the tree's events on.
	/// </summary>
	public class XmlBrowser : System.Windows.Forms.UserControl, ITSBrowser
	{
		#region Events
		/// <summary>
		/// Each of these four events is raised only from the matching tsTree handler further down.
		/// </summary>
		public event TSEventUI SelectedTS;
		public event TSCollectionEventUI SelectedTSCollection;
		public event TSEventUI ProcessTS;
		public event TSCollectionEventUI ProcessTSCollection;
		#endregion

		#region Designer members
		private System.ComponentModel.IContainer components = null;
		private Nevron.UI.WinForm.Controls.NToolbar nToolbar1;
		private Nevron.UI.WinForm.Controls.NCommand nNew;
		private Nevron.UI.WinForm.Controls.NCommand nOpen;
		private Nevron.UI.WinForm.Controls.NCommand nSave;
		private PrileRix.TSTree tsTree;
		private Nevron.UI.WinForm.Controls.NCommand nPaste;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		#endregion

		#region Constructors
		public XmlBrowser()
		{
			InitializeComponent();
			this.Text = "Xml";
		}
		#endregion

		#region Ptotected
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if ( components != null ) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.nToolbar1 = new Nevron.UI.WinForm.Controls.NToolbar();
			this.nNew = new Nevron.UI.WinForm.Controls.NCommand();
			this.nOpen = new Nevron.UI.WinForm.Controls.NCommand();
			this.nSave = new Nevron.UI.WinForm.Controls.NCommand();
			this.nPaste = new Nevron.UI.WinForm.Controls.NCommand();
			this.tsTree = new PrileRix.TSTree();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
			// 
			// nToolbar1
			// 
			this.nToolbar1.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
				this.nNew,
				this.nOpen,
				this.nSave,
				this.nPaste});
			this.nToolbar1.Dock = System.Windows.Forms.DockStyle.Top;
			this.nToolbar1.HasGripper = false;
			this.nToolbar1.Location = new System.Drawing.Point(0, 0);
			this.nToolbar1.Name = "nToolbar1";
			this.nToolbar1.Size = new System.Drawing.Size(163, 26);
			this.nToolbar1.Text = "nToolbar1";
			// 
			// nNew
			// 
			this.nNew.Properties.Style = Nevron.UI.WinForm.Controls.CommandStyle.Text;
			this.nNew.Properties.Text = "New";
			this.nNew.Properties.TooltipText = "New";
			this.nNew.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nNew_Click);
			// 
			// nOpen
			// 
			this.nOpen.Properties.Style = Nevron.UI.WinForm.Controls.CommandStyle.Text;
			this.nOpen.Properties.Text = "Open";
			this.nOpen.Properties.TooltipText = "Open";
			this.nOpen.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nOpen_Click);
			// 
			// nSave
			// 
			this.nSave.Properties.Style = Nevron.UI.WinForm.Controls.CommandStyle.Text;
			this.nSave.Properties.Text = "Save";
			this.nSave.Properties.TooltipText = "Save";
			this.nSave.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nSave_Click);
			// 
			// nPaste
			// 
			this.nPaste.Properties.Style = Nevron.UI.WinForm.Controls.CommandStyle.Text;
			this.nPaste.Properties.Text = "Paste";
			this.nPaste.Properties.TooltipText = "Options";
			this.nPaste.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nPaste_Click);
			// 
			// tsTree
			// 
			this.tsTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tsTree.Location = new System.Drawing.Point(0, 26);
			this.tsTree.Name = "tsTree";
			this.tsTree.Size = new System.Drawing.Size(338, 354);
			this.tsTree.TabIndex = 3;
			this.tsTree.ProcessTSCollection += new PrileRix.TSCollectionEventUI(this.tsTree1_ProcessTSCollection);
			this.tsTree.SelectedTS += new PrileRix.TSEventUI(this.tsTree1_SelectedTS);
			this.tsTree.ProcessTS += new PrileRix.TSEventUI(this.tsTree1_ProcessTS);
			this.tsTree.SelectedTSCollection += new PrileRix.TSCollectionEventUI(this.tsTree1_SelectedTSCollection);
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.DefaultExt = "xml";
			this.saveFileDialog.Filter = "xml files|*.xml|All files|*.*";
			// 
			// openFileDialog
			// 
			this.openFileDialog.DefaultExt = "xml";
			this.openFileDialog.FileName = "openFileDialog";
			this.openFileDialog.Filter = "xml files|*.xml|All files|*.*";
			// 
			// XmlBrowser
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tsTree);
			this.Controls.Add(this.nToolbar1);
			this.Name = "XmlBrowser";
			this.Size = new System.Drawing.Size(338, 380);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region ITSBrowser Members
		public CylaTec.TimeSeries.SimpleTS.Series.ITSProvider Provider
		{
			get
			{ 
				// All XmlBrowser instances return the same singleton, so they share one provider,
				// one folder and one configuration.
				return XmlProvider.Instance;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public object Properties
		{
			get
			{
				return XmlProvider.Instance.Configuration;
			}
			
			set
			{
				XmlProviderConfiguration configuration = value as XmlProviderConfiguration;

				if (configuration != null)
				{
					XmlProvider.Instance.Configuration = configuration;
					// Any accepted configuration resets the tree to an empty workspace; values of
					// other types are ignored.
					tsTree.Set(new TSWorkspace(), true);
				}
			}
		}
		#endregion

		#region IControl Members
		[System.ComponentModel.Browsable(false)]
		public System.Windows.Forms.Control Frame
		{
			get
			{
				return this;
			}
		}

		public System.Windows.Forms.Control Presentation
		{
			get
			{
				// Frame returns the whole panel with its toolbar, while Presentation returns only
				// the inner tree.
				return (System.Windows.Forms.Control)tsTree;
			}
		}
		#endregion

		private void nNew_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			// Set gets true here, as it does from Open and from the Properties setter, while Save
			// passes false.
			tsTree.Set(new TSWorkspace(),true);		
		}

		private void nOpen_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			// The dialog always starts in the provider's folder. FileName is reset to "*.xml" on
			// every open, replacing the designer value.
			openFileDialog.InitialDirectory = XmlProvider.Instance.Folder;
			openFileDialog.FileName = "*.xml";
			DialogResult result = openFileDialog.ShowDialog();

			if (result == DialogResult.OK)
			{
				string name = openFileDialog.FileName;
				TSWorkspace wk = Load(name);

				if (wk != null)
					tsTree.Set(wk, true);
				else
					MessageBox.Show("Unable to load " + name, "Demetra+", MessageBoxButtons.OK);
			}
		}

		private TSWorkspace Load(string file)
		{
			// Paths under the provider folder are passed on relative, with raw false; any other
			// path stays absolute, with raw true. Example: folder "C:\Data" and file
			// "C:\Data\wk.xml" give "wk".
			file = Path.ChangeExtension(file, null);

			// raw stays true unless the path is found to lie under the provider folder.
			bool raw = true;

			string folder = XmlProvider.Instance.Folder;

			if (folder != null)
			{
				// Trimming trailing separators lets a folder stored as "C:\Data\" match in the
				// same way as "C:\Data".
				folder = folder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
				// The strict less-than guarantees that file[folder.Length] exists. The separator
				// test then rejects sibling paths: "C:\DataX\wk" shares the prefix "C:\Data" but
				// keeps raw true and stays absolute. The comparison uses ==, so it is ordinal and
				// case-sensitive.
				if (folder.Length < file.Length)
				{
					if (file.Substring(0, folder.Length) == folder && (file[folder.Length] == Path.DirectorySeparatorChar || file[folder.Length] == Path.AltDirectorySeparatorChar))
					{
						raw = false;
						// The +1 skips the separator that follows the folder.
						file = file.Substring(folder.Length+1);
					}
				}
			}


			// The returned count drives how many collections are built below.
			int count = XmlProvider.Instance.LoadWorkspace(file, raw);

			// A count of zero counts as a failed load, and the caller then shows the error
			// message.
			if (count==0) 
				return null;

			TSWorkspace wk = new TSWorkspace();

			for (int i = 0; i < count; i++)
			{
				// Indices run from 0 to count-1, so a count of 3 gives three monikers for the same
				// file. Load always builds absolute identifiers, whatever raw is.
				string id = XmlProvider.CreateAbsoluteIdentifier(file, i);
				wk.Add(TSFactory.Instance.CreateTSCollection(new TSMoniker(Provider.Source, id), TSInformationType.Data));
			}

			// The name is the extension-less path (relative or absolute), and SelectFileName later
			// offers it as the default save name.
			wk.Name = file;
			wk.IsReadOnly = true;
			wk.IsDirty = false;

			return wk;
		}

		private void nSave_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			// Read-only workspaces are never saved, and both Load and a finished Save leave the
			// tree read-only.
			if (tsTree.Workspace.IsReadOnly) return;

			// A null result means the dialog was cancelled, and nothing is written.
			string file = SelectFileName(tsTree.Workspace.Name);

			if (file == null)
				return;

			// This is the same folder-relative rule as in Load, so a file saved under the folder
			// and then reopened yields the same relative name.
			file = Path.ChangeExtension(file, null);
			bool raw = true;

			string folder = XmlProvider.Instance.Folder;

			if (folder != null)
			{
				folder = folder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
				if (folder.Length < file.Length)
				{
					if (file.Substring(0, folder.Length) == folder && (file[folder.Length] == Path.DirectorySeparatorChar || file[folder.Length] == Path.AltDirectorySeparatorChar))
					{
						raw = false;
						file = file.Substring(folder.Length + 1);
					}
				}
			}

			Workspace ws = new Workspace();

			// The tree's workspace is copied into a Workspace, which is what SaveWorkspace takes.
			ws.Copy(tsTree.Workspace);

			XmlProvider.Instance.SaveWorkspace(ws, file, raw);

			// After saving, the tree is rebuilt from monikers that point at the saved file and
			// keep each collection's name.
			TSWorkspace wk = new TSWorkspace();

			for (int i = 0; i < ws.tsclist.Length; i++)
			{
				// Unlike Load, this passes raw to CreateIdentifier.
				TSMoniker mon 
					= new TSMoniker(Provider.Source, XmlProvider.CreateIdentifier(file, i, raw), ws.tsclist[i].name);
				
				wk.Add(TSFactory.Instance.CreateTSCollection(mon, TSInformationType.Data));
			}

			wk.IsReadOnly = true;
			wk.IsDirty = false;

			tsTree.Set(wk, false);
		}

		private string SelectFileName(string wkname)
		{
			// An unnamed workspace is offered for saving as "Wk.xml".
			if (wkname == null || wkname == "")
				saveFileDialog.FileName = "Wk.xml";
			else
				saveFileDialog.FileName = wkname;

			// DefaultExt "xml" lets a name typed without an extension come back with ".xml".
			DialogResult result = saveFileDialog.ShowDialog();

			if (result == DialogResult.OK)
			{
				return saveFileDialog.FileName;
			}
			else return null;
		}

		private void tsTree1_ProcessTS(CylaTec.TimeSeries.SimpleTS.Series.TS ts)
		{	
			// Tree events are passed on only when this panel has subscribers.
			if (ProcessTS != null)
				ProcessTS(ts);
		}

		private void tsTree1_ProcessTSCollection(CylaTec.TimeSeries.SimpleTS.Series.TSCollection tscollection)
		{		
			if (ProcessTSCollection != null)
				ProcessTSCollection(tscollection);
		}

		private void tsTree1_SelectedTS(CylaTec.TimeSeries.SimpleTS.Series.TS ts)
		{
			if (SelectedTS != null) 
				SelectedTS(ts);	
		}

		private void tsTree1_SelectedTSCollection(CylaTec.TimeSeries.SimpleTS.Series.TSCollection tscollection)
		{
			if (SelectedTSCollection != null) 
				SelectedTSCollection(tscollection);	
		}

		private void nPaste_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
		{
			// The formatter registry builds the collection from whatever data object is on the
			// clipboard.
			TSCollection coll = CylaTec.Fmt.TSCollectionFormatters.Instance.Create(Clipboard.GetDataObject());

			// A null collection leaves the tree unchanged.
			if (coll != null)
				tsTree.Add(coll);
			else MessageBox.Show("Unabled to paste data");
		}
	}
}
