/*
 * Hosts a tree view and toolbar for browsing ODBC sources. It builds five command contexts, places
 * them on the toolbar and the context menu, and hands them, the shared OdbcProvider instance and
 * itself as settings to a DataSourceController. As IDataSourceSettings it backs the latest source,
 * the simplify flag and the starred ids with application settings, which are saved when it is
 * disposed. Its browser events forward to the controller's events.
 */
using Nevron.UI.WinForm.Controls;
using NPrileRix;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TSProviders.Odbc;
using CylaTec.TimeSeries.SimpleTS.Series;
using PrileRix;

namespace NTSBrowsers.Odbc {
	public class OdbcBrowser : UserControl, ITSBrowser, IDataSourceSettings {
		private readonly OdbcProvider provider;
		private readonly DataSourceController<OdbcDataSourceId, OdbcDataSourceProperties> controller;

		public OdbcBrowser() {
			InitializeComponent();
			this.Text= "Odbc";
			provider= OdbcProvider.Instance;
			NCommandContext addCmd = NevronHelper.CreateContext(Demetra.Properties.Resources.database_add, "Add", "Add an ODBC table");
			NCommandContext removeCmd = NevronHelper.CreateContext(Demetra.Properties.Resources.database_delete, "Remove", "Remove the selected ODBC table");
			NCommandContext clearCmd= NevronHelper.CreateContext(Demetra.Properties.Resources.cross, "Clear", "Clear all ODBC tables");
			NCommandContext simplifyCmd= NevronHelper.CreateContext(Demetra.Properties.Resources.node_select, "Simplify tree", "");
			NCommandContext starredCmd= NevronHelper.CreateContext(Demetra.Properties.Resources.star, "", "");
			// The right-click menu offers add, remove and clear; the gear button's dropdown offers
			// remove, clear and simplify.
			NevronHelper.AddContext(nContextMenu1.Commands, addCmd, removeCmd, clearCmd);
			NCommand addCmdBtn= NCommand.FromContext(addCmd);
			addCmdBtn.Properties.Style= CommandStyle.Standard;
			NCommand optionsCmdBtn= new NCommand();
			NevronHelper.SetImage(NevronHelper.SetStyle(optionsCmdBtn.Properties, CommandStyle.Standard), Demetra.Properties.Resources.gear);
			optionsCmdBtn.Properties.DropDownBehaviour= DropDownBehaviour.Immediate;
			NevronHelper.AddContext(optionsCmdBtn.Commands, removeCmd, clearCmd, simplifyCmd);
			// The starred button's dropdown is filled later by the controller with one entry per
			// starred id.
			NCommand starredCmdBtn= NevronHelper.WatchContext(starredCmd);
			starredCmdBtn.Properties.Style= CommandStyle.Standard;
			starredCmdBtn.Properties.DropDownBehaviour= DropDownBehaviour.Immediate;
			NevronHelper.AddCommand(this.nToolbar1.Commands, addCmdBtn, optionsCmdBtn, starredCmdBtn);
			// The controller is created last because its constructor attaches to the commands and
			// fills the tree at once.
			controller= new DataSourceController<OdbcDataSourceId, OdbcDataSourceProperties>(provider, new OdbcDataSourceIdFactory(),
				this, treeView1, addCmd, removeCmd, clearCmd, simplifyCmd, starredCmd);
		}

		public string Latest {
			get { return Demetra.Properties.Settings.Default.OdbcDataSourceId;  }
			set { Demetra.Properties.Settings.Default.OdbcDataSourceId= value; }
		}

		public bool SimplifyTree {
			get { return Demetra.Properties.Settings.Default.OdbcSimplifyTree; }
			set { Demetra.Properties.Settings.Default.OdbcSimplifyTree= value; }
		}

		public IEnumerable<string> StarredIds {
			// A missing setting reads as an empty list.
			get { if (Demetra.Properties.Settings.Default.OdbcStarredIds == null) { return new string[0]; } 
				  return Demetra.Properties.Settings.Default.OdbcStarredIds.Cast<string>(); }
			set { 
				// The setter builds a new StringCollection and replaces the stored one.
				System.Collections.Specialized.StringCollection coll= new System.Collections.Specialized.StringCollection();
				coll.AddRange(value.ToArray());
				Demetra.Properties.Settings.Default.OdbcStarredIds= coll;
			}
		}

		#region ITSBrowser members
		/// <summary>
		/// Handlers are added to and removed from the controller's events directly.
		/// </summary>
		public event TSEventUI SelectedTS { add { controller.SelectedTS+= value; } remove { controller.SelectedTS-= value; } }
		public event TSEventUI ProcessTS { add { controller.ProcessTS+= value; } remove { controller.ProcessTS-= value; } }
		public event TSCollectionEventUI SelectedTSCollection { add { controller.SelectedTSCollection+= value; } remove { controller.SelectedTSCollection-= value; } }
		public event TSCollectionEventUI ProcessTSCollection { add { controller.ProcessTSCollection+= value; } remove { controller.ProcessTSCollection-= value; } }

		public ITSProvider Provider { get { return provider; } }
		/// <summary>
		/// Always null; the setter discards its value.
		/// </summary>
		public object Properties { get { return null; } set { } }
		#endregion

		#region IControl members
		public Control Frame {
			get { return this; }
		}

		public Control Presentation {
			get { return this.treeView1; }
		}
		#endregion

		private void treeView1_MouseUp(object sender, MouseEventArgs e) {
			if (e.Button == MouseButtons.Right) {
				// Right-click shows the context menu at the cursor.
				nContextMenu1.Show(MousePosition);
			}
		}

		protected override void Dispose(bool disposing) {
			// The controller is disposed first to detach its handlers, then settings are saved so
			// stars, simplify and the latest source persist.
			controller.Dispose();
			Demetra.Properties.Settings.Default.Save();
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Auto-generated code
		private void InitializeComponent() {
			this.treeView1 = new Nevron.UI.WinForm.Controls.NTreeView();
			this.nToolbar1 = new Nevron.UI.WinForm.Controls.NToolbar();
			this.nContextMenu1 = new Nevron.UI.WinForm.Controls.NContextMenu();
			this.SuspendLayout();
			//
			// treeView1
			//
			this.treeView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView1.HideSelection = false;
			this.treeView1.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
			this.treeView1.Location = new System.Drawing.Point(0, 20);
			this.treeView1.Name = "treeView1";
			this.treeView1.Size = new System.Drawing.Size(376, 289);
			this.treeView1.TabIndex = 0;
			this.treeView1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseUp);
			//
			// nToolbar1
			//
			this.nToolbar1.Dock = System.Windows.Forms.DockStyle.Top;
			this.nToolbar1.HasGripper = false;
			this.nToolbar1.Location = new System.Drawing.Point(0, 0);
			this.nToolbar1.Name = "nToolbar1";
			this.nToolbar1.Size = new System.Drawing.Size(20, 20);
			this.nToolbar1.Text = "nToolbar1";
			//
			// OdbcBrowser
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.treeView1);
			this.Controls.Add(this.nToolbar1);
			this.Name = "OdbcBrowser";
			this.Size = new System.Drawing.Size(376, 309);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.ComponentModel.IContainer components;
		private Nevron.UI.WinForm.Controls.NTreeView treeView1;
		private Nevron.UI.WinForm.Controls.NToolbar nToolbar1;
		private Nevron.UI.WinForm.Controls.NContextMenu nContextMenu1;
		#endregion
	}
}
