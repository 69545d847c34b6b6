/*
 * Shows one series as a chart above a grid of its values, split by a splitter, and keeps the
 * chart's share of the height on resize.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace TSSAdvancedUI
{
    public partial class ResDataView : UserControl
    {
        /// <summary>
        /// Fraction of the control height given to the chart, set by the splitter and applied on
        /// Resize.
        /// </summary>
        double m_s = 0.3;

        public ResDataView()
        {
            InitializeComponent();
            // Formatter
            PrileRix.SimpleTSDataFormatter format = PrileRix.SimpleTSDataFormatter.Of(tsGridView);
            format.DataFormat = "F3";
            tsGridView.TSDataFormatter = format;
        }

        /// <summary>
        /// Both views get the same series; a null name becomes an empty moniker name, and null data
        /// clears both views.
        /// </summary>
        public void SetData(string name, TSData tsdata)
        {
            if (tsdata != null)
            {
                TSMoniker m = new TSMoniker();
                m.Name = name ?? string.Empty;
                TS ts = TSFactory.Instance.CreateTS(m, new CylaTec.MetaData(), tsdata);
                tsChart.TSCollection.Replace(ts);
                tsChart.ShowBars = true;
                tsChart.ShowLegend = false;
                tsChart.Title = name;
                tsChart.ShowTitle = true;
                tsGridView.TSCollection.Replace(ts);
            }
            else
            {
                tsChart.TSCollection.Clear();
                tsGridView.TSCollection.Clear();
            }
        }
        public void Reset()
        {
            tsChart.TSCollection.Clear();
            tsGridView.TSCollection.Clear();
        }
        private void nSplitter1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            double h = this.Size.Height;
            // E.g. Y = 115 in 271 pixels gives about 0.424, so resizing to 400 makes the chart 169
            // high after truncation.
            m_s = nSplitter1.Location.Y / h;
        }

        private void ResDataView_Resize(object sender, EventArgs e)
        {
            double h = this.Size.Height;
            tsChart.SetBounds(0, 0, 0, (int)(h * m_s), BoundsSpecified.Height);
        }
    }
}
