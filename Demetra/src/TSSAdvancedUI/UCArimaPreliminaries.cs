/*
 * Draws four views of the preliminary WK estimators at a chosen lag: squared gain, phase delay for
 * low-pass components, filter weights and stationary autocorrelations, one series per component
 * descriptor. Set stores the estimators and descriptors, then rebuilds; changing the lag spinner
 * or the descriptor selection rebuilds everything from the same two pieces of state. At lag 0 a
 * rebuild also turns each final estimator into an ARIMA model and hands the collection to all four
 * views. Until Set supplies descriptors, Data is null from the designer, so a rebuild only clears
 * the views.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CylaTec.Arima;
using CylaTec.UCArima;
using CylaTec.Fmt;
using CylaTec.Maths;
using CylaTec.Maths.LinearFilters;

namespace TSSAdvancedUI
{
    public class UCArimaPreliminaries : UserControl
    {
        /// <summary>
        /// Estimators read on every rebuild; null until Set is called.
        /// </summary>
        InfiniteWKEstimators m_wk = null;
        private IContainer components;
	    private Nevron.UI.WinForm.Controls.NTabControl nTabControl1;
	    private Nevron.UI.WinForm.Controls.NTabPage nTabPage1;
        private LORVOTRA.SquareGainView peGain;
        private Nevron.UI.WinForm.Controls.NTabPage nTabPage2;
        private Nevron.UI.WinForm.Controls.NTabPage nTabPage3;
	    private Nevron.UI.WinForm.Controls.NNumericUpDown udLag;
        private Label label1;
	    private LORVOTRA.FilterView peFilter;
	    private Panel panel1;
	    private LORVOTRA.ACGFView peACGF;
        private SplitContainer splitContainer3;
        private LORVOTRA.PhaseEffectView pePhase;
	    private CmpDescView cmpDescView;

        public UCArimaPreliminaries()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Both inputs are kept and used by every later rebuild, so the estimators and descriptors
        /// stay paired until the next call.
        /// </summary>
        public void Set(InfiniteWKEstimators wk, CmpDesc[] cmps)
        {
            cmpDescView.Data = cmps;
            m_wk = wk;
            ShowPreliminaryEstimators();
        }

        /// <summary>
        /// Clears all four views before rebuilding, so an exception swallowed below leaves them
        /// empty rather than showing the previous lag.
        /// </summary>
        private void ShowPreliminaryEstimators()
        {
            peGain.Clear();
            pePhase.Clear();
            peFilter.Clear();
            peACGF.Clear();
            try
            {
                // Stays null unless models were collected, which happens only at lag 0.
                LinearModelDataObject dataObject = null;
                int lag = (int)udLag.Value;
                if (cmpDescView.Data != null)
                {
                    List<string> names = new List<string>();
                    List<CylaTec.Arima.ILinearModel> models = new List<CylaTec.Arima.ILinearModel>();
                    WKPreliminaryEstimatorProperties prelim = new WKPreliminaryEstimatorProperties(m_wk);
                    prelim.Lag = lag;
                    // The same Gain, Phase, weights and acf arrays are refilled for each component
                    // and passed to Add each time.
                    int n = peGain.DataLength;
                    int L = pePhase.DataLength;
                    double[] Gain = new double[n];
                    double[] Phase = new double[L];
                    // The gain at index j is taken at about j*df; with df 0.01, j = 3 gives 0.03,
                    // up to floating-point drift from repeated addition. Phase uses the same step,
                    // so Phase[j] shares that frequency.
                    double df = peGain.FrequencyStep;
                    double freq = 0;
                    double dfPhase = pePhase.FrequencyStep;
                    // The weight window is sized from the spinner's maximum, not its current
                    // value, so its width is fixed while its position moves with the lag.
                    int nmax = (int)udLag.Maximum;
                    // The weight window ends at the chosen lag and spans nmax+1 points; with the
                    // designer maximum of 60 and lag 10 it covers -50 to 10.
                    peFilter.LBound = -nmax + lag;
                    peFilter.UBound = lag;
                    double[] weights = new double[nmax + 1];
                    double[] acf = new double[peACGF.Length];
                    for (int i = 0; i < cmpDescView.Data.Length; ++i)
                    {
                        // freq builds up in the inner loop, so it must restart at zero for each
                        // component.
                        freq = 0;
                        CmpDesc desc = cmpDescView.Data[i];
                        prelim.Select(desc.iCmp, desc.bSignal);
                        for (int j = 0; j < n; ++j)
                        {
                            Complex z = prelim.FrequencyResponse(freq);
                            // The squared modulus of the complex frequency response gives the
                            // squared gain.
                            Gain[j] = z.AbsSquare();
                            // Phase is only computed for low-pass components and the first L
                            // frequencies; freq 0 is skipped to avoid dividing by zero, so
                            // Phase[0] stays 0.
                            if ((desc.bLowPass) && (j < L) && freq != 0)
                                Phase[j] = -z.Arg() / freq;
                            freq += df;
                        }
                        peGain.Add(desc.sName, Gain, desc.rgbColor);
                        if (desc.bLowPass)
                        {
                            pePhase.Add(desc.sName, Phase, desc.rgbColor);
                        }
                        // Prepare must cover the range read below: j = 0 reads lag -nmax+lag and j
                        // = nmax reads lag.
                        prelim.Prepare(-nmax + lag, lag);
                        for (int j = 0; j <= nmax; ++j)
                            weights[j] = prelim.Weight(j - nmax + lag);
                        peFilter.Add(desc.sName, weights, desc.rgbColor);
                        // A failure here drops only this component's ACF; its gain, phase and
                        // weights are already added.
                        try
                        {
                            // With a lag-0 autocovariance of 0, the double divisions below give
                            // infinities or NaN rather than throwing, so this catch does not see
                            // that case.
                            double var = prelim.StationaryAutoCovariance(0);
                            // Autocorrelations for lags 1 to peACGF.Length, each autocovariance
                            // divided by the lag-0 value.
                            for (int j = 1; j <= acf.Length; ++j)
                                acf[j - 1] = prelim.StationaryAutoCovariance(j) / var;
                            peACGF.Add(desc.sName, acf, desc.rgbColor);
                        }
                        catch { }
                        // Final-estimator models are only collected at lag 0; at other lags models
                        // stays empty and SetModels is not called.
                        if (lag == 0)
                        {
                            names.Add(desc.sName);
                            // These casts and dereferences expect an RFilter whose numerator and
                            // denominator are BFilters; a failure here leaves through the outer
                            // catch, so later components are not drawn and no models are set.
                            RFilter filter = m_wk.FinalEstimator(desc.iCmp, desc.bSignal).Model.Filter as RFilter;
                            RBFilter rbf = filter.RBFilter;
                            BFilter den = rbf.Denominator as BFilter;
                            BFilter num = rbf.Numerator as BFilter;
                            // Both polynomials are normalized; the innovation variance is the
                            // squared ratio of the returned factors, so 2 and 4 give 0.25.
                            double var = num.Normalize();
                            double innov = den.Normalize();
                            BFilter T = new BFilter(0);
                            den = den.DoStationary(T);
                            // The model takes the stationary denominator, T, the normalized
                            // numerator and the variance ratio built above.
                            ArimaModel arl = new ArimaModel(den, T, num, (var * var) / (innov * innov));
                            models.Add(arl);
                        }
                    }
                    // Selection is applied after every series has been added, so the index refers
                    // to the full set.
                    int selected = cmpDescView.SelectedIndex;
                    peGain.Select(selected);
                    peACGF.Select(selected);
                    peFilter.Select(selected);
                    pePhase.Select(selected);
                    // True only at lag 0 with at least one descriptor, since that is the only path
                    // that adds models.
                    if ((models.Count > 0))
                    {
                        dataObject = new LinearModelDataObject(models, names.ToArray());
                        peACGF.SetModels(dataObject);
                        peGain.SetModels(dataObject);
                        pePhase.SetModels(dataObject);
                        peFilter.SetModels(dataObject);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Changing the lag recomputes every view, including the final-estimator models when it
        /// returns to 0.
        /// </summary>
        private void udLag_ValueChanged(object sender, EventArgs e)
        {
            ShowPreliminaryEstimators();
        }

        /// <summary>
        /// A selection change rebuilds every series rather than only moving the highlight.
        /// </summary>
        private void cmpDescView_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowPreliminaryEstimators();
        }

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes only the components container; base.Dispose runs in every case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The spinner maximum of 60 and the ACF length of 36 set here fix the array sizes used by
        /// each rebuild, while the filter view's bounds of -36 and 36 are replaced on the first
        /// rebuild.
        /// </summary>
        private void InitializeComponent()
		{
			this.nTabControl1 = new Nevron.UI.WinForm.Controls.NTabControl();
			this.nTabPage1 = new Nevron.UI.WinForm.Controls.NTabPage();
			this.splitContainer3 = new System.Windows.Forms.SplitContainer();
			this.peGain = new LORVOTRA.SquareGainView();
			this.pePhase = new LORVOTRA.PhaseEffectView();
			this.nTabPage2 = new Nevron.UI.WinForm.Controls.NTabPage();
			this.peFilter = new LORVOTRA.FilterView();
			this.nTabPage3 = new Nevron.UI.WinForm.Controls.NTabPage();
			this.peACGF = new LORVOTRA.ACGFView();
			this.udLag = new Nevron.UI.WinForm.Controls.NNumericUpDown();
			this.label1 = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.cmpDescView = new TSSAdvancedUI.CmpDescView();
			this.nTabControl1.SuspendLayout();
			this.nTabPage1.SuspendLayout();
			this.splitContainer3.Panel1.SuspendLayout();
			this.splitContainer3.Panel2.SuspendLayout();
			this.splitContainer3.SuspendLayout();
			this.nTabPage2.SuspendLayout();
			this.nTabPage3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.udLag)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// nTabControl1
			// 
			this.nTabControl1.Controls.Add(this.nTabPage1);
			this.nTabControl1.Controls.Add(this.nTabPage2);
			this.nTabControl1.Controls.Add(this.nTabPage3);
			this.nTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.nTabControl1.Location = new System.Drawing.Point(0, 23);
			this.nTabControl1.Name = "nTabControl1";
			this.nTabControl1.Padding = new System.Windows.Forms.Padding(4, 29, 4, 4);
			this.nTabControl1.Selectable = true;
			this.nTabControl1.SelectedIndex = 0;
			this.nTabControl1.Size = new System.Drawing.Size(396, 243);
			this.nTabControl1.TabIndex = 2;
			// 
			// nTabPage1
			// 
			this.nTabPage1.Controls.Add(this.splitContainer3);
			this.nTabPage1.Location = new System.Drawing.Point(4, 29);
			this.nTabPage1.Name = "nTabPage1";
			this.nTabPage1.Size = new System.Drawing.Size(388, 210);
			this.nTabPage1.TabIndex = 1;
			this.nTabPage1.Text = "Frequency response";
			// 
			// splitContainer3
			// 
			this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer3.Location = new System.Drawing.Point(0, 0);
			this.splitContainer3.Name = "splitContainer3";
			// 
			// splitContainer3.Panel1
			// 
			this.splitContainer3.Panel1.Controls.Add(this.peGain);
			// 
			// splitContainer3.Panel2
			// 
			this.splitContainer3.Panel2.Controls.Add(this.pePhase);
			this.splitContainer3.Size = new System.Drawing.Size(388, 210);
			this.splitContainer3.SplitterDistance = 269;
			this.splitContainer3.TabIndex = 2;
			// 
			// peGain
			// 
			this.peGain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.peGain.Location = new System.Drawing.Point(0, 0);
			this.peGain.Name = "peGain";
			this.peGain.ShowTitle = true;
			this.peGain.Size = new System.Drawing.Size(269, 210);
			this.peGain.TabIndex = 0;
			// 
			// pePhase
			// 
			this.pePhase.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pePhase.Location = new System.Drawing.Point(0, 0);
			this.pePhase.Name = "pePhase";
			this.pePhase.ShowTitle = true;
			this.pePhase.Size = new System.Drawing.Size(115, 210);
			this.pePhase.TabIndex = 0;
			// 
			// nTabPage2
			// 
			this.nTabPage2.Controls.Add(this.peFilter);
			this.nTabPage2.Location = new System.Drawing.Point(4, 29);
			this.nTabPage2.Name = "nTabPage2";
			this.nTabPage2.Size = new System.Drawing.Size(388, 210);
			this.nTabPage2.TabIndex = 2;
			this.nTabPage2.Text = "WK filter";
			// 
			// peFilter
			// 
			this.peFilter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.peFilter.LBound = -36;
			this.peFilter.Location = new System.Drawing.Point(0, 0);
			this.peFilter.Max = 1;
			this.peFilter.Min = -0.3;
			this.peFilter.Name = "peFilter";
			this.peFilter.Size = new System.Drawing.Size(388, 210);
			this.peFilter.TabIndex = 3;
			this.peFilter.UBound = 36;
			// 
			// nTabPage3
			// 
			this.nTabPage3.Controls.Add(this.peACGF);
			this.nTabPage3.Location = new System.Drawing.Point(4, 29);
			this.nTabPage3.Name = "nTabPage3";
			this.nTabPage3.Size = new System.Drawing.Size(388, 210);
			this.nTabPage3.TabIndex = 3;
			this.nTabPage3.Text = "ACF (stationary)";
			// 
			// peACGF
			// 
			this.peACGF.Dock = System.Windows.Forms.DockStyle.Fill;
			this.peACGF.Length = 36;
			this.peACGF.Location = new System.Drawing.Point(0, 0);
			this.peACGF.Name = "peACGF";
			this.peACGF.Size = new System.Drawing.Size(388, 210);
			this.peACGF.TabIndex = 2;
			// 
			// udLag
			// 
			this.udLag.Location = new System.Drawing.Point(52, 1);
			this.udLag.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
			this.udLag.Name = "udLag";
			this.udLag.Size = new System.Drawing.Size(55, 20);
			this.udLag.TabIndex = 0;
			this.udLag.ValueChanged += new System.EventHandler(this.udLag_ValueChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Dock = System.Windows.Forms.DockStyle.Left;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(46, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "  Lag:";
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.Control;
			this.panel1.Controls.Add(this.cmpDescView);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.udLag);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(396, 23);
			this.panel1.TabIndex = 0;
			// 
			// cmpDescView
			// 
			this.cmpDescView.Data = null;
			this.cmpDescView.Dock = System.Windows.Forms.DockStyle.Right;
			this.cmpDescView.HasGripper = false;
			this.cmpDescView.Location = new System.Drawing.Point(376, 0);
			this.cmpDescView.Name = "cmpDescView";
			this.cmpDescView.Palette.BaseScheme = Nevron.UI.WinForm.Controls.ColorScheme.Blend;
			this.cmpDescView.Palette.ControlLight = System.Drawing.Color.White;
			this.cmpDescView.Size = new System.Drawing.Size(20, 20);
			this.cmpDescView.Text = "CmpDescriptors";
			this.cmpDescView.SelectedIndexChanged += new System.EventHandler(this.cmpDescView_SelectedIndexChanged);
			// 
			// UCArimaPreliminaries
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.nTabControl1);
			this.Controls.Add(this.panel1);
			this.Name = "UCArimaPreliminaries";
			this.Size = new System.Drawing.Size(396, 266);
			this.nTabControl1.ResumeLayout(false);
			this.nTabPage1.ResumeLayout(false);
			this.splitContainer3.Panel1.ResumeLayout(false);
			this.splitContainer3.Panel2.ResumeLayout(false);
			this.splitContainer3.ResumeLayout(false);
			this.nTabPage2.ResumeLayout(false);
			this.nTabPage3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.udLag)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
		
        }
        #endregion
    }
}
