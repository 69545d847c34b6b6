/*
 * Presents Excel workbooks as a source of time series in a WinForms control made of a toolbar over
 * a tree view. The constructor builds one set of command contexts that both the right-click menu
 * and the toolbar show, then hands them, the tree and the Excel provider singleton to a
 * DataSourceController. The controller raises the four browser events, which this control only
 * forwards. The last source id, the tree simplification flag and the starred ids live in
 * application settings, which Dispose saves. Excel files dropped on the tree are added to the
 * provider.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;
using TSProviders.Excel;
using System.IO;
using NPrileRix;
using TSProviders;

namespace NTSBrowsers.Excel
{
    public partial class ExcelBrowser : UserControl, PrileRix.ITSBrowser, IDataSourceSettings
    {
        readonly ExcelProvider provider;

        readonly DataSourceController<string, FileNameProperties> controller;

        public ExcelBrowser()
        {
            InitializeComponent();

            this.Text = "Excel";

            // Same singleton that the Properties accessor reads and writes directly, so both act
            // on one provider.
            this.provider = ExcelProvider.Instance;
            // Each context is made once and shared, so a menu item and its toolbar button drive
            // the same action the controller wires.
            var addContext = NevronHelper.CreateContext(Demetra.Properties.Resources.table_add, "Add", "Add a workbook");
            var removeContext = NevronHelper.CreateContext(Demetra.Properties.Resources.table_delete, "Remove", "Remove the selected workbook");
            var clearContext = NevronHelper.CreateContext(Demetra.Properties.Resources.cross, "Clear", "Clear all workbooks");
            // Simplify tree appears only in the gear drop-down, not in the context menu.
            var cleanContext = NevronHelper.CreateContext(Demetra.Properties.Resources.node_select, "Simplify tree", "");
            // The watch context has no text or tooltip; only its star image identifies it.
            var watchContext = NevronHelper.CreateContext(Demetra.Properties.Resources.star, "", "");

            //context menu
            NevronHelper.AddContext(nContextMenu1.Commands, addContext, removeContext, clearContext);
            //toolbar
            var addCommand = NCommand.FromContext(addContext);
            addCommand.Properties.Style = CommandStyle.ToolBar;
            var subCommand = new NCommand();
            // The gear button has no action of its own; it only opens the drop-down built on the
            // next lines.
            NevronHelper.SetImage(NevronHelper.SetStyle(subCommand.Properties, CommandStyle.ToolBar), Demetra.Properties.Resources.gear);
            subCommand.Properties.DropDownBehaviour = DropDownBehaviour.SequentialDropDown;
            NevronHelper.AddContext(subCommand.Commands, removeContext, clearContext, cleanContext);
            var watch = NevronHelper.WatchContext(watchContext);
            watch.Properties.Style = CommandStyle.ToolBar;
            watch.Properties.DropDownBehaviour = DropDownBehaviour.SequentialDropDown;
            // Toolbar order is Add, then the gear drop-down, then the watch button.
            NevronHelper.AddCommand(nToolbar1.Commands, addCommand, subCommand, watch);
            // controller ...
            controller = new DataSourceController<string, FileNameProperties>(provider, new FileNameDataSourceFactory("Excel Files (*.xls; *.xlsx; *.xlsm)|*.xls;*.xlsx;*.xlsm"),
                this, treeView1, addContext, removeContext, clearContext, cleanContext, watchContext);
        }

        protected override void Dispose(bool disposing)
        {
            // Saves before the disposing check, so settings are written whether Dispose runs with
            // disposing true or false.
            Demetra.Properties.Settings.Default.Save();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public string Latest
        {
            get { return Demetra.Properties.Settings.Default.ExcelDataSourceId; }
            set { Demetra.Properties.Settings.Default.ExcelDataSourceId = value; }
        }

        public bool SimplifyTree
        {
            get { return Demetra.Properties.Settings.Default.ExcelSimplifyTree; }
            set { Demetra.Properties.Settings.Default.ExcelSimplifyTree = value; }
        }

        /// <summary>
        /// Gets or sets the starred identifiers.
        /// </summary>
        public IEnumerable<string> StarredIds
        {
            // A missing collection yields an empty array, so callers can always enumerate.
            get { return Demetra.Properties.Settings.Default.ExcelStarredIds == null ? new string[0] : Demetra.Properties.Settings.Default.ExcelStarredIds.Cast<string>(); }
            set 
            {
                // The setter replaces the whole stored collection; a null value throws in ToArray
                // before settings change.
                var ids = new StringCollection();
                ids.AddRange(value.ToArray());
                Demetra.Properties.Settings.Default.ExcelStarredIds = ids;
            }
        }

        /// <summary>
        /// Subscribers attach straight to the controller; this control never raises these events
        /// itself.
        /// </summary>
        public event PrileRix.TSEventUI SelectedTS
        {
            add { controller.SelectedTS += value; }
            remove { controller.SelectedTS -= value; }
        }

        public event PrileRix.TSEventUI ProcessTS
        {
            add { controller.ProcessTS += value; }
            remove { controller.ProcessTS -= value; }
        }

        public event PrileRix.TSCollectionEventUI SelectedTSCollection
        {
            add { controller.SelectedTSCollection += value; }
            remove { controller.SelectedTSCollection -= value; }
        }

        public event PrileRix.TSCollectionEventUI ProcessTSCollection
        {
            add { controller.ProcessTSCollection += value; }
            remove { controller.ProcessTSCollection -= value; }
        }

        public CylaTec.TimeSeries.SimpleTS.Series.ITSProvider Provider
        {
            get { return provider; }
        }

        public object Properties
        {
            get { return ExcelProvider.Instance.Configuration; }
            // Values of any other type are ignored without error, leaving the configuration
            // unchanged.
            set { if (value is ExcelProviderConfiguration) ExcelProvider.Instance.Configuration = (ExcelProviderConfiguration)value; }
        }

        private void treeView1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // MousePosition is in screen coordinates, which is what the menu Show call is
                // given here.
                nContextMenu1.Show(MousePosition);
            }
        }

        private void treeView1_DragEnter(object sender, DragEventArgs e)
        {
            // Without a file drop, Effect is left as it was, so other data is refused.
            if (e.Data.GetDataPresent(DataFormats.FileDrop, false))
            {
                // One Excel file among the dropped files is enough to accept the whole drop;
                // non-Excel files are filtered out on drop.
                e.Effect = PrileRix.IDataObjectHelper.GetFiles(e.Data)
                    .Any(o => ExcelVersionStrategies.IsExcel(o)) ? DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Scroll : DragDropEffects.None;
            }
        }

        private void treeView1_DragDrop(object sender, DragEventArgs e)
        {
            // Same filter as DragEnter; each surviving file is added by full path, one provider
            // call per file.
            var files = PrileRix.IDataObjectHelper.GetFiles(e.Data).Where(o => ExcelVersionStrategies.IsExcel(o));
            foreach (FileInfo f in files)
            {
                provider.Add(f.FullName);
            }
        }

        #region ITSBrowser Members

        /// <summary>
        /// Frame is the whole control, while Presentation below exposes only the tree.
        /// </summary>
        public Control Frame
        {
            get { return this; }
        }

        public Control Presentation
        {
            get { return this.treeView1; }
        }

        #endregion
    }
}
