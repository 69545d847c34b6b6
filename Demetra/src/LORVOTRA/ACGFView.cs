/*
 * A WinForms user control that plots autocorrelations for several named series as point series on
 * a Nevron chart, with lags 1 to Length as X values and a value axis fixed to the range -1 to 1.
 * Each Add call draws one series and stores its plotted values in m_data, in the same order as the
 * chart's series. Select highlights a series by that order, and the copy commands build a matrix
 * data object from m_data. Clear, which setting Length also calls, empties both the chart and the
 * stored data. The print, preview and page setup commands share one print manager that is created
 * on first use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using Nevron.UI.WinForm.Controls;
using NPrileRix;
using CylaTec;
using CylaTec.Fmt;

namespace LORVOTRA
{
    [Description("Autocorrelation function (ACF) view")]
    public class ACGFView : UserControl
    {
        #region control

        private NChartControl nChartControl1;
        private NContextMenu nContextMenu;
        private NCommand nCopy;
        private NCommand nExport;
        private NCommand nPrintMenu;
        private NCommand nPageSetup;
        private NCommand nPrintPreview;
        private NCommand nPrint;
        private NCommand nCopyModels;

        private NPrintManager m_PrintManager;
        /// <summary>
        /// Data object supplied through SetModels and placed on the clipboard by Copy models; Clear
        /// resets it to null.
        /// </summary>
        private IDataObject m_models;


        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region data

        /// <summary>
        /// Number of lags plotted and copied for each series.
        /// </summary>
        private int m_n = 36;
        /// <summary>
        /// One entry per added series, each holding m_n values, kept in step with the chart's
        /// series order.
        /// </summary>
        private List<NamedItem<double[]>> m_data=new List<NamedItem<double[]>>();

        #endregion

        #region constructor
        public ACGFView()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            InitChart();
        }

        #endregion

        #region Public properties

        public int Length
        {
            get { return m_n; }
            // Every series is cleared, because stored arrays keep the old length while
            // CreateDataObject builds an X column of m_n values.
            set { m_n = value; Clear(); }
        }
        #endregion

        #region Public methods

        public void Clear()
        {
            ((NChart)NevronHelper.MainChart(nChartControl1)).Series.Clear();
            nChartControl1.Refresh();
            m_models = null;
            m_data.Clear();
        }

        public void Add(string name, CylaTec.Arima.LinearModel model, Color color)
        {
            // Converts the model to its stationary form and passes its ACGF to the overload below,
            // so the values are normalized by lag 0.
            Add(name, ((CylaTec.Arima.AbstractLinearModel)model.DoStationary()).ACGF, color);
        }

        /// <summary>
        /// acgf must hold at least m_n entries. acgf[0] is drawn at x = 1, the values are plotted
        /// without scaling, and only the first m_n are kept.
        /// </summary>
        public void Add(string name, double[] acgf, Color color)
        {
            NPointSeries pSeries = NevronHelper.CreatePointsSerie(NevronHelper.MainChart(nChartControl1),name,color);
            for (int i = 0; i < m_n ; ++i)
            {
                ((NXYScatterSeries)pSeries).XValues.Add(i + 1);
                pSeries.Values.Add(acgf[i]);
            }
            // Stores a copy, so later changes to the caller's array do not alter the copied data.
            double[] values = new double[m_n];
            Array.Copy(acgf, values, m_n);
            m_data.Add(new NamedItem<double[]>(name, values));
            nChartControl1.Refresh();
        }

        public void Add(string name, CylaTec.Arima.ACGF acgf, Color color)
        {
            NPointSeries pSeries = NevronHelper.CreatePointsSerie(NevronHelper.MainChart(nChartControl1),name, color);
            // d is the lag-0 value, and each lag k is divided by it. For example, acgf[0] = 4 and
            // acgf[1] = 2 give the point 0.5 at x = 1. Indexes 0 to m_n are read.
            double d = acgf[0];
            double[] acgfvalues = new double[m_n];
            for (int i = 0; i < m_n; ++i)
            {
                ((NXYScatterSeries)pSeries).XValues.Add(i + 1);
                acgfvalues[i]=(acgf[i+1]/d);
                pSeries.Values.Add(acgfvalues[i]);
            }
            m_data.Add(new NamedItem<double[]>(name, acgfvalues));
            nChartControl1.Refresh();
        }

        /// <summary>
        /// idx is zero-based in the order series were added. The chosen series gets 10% fill
        /// transparency and all others 100%, so an idx that matches no series makes every series
        /// fully transparent.
        /// </summary>
        public void Select(int idx)
        {
            int i = 0;
            NCartesianChart mainchart=NevronHelper.MainChart(nChartControl1);
        
            // The cast assumes every series is a point series, as Add creates them.
            foreach (NPointSeries serie in ((NChart)mainchart).Series)
            {
                if (i++ == idx)
                {
                    serie.FillStyle.SetTransparencyPercent(10);
                }
                else
                {
                    serie.FillStyle.SetTransparencyPercent(100);
                }
            }
            nChartControl1.Refresh();
        }
        #endregion
        #region private methods
        /// <summary>
        /// Init chart
        /// </summary>
        private void InitChart()
        {
            NCartesianChart pLine = NevronHelper.MainChart(nChartControl1);
            NevronHelper.SetupBLS(pLine);
            // The depth axis gets a linear scale that does not round its ends to ticks. The
            // primary Y axis gets its own linear scale with a fixed -1 to 1 view.
            NLinearScaleConfigurator linearY =
                NevronHelper.CreateLinearScale(new Nevron.Dom.NNumericValueFormatter("0.###"));
            linearY.RoundToTickMin = false;
            linearY.RoundToTickMax = false;
            ((NChart)pLine).Axis(StandardAxis.Depth).ScaleConfigurator = linearY;
            NLinearScaleConfigurator linearX =
                NevronHelper.CreateLinearScale(new Nevron.Dom.NNumericValueFormatter("0.###"));
            ((NChart)pLine).Axis(StandardAxis.PrimaryY).ScaleConfigurator = linearX;
            ((NChart)pLine).Axis(StandardAxis.PrimaryY).View = new NRangeAxisView(new Nevron.GraphicsCore.NRange1DD(-1, 1));
            nChartControl1.Legends.Clear();
        }

        #endregion

        // Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region event sinks

        private void nChartControl1_MouseDown(object sender, MouseEventArgs e)
        {
            // Raises the control's own MouseDown for clicks on the chart, and then opens the
            // context menu at the cursor's screen position on a right click.
            base.OnMouseDown (e);
            if (e.Button == MouseButtons.Right)
                this.nContextMenu.Show(MousePosition);
        }

        protected void exportCmd_Click(object sender, CommandEventArgs e)
        {
            this.nChartControl1.ImageExporter.ShowDialog();
        }
        protected void printCmd_Click(object sender, CommandEventArgs e)
        {
            // Created lazily and reused by the print, preview and page setup handlers.
            if (this.m_PrintManager == null)
            {
                this.m_PrintManager = new NPrintManager(this.nChartControl1.Document);
            }

            this.m_PrintManager.ShowPrintDialog();

        }
        protected void printPreviewCmd_Click(object sender, CommandEventArgs e)
        {

            if (this.m_PrintManager == null)
            {
                this.m_PrintManager = new NPrintManager(this.nChartControl1.Document);
            }

            this.m_PrintManager.ShowPrintPreview();
        }

        protected void pageSetupCmd_Click(object sender, CommandEventArgs e)
        {
            try
            {
                if (this.m_PrintManager == null)
                {
                    this.m_PrintManager = new NPrintManager(this.nChartControl1.Document);
                }

                this.m_PrintManager.ShowPageSetupDialog();

            }
            catch (Exception exc)
            {
                // Page setup failures are reported in a message box instead of propagating.
                MessageBox.Show(exc.Message);
            }
        }
        #endregion

        private void nContextMenu_Showing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Copy models is enabled only after SetModels has supplied a non-null object.
            nCopyModels.Enabled = (m_models != null);
        }

        private void nCopy_Click(object sender, CommandEventArgs e)
        {
            IDataObject data = CreateDataObject();
            if (data != null) Clipboard.SetDataObject(data);
        }

        private void nCopyModels_Click(object sender, CommandEventArgs e)
        {
            if (m_models != null) Clipboard.SetDataObject(m_models);
        }

        /// <summary>
        /// The object is kept until the next Clear or Length change.
        /// </summary>
        public void SetModels(IDataObject models)
        {
            m_models = models;
        }

        private void nChartControl1_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+C on the chart does the same as the Copy menu command, and nothing is copied
            // when no series has been added.
            if (e.Control && e.KeyCode==Keys.C)
            {
                IDataObject data = CreateDataObject();
                if (data != null) Clipboard.SetDataObject(data);
            }
        }

        /// <summary>
        /// Builds a matrix whose X column is 1 to m_n and whose Y columns are the stored series,
        /// titled by their names. It returns null when there are no series or when building throws,
        /// and callers then leave the clipboard untouched.
        /// </summary>
        private IDataObject CreateDataObject()
        {
            try
            {
                int n = m_data.Count;
                if (n == 0) return null;
                MatrixInformation mat = new MatrixInformation();
                double[] x = new double[m_n];
                // Collect data
                int i;
                for (i = 0; i < x.Length; ++i) x[i] = (i + 1);
                mat.X = x;
                double[][] y = new double[n][];
                string[] titles = new string[n];
                for (i = 0; i < n; ++i)
                {
                    y[i] = m_data[i].Item;
                    titles[i] = m_data[i].Name;
                }
                mat.Y = y;
                mat.Titles = titles;
                DataObjectConfiguration config = DataObjectConfiguration.Default;

                return new MatrixDataObject(mat, config);
            }
            catch
            {
                return null;
            }
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ACGFView));
            this.nChartControl1 = new Nevron.Chart.WinForm.NChartControl();
            this.nContextMenu = new Nevron.UI.WinForm.Controls.NContextMenu();
            this.nCopy = new Nevron.UI.WinForm.Controls.NCommand();
            this.nExport = new Nevron.UI.WinForm.Controls.NCommand();
            this.nPrintMenu = new Nevron.UI.WinForm.Controls.NCommand();
            this.nPageSetup = new Nevron.UI.WinForm.Controls.NCommand();
            this.nPrintPreview = new Nevron.UI.WinForm.Controls.NCommand();
            this.nPrint = new Nevron.UI.WinForm.Controls.NCommand();
            this.nCopyModels = new Nevron.UI.WinForm.Controls.NCommand();
            this.SuspendLayout();
            // 
            // nChartControl1
            // 
            this.nChartControl1.AutoRefresh = false;
            this.nChartControl1.BackColor = System.Drawing.SystemColors.Control;
            this.nChartControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nChartControl1.InputKeys = new System.Windows.Forms.Keys[0];
            this.nChartControl1.Location = new System.Drawing.Point(0, 0);
            this.nChartControl1.Name = "nChartControl1";
            this.nChartControl1.Size = new System.Drawing.Size(161, 147);
            this.nChartControl1.State = ((Nevron.Chart.WinForm.NState)(resources.GetObject("nChartControl1.State")));
            this.nChartControl1.TabIndex = 0;
            this.nChartControl1.Text = "nChartControl1";
            this.nChartControl1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.nChartControl1_MouseDown);
            this.nChartControl1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.nChartControl1_KeyDown);
            // 
            // nContextMenu
            // 
            this.nContextMenu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nCopy,
            this.nCopyModels,
            this.nExport,
            this.nPrintMenu});
            this.nContextMenu.Showing += new System.ComponentModel.CancelEventHandler(this.nContextMenu_Showing);
            // 
            // nCopy
            // 
            this.nCopy.Properties.Text = "&Copy";
            this.nCopy.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCopy_Click);
            // 
            // nExport
            // 
            this.nExport.Properties.BeginGroup = true;
            this.nExport.Properties.Text = "&Export";
            this.nExport.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.exportCmd_Click);
            // 
            // nPrintMenu
            // 
            this.nPrintMenu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.nPageSetup,
            this.nPrintPreview,
            this.nPrint});
            this.nPrintMenu.Properties.Text = "&Print";
            // 
            // nPageSetup
            // 
            this.nPageSetup.Properties.Text = "Page &setup";
            this.nPageSetup.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.pageSetupCmd_Click);
            // 
            // nPrintPreview
            // 
            this.nPrintPreview.Properties.Text = "Print pre&view";
            this.nPrintPreview.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.printPreviewCmd_Click);
            // 
            // nPrint
            // 
            this.nPrint.Properties.Text = "&Print";
            this.nPrint.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.printCmd_Click);
            // 
            // nCopyModels
            // 
            this.nCopyModels.Properties.Text = "Copy &models";
            this.nCopyModels.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.nCopyModels_Click);
            // 
            // ACGFView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.nChartControl1);
            this.Name = "ACGFView";
            this.Size = new System.Drawing.Size(161, 147);
            this.ResumeLayout(false);

		}

        #endregion
    }
}
