/*
 * Draws the autoregressive spectrum of a data series as a line over frequencies from 0 to π on a
 * Nevron chart control. Data comes in through SetData, either directly or from RedrawTS once a
 * time series has loaded, and every SetData path ends in Display. Display clears the chart, marks
 * seasonal and trading-day frequencies as stripes, centres the values, fits the spectrum and plots
 * it in decibels. The stored data set is shared with CreateDataObject, which repeats the same
 * computation to put the curve on the clipboard for Copy or Ctrl+C. The three print commands share
 * one print manager that is created on first use.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Resources;

using NPrileRix;

using Nevron.Chart;
using Nevron.Chart.WinForm;
using Nevron.GraphicsCore;
using Nevron.UI.WinForm.Controls;
using Nevron.Dom;

namespace LORVOTRA
{
    [Description("Auto Regressive Spectrum view")]
    public partial class ARSpectrumView : ATSView, PrileRix.IFreqDataSetView
    {
        private static readonly log4net.ILog LOGGER = log4net.LogManager.GetLogger(typeof(ARSpectrumView));
        readonly double TWO_PI = 2 * Math.PI;
        /// <summary>
        /// Passed unchanged as the second argument of ARSpectrum.Process in both Display and
        /// CreateDataObject.
        /// </summary>
        private int m_arcount = 0;
        /// <summary>
        /// Number of points plotted or copied between 0 and π; at 300 the step is π/300, about
        /// 0.0105.
        /// </summary>
        private int m_freqcount = 300;
        /// <summary>
        /// Half-width of each frequency stripe on the bottom axis, so each stripe spans 0.02 along
        /// it.
        /// </summary>
        private double m_eps = .01;
        /// <summary>
        /// Last data set given to SetData; null means nothing is plotted and nothing can be copied.
        /// </summary>
        private FreqDataSet? data = null;
        NPrintManager m_PrintManager;

        public ARSpectrumView()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Must follow InitializeComponent, because the chart control only exists after it.
            InitChart();
            // Presentation is the chart control itself, so drag events over the chart reach these
            // handlers.
            Presentation.DragDrop += new DragEventHandler(this.Presentation_DragDrop);
            Presentation.DragEnter += new DragEventHandler(this.Presentation_DragEnter);
            Presentation.DragOver += new DragEventHandler(this.Presentation_DragOver);
        }

        /// <summary>
        /// Delegated to the chart because drops land on the chart, which covers the whole view.
        /// </summary>
        public override bool AllowDrop
        {
            get { return nChartControl1.AllowDrop; }
            set { nChartControl1.AllowDrop = value; }
        }

        #region ts_shit

        protected override void RedrawTS(CylaTec.TimeSeries.SimpleTS.Series.TS ts)
        {
            if (ts == null)
                return;

            // Only Undefined and Valid are handled; any other status leaves the chart as it is.
            switch (ts.HasData)
            {
                case CylaTec.TimeSeries.SimpleTS.Series.TSStatus.Undefined:
                    // Shows a "LOADING" header with frequency 0 and null data, so Display shows
                    // only the label, with no stripes or spectrum, and then asks the series for
                    // its data.
                    SetData("LOADING " + m_tsDataFormatter.Header(ts), 0, null);
                    ts.Query(CylaTec.TimeSeries.SimpleTS.Series.TSInformationType.Data);
                    break;
                case CylaTec.TimeSeries.SimpleTS.Series.TSStatus.Valid:
                    SetData(m_tsDataFormatter.Header(ts), ts.TSData.Frequency, ts.TSData.Values);
                    break;
            }
        } // RedrawTS

        public override Control Presentation
        {
            get { return nChartControl1; }
        }
        #endregion

        /// <summary>
        /// Adds a stripe centred on f without removing earlier ones; for f = π/2 it covers about
        /// 1.5608 to 1.5808 at 40% transparency. Display clears all stripes before redrawing.
        /// </summary>
        public void ShowFrequency(double f, Color color)
        {
            NCartesianChart chart = NevronHelper.MainChart(nChartControl1);
            NAxisStripe stripe = chart.Axis(StandardAxis.Bottom).Stripes.Add(f - m_eps, f + m_eps);
            stripe.FillStyle = new NColorFillStyle(color);
            stripe.FillStyle.SetTransparencyPercent(40);
        }

        /// <summary>
        /// Stores the set and redraws at once; null clears the chart and hides the label.
        /// </summary>
        public void SetData(FreqDataSet? data)
        {
            this.data = data;

            Display();
        }

        public void SetData(string name, int freq, CylaTec.Data.IDataSet data)
        {
            this.SetData(new FreqDataSet()
            {
                Name = name,
                Freq = freq,
                Data = data
            });
        }

        public void Reset()
        {
            this.SetData(null);
        }

        /// <summary>
        /// Setting this does not redraw; the new value is used on the next Display or copy.
        /// </summary>
        [Category("ARSpectrumView")]
        public int ARCount
        {
            get { return m_arcount; }
            set { m_arcount = value; }
        }

        /// <summary>
        /// Like ARCount, this takes effect on the next Display; a value below 1 yields an empty
        /// series.
        /// </summary>
        [Category("ARSpectrumView")]
        public int FreqCount
        {
            get { return m_freqcount; }
            set { m_freqcount = value; }
        }

        private void Display()
        {
            // Series and stripes are cleared first so that a redraw replaces the previous plot
            // instead of adding to it.
            NevronHelper.MainChart(nChartControl1).Series.Clear();
            NevronHelper.MainChart(nChartControl1).Axis(StandardAxis.Bottom).Stripes.Clear();

            if (data != null && data.Value.Name != null)
            {
                nChartControl1.Labels[0].Text = data.Value.Name;
                nChartControl1.Labels[0].Visible = true;
            }
            else
            {
                nChartControl1.Labels[0].Visible = false;
            }

            if (data != null && data.Value.Data != null)
            {
                try
                {
                    // Stripes mark multiples of 2π/Freq up to π. With integer halving, Freq 12
                    // gives 6 stripes at π/6 … π, Freq 4 gives 2 stripes at π/2 and π, and Freq 1
                    // gives none.
                    if (data.Value.Freq > 0)
                    {
                        int freq = data.Value.Freq / 2;
                        for (int ifr = 1; ifr <= freq; ++ifr)
                        {
                            double f = ifr * TWO_PI / data.Value.Freq;
                            ShowFrequency(f, Color.Lavender);
                        }
                        double[] trf = CylaTec.Data.Periodogram.TradingDaysFrequencies(data.Value.Freq);
                        if (trf != null)
                        {
                            for (int ifr = 0; ifr < trf.Length; ++ifr)
                            {
                                ShowFrequency(trf[ifr], Color.Violet);
                            }
                        }
                    }
                    
                    // The values are copied so that centring below changes only the copy.
                    double[] idata = new double[data.Value.Data.Length];
                    data.Value.Data.CopyTo(idata, 0);
                    int n = 0;
                    double mean = 0;
                    double var = 0;
                    // NaN values are skipped, and sig2 is the mean of squares minus the squared
                    // mean. For 1, 2, 3 this gives mean 2 and sig2 14/3 − 4 = 2/3. If every value
                    // is NaN, n stays 0 and both mean and sig2 become NaN.
                    for (int i = 0; i < idata.Length; ++i)
                        if (!double.IsNaN(idata[i]))
                        {
                            mean += idata[i];
                            var += idata[i] * idata[i];
                            ++n;
                        }
                    mean /= n;
                    double sig2 = var / n - mean * mean;
                    // Only non-NaN values are centred; NaN entries are passed to Process as they
                    // are.
                    for (int i = 0; i < idata.Length; ++i)
                        if (!double.IsNaN(idata[i]))
                            idata[i] -= mean;
                   
                    CylaTec.TimeSeries.SimpleTS.Analysis.ARSpectrum asp = new CylaTec.TimeSeries.SimpleTS.Analysis.ARSpectrum();
                    CylaTec.Arima.Spectrum spectrum = asp.Process(idata, m_arcount);

                    // When no spectrum is returned, no series is added, but the label and stripes
                    // set above still show.
                    if (spectrum != null)
                    {
                        NLineSeries ls = NevronHelper.CreateLineSerie(NevronHelper.MainChart(nChartControl1), true, false);

                        // store log spectrum values
                        for (int freq = 1; freq <= m_freqcount; ++freq)
                        {
                            // Points run from π/m_freqcount up to exactly π, so frequency 0 itself
                            // is never plotted.
                            double f = Math.PI / m_freqcount * freq;
                            ls.XValues.Add(f);
                            // sig2 scales the spectrum to the data's variance; dividing by 2π and
                            // taking 10·log10 gives decibels.
                            ls.Values.Add(10 * Math.Log10(sig2 * spectrum[f] / TWO_PI));
                        }
                    }

                    NevronHelper.MainChart(nChartControl1).Wall(ChartWallType.Back).FillStyle = new NColorFillStyle(this.BackColor);
                }
                catch (CylaTec.Data.DataException exc)
                {
                    // Only DataException is caught here; the label and stripes already drawn stay
                    // on the chart.
                    LOGGER.Warn("Can't display data", exc);
                }
            }
            // The designer sets AutoRefresh to false, so changes appear only after this explicit
            // refresh.
            nChartControl1.Refresh();
        }

        private void InitChart()
        {
            NCartesianChart chart = NevronHelper.MainChart(nChartControl1);

            // Bottom axis setup
            NevronHelper.SetupBLS(chart);
            NLinearScaleConfigurator xScaleConf = new NLinearScaleConfigurator();

            // Custom ticks put grid lines and text only at 0, π/2 and π, which matches the 0…π
            // range plotted by Display.
            xScaleConf.MajorTickMode = MajorTickMode.CustomTicks;
            xScaleConf.MajorGridStyle.SetShowAtWall(ChartWallType.Back, true);
            xScaleConf.MajorGridStyle.SetShowAtWall(ChartWallType.Left, true);
            xScaleConf.MajorGridStyle.LineStyle.Pattern = LinePattern.Dash;
            xScaleConf.MajorGridStyle.LineStyle.Color = Color.DarkGray;
            // create custom ticks and decorations
            NCustomScaleDecorator csd = new NCustomScaleDecorator();
            double[] ticks = new double[] { 0, Math.PI / 2, Math.PI };
            string[] tickTexts = new string[] { "0", "PI/2", "PI" };
            for (int itick = 0; itick < ticks.Length; ++itick)
            {
                xScaleConf.CustomMajorTicks.Add(ticks[itick]);
                NValueScaleLabel tickText = new NValueScaleLabel();
                tickText.Anchor = new NScaleValueDecorationAnchor(ticks[itick]);
                tickText.Text = tickTexts[itick];
                csd.Decorations.Add(tickText);
            }
            chart.Axis(StandardAxis.Bottom).ScaleConfigurator = xScaleConf;
            chart.Axis(StandardAxis.Bottom).UpdateScale();
            // UpdateScale builds the scale now, and turning off synchronisation keeps that built
            // scale, so the custom labels placed on it below are not rebuilt away.
            chart.Axis(StandardAxis.Bottom).SynchronizeScaleWithConfigurator = false;
            NScale xScale = chart.Axis(StandardAxis.Bottom).Scale;
            // The level at index 3 has its decorators replaced by the custom "0", "PI/2", "PI"
            // labels.
            NScaleLevel level = (NScaleLevel)xScale.Levels[3];
            level.Decorators.Clear();
            level.Decorators.Add(csd);

            // Left axis setup
            NLinearScaleConfigurator yScale = NevronHelper.CreateLinearScale(new NNumericValueFormatter("0.###"));
            yScale.MajorGridStyle.LineStyle.Color = Color.DarkGray;
            chart.Axis(StandardAxis.Left).ScaleConfigurator = yScale;

            // Header
            NLabel header = nChartControl1.Labels.AddHeader(string.Empty);
            // The header is hidden until Display gives it a name; Display and CreateDataObject
            // read and set it as Labels[0].
            header.Size = new NSizeL(new NLength(90, NRelativeUnit.ParentPercentage), new NLength(5, NRelativeUnit.ParentPercentage));
            header.TextStyle.FontStyle.EmSize = Lengths.Ten;
            header.Visible = false;
            header.UseAutomaticSize = false;
            nChartControl1.Legends.Clear();
        }

        /// <summary>
        /// Display reads this value to fill the chart's back wall on every redraw.
        /// </summary>
        public override System.Drawing.Color BackColor
        {
            get
            {
                return NevronHelper.GetBackColor(nChartControl1);
            }
            set
            {
                NevronHelper.SetBackColor(nChartControl1, value);
            }
        }

        #region MenuStuff
        private void nChartControl1_MouseDown(object sender, MouseEventArgs e)
        {
            // Raises the view's own MouseDown for clicks on the chart before any menu is shown.
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Right)
            {
                // Control.MousePosition is in screen coordinates, so the menu opens at the cursor.
                nContextMenu.Show(Control.MousePosition);
            }
        }

        protected void exportCmd_Click(object sender, CommandEventArgs e)
        {
            nChartControl1.ImageExporter.ShowDialog();
        }

        protected void printCmd_Click(object sender, CommandEventArgs e)
        {
            // The same manager, bound to the chart document, is shared by print, preview and page
            // setup.
            if (m_PrintManager == null)
            {
                m_PrintManager = new NPrintManager(nChartControl1.Document);
            }
            m_PrintManager.ShowPrintDialog();
        }

        protected void printPreviewCmd_Click(object sender, CommandEventArgs e)
        {
            if (m_PrintManager == null)
            {
                m_PrintManager = new NPrintManager(nChartControl1.Document);
            }
            m_PrintManager.ShowPrintPreview();
        }

        protected void pageSetupCmd_Click(object sender, CommandEventArgs e)
        {
            try
            {
                if (m_PrintManager == null)
                {
                    m_PrintManager = new NPrintManager(nChartControl1.Document);
                }
                m_PrintManager.ShowPageSetupDialog();
            }
            catch (Exception exc)
            {

                // Page setup failures are reported to the user instead of propagating.
                MessageBox.Show(exc.Message);
            }
        }
        #endregion

        private void nChartControl1_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+C copies exactly what the Copy command copies.
            if (e.Control && e.KeyCode == Keys.C)
            {
                IDataObject data = CreateDataObject();
                if (data != null)
                {
                    Clipboard.SetDataObject(data);
                }
            }
        }

        private IDataObject CreateDataObject()
        {
            try
            {
                // With no data there is nothing to copy, and callers skip the clipboard on null.
                if (data == null || data.Value.Data == null)
                {
                    return null;
                }

                CylaTec.Fmt.MatrixInformation mi = new CylaTec.Fmt.MatrixInformation();

                double[] idata = new double[data.Value.Data.Length];
                data.Value.Data.CopyTo(idata, 0);
                int n = 0;
                double mean = 0;
                double var = 0;
                for (int i = 0; i < idata.Length; ++i)
                    if (!double.IsNaN(idata[i]))
                    {
                        mean += idata[i];
                        var += idata[i] * idata[i];
                        ++n;
                    }
                mean /= n;
                double sig2 = var / n - mean * mean;
                for (int i = 0; i < idata.Length; ++i)
                    if (!double.IsNaN(idata[i]))
                        idata[i] -= mean;
                
                CylaTec.TimeSeries.SimpleTS.Analysis.ARSpectrum asp = new CylaTec.TimeSeries.SimpleTS.Analysis.ARSpectrum();
                CylaTec.Arima.Spectrum spectrum = asp.Process(idata, m_arcount);

                // arrays which will receive values
                double[] xValues = new double[m_freqcount];
                // Both arrays have m_freqcount entries; if no spectrum is returned they stay all
                // zeros.
                double[] yValues = new double[m_freqcount];

                if (spectrum != null)
                {
                    for (int freq = 1; freq <= m_freqcount; ++freq)
                    {
                        double f = Math.PI / m_freqcount * freq;
                        xValues[freq - 1] = f;
                        yValues[freq - 1] = 10 * Math.Log10(sig2 * spectrum[f] / TWO_PI);
                    }
                }

                string title = nChartControl1.Labels[0].Text;
                // A null header text falls back to "Periodogram" as the column title.
                if (title == null)
                    title = "Periodogram";
                mi.Titles = new string[] { title };
                mi.X = xValues;
                mi.Y = new double[][] { yValues };

                return new CylaTec.Fmt.MatrixDataObject(mi, CylaTec.Fmt.DataObjectConfiguration.Default);
            }
            catch
            {
                // Any failure yields null, so a copy that fails leaves the clipboard untouched.
                return null;
            }
        }

        private void nCopy_Click(object sender, CommandEventArgs e)
        {
            IDataObject data = CreateDataObject();
            if (data != null)
            {
                Clipboard.SetDataObject(data);
            }
        }
    } // ARSpectrumView
}
