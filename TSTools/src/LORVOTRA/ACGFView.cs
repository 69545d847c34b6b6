/*
 * Plots autocorrelations of one or more models as point series against lags 1 to Length, keeping a
 * copy of each plotted series so the chart can be copied to the clipboard as a matrix. Series come
 * in through the Add overloads, which either take values as given or normalise an ACGF by its
 * lag-0 term, and Select highlights one series by its position. Length and the stored data must
 * agree, so changing Length clears everything. A context menu and Ctrl+C offer copying, export and
 * printing, with one print manager created on first use and shared by the print commands.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Nevron.Chart;
using Nevron.Dom;
using Nevron.GraphicsCore;
using Nevron.Layout;
using NPrileRix;
using CylaTec;
using CylaTec.Arima;
using PrileRix;

namespace LORVOTRA {
    [Description("Autocorrelation generating function (ACGF) view")]
    public partial class ACGFView : UserControl {

        /// <summary>
        /// Default constructor - no arguments
        /// </summary>
        public ACGFView() {
            InitializeComponent();

            //init the chart
            this.InitChart();
        }

        /// <summary>
        /// Number of lags plotted and copied, 36 by default. Setting it clears the chart, the
        /// stored series and the models, since series already held have the old length.
        /// </summary>
        public int Length {
            get { return m_n; }
            set { m_n = value; Clear(); }
        }

        /// <summary>
        /// Resets the series, the copy data and the models set by SetModels together, so the
        /// clipboard commands never offer content that is no longer shown.
        /// </summary>
        public void Clear() {
            var chart = NevronHelper.MainChart(nChartControl1);
            chart.Series.Clear();
            nChartControl1.Refresh();
            m_models = null;
            m_data.Clear();
        }

        /// <summary>
        /// Makes the model stationary, takes its ACGF and hands it to the matching Add overload
        /// with the same name and colour.
        /// </summary>
        public void Add(string name, LinearModel model, System.Drawing.Color color) {
            Add(name, (model.DoStationary() as AbstractLinearModel).ACGF, color);
        }

        /// <summary>
        /// Plots the first Length values as given at x = 1..Length, so acgf must hold at least
        /// Length values. A copy of that prefix is stored, so later changes to the caller's array
        /// do not change what is copied.
        /// </summary>
        public void Add(string name, double[] acgf, System.Drawing.Color color) {
            var chart = NevronHelper.MainChart(nChartControl1);
            var serie = NevronHelper.CreatePointsSerie(chart, name, color);
            for (int i = 0; i < m_n; i++) {
                serie.XValues.Add(i + 1);
                serie.Values.Add(acgf[i]);
            }
            double[] values = new double[m_n];
            Array.Copy(acgf, values, m_n);
            m_data.Add(new NamedItem<double[]>(name, values));
            nChartControl1.Refresh();
        }

        public void Add(string name, ACGF acgf, System.Drawing.Color color) {
            var chart = NevronHelper.MainChart(nChartControl1);
            var serie = NevronHelper.CreatePointsSerie(chart, name, color);
            // Entry 0 is the lag-0 value; lags 1..Length are divided by it so they plot as
            // correlations, e.g. acgf[0] = 2 and acgf[1] = 1 give 0.5 at x = 1. The ACGF must
            // therefore reach index Length.
            double sigma = acgf[0];
            double[] data = new double[m_n];
            for (int i = 0; i < m_n; i++) {
                serie.XValues.Add(i + 1);
                data[i] = acgf[i + 1] / sigma;
                serie.Values.Add(data[i]);
            }
            m_data.Add(new NamedItem<double[]>(name, data));
            nChartControl1.Refresh();
        }

        /// <summary>
        /// idx counts series in the order they were added; the chosen one gets a fill 10%
        /// transparent and all others a fully transparent fill. An idx outside the range leaves
        /// every series faded.
        /// </summary>
        public void Select(int idx) {
            int c = 0;
            var chart = NevronHelper.MainChart(nChartControl1);
            foreach (NPointSeries serie in chart.Series) {
                if (c++ == idx) {
                    serie.FillStyle.SetTransparencyPercent(10);
                } else
                    serie.FillStyle.SetTransparencyPercent(100);
            }
            nChartControl1.Refresh();
        }

        private void InitChart() {
            var chart = NevronHelper.MainChart(nChartControl1);
            NevronHelper.SetupBLS(chart);

            // Tick rounding is off so the axis ends stay at the data range instead of being
            // widened to the nearest tick.
            var xScale = NevronHelper.CreateLinearScale(new NNumericValueFormatter("0.###"));
            xScale.RoundToTickMin = false;
            xScale.RoundToTickMax = false;
            chart.Axis(StandardAxis.PrimaryX).ScaleConfigurator = xScale;

            var yScale = NevronHelper.CreateLinearScale(new NNumericValueFormatter("0.###"));
            chart.Axis(StandardAxis.PrimaryY).ScaleConfigurator = yScale;
            // The y view is fixed to -1..1, the range of correlations, so series added at
            // different times stay on the same scale.
            chart.Axis(StandardAxis.PrimaryY).View = new NRangeAxisView(new NRange1DD(-1.0, 1.0));

            nChartControl1.Legends.Clear();
        }

        /// <summary>
        /// A right click opens the context menu at the current cursor position, which is in screen
        /// coordinates.
        /// </summary>
        private void nChartControl1_MouseDown(object sender, MouseEventArgs e) {
            base.OnMouseDown(e);

            if (e.Button == MouseButtons.Right) {
                this.nContextMenu.Show(Control.MousePosition);
            }
        }

        protected void exportCmd_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e) {
            //show the export dialog
            this.nChartControl1.ImageExporter.ShowDialog();
        }

        /// <summary>
        /// The print manager is created on first use of any print command and reused afterwards.
        /// </summary>
        protected void printCmd_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e) {
            //make sure we have the print manager
            if (this.m_PrintManager == null) {
                this.m_PrintManager = new NPrintManager(this.nChartControl1.Document);
            }

            //show the print dialog
            this.m_PrintManager.ShowPrintDialog();
        }

        protected void printPreviewCmd_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e) {
            //make sure we have the print manager
            if (this.m_PrintManager == null) {
                this.m_PrintManager = new NPrintManager(this.nChartControl1.Document);
            }

            //show print preview dialog
            this.m_PrintManager.ShowPrintPreview();
        }

        /// <summary>
        /// Only page setup catches errors; any exception is shown to the user as a message box
        /// instead of propagating.
        /// </summary>
        protected void pageSetupCmd_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e) {
            try {
                //make sure we have the print manager
                if (this.m_PrintManager == null) {
                    this.m_PrintManager = new NPrintManager(this.nChartControl1.Document);
                }

                //show the page setup dialog
                this.m_PrintManager.ShowPageSetupDialog();
            }
            catch (Exception x) {
                MessageBox.Show(x.Message);
            }
        }

        /// <summary>
        /// Copy models is enabled only after SetModels gave a non-null object, and Clear disables
        /// it again.
        /// </summary>
        private void nContextMenu_Showing(object sender, CancelEventArgs e) {
            nCopyModels.Enabled = m_models != null;
        }

        private void nCopy_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e) {
            var dao = CreateDataObject();
            if (dao != null)
                Clipboard.SetDataObject(dao);
        }

        private void nCopyModels_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e) {
            if (m_models != null)
                Clipboard.SetDataObject(m_models);
        }

        /// <summary>
        /// The object is put on the clipboard as given when Copy models is chosen.
        /// </summary>
        public void SetModels(System.Windows.Forms.IDataObject models) {
            m_models = models;
        }

        /// <summary>
        /// Ctrl+C copies the same matrix as the Copy command.
        /// </summary>
        private void nChartControl1_KeyDown(object sender, KeyEventArgs e) {
            if (e.Control && e.KeyCode == Keys.C) {
                var dao = CreateDataObject();
                if (dao != null)
                    Clipboard.SetDataObject(dao);
            }
        }

        /// <summary>
        /// Builds a matrix with x = 1..Length and one y column per stored series, titled with its
        /// name, in the order added; e.g. two series and Length 3 give x {1,2,3} and two y arrays.
        /// Returns null when no series is stored or anything fails, so callers skip the clipboard.
        /// </summary>
        private IDataObject CreateDataObject() {
            try {
                var length = m_data.Count;
                if (length == 0)
                    return null;
                var mi = new CylaTec.Fmt.MatrixInformation();
                var _x = new double[m_n];
                for (int i = 0; i < _x.Length; i++)
                    _x[i] = i+1;
                mi.X = _x;
                var y = new double[length][];
                var t = new string[length];
                for (int i = 0; i < length; i++) {
                    y[i] = m_data[i].Item;
                    t[i] = m_data[i].Name;
                }
                mi.Y = y;
                mi.Titles = t;
                return new CylaTec.Fmt.MatrixDataObject(mi, CylaTec.Fmt.DataObjectConfiguration.Default);
            } catch {
                return null;
            }
        }
    }
}
