/*
 * Plots one or more spectra as line series over the frequency range 0 to PI on a Nevron chart and
 * keeps the raw sampled values so they can be copied to the clipboard as a matrix. Add samples
 * each spectrum on a fixed grid, clamps the plotted values, and stores the unclamped values in
 * m_data. CreateDataObject rebuilds the same grid and pairs it with the stored arrays; the Copy
 * menu entry and Ctrl+C both go through it. Clear resets the chart series, the stored data and the
 * models object together, and a single print manager is created on first use and shared by the
 * print commands.
 */
namespace LORVOTRA
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Drawing;
    using System.ComponentModel;
    using CylaTec;
    using CylaTec.Arima;
    using CylaTec.Fmt;
    using CylaTec.Data;
    using NPrileRix;
    using Nevron.Chart.WinForm;
    using Nevron.UI.WinForm.Controls;
    using Nevron.Chart;
    using Nevron.Dom;
    using Nevron.GraphicsCore;

    public partial class SpectrumView : UserControl
    {
        /// <summary>
        /// Ceiling for plotted values: NaN and anything larger is drawn at this height, so the
        /// chart only gets finite points; the stored copy keeps the raw value.
        /// </summary>
        const double g_max = 1000000.0;

        /// <summary>
        /// One entry per successfully added spectrum, in the order added, each holding m_npoints +
        /// 1 samples.
        /// </summary>
        private List<NamedItem<double[]>> m_data = new List<NamedItem<double[]>>();
        /// <summary>
        /// Number of intervals on [0, PI]; 600 gives 601 samples spaced PI/600 apart.
        /// </summary>
        private int m_npoints = 600;
        private NPrintManager m_PrintManager;

        public SpectrumView()
        {
            // InitializeComponent must run first because InitChart configures nChartControl1,
            // which it creates.
            InitializeComponent();
            InitChart();
        }

        public void Clear()
        {
            // Series, stored data and models are cleared together so a later copy cannot export a
            // spectrum that is no longer shown, and Copy models is disabled until SetModels is
            // called again.
            NevronHelper.MainChart(nChartControl1).Series.Clear();
            nChartControl1.Refresh();
            m_models = null;
            m_data.Clear();
        }

        public void Add(string name, Spectrum spectrum, Color color)
        {
            try
            {
                NLineSeries serie = NevronHelper.CreateLineSerie(NevronHelper.MainChart(nChartControl1), name, color);
                double[] data = new double[m_npoints + 1];
                for (int i = 0; i <= m_npoints; ++i)
                {
                    // For example, with 600 intervals, i = 300 gives p = PI/2 and i = 600 gives p
                    // = PI.
                    double p = i * Math.PI / m_npoints;
                    double s = spectrum[p];

                    serie.XValues.Add(p);
                    data[i] = s;

                    // Clamping applies to the chart only; data[i] above keeps NaN or the large
                    // value for the clipboard.
                    if (double.IsNaN(s) || s > g_max)
                        serie.Values.Add(g_max);
                    else
                        serie.Values.Add(s);

                }
                // Reached only when every sample was read; a DataException from the spectrum skips
                // storing and refreshing and is swallowed without a message.
                m_data.Add(new NamedItem<double[]>(name, data));
                nChartControl1.Refresh();
            }
            catch (DataException)
            {

            }
        }

        /// <summary>
        /// Draws the series at zero-based position idx with width two and all others with width
        /// one; an idx outside the series count leaves every series at width one.
        /// </summary>
        public void Select(int idx)
        {
            int id = 0;
            NCartesianChart bls = NevronHelper.MainChart(nChartControl1);
            foreach (NLineSeries serie in bls.Series)
            {
                serie.BorderStyle.Width = (id++ == idx ? Lengths.Two : Lengths.One);
            }
            nChartControl1.Refresh();
        }

        private void InitChart()
        {
            NCartesianChart bls = NevronHelper.MainChart(nChartControl1);

            NevronHelper.SetupBLS(bls);

            // Custom scale configurator for the X axis.
            NLinearScaleConfigurator xaxisConfigurator = new NLinearScaleConfigurator();
            // Custom ticks so the X axis is marked only at 0, PI/2 and PI.
            xaxisConfigurator.MajorTickMode = MajorTickMode.Custom;
            xaxisConfigurator.MajorGridStyle.SetShowAtWall(ChartWallType.Left, true);
            xaxisConfigurator.MajorGridStyle.SetShowAtWall(ChartWallType.Bottom, true);
            xaxisConfigurator.MajorGridStyle.LineStyle.Pattern = LinePattern.Dot;
            xaxisConfigurator.MajorGridStyle.LineStyle.Color = Color.DarkGray;

            NCustomScaleDecorator scaleDecorator = new NCustomScaleDecorator();
            // Parallel arrays: each tick position has the label at the same index.
            double[] aTickValue = new double[] {0, System.Math.PI / 2, System.Math.PI};
            string[] aTickText = new string[] {"0", "PI/2", "PI"};
            for (int i = 0; i < aTickValue.Length; ++i)
            {
                xaxisConfigurator.CustomMajorTicks.Add(aTickValue[i]);

                NValueScaleLabel label = new NValueScaleLabel();
                label.Anchor = new NScaleValueDecorationAnchor (aTickValue[i]);
                label.Text = aTickText[i];
                scaleDecorator.Decorations.Add (label);
            }

            bls.Axis (StandardAxis.PrimaryX).ScaleConfigurator = xaxisConfigurator;
            
            // The scale is built from the configurator and then unsynchronized, so that the
            // decorator replaced below on the built scale is kept.
            bls.Axis(StandardAxis.PrimaryX).UpdateScale();
            bls.Axis(StandardAxis.PrimaryX).SynchronizeScaleWithConfigurator = false;

            NScale xaxisScale = bls.Axis(StandardAxis.PrimaryX).Scale;
            // Replaces the decorators of the fourth scale level with the text labels built above.
            NScaleLevel level = (NScaleLevel)xaxisScale.Levels[3];
            level.Decorators.Clear();
            level.Decorators.Add(scaleDecorator);

            NLinearScaleConfigurator yaxisConfigurator = new NLinearScaleConfigurator();
            yaxisConfigurator.SetPredefinedScaleStyle(PredefinedScaleStyle.Default);

            // Y labels show up to three decimals.
            NValueFormatter yaxisFormater = new NNumericValueFormatter ("0.###");
            yaxisConfigurator.LabelValueFormatter = yaxisFormater;
            
            yaxisConfigurator.MajorGridStyle.SetShowAtWall(ChartWallType.Left, true);
            yaxisConfigurator.MajorGridStyle.SetShowAtWall(ChartWallType.Bottom, true);
            yaxisConfigurator.MajorGridStyle.LineStyle.Pattern = LinePattern.Dot;
            yaxisConfigurator.MajorGridStyle.LineStyle.Color = Color.DarkGray;
            yaxisConfigurator.MinorTickCount = 1;
            yaxisConfigurator.OuterMinorTickStyle.Length = NLength.Empty;
            bls.Axis(StandardAxis.PrimaryY).ScaleConfigurator = yaxisConfigurator;

            // The Y view is fixed to the range 0 to 1.
            bls.Axis(StandardAxis.PrimaryY).View = new NRangeAxisView (new NRange1DD(0.0, 1.0));
            nChartControl1.Legends.Clear();
        }

        private IDataObject m_models;
        /// <summary>
        /// The object is put on the clipboard as given by Copy models; passing null disables that
        /// menu entry.
        /// </summary>
        public void SetModels(IDataObject models)
        {
            m_models = models;
        }

        private void nChartControl1_MouseDown(
            object sender,
            System.Windows.Forms.MouseEventArgs e)
        {
            // Forwards the click to this control's own MouseDown handling before the menu check.
            base.OnMouseDown(e);

            // Only the right button opens the menu, at the cursor's screen position.
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
                nContextMenu.Show(System.Windows.Forms.Control.MousePosition);
        }

        protected void exportCmd_Click(
           object sender,
           Nevron.UI.WinForm.Controls.CommandEventArgs e)
        {
            nChartControl1.ImageExporter.ShowDialog();
        }

        protected void printCmd_Click(
            object sender,
            Nevron.UI.WinForm.Controls.CommandEventArgs e)
        {
            // Created lazily on the chart document and reused by print, preview and page setup.
            if (m_PrintManager == null)
                m_PrintManager = new NPrintManager(nChartControl1.Document);

            m_PrintManager.ShowPrintDialog();
        }

        protected void printPreviewCmd_Click(
           object sender,
           Nevron.UI.WinForm.Controls.CommandEventArgs e)
        {
            if (m_PrintManager == null)
                m_PrintManager = new NPrintManager(nChartControl1.Document);

            m_PrintManager.ShowPrintPreview();
        }

        protected void pageSetupCmd_Click(
            object sender,
            Nevron.UI.WinForm.Controls.CommandEventArgs e)
        {
            // Only page setup catches errors, showing the message in a box.
            try
            {
                if (m_PrintManager == null)
                    m_PrintManager = new NPrintManager(nChartControl1.Document);

                m_PrintManager.ShowPageSetupDialog();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void nContextMenu_Showing(object sender, CancelEventArgs e)
        {
            // Rechecked each time the menu opens, so it follows the latest SetModels call.
            nCopyModels.Enabled = (m_models != null);
        }

        private void nCopyModels_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
        {
            if (m_models != null)
            {
                Clipboard.SetDataObject(m_models);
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

        /// <summary>
        /// Returns null when no spectrum has been added or when building fails; otherwise a matrix
        /// with one X column and one Y array per stored spectrum, titled with its name.
        /// </summary>
        private IDataObject CreateDataObject()
        {
            try
            {
                try
                {
                    int n = m_data.Count;
                    if (n == 0)
                    {
                        return null;
                    }

                    CylaTec.Fmt.MatrixInformation mi = new CylaTec.Fmt.MatrixInformation();
                    double[] x = new double[m_npoints+1];
                    for (int i = 0; i < x.Length; ++i)
                    {
                        // Same formula as in Add, so x[i] is the frequency at which data[i] was
                        // sampled.
                        x[i] = i * Math.PI / m_npoints;
                    }
                    mi.X = x;
                    double[][] y = new double[n][];
                    string[] title = new string[n];
                    for (int i = 0; i < n; ++i)
                    {
                        // The stored arrays themselves are referenced, not copied.
                        y[i] = m_data[i].Item;
                        title[i] = m_data[i].Name;
                    }
                    mi.Y = y;
                    mi.Titles = title;

                    return new MatrixDataObject(mi, CylaTec.Fmt.DataObjectConfiguration.Default);
                }
                catch
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        private void nChartControl1_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+C takes the same path as the Copy menu entry, and nothing is put on the
            // clipboard when there is no data.
            if (e.Control && (e.KeyCode == Keys.C))
            {
                IDataObject data = CreateDataObject();
                if (data != null)
                {
                    Clipboard.SetDataObject(data);
                }

            }
        }

    }
}
