/*
 * Shows one time series in tabbed views: a chart and a table of the values, periodogram and AR
 * spectrum plots, and autocorrelation and partial autocorrelation plots. SetData feeds every view
 * from the same TSData, and falls back to Reset when given null.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using CylaTec.Data;
using CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Stats;

using PrileRix;

namespace LORVOTRA
{
    public partial class DifferencedSeries : UserControl, ITSDataView
    {
        public DifferencedSeries()
        {
            this.InitializeComponent();

            TableDataFormatter fr = new TableDataFormatter("F3");
            this.tsTableView.TSDataFormatter = fr;
        }

        public void SetData(string name, TSData tsdata)
        {
            if (tsdata == null)
            {
                this.Reset();
                return;
            }

            int freq = tsdata.Start.Frequency;

            // Lag count grows with the period: monthly data (12) gives 36 lags, quarterly (4)
            // gives 12, and annual (1) falls back to the floor of 6.
            this.acView.Length = Math.Max(6, 3 * freq);
            this.pacView.Length = Math.Max(6, 3 * freq);

            if (tsdata != null)
            {
                periodogramView.SetData("periodogram", freq, tsdata.Values);
                arSpectrumView.SetData("ar spectrum", freq, tsdata.Values);

                DisplayResData(name, tsdata);

                // One AutoCorrelations instance serves both views; pacView draws the partial kind
                // set in the designer.
                AutoCorrelations aco = new AutoCorrelations(tsdata.Values);
                acView.SetData(aco);
                pacView.SetData(aco);
            }
            else
            {
                periodogramView.Reset();
                arSpectrumView.Reset();
            }
        }

        public void Reset()
        {
            this.periodogramView.Reset();
            this.arSpectrumView.Reset();
            this.acView.Reset();
            this.pacView.Reset();

            this.tsTableView.TSCollection.Clear();
            this.tsChart1.TSCollection.Clear();
        }

        private void DisplayResData(string name, TSData res)
        {
            TSMoniker m = new TSMoniker();
            m.Name = name ?? "";
            TS ts = TSFactory.Instance.CreateTS(m, new CylaTec.MetaData() ,res);
            // Both views end up holding only this series, so older data never lingers.
            this.tsChart1.TSCollection.Replace(ts);
            this.tsTableView.TSCollection.Clear();
            this.tsTableView.TSCollection.Add(ts);
        }
    }
}
