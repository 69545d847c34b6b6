/*
 * A WinForms user control that lists SDMX data sources in a tree, with a toolbar and a right-click
 * menu to add, remove, clear, simplify and star sources. The constructor builds the menu and
 * toolbar commands from shared contexts. It passes them, the tree and itself to a
 * DataSourceController, whose time-series events this control re-exposes. The latest id, the
 * simplify flag and the starred ids are kept in the application's default settings. Dropping .xml
 * files on the tree registers each one as a new source with the provider.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Nevron.UI.WinForm.Controls;
using TSProviders.Sdmx;
using NPrileRix;
using PrileRix;

namespace NTSBrowsers.Sdmx
{
    public class SdmxBrowser : UserControl, ITSBrowser, IControl, IDataSourceSettings
    {
        private IContainer components;
        private NTreeView treeView1;
        private NContextMenu nContextMenu1;
        private NToolbar nToolbar1;

        /// <summary>
        /// Set to the shared SdmxProvider.Instance, so sources added by dropping files reach that
        /// same provider object.
        /// </summary>
        private readonly SdmxProvider provider;
        private readonly DataSourceController<SdmxDataSourceId, SdmxDataSourceProperties> controller;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.treeView1 = new NTreeView();
            this.nContextMenu1 = new NContextMenu();
            this.nToolbar1 = new NToolbar();
            this.SuspendLayout();
            this.treeView1.AllowDrop = true;
            this.treeView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.HideSelection = false;
            this.treeView1.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
            this.treeView1.Location = new System.Drawing.Point(0, 20);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(300, 280);
            this.treeView1.TabIndex = 3;
            this.treeView1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseUp);
            this.treeView1.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeView1_DragDrop);
            this.treeView1.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeView1_DragEnter);
            this.nContextMenu1.MenuOptions.FitInWorkingArea = true;
            this.nToolbar1.Dock = System.Windows.Forms.DockStyle.Top;
            this.nToolbar1.HasGripper = false;
            this.nToolbar1.Location = new System.Drawing.Point(0, 0);
            this.nToolbar1.Name = "nToolbar1";
            this.nToolbar1.Size = new System.Drawing.Size(20, 20);
            this.nToolbar1.Text = "nToolbar1";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeView1);
            this.Controls.Add(this.nToolbar1);
            this.Name = "SdmxBrowser";
            this.Size = new System.Drawing.Size(300, 300);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        public SdmxBrowser()
        {
            // Must run first, because the tree, menu and toolbar it creates are used below and
            // handed to the controller.
            this.InitializeComponent();
            this.Text = "Sdmx";
            provider = SdmxProvider.Instance;

            // Each context object is created once and then added to both the context menu and the
            // toolbar, so both entries share it.
            var addCtx = NevronHelper.CreateContext(Demetra.Properties.Resources.add, "Add", "Add new datasource");
            var removeCtx = NevronHelper.CreateContext(Demetra.Properties.Resources.delete, "Remove", "Remove selected datasource");
            var clearCtx = NevronHelper.CreateContext(Demetra.Properties.Resources.cross, "Clear", "Clear all datasources");
            var simplifyTreeCtx = NevronHelper.CreateContext(Demetra.Properties.Resources.node_select, "Simplify tree", "");
            var starredCtx = NevronHelper.CreateContext(Demetra.Properties.Resources.star, "", "");

            // context menu >>
            NevronHelper.AddContext(this.nContextMenu1.Commands, addCtx, removeCtx, clearCtx);
            // <<

            // toolbar >>
            var addCmd = NCommand.FromContext(addCtx);
            addCmd.Properties.Style = CommandStyle.TextAndImage;
            // A gear-shaped drop-down on the toolbar that groups remove, clear and simplify tree,
            // while add stays a separate button.
            var removeClearCmd = new NCommand();
            NevronHelper.SetImage(NevronHelper.SetStyle(removeClearCmd.Properties, CommandStyle.TextAndImage), Demetra.Properties.Resources.gear);
            removeClearCmd.Properties.DropDownBehaviour = DropDownBehaviour.Standard;
            NevronHelper.AddContext(removeClearCmd.Commands, removeCtx, clearCtx, simplifyTreeCtx);
            var starredCmd = NevronHelper.WatchContext(starredCtx);
            starredCmd.Properties.Style = CommandStyle.TextAndImage;
            starredCmd.Properties.DropDownBehaviour = DropDownBehaviour.Standard;
            NevronHelper.AddCommand(this.nToolbar1.Commands, addCmd, removeClearCmd, starredCmd);
            // <<

            this.controller = new DataSourceController<SdmxDataSourceId, SdmxDataSourceProperties>(provider, new SdmxDataSourceIdFactory(),
                this, treeView1, addCtx, removeCtx, clearCtx, simplifyTreeCtx, starredCtx);
        }

        #region ITSBrowser

        /// <summary>
        /// Add and remove go straight to the controller, so handlers are stored and raised there,
        /// not in this control.
        /// </summary>
        public event TSEventUI SelectedTS { add { controller.SelectedTS += value; } remove { controller.SelectedTS -= value; } }
        public event TSEventUI ProcessTS { add { controller.ProcessTS += value; } remove { controller.ProcessTS -= value; } }
        public event TSCollectionEventUI SelectedTSCollection { add { controller.SelectedTSCollection += value; } remove { controller.SelectedTSCollection -= value; } }
        public event TSCollectionEventUI ProcessTSCollection { add { controller.ProcessTSCollection += value; } remove { controller.ProcessTSCollection -= value; } }
        #endregion

        #region ITSResourceProvider

        public CylaTec.TimeSeries.SimpleTS.Series.ITSProvider Provider { get { return provider; } }
        #endregion

        #region IControl

        /// <summary>
        /// Always returns null, and any value assigned is ignored.
        /// </summary>
        public object Properties { get { return null; } set { } }

        public Control Frame { get { return this; } }

        public Control Presentation { get { return treeView1; } }

        #endregion

        private void treeView1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Control.MousePosition is in screen coordinates, so the menu opens at the cursor.
                nContextMenu1.Show(Control.MousePosition);
            }
        }

        #region IDataSourceSettings

        public string Latest { get { return Demetra.Properties.Settings.Default.SdmxDataSourceId; } set { Demetra.Properties.Settings.Default.SdmxDataSourceId = value; } }
        public bool SimplifyTree { get { return Demetra.Properties.Settings.Default.SdmxSimplifyTree; } set { Demetra.Properties.Settings.Default.SdmxSimplifyTree = value; } }
        public System.Collections.Generic.IEnumerable<string> StarredIds
        {
            // A null stored collection yields an empty array, so callers can enumerate without
            // checking for null.
            get { return (Demetra.Properties.Settings.Default.SdmxStarredIds == null) ? new string[0] : Demetra.Properties.Settings.Default.SdmxStarredIds.Cast<string>(); }
            // Copies the sequence into a new StringCollection and replaces the stored setting, so
            // later changes to the caller's sequence are not kept; a null value throws from
            // ToArray.
            set { var tmp = new StringCollection(); tmp.AddRange(value.ToArray()); Demetra.Properties.Settings.Default.SdmxStarredIds = tmp; }
        }
        #endregion

        private bool IsSdmxFile(FileInfo o)
        {
            // The comparison ignores case, so "Data.XML" is accepted while "data.sdmx" is not.
            return Path.GetExtension(o.Name).Equals(".xml", StringComparison.CurrentCultureIgnoreCase);
        }

        private void treeView1_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
            {
                // The drop is allowed if at least one dropped file is .xml; when no file-drop data
                // is present, Effect is left unchanged.
                e.Effect = IDataObjectHelper.GetFiles(e.Data).Any(IsSdmxFile) ? DragDropEffects.All : DragDropEffects.None;
            }
        }

        private void treeView1_DragDrop(object sender, DragEventArgs e)
        {
            foreach (var item in IDataObjectHelper.GetFiles(e.Data).Where(IsSdmxFile))
            {
                // Each matching file becomes an id built with the provider's first data source
                // factory; First throws if the provider has no factories.
                provider.Add(new SdmxDataSourceId(provider.DataSourceFactories.First(), item.FullName));
            }
        }
    }
}
