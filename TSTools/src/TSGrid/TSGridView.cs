/*
 * A time-series collection view backed by a single AdaptiveTSGrid, which holds the displayed
 * collection, its selection, orientation, chronology and display mode; most members read or write
 * those grid settings directly. init builds the right-click menu, whose items call the public
 * Copy, CopyAll, Paste, Remove, Clear, Transpose, ReverseChronology and Print, so the same actions
 * are reachable from code. Copy and paste go through the dataTransfer helper. Removal maps
 * selected grid columns or rows back to collection positions, and redraws query any series that
 * has no data yet. Grid selection changes are reported as a SelectionChanged view event.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using SourceGrid;
using SourceGrid.Exporter;
using System.Drawing.Printing;

using CylaTec.TimeSeries.SimpleTS.Series;
using PrileRix;

using NPrileRix;
using TSGrid.Adaptive;
using TSGrid.Renderer;

namespace TSGrid
{
    public partial class TSGridView : ATSCollectionView, ITSCollectionTable
    {
        /// <summary>
        /// _removeItem is kept as a field so the Edit submenu's popup handler can enable or disable
        /// it each time the submenu opens.
        /// </summary>
        System.Windows.Forms.MenuItem _removeItem;
        System.Windows.Forms.MenuItem _clearItem;
        private Color _hoverColor;

        /// <summary>
        /// Layout is suspended while the menu tree is built. Edit holds copy, copy all, remove,
        /// remove all and paste; Transpose, Reverse chronology and Print follow, separated by "-"
        /// entries, which WinForms draws as separator lines. The menu is attached to the grid, not
        /// to this control, and the grid's selection event is hooked to raise the view's change
        /// event.
        /// </summary>
        private void init()
        {
            SuspendLayout();

            // setup context menu
            ContextMenu contextMenu = new ContextMenu();
            MenuItem editMenu = new MenuItem("Edit");
            MenuItem copyItem = new MenuItem("Copy");
            copyItem.Click += copyItem_Click;
            MenuItem copyAllItem = new MenuItem("Copy all");
            copyAllItem.Click += copyAllItem_Click;
            _removeItem = new MenuItem("Remove");
            _removeItem.Click += removeItem_Click;
            _clearItem = new MenuItem("Remove all");
            _clearItem.Click += clearItem_Click;
            MenuItem pasteItem = new MenuItem("Paste");
            pasteItem.Click += pasteItem_Click;
            editMenu.MenuItems.Add(copyItem);
            editMenu.MenuItems.Add(copyAllItem);
            editMenu.MenuItems.Add(new MenuItem("-"));
            editMenu.MenuItems.Add(_removeItem);
            editMenu.MenuItems.Add(_clearItem);
            editMenu.MenuItems.Add(new MenuItem("-"));
            editMenu.MenuItems.Add(pasteItem);
            editMenu.Popup += editMenu_Popup;
            

            contextMenu.MenuItems.Add(editMenu);
            contextMenu.MenuItems.Add(new MenuItem("-"));

            MenuItem transposeItem = new MenuItem("Transpose");
            transposeItem.Click += transposeItem_Click;
            MenuItem reverseItem = new MenuItem("Reverse chronology");
            reverseItem.Click += reverseItem_Click;
            contextMenu.MenuItems.Add(transposeItem);
            contextMenu.MenuItems.Add(reverseItem);
            contextMenu.MenuItems.Add(new MenuItem("-"));

            MenuItem printItem = new MenuItem("Print");
            printItem.Click += printItem_Click;
            contextMenu.MenuItems.Add(printItem);

            Grid.ContextMenu = contextMenu;

            Grid.Selection.SelectionChanged += Selection_SelectionChanged;

            ResumeLayout(false);
        }

        void Selection_SelectionChanged(object sender, RangeRegionChangedEventArgs e)
        {
            FireChanged(TSEvent.SelectionChanged);
        }

        #region Copy/Past management
        private void copyItem_Click(object sender, EventArgs e)
        {
            Copy();
        }

        /// <summary>
        /// Copy passes false and CopyAll passes true to the same dataTransfer call; Paste hands the
        /// current clipboard content to dataTransfer.
        /// </summary>
        public void Copy()
        {
            dataTransfer.Copy(false);
        }

        private void copyAllItem_Click(object sender, EventArgs e)
        {
            CopyAll();
        }

        public void CopyAll()
        {
            dataTransfer.Copy(true);
        }

        private void pasteItem_Click(object sender, EventArgs e)
        {
            Paste();
        }

        public void Paste()
        {
            dataTransfer.Paste(Clipboard.GetDataObject());
        }
        #endregion

        /// <summary>
        /// Remove is disabled in SingleTS mode, which agrees with Remove and HasSelection finding
        /// nothing to remove outside MultiTS.
        /// </summary>
        private void editMenu_Popup(object sender, EventArgs e)
        {
            _removeItem.Enabled = DisplayMode != DisplayMode.SingleTS;
        }

        #region transpose / reverse Chronology
        private void transposeItem_Click(object sender, EventArgs e)
        {
            Transpose();
        }

        /// <summary>
        /// Toggles between the two orientations, so two calls restore the original layout;
        /// ReverseChronology toggles Ascending and Descending the same way.
        /// </summary>
        public void Transpose()
        {
            if (Grid.Orientation == TSTableOrientation.Normal)
            {
                Grid.Orientation = TSTableOrientation.Reversed;
            }
            else
            {
                Grid.Orientation = TSTableOrientation.Normal;
            }
        }

        private void reverseItem_Click(object sender, EventArgs e)
        {
            ReverseChronology();
        }

        public void ReverseChronology()
        {
            if (Grid.Chronology == TSGrid.Chronology.Ascending)
                Grid.Chronology = TSGrid.Chronology.Descending;
            else
                Grid.Chronology = TSGrid.Chronology.Ascending;
        }
        #endregion

        #region print routine
        private void printItem_Click(object sender, EventArgs e)
        {
            Print();
        }

        /// <summary>
        /// Landscape paper is preselected when the table is Reversed, that is, when the timeline
        /// runs horizontally. The choice is copied into the dialog so the user sees it. Printing
        /// happens only after OK, with the printer settings the dialog returned.
        /// </summary>
        public void Print()
        {
            GridPrintDocument printDoc = new GridPrintDocument(Grid);
            printDoc.DefaultPageSettings.Landscape = Grid.Orientation != TSTableOrientation.Normal;
            PrintDialog dlg = new PrintDialog();
            dlg.PrinterSettings.DefaultPageSettings.Landscape = printDoc.DefaultPageSettings.Landscape;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                printDoc.PrinterSettings = dlg.PrinterSettings;
                printDoc.Print();
            }
        }
        #endregion

        #region Remove routine
        private void removeItem_Click(object sender, EventArgs e)
        {
            Remove();
        }

        /// <summary>
        /// In Normal orientation the selected columns are read, and in Reversed orientation the
        /// selected rows, matching how Remove maps them to series. Outside MultiTS no index array
        /// is read and the result is false.
        /// </summary>
        public bool HasSelection
        {
            get
            {
                int[] rows = null;
                if (Grid.DisplayMode == TSGrid.Adaptive.DisplayMode.MultiTS)
                {
                    if (Grid.Orientation == TSTableOrientation.Normal)
                    {
                        rows = Grid.Selection.GetSelectionRegion().GetColumnsIndex();
                    }
                    else
                    {
                        rows = Grid.Selection.GetSelectionRegion().GetRowsIndex();
                    }
                }
                return rows != null && rows.Length > 0;
            }
        }

        public void Remove()
        {
            int[] rows = null;
            if (Grid.DisplayMode == TSGrid.Adaptive.DisplayMode.MultiTS)
            {
                // remove selection
                if (Grid.Orientation == TSTableOrientation.Normal)
                {
                    rows = Grid.Selection.GetSelectionRegion().GetColumnsIndex();
                }
                else
                {
                    rows = Grid.Selection.GetSelectionRegion().GetRowsIndex();
                }

            }

            // Grid index 0 is skipped, and index n removes collection position n-1; e.g. selected
            // columns 1 and 3 remove the series at positions 0 and 2. Walking the array from its
            // end removes higher positions first when the indices are ascending, so a removal does
            // not shift the positions still to be removed.
            if (rows != null)
            {
                for (int i = rows.Length - 1; i >=0; --i)
                {
                    if (rows[i] > 0)
                        TSCollection.RemoveAt(rows[i] - 1);
                }
            }
        }

        private void clearItem_Click(object sender, EventArgs e)
        {
            Clear();
        }

        /// <summary>
        /// The redraw is skipped when the grid reports no rows.
        /// </summary>
        public void Clear()
        {
            TSCollection.Clear();
            if (Grid.RowsCount > 0)
            {
                RedrawAll();
            }
        }
        #endregion

        #region ITSCollectionView Members

        /// <summary>
        /// The getter reads the grid, not the base class; the setter assigns the base property
        /// first and then the grid, both with the same value.
        /// </summary>
        public override TSCollection TSCollection
        {
            get
            {
                return Grid.TSCollection;
            }
            set
            {
                Grid.TSCollection = base.TSCollection = value;
            }
        }

        /// <summary>
        /// Redraws the whole grid, not only ts, then asks ts for all its information if it has none
        /// yet; RedrawAll does the same for every series in the collection.
        /// </summary>
        protected override void RedrawTS(TS ts)
        {
            Grid.RedrawAll();
            if (ts.HasData == TSStatus.None)
            {
                ts.Query(TSInformationType.All);
            }
        }

        public override IList<TS> Selection
        {
            get
            {
                return Grid.SelectedTS;
            }
        }

        public override void RedrawAll()
        {
            Grid.RedrawAll();
            foreach (TS ts in TSCollection)
            {
                if (ts.HasData == TSStatus.None)
                {
                    ts.Query(TSInformationType.All);
                }
            }
        }

        public override System.Windows.Forms.Control Presentation
        {
            get { return _adaptiveTSGrid; }
        }

        #endregion

        /// <summary>
        /// The sender argument is ignored, and selection is delegated to the grid.
        /// </summary>
        public override void Select(IList<TS> ts, object sender)
        {
            Grid.Select(ts);
        }

        public override PrileRix.ITSDataFormatter TSDataFormatter
        {
            get
            {
                return base.TSDataFormatter;
            }
        }

        /// <summary>
        /// The design-time properties below pass straight through to the grid. RenderStyle has only
        /// a getter, so its value is whatever the grid holds, Dull as set in InitializeComponent.
        /// </summary>
        [Category("TSGridView")]
        [Description("Defines the orientation of the table: Normal means timeline is along vertical axis (in most cases, table height > table width), "
        + "while Reversed means timeline is along horizontal axis (in most cases, table height < table width).")]
        [DefaultValue(TSTableOrientation.Normal)]
        public TSTableOrientation Orientation
        {
            get { return Grid.Orientation; }
            set { Grid.Orientation = value; }
        }

        [Category("TSGridView")]
        [Description("Defines if the grid should use a classical renderer or a fancier one.")]
        [DefaultValue(RenderingStyle.Dull)]
        public RenderingStyle RenderStyle
        {
            get { return Grid.RenderStyle; }
        }

        [Category("TSGridView")]
        [Description("Defines if we should display the oldest periods first or not")]
        [DefaultValue(Chronology.Ascending)]
        public TSGrid.Chronology Chronology
        {
            get { return Grid.Chronology; }
            set { Grid.Chronology = value; }
        }

        [Category("TSGridView")]
        [Description("Defines if the grid will change its display mode according to the data it has to display.")]
        [DefaultValue(true)]
        public bool AdaptiveBehaviourEnabled
        {
            get { return Grid.AdaptiveBehaviourEnabled; }
            set { Grid.AdaptiveBehaviourEnabled = value; }
        }

        
        [Category("TSGridView")]
        [Description("Defines if the grid should display multiple TS or only one.")]
        [DefaultValue(DisplayMode.MultiTS)]
        public DisplayMode DisplayMode
        {
            get { return Grid.DisplayMode; }
            set { Grid.DisplayMode = value; }
        }

        [Category("TSGridView")]
        [Description("Defines how the grid will handle added data.")]
        [DefaultValue(TSUpdateMode.UpdatesData)]
        public override TSUpdateMode UpdateMode
        {
            get { return Grid.UpdateMode; }
            set { Grid.UpdateMode = value; }
        }

        internal AdaptiveTSGrid Grid
        {
            get { return _adaptiveTSGrid; }
        }

        [Browsable(false)]
        public Color HoverColor
        {
            get { return _hoverColor; }
            set { _hoverColor = value; }
        }
    }
}
