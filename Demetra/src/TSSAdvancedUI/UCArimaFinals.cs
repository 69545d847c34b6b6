/*
 * Displays, on five tabbed views, the final estimator of each component listed in a
 * component-description bar above the tabs. Set stores the estimator set and the descriptions,
 * then calls ShowFinalEstimators. That method clears every view and rebuilds it from scratch. For
 * each description it fetches the estimator and feeds its filter and model to all five views. A
 * change of selection in the bar triggers the same full rebuild.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using CylaTec.UCArima;
using CylaTec.Fmt;
using CylaTec.Maths;
using CylaTec.Maths.LinearFilters;
using CylaTec.Arima;
using CylaTec;


namespace TSSAdvancedUI
{
	/// <summary>
	/// Summary description for UCArimaFinals.
	/// </summary>
	public class UCArimaFinals : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Null until Set is called; the rebuild only dereferences it when the description bar
		/// holds data.
		/// </summary>
		private CylaTec.UCArima.InfiniteWKEstimators m_wk=null;

		private System.ComponentModel.IContainer components;

		private Nevron.UI.WinForm.Controls.NTabControl nTabControl1;
		private Nevron.UI.WinForm.Controls.NTabPage nTabPage1;
		private Nevron.UI.WinForm.Controls.NTabPage nTabPage2;
		private Nevron.UI.WinForm.Controls.NTabPage nTabPage3;
		private Nevron.UI.WinForm.Controls.NTabPage nTabPage4;
		private Nevron.UI.WinForm.Controls.NTabPage nTabPage5;
		private LORVOTRA.SpectrumView feSpectrum;
		private LORVOTRA.SquareGainView feGain;
		private LORVOTRA.FilterView feFilter;
		private LORVOTRA.ACGFView feACGF;
		private LORVOTRA.FilterView psieFilter;
		private CmpDescView cmpDescView;

		public UCArimaFinals()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Index read from the description bar; it is passed unchanged to every view's Select.
		/// </summary>
		private int SelectedComponent
		{
			get { return cmpDescView.SelectedIndex;}
		}


		/// <summary>
		/// The descriptions are stored in the bar before the rebuild, because ShowFinalEstimators
		/// reads them back from cmpDescView.Data rather than from this argument.
		/// </summary>
		public void Set(InfiniteWKEstimators wk, CmpDesc[] cmps)
		{
			cmpDescView.Data=cmps;
			m_wk=wk;
			ShowFinalEstimators();
		}

		private void ShowFinalEstimators()
		{
			feGain.Clear();
			feSpectrum.Clear();
			feFilter.Clear();
			feACGF.Clear();
			psieFilter.Clear();

			// Any exception is swallowed, so a failure leaves the views cleared or only partly
			// filled.
			try
			{
				LinearModelDataObject models=null;
				// With no descriptions, models stays null and each view receives SetModels(null).
				if (cmpDescView.Data != null)
				{
					List<string> names=new List<string>();
					List<CylaTec.Arima.ILinearModel> lmodels = new List<CylaTec.Arima.ILinearModel>();
					for (int i=0; i<cmpDescView.Data.Length; ++i)
					{	
						CmpDesc cmp = cmpDescView.Data[i];
						// Each component is added to every view in the same order, with the same
						// name and colour, so index i refers to one component across all five
						// views.
						InfiniteWKEstimator est=m_wk.FinalEstimator(cmp.iCmp, cmp.bSignal);
						feGain.Add(cmp.sName, (IRFilter)est.Filter, cmp.rgbColor);
						feSpectrum.Add(cmp.sName, ((AbstractLinearModel)est.Model).Spectrum, cmp.rgbColor);
						feFilter.Add(cmp.sName, (IRFilter)est.Filter, cmp.rgbColor);
						feACGF.Add(cmp.sName, est.Model, cmp.rgbColor);
						psieFilter.Add(cmp.sName, ((AbstractLinearModel)est.Model).Filter, cmp.rgbColor);
						names.Add(cmp.sName);
						lmodels.Add((ILinearModel)est.Model);
					}
					models = new LinearModelDataObject(lmodels, names.ToArray());
				}
				
				int seli=SelectedComponent;
				feSpectrum.Select(seli);
				feGain.Select(seli);
				feACGF.Select(seli);
				feFilter.Select(seli);
				psieFilter.Select(seli);
				
				feACGF.SetModels(models);
				feSpectrum.SetModels(models);
				feGain.SetModels(models);
				feFilter.SetModels(models);
                psieFilter.SetModels(models);
			}
			catch
			{
			}
		}

        /// <summary>
        /// Each selection change repeats the whole rebuild, not just the highlight.
        /// </summary>
        private void cmpDescView_SelectedIndexChanged(object sender, EventArgs e)
        {
			ShowFinalEstimators();
        }

        private void nPrint_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
        {
        }

        private void nCopy_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
        {
        }

        private void nCopyModels_Click(object sender, Nevron.UI.WinForm.Controls.CommandEventArgs e)
        {
        }


		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.nTabControl1 = new Nevron.UI.WinForm.Controls.NTabControl();
			this.nTabPage1 = new Nevron.UI.WinForm.Controls.NTabPage();
			this.feSpectrum = new LORVOTRA.SpectrumView();
			this.nTabPage2 = new Nevron.UI.WinForm.Controls.NTabPage();
			this.feGain = new LORVOTRA.SquareGainView();
			this.nTabPage3 = new Nevron.UI.WinForm.Controls.NTabPage();
			this.feFilter = new LORVOTRA.FilterView();
			this.nTabPage4 = new Nevron.UI.WinForm.Controls.NTabPage();
			this.feACGF = new LORVOTRA.ACGFView();
			this.nTabPage5 = new Nevron.UI.WinForm.Controls.NTabPage();
			this.psieFilter = new LORVOTRA.FilterView();
			this.cmpDescView = new TSSAdvancedUI.CmpDescView();
			this.nTabControl1.SuspendLayout();
			this.nTabPage1.SuspendLayout();
			this.nTabPage2.SuspendLayout();
			this.nTabPage3.SuspendLayout();
			this.nTabPage4.SuspendLayout();
			this.nTabPage5.SuspendLayout();
			this.SuspendLayout();
			// 
			// nTabControl1
			// 
			this.nTabControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.nTabControl1.Controls.Add(this.nTabPage1);
			this.nTabControl1.Controls.Add(this.nTabPage2);
			this.nTabControl1.Controls.Add(this.nTabPage3);
			this.nTabControl1.Controls.Add(this.nTabPage4);
			this.nTabControl1.Controls.Add(this.nTabPage5);
			this.nTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.nTabControl1.Location = new System.Drawing.Point(0, 20);
			this.nTabControl1.Name = "nTabControl1";
			this.nTabControl1.Padding = new System.Windows.Forms.Padding(4, 29, 4, 4);
			this.nTabControl1.Selectable = true;
			this.nTabControl1.SelectedIndex = 1;
			this.nTabControl1.Size = new System.Drawing.Size(405, 263);
			this.nTabControl1.TabIndex = 0;

			// 
			// nTabPage1
			// 
			this.nTabPage1.Controls.Add(this.feSpectrum);
			this.nTabPage1.Location = new System.Drawing.Point(4, 29);
			this.nTabPage1.Name = "nTabPage1";
			this.nTabPage1.Size = new System.Drawing.Size(395, 228);
			this.nTabPage1.TabIndex = 1;
			this.nTabPage1.Text = "Spectrum";
			// 
			// feSpectrum
			// 
			this.feSpectrum.Dock = System.Windows.Forms.DockStyle.Fill;
			this.feSpectrum.Location = new System.Drawing.Point(0, 0);
			this.feSpectrum.Name = "feSpectrum";
			this.feSpectrum.Size = new System.Drawing.Size(395, 228);
			this.feSpectrum.TabIndex = 1;
			// 
			// nTabPage2
			// 
			this.nTabPage2.Controls.Add(this.feGain);
			this.nTabPage2.Location = new System.Drawing.Point(4, 29);
			this.nTabPage2.Name = "nTabPage2";
			this.nTabPage2.Size = new System.Drawing.Size(395, 228);
			this.nTabPage2.TabIndex = 2;
			this.nTabPage2.Text = "Square gain";
			// 
			// feGain
			// 
			this.feGain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.feGain.Location = new System.Drawing.Point(0, 0);
			this.feGain.Name = "feGain";
			this.feGain.Size = new System.Drawing.Size(395, 228);
			this.feGain.TabIndex = 1;
			// 
			// nTabPage3
			// 
			this.nTabPage3.Controls.Add(this.feFilter);
			this.nTabPage3.Location = new System.Drawing.Point(4, 29);
			this.nTabPage3.Name = "nTabPage3";
			this.nTabPage3.Size = new System.Drawing.Size(395, 228);
			this.nTabPage3.TabIndex = 3;
			this.nTabPage3.Text = "WK filters";
			// 
			// feFilter
			// 
			this.feFilter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.feFilter.LBound = -36;
			this.feFilter.Location = new System.Drawing.Point(0, 0);
			this.feFilter.Max = 0;
			this.feFilter.Min = 0;
			this.feFilter.Name = "feFilter";
			this.feFilter.Size = new System.Drawing.Size(395, 228);
			this.feFilter.TabIndex = 1;
			this.feFilter.UBound = 36;
			// 
			// nTabPage4
			// 
			this.nTabPage4.Controls.Add(this.feACGF);
			this.nTabPage4.Location = new System.Drawing.Point(4, 29);
			this.nTabPage4.Name = "nTabPage4";
			this.nTabPage4.Size = new System.Drawing.Size(395, 228);
			this.nTabPage4.TabIndex = 4;
			this.nTabPage4.Text = "ACF (stationary)";
			// 
			// feACGF
			// 
			this.feACGF.Dock = System.Windows.Forms.DockStyle.Fill;
			this.feACGF.Length = 36;
			this.feACGF.Location = new System.Drawing.Point(0, 0);
			this.feACGF.Name = "feACGF";
			this.feACGF.Size = new System.Drawing.Size(395, 228);
			this.feACGF.TabIndex = 1;
			// 
			// nTabPage5
			// 
			this.nTabPage5.Controls.Add(this.psieFilter);
			this.nTabPage5.Location = new System.Drawing.Point(4, 29);
			this.nTabPage5.Name = "nTabPage5";
			this.nTabPage5.Size = new System.Drawing.Size(395, 228);
			this.nTabPage5.TabIndex = 5;
			this.nTabPage5.Text = "PsiE-weights";
			// 
			// psieFilter
			// 
			this.psieFilter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.psieFilter.LBound = -36;
			this.psieFilter.Location = new System.Drawing.Point(0, 0);
			this.psieFilter.Max = 0;
			this.psieFilter.Min = 0;
			this.psieFilter.Name = "psieFilter";
			this.psieFilter.Size = new System.Drawing.Size(395, 228);
			this.psieFilter.TabIndex = 1;
			this.psieFilter.UBound = 36;
			// 
			// cmpDescView
			// 
			this.cmpDescView.Data = null;
			this.cmpDescView.Dock = System.Windows.Forms.DockStyle.Top;
			this.cmpDescView.HasGripper = false;
			this.cmpDescView.Location = new System.Drawing.Point(0, 0);
			this.cmpDescView.Name = "cmpDescView";
			this.cmpDescView.Palette.BaseScheme = Nevron.UI.WinForm.Controls.ColorScheme.Blue;
			this.cmpDescView.Palette.ControlLight = System.Drawing.Color.White;
			this.cmpDescView.Size = new System.Drawing.Size(20, 20);
			this.cmpDescView.Text = "CmpDescriptors";
			this.cmpDescView.SelectedIndexChanged += new System.EventHandler(this.cmpDescView_SelectedIndexChanged);
			// 
			// UCArimaFinals
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.nTabControl1);
			this.Controls.Add(this.cmpDescView);
			this.Name = "UCArimaFinals";
			this.Size = new System.Drawing.Size(405, 283);
			this.nTabControl1.ResumeLayout(false);
			this.nTabPage1.ResumeLayout(false);
			this.nTabPage2.ResumeLayout(false);
			this.nTabPage3.ResumeLayout(false);
			this.nTabPage4.ResumeLayout(false);
			this.nTabPage5.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
