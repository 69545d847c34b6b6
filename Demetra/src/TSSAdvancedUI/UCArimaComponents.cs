/*
 * Shows the spectra and stationary autocorrelation functions of chosen components of a UCModel in
 * two tabs under a component selector. Set stores the descriptors and the model, then calls
 * ShowComponents, which also runs whenever the selector's index changes. ShowComponents clears
 * both views and builds one ARIMA model per descriptor, either a signal component or its
 * complement. It adds each model's curves under the descriptor's name and colour, then highlights
 * the selected index and passes all models to both views as one data object.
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
using CylaTec.Data;
using CylaTec.Maths;

namespace TSSAdvancedUI
{
    public class UCArimaComponents : UserControl
    {
        /// <summary>
        /// Model supplied by Set, and read by ShowComponents only when descriptors are present.
        /// </summary>
        private UCModel m_ucm = null;
        private IContainer components;
	    private Nevron.UI.WinForm.Controls.NTabControl nTabControl1;
	    private Nevron.UI.WinForm.Controls.NTabPage nTabPage1;
        private LORVOTRA.SpectrumView cSpectrum;
        private Nevron.UI.WinForm.Controls.NTabPage nTabPage2;
        private LORVOTRA.ACGFView cACGF;
	    private CmpDescView cmpDescView;

        public UCArimaComponents()
        {
            InitializeComponent();
        }

        public void Set(UCModel ucm, CmpDesc[] cmps)
        {
            cmpDescView.Data = cmps;
            m_ucm = ucm;
            ShowComponents();
        }

        private void ShowComponents()
        {
            // Both views are emptied so that each call rebuilds them from the current descriptors
            // and selection.
            cSpectrum.Clear();
            cACGF.Clear();
            // Any exception is swallowed, which can leave the views holding only the curves added
            // before the failure.
            try
            {
                ArimaDataObject dataObject = null;
                if (cmpDescView.Data != null)
                {
                    List<string> names = new List<string>();
                    List<IArimaModel> models = new List<IArimaModel>();
                    for (int i = 0; i < cmpDescView.Data.Length; ++i)
                    {
                        CmpDesc desc = cmpDescView.Data[i];
                        ArimaModel arima;
                        // bSignal chooses between the component at index iCmp and its complement.
                        if (desc.bSignal)
                            arima = m_ucm.Component(desc.iCmp);
                        else
                            arima = m_ucm.Complement(desc.iCmp);
                        names.Add(desc.sName);
                        models.Add(arima);
                        cSpectrum.Add(desc.sName, arima.Spectrum, desc.rgbColor);
                        // The autocorrelation comes from the model's stationary form, not from the
                        // model itself.
                        cACGF.Add(desc.sName, arima.DoStationary(null).ACGF, desc.rgbColor);
                    }
                    // The names and models lists are filled in descriptor order, so position i in
                    // the data object matches descriptor i and the selector's index.
                    dataObject = new ArimaDataObject(models, names.ToArray());
                }
                int ind = cmpDescView.SelectedIndex;

                cSpectrum.Select(ind);
                cACGF.Select(ind);
                // When there are no descriptors, dataObject stays null and both views receive
                // null.
                cSpectrum.SetModels(dataObject);
                cACGF.SetModels(dataObject);
            }
            catch { }
        }

        /// <summary>
        /// Every change of selection reruns the full rebuild rather than only updating the
        /// highlight.
        /// </summary>
        private void cmpDescView_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowComponents();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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
			this.nTabControl1 = new Nevron.UI.WinForm.Controls.NTabControl();
			this.nTabPage1 = new Nevron.UI.WinForm.Controls.NTabPage();
			this.cSpectrum = new LORVOTRA.SpectrumView();
			this.nTabPage2 = new Nevron.UI.WinForm.Controls.NTabPage();
			this.cACGF = new LORVOTRA.ACGFView();
			this.cmpDescView = new TSSAdvancedUI.CmpDescView();
			this.nTabControl1.SuspendLayout();
			this.nTabPage1.SuspendLayout();
			this.nTabPage2.SuspendLayout();
			this.SuspendLayout();
			// 
			// nTabControl1
			// 
			this.nTabControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.nTabControl1.Controls.Add(this.nTabPage1);
			this.nTabControl1.Controls.Add(this.nTabPage2);
			this.nTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.nTabControl1.Location = new System.Drawing.Point(0, 20);
			this.nTabControl1.Name = "nTabControl1";
			this.nTabControl1.Padding = new System.Windows.Forms.Padding(4, 29, 4, 4);
			this.nTabControl1.Selectable = true;
			this.nTabControl1.SelectedIndex = 1;
			this.nTabControl1.Size = new System.Drawing.Size(483, 284);
			this.nTabControl1.TabIndex = 0;
			// 
			// nTabPage1
			// 
			this.nTabPage1.Controls.Add(this.cSpectrum);
			this.nTabPage1.Location = new System.Drawing.Point(4, 29);
			this.nTabPage1.Name = "nTabPage1";
			this.nTabPage1.Size = new System.Drawing.Size(473, 249);
			this.nTabPage1.TabIndex = 1;
			this.nTabPage1.Text = "Spectrum";
			// 
			// cSpectrum
			// 
			this.cSpectrum.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cSpectrum.Location = new System.Drawing.Point(0, 0);


			this.cSpectrum.Name = "cSpectrum";
			this.cSpectrum.Size = new System.Drawing.Size(473, 249);
			this.cSpectrum.TabIndex = 1;
			// 
			// nTabPage2
			// 
			this.nTabPage2.Controls.Add(this.cACGF);
			this.nTabPage2.Location = new System.Drawing.Point(4, 29);
			this.nTabPage2.Name = "nTabPage2";
			this.nTabPage2.Size = new System.Drawing.Size(473, 249);
			this.nTabPage2.TabIndex = 2;
			this.nTabPage2.Text = "ACF (stationary)";
			// 
			// cACGF
			// 
			this.cACGF.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cACGF.Length = 36;
			this.cACGF.Location = new System.Drawing.Point(0, 0);


			this.cACGF.Name = "cACGF";
			this.cACGF.Size = new System.Drawing.Size(473, 249);
			this.cACGF.TabIndex = 1;
			// 
			// cmpDescView
			// 
			this.cmpDescView.Data = null;
			this.cmpDescView.Dock = System.Windows.Forms.DockStyle.Top;
			this.cmpDescView.HasGripper = false;
			this.cmpDescView.Location = new System.Drawing.Point(0, 0);
			this.cmpDescView.Name = "cmpDescView";
			this.cmpDescView.Palette.BaseScheme = Nevron.UI.WinForm.Controls.ColorScheme.Blend;
			this.cmpDescView.Palette.ControlLight = System.Drawing.Color.White;
			this.cmpDescView.Size = new System.Drawing.Size(20, 20);
			this.cmpDescView.Text = "CmpDescriptors";
			this.cmpDescView.SelectedIndexChanged += new System.EventHandler(this.cmpDescView_SelectedIndexChanged);
			// 
			// UCArimaComponents
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.nTabControl1);
			this.Controls.Add(this.cmpDescView);
			this.Name = "UCArimaComponents";
			this.Size = new System.Drawing.Size(483, 304);
			this.nTabControl1.ResumeLayout(false);
			this.nTabPage1.ResumeLayout(false);
			this.nTabPage2.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

        }
        #endregion

    }
}
