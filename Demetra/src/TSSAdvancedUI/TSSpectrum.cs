/*
 * Shows a series' periodogram above its auto-regressive spectrum, with a splitter between them.
 * Set gives both views the same series. Moving the splitter stores the periodogram's share of the
 * height in m_s, and each resize applies that share again, so the split keeps its proportion.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Nevron.UI.WinForm.Controls;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Data;

namespace TSSAdvancedUI
{
    public class TSSpectrum : UserControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            nSplitter1 = new Nevron.UI.WinForm.Controls.NSplitter();
            arSpectrum = new LORVOTRA.ARSpectrumView();
            periodogram = new LORVOTRA.PeriodogramView();
            SuspendLayout();
            // 
            // nSplitter1
            // 
            nSplitter1.Dock = DockStyle.Top;
            nSplitter1.Location = new Point(0, 144);
            nSplitter1.MinimumSize = new Size(34, 5);
            nSplitter1.Name = "nSplitter1";
            nSplitter1.Size = new Size(438, 5);
            nSplitter1.TabIndex = 1;
            nSplitter1.TabStop = false;
            nSplitter1.SplitterMoved += new SplitterEventHandler(nSplitter1_SplitterMoved);
            // 
            // arSpectrum
            // 
            arSpectrum.ARCount = 30;
            arSpectrum.Dock = DockStyle.Fill;
            arSpectrum.FreqCount = 300;
            arSpectrum.Location = new Point(0, 149);
            arSpectrum.Name = "arSpectrum";
            arSpectrum.Size = new Size(438, 131);
            arSpectrum.TabIndex = 2;
            ((NPrileRix.ATSControl)arSpectrum).ToolWindowLayout = false;
            arSpectrum.TS = null;
            ((NPrileRix.ATSControl)arSpectrum).TSToolTip = PrileRix.TSToolTipType.None;
            // 
            // periodogram
            // 
            periodogram.Dock = DockStyle.Top;
            periodogram.Location = new Point(0, 0);
            periodogram.Name = "periodogram";
            periodogram.ShowLimit = false;
            periodogram.Size = new Size(438, 144);
            periodogram.TabIndex = 0;
            ((NPrileRix.ATSControl)periodogram).ToolWindowLayout = false;
            periodogram.TS = null;
            ((NPrileRix.ATSControl)periodogram).TSToolTip = PrileRix.TSToolTipType.None;
            periodogram.UseToolLayout = false;
            periodogram.WindowLength = 1;
            // 
            // TSSpectrum
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(arSpectrum);
            Controls.Add(nSplitter1);
            Controls.Add(periodogram);
            Name = "TSSpectrum";
            Size = new Size(438, 280);
            Resize += new EventHandler(TSSpectrum_Resize);
            ResumeLayout(false);

        }

        #endregion

        private Nevron.UI.WinForm.Controls.NSplitter nSplitter1;
        /// <summary>
        /// Share of the control's height given to the periodogram, starting at one half. For
        /// example, a splitter at y=140 in a 280-pixel control keeps 0.5.
        /// </summary>
        double m_s = 0.5;
        private LORVOTRA.PeriodogramView periodogram;
        private LORVOTRA.ARSpectrumView arSpectrum;

        public TSSpectrum()
        {
            InitializeComponent();
        }

        public void Set(TSData data)
        {
            periodogram.SetData("Periodogram", data.Frequency, data.Values);
            // Frequency 12 gets 30 auto-regressive lags and any other frequency gets 15, set
            // before the series is handed over.
            if (data.Frequency == 12)
                arSpectrum.ARCount = 30;
            else
                arSpectrum.ARCount = 15;
            arSpectrum.SetData("Auto-regressive spectrum", data.Frequency, (IDataSet)data.Values);
        }

        public bool ShowLimit
        {
            get { return periodogram.ShowLimit; }
            set { periodogram.ShowLimit = value; }
        }

        private void nSplitter1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            double dy = e.Y ;
            // The splitter's y position divided by the current height gives the periodogram's
            // share.
            m_s = dy / this.Size.Height;
        }

        private void TSSpectrum_Resize(object sender, EventArgs e)
        {
            int H = this.Size.Height;
            // Only the height is applied, so the zero x, y and width are ignored. With m_s 0.5 and
            // H 280, the periodogram becomes 140 pixels tall.
            periodogram.SetBounds(0, 0, 0, (int)(m_s * H), BoundsSpecified.Height);
        }
    }
}
