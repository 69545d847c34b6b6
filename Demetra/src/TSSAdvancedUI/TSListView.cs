using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TSGrid.Adaptive;
using TSGrid.Renderer;
using CylaTec.TimeSeries.SimpleTS.Series;
using PrileRix;

namespace TSSAdvancedUI
{
    /// <summary>
    /// A visual control for list or working with a collection of time series
    /// It manages a TSList and a grid and wires the behaviours so that:
    /// Clicking on a given item in the list causes the content of the grid to change
    /// </summary>
    public partial class TSListView : UserControl
    {
        public TSListView()
        {
            InitializeComponent();

            // "G5" is the general numeric format with at most five significant digits, so
            // 1234.5678 shows as 1235.
            this.tsGrid.TSDataFormatter = new TableDataFormatter("G5");
        }

        public void Set(TSCollection coll) {
            // A non-empty collection refills the list and selects its first series. An empty one
            // clears both list and grid so no old content stays.
            if (coll.Count > 0) {
                tsList.TSCollection.Replace(coll);
                tsList.Select(new TS[]{coll[0]},this);
            }
            else{
                Clear();
            }
        }

        public void Clear() {
            tsGrid.TSCollection.Clear();
            tsList.TSCollection.Clear();
        }

        public int SplitterDistance {
            get{
                return splitContainer1.SplitterDistance;
            }
            set
            {
                splitContainer1.SplitterDistance = value;
            }
        }

        public void SetTableFormatter(ITSDataFormatter fmt)
        {
            tsGrid.TSDataFormatter = fmt;
        }

        private void tsList_Changed(TSEvent ev, object sender) {
            IList<TS> slist = tsList.Selection;
            // The grid shows only the first selected series. A null or empty selection empties it.
            if (slist != null && slist.Count>0)
                tsGrid.TSCollection.Replace(slist[0]);
            else
                tsGrid.TSCollection.Clear();
        }
    }
}
