/*
 * Shows a UCArima decomposition as a list of component models above four tab pages of charts:
 * components, final WK estimators, preliminary estimators and errors. SetStandardDecomposition
 * stores the model, builds the estimators and one descriptor per component, fills the list and
 * restores the earlier selection. Charts are built lazily: each page's Paint handler calls its
 * Show method only while its redraw flag is set, and Clear sets every flag. A selection goes from
 * the list into m_sel, then becomes an index through SelectedComponent and is passed to Select on
 * every chart that is already built. The lag spinner flags only the preliminary page for a
 * rebuild.
 */
using System;
using System.Collections.Generic;

namespace LORLATEC
{
	public class WKViewer : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// InitializeComponent must run before any other member, because every method dereferences
		/// the designer-created child controls.
		/// </summary>
		public WKViewer()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		#region Public properties

	    /// <summary>
	    /// The list index maps straight into m_cmpDescs because ShowModels adds one row per
	    /// descriptor in array order.
	    /// </summary>
	    private void modelList_SelectedIndexChanged(object sender, System.EventArgs e)
	    {
		    if (modelList.SelectedIndices.Count > 0)
		    {
			    // MultiSelect is off, so at most one index is selected.
			    m_sel = m_cmpDescs[modelList.SelectedIndices[0]];
		    }
		    else
		    {
			    // With m_sel null, SelectedComponent returns -1, and that value is passed to every
			    // chart's Select.
			    m_sel = null;
		    }
		    ChangeSelection();
		    // Repaints every page so all charts show the new highlight.
		    tabControl1.Invalidate(true);
	    }

	    /// <summary>
	    /// Shows an UCArima model. Creates <see cref="CylaTec.UCArima.InfiniteWKEstimators"/> estimators,
	    /// used to compute the final and the preliminary WK estimators shown in different tabs of the control
	    /// </summary>
	    /// <param name="ucm">Structural UCarima model</param>
	    public void SetStandardDecomposition(CylaTec.UCArima.UCModel ucm)
	    {
		    // Clears first so stale charts and list rows never mix with the new model. A null
		    // model leaves the control empty with no selection.
		    Clear();
		    // m_cmpDescs must be assigned before ShowModels and UpdateSelection, which both index
		    // it. UpdateSelection runs after ShowModels so the row it selects already exists.
		    if (ucm != null)
		    {
			    m_ucm = ucm;
			    m_wk = new CylaTec.UCArima.InfiniteWKEstimators(ucm);
			    m_cmpDescs = CmpDesc.SADesc(ucm);
			    ShowModels();
			    UpdateSelection();
		    }
		    else
		    {
			    // Unlike Clear, which keeps m_sel, a null model also drops the remembered
			    // selection.
			    m_sel = null;
		    }
		    tabControl1.Invalidate(true);
	    }

	    /// <summary>
	    /// Adds one series per descriptor in array order, so a series index equals the index from
	    /// SelectedComponent. Any exception is swallowed: the charts keep only the series added
	    /// before the failure, and the selection step is skipped.
	    /// </summary>
	    private void ShowComponents()
	    {
		    cSpectrum.Clear();
		    cACGF.Clear();
		    try
		    {
			    if (m_cmpDescs != null)
			    {
				    for (int i = 0; i < m_cmpDescs.Length; ++i)
				    {
					    CmpDesc desc = m_cmpDescs[i];

					    CylaTec.Arima.ArimaModel model;
					    // bSignal picks the component model itself. Otherwise the complement of
					    // that component is plotted.
					    if (desc.bSignal)
						    model = m_ucm.Component(desc.iCmp);
					    else
						    model = m_ucm.Complement(desc.iCmp);
                        // The spectrum is drawn for the full model, including any nonstationary
                        // part.
                        cSpectrum.Add(desc.sName, model.Spectrum, desc.rgbColor);
						// The cast fixes which overload receives the null. The ACF chart uses the
						// stationary part of the model.
						CylaTec.Arima.AbstractLinearModel sModel = model.DoStationary((CylaTec.Maths.LinearFilters.BFilter)null);
                        cACGF.Add(desc.sName, sModel.ACGF, desc.rgbColor);
				    }
			    }
			    // The selection is applied only after all series exist, because Clear above
			    // dropped the earlier ones.
			    int sel = SelectedComponent;
			    cSpectrum.Select(sel);
			    cACGF.Select(sel);
		    }
		    catch (Exception)
		    {
		    }
	    }

	    /// <summary>
	    /// For each descriptor, m_wk.FinalEstimator supplies one estimator. Its filter feeds both
	    /// feGain and feFilter, its model feeds feACGF, and the model's spectrum and filter feed
	    /// feSpectrum and psieFilter. If m_cmpDescs is null, only the Clear and Select calls run.
	    /// </summary>
	    private void ShowFinalEstimators()
	    {
		    feGain.Clear();
            feSpectrum.Clear();
		    feFilter.Clear();
		    feACGF.Clear();
		    psieFilter.Clear();
            try
            {
                if (m_cmpDescs != null)
                {
                    for (int i = 0; i < m_cmpDescs.Length; ++i)
                    {
                        CmpDesc desc = m_cmpDescs[i];
                        // m_wk is non-null here because SetStandardDecomposition assigns it
                        // together with m_cmpDescs, and Clear nulls both.
                        CylaTec.UCArima.InfiniteWKEstimator wke = m_wk.FinalEstimator(desc.iCmp, desc.bSignal);
                        feGain.Add(desc.sName, (CylaTec.Maths.LinearFilters.IRFilter)wke.Filter, desc.rgbColor);
                        feSpectrum.Add(desc.sName, ((CylaTec.Arima.AbstractLinearModel)wke.Model).Spectrum, desc.rgbColor);
						feFilter.Add(desc.sName, (CylaTec.Maths.LinearFilters.IRFilter)wke.Filter, desc.rgbColor);
                        feACGF.Add(desc.sName, wke.Model, desc.rgbColor);
                        psieFilter.Add(desc.sName, ((CylaTec.Arima.AbstractLinearModel)wke.Model).Filter, desc.rgbColor);
                    }
                }
                int sel = SelectedComponent;
                feSpectrum.Select(sel);
                feGain.Select(sel);
                feACGF.Select(sel);
                feFilter.Select(sel);
                psieFilter.Select(sel);
            }
            catch (Exception)
            {
            }
        }

	    /// <summary>
	    /// This is called only after m_cmpDescs has been rebuilt. With no remembered selection it
	    /// does nothing, which leaves the freshly filled list unselected.
	    /// </summary>
	    private void UpdateSelection()
	    {
		    if (m_sel != null)
		    {
			    for (int i = 0; i < m_cmpDescs.Length; ++i)
			    {
				    // Matches by name because m_cmpDescs has been rebuilt with new instances. The
				    // selection then survives a model change when a component of the same name
				    // exists.
				    if (m_sel.sName == m_cmpDescs[i].sName)
				    {
					    // Replaces the stale descriptor with the new instance, because
					    // SelectedComponent compares by reference.
					    m_sel = m_cmpDescs[i];
					    modelList.SelectedIndices.Clear();
					    modelList.SelectedIndices.Add(i);
					    return;
				    }
			    }
			    // The new model has no component of that name, so the selection is dropped.
			    m_sel = null;
			    modelList.SelectedIndices.Clear();
		    }
	    }

	    /// <summary>
	    /// Each row shows the name, innovation variance and three polynomials, coloured like the
	    /// component's chart series. An exception stops the loop, which leaves the list shorter
	    /// than m_cmpDescs.
	    /// </summary>
	    private void ShowModels()
	    {
		    try
		    {
			    for (int i = 0; i < m_cmpDescs.Length; ++i)
			    {
				    CmpDesc reg = m_cmpDescs[i];

				    // This is the same component-or-complement choice that ShowComponents makes,
				    // so each row describes the model plotted under its name.
				    CylaTec.Arima.ArimaModel model = reg.bSignal ? m_ucm.Component(reg.iCmp) : m_ucm.Complement(reg.iCmp);

				    System.Windows.Forms.ListViewItem item = modelList.Items.Add(reg.sName);
                    item.ForeColor = reg.rgbColor;

                    // G4 keeps the variance column narrow.
                    item.SubItems.Add(model.InnovationVariance.ToString("G4"));
                    // These fill the AR, D and MA columns in order: stationary AR, nonstationary
                    // AR and MA polynomials.
                    item.SubItems.Add(model.StationaryAR.ToString());
                    item.SubItems.Add(model.NonStationaryAR.ToString());
                    item.SubItems.Add(model.MA.ToString());
			    }
		    }
		    catch (Exception)
		    {
		    }
	    }

	    /// <summary>
	    /// Sets every redraw flag so each page rebuilds its charts the next time it paints. m_sel
	    /// is kept so UpdateSelection can restore it.
	    /// </summary>
	    public void Clear()
	    {
		    // The charts themselves are not cleared here. Each Show method clears its own charts
		    // when its page next paints with the flag set.
		    m_ucm = null;
		    m_wk = null;
		    m_cmpDescs = null;
		    modelList.Items.Clear();
		    m_redrawfe = true;
		    m_redrawcmp = true;
		    m_redrawpe = true;
		    m_redrawerr = true;
		    // Repainting the visible page lets its Paint handler rebuild its charts, now empty.
		    tabControl1.Invalidate(true);
	    }

	    /// <summary>
	    /// Only charts that are already built are updated. Pages still flagged for redraw apply the
	    /// selection when their Show method runs.
	    /// </summary>
	    private void ChangeSelection()
	    {
            // This is computed once and reused, because SelectedComponent scans the whole
            // descriptor array.
            int sel = SelectedComponent;
		    if (!m_redrawcmp)
		    {
                cSpectrum.Select(sel);
                cACGF.Select(sel);
		    }
		    if (!m_redrawfe)
		    {
                feSpectrum.Select(sel);
			    feGain.Select(sel);
			    feACGF.Select(sel);
			    feFilter.Select(sel);
			    psieFilter.Select(sel);
		    }
		    if (!m_redrawpe)
		    {
				pePhase.Select(sel);
			    peGain.Select(sel);
			    peACGF.Select(sel);
			    peFilter.Select(sel);
		    }
		    if (!m_redrawerr)
		    {
			    teFilter.Select(sel);
			    reFilter.Select(sel);
		    }
	    }

	    /// <summary>
	    /// Index of m_sel in m_cmpDescs by reference, or -1 when there is no model or no selection.
	    /// </summary>
	    private int SelectedComponent
	    {
		    get
		    {
			    if ((m_cmpDescs == null) || (m_sel == null))
				    return -1;
			    // The comparison is by reference, which is why UpdateSelection swaps in the new
			    // descriptor instance.
			    for (int i = 0; i < m_cmpDescs.Length; ++i)
			    {
				    if (m_cmpDescs[i] == m_sel)
					    return i;
			    }
			    return -1;
		    }
	    }

	    /// <summary>
	    /// If no model is set, m_cmpDescs.Length throws inside the try. The exception is caught,
	    /// max_root stays 0, and teFilter gets the Y range 0..0 with no series.
	    /// </summary>
	    private void ShowErrors()
	    {
		    // Lags 0..36 give 37 points per component. This must match the 36-wide bounds set on
		    // teFilter and reFilter in the designer.
		    int maxlag = 36;
		    teFilter.Clear();
		    reFilter.Clear();
		    double max_root = 0.0;
		    try
		    {
			    for (int i = 0; i < m_cmpDescs.Length; ++i)
			    {
				    CmpDesc desc = m_cmpDescs[i];
				    double[] myT = new double[maxlag + 1];
				    double[] myP = new double[maxlag + 1];
				    // Both arrays are indexed 0..maxlag below, so each call must return at least
				    // 37 values. Otherwise the resulting exception ends the loop early.
				    double[] varPtot = m_wk.TotalErrorVariance(desc.iCmp, desc.bSignal, 0, maxlag + 1);
				    double[] varPrev = m_wk.RevisionErrorVariance(desc.iCmp, desc.bSignal, 0, maxlag + 1);
				    // If varPrev[0] is 0, psr / psr0 is a floating-point division and yields NaN
				    // or infinity rather than throwing.
				    double psr0 = Math.Sqrt(varPrev[0]);
				    for (int j = 0; j <= maxlag; ++j)
				    {
					    double psr = Math.Sqrt(varPrev[j]);
					    // Percent of the lag-0 revision standard deviation removed by lag j. For
					    // example, varPrev[0] = 4 and varPrev[j] = 1 give psr0 = 2 and psr = 1, so
					    // 100 * (1 - 1/2) = 50.
					    myT[j] = 100.0 * (1.0 - psr / psr0);
					    // Fills the array in reverse, so index 0 holds lag maxlag. This matches
					    // teFilter's axis, which runs from -36 to 0.
					    myP[j] = Math.Sqrt(varPtot[maxlag - j]);
					    if (myP[j] > max_root)
						    max_root = myP[j];
				    }
				    // teFilter receives the total error standard deviations and reFilter the
				    // percent reductions, both coloured by component.
				    teFilter.Add(desc.sName, myP, desc.rgbColor);
				    reFilter.Add(desc.sName, myT, desc.rgbColor);
			    }
		    }
		    catch (Exception)
		    {
		    }
		    // Rounds the largest standard deviation up to the next tenth. For example, 0.234 gives
		    // Ceiling(2.34) = 3, so the range is 0 to 0.3.
		    teFilter.SetYRange(0.0, 0.1 * Math.Ceiling(max_root * 10.0));
		    // The selection is applied after SetYRange, even when the loop failed.
		    int sel = SelectedComponent;
		    teFilter.Select(sel);
		    reFilter.Select(sel);
	    }

	    /// <summary>
	    /// Paint runs on every redraw. The flag limits chart building to once per Clear.
	    /// </summary>
	    private void fePage_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
	    {
		    if (m_redrawfe)
		    {
			    ShowFinalEstimators();
			    // The flag is cleared even if ShowFinalEstimators failed part way. The page is
			    // then not rebuilt until the next Clear.
			    m_redrawfe = false;
		    }
	    }

	    /// <summary>
	    /// This follows the same build-once pattern as fePage_Paint, for the component spectra and
	    /// ACFs.
	    /// </summary>
	    private void cmpPage_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
	    {
		    if (m_redrawcmp)
		    {
			    ShowComponents();
			    m_redrawcmp = false;
		    }
	    }

	    /// <summary>
	    /// This follows the same build-once pattern, for the error charts. It also runs before any
	    /// model is set, because the flags start true.
	    /// </summary>
	    private void errPage_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
	    {
		    if (m_redrawerr)
		    {
			    ShowErrors();
			    m_redrawerr = false;
		    }
	    }

	    private void numericUpDown1_ValueChanged(object sender, System.EventArgs e)
	    {
		    // The lag only affects the preliminary estimators. The other pages keep their charts
		    // and are just repainted.
		    this.m_redrawpe = true;
		    // Invalidating the whole control repaints the visible page, so pePage_Paint rebuilds
		    // if that page is showing.
		    Invalidate(true);
	    }

	    private void pePage_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
	    {
		    if (m_redrawpe)
		    {
			    ShowPreliminaryEstimators();
			    m_redrawpe = false;
		    }
	    }

        /// <summary>
        /// A WKPreliminaryEstimatorProperties object is built from m_wk once, and Select switches
        /// it to each component in turn. For each component the method fills the gain and phase
        /// over a frequency grid, the filter weights over a lag window, and the normalised ACF.
        /// </summary>
        private void ShowPreliminaryEstimators()
        {
            peGain.Clear();
            pePhase.Clear();
            peFilter.Clear();
            peACGF.Clear();
            try
            {
                // The designer sets the spinner's Maximum to 120, and its Minimum keeps the
                // default 0, so lag lies in 0..120.
                int lag = (int)numericUpDown1.Value;
                if (m_cmpDescs != null)
                {
                    CylaTec.UCArima.WKPreliminaryEstimatorProperties pe = new CylaTec.UCArima.WKPreliminaryEstimatorProperties(m_wk);
                    pe.Lag = lag;
                    // The grid sizes and steps come from the chart controls, so each chart decides
                    // how many frequencies it plots.
                    int nf = peGain.DataLength;
                    int nf2 = pePhase.DataLength;
                    double[] gdata = new double[nf];
                    double[] pdata = new double[nf2];
                    double dx = peGain.FrequencyStep;
                    double dx2 = pePhase.FrequencyStep;
                    int maxLag = (int)numericUpDown1.Maximum;
                    // The filter axis ends at the chosen lag and spans numericUpDown1.Maximum
                    // points. For example, Maximum 120 and lag 5 give the range -115..5.
                    peFilter.LBound = -maxLag + lag;
                    peFilter.UBound = lag;
                    // The array has Maximum + 1 entries, 121 by default, one per lag in the window
                    // set on peFilter.
                    double[] fdata = new double[maxLag + 1];
                    // peACGF.Length is 36 in the designer, so lags 1 through 36 are read.
                    double[] tdata = new double[peACGF.Length];
                    for (int i = 0; i < m_cmpDescs.Length; ++i)
                    {
                        // f restarts at 0 for each component, so gdata[j] always belongs to
                        // frequency j * dx.
                        double f = 0.0;
                        CmpDesc desc = m_cmpDescs[i];
                        pe.Select(desc.iCmp, desc.bSignal);
                        for (int j = 0; j < nf; ++j)
                        {
                            CylaTec.Maths.Complex fr = pe.FrequencyResponse(f);
                            gdata[j] = fr.AbsSquare(); 
                            // Phase delay (-arg/f) is drawn only for low-pass components. f = 0 is
                            // skipped because the delay would divide by zero there. pdata only has
                            // room for the first nf2 frequencies.
                            if (desc.bLowPass && (j < nf2) && (f != 0.0))
                                pdata[j] = -fr.Arg() / f;
                            f += dx;
                        }
                        peGain.Add(desc.sName, gdata, desc.rgbColor);
                        if (desc.bLowPass)
                            pePhase.Add(desc.sName, pdata, desc.rgbColor);
                        // Prepare is given the same window that the Weight loop reads, -maxLag +
                        // lag to lag.
                        pe.Prepare(-maxLag + lag, lag);
                        for (int lg = 0; lg <= maxLag; ++lg)
                            fdata[lg] = pe.Weight(lg - maxLag + lag);
                        peFilter.Add(desc.sName, fdata, desc.rgbColor);
                        // A failure here drops only this component's ACF series. The other charts
                        // and components are still filled.
                        try
                        {
                            // The lag-0 autocovariance is read first and used as the divisor for
                            // every stored lag.
                            double var0 = pe.StationaryAutoCovariance(0);
                            // Autocorrelations are divided by the lag-0 variance. Slot j-1 holds
                            // lag j, so lag 0 is not stored.
                            for (int j = 1; j <= tdata.Length; ++j)
                            {
                                tdata[j - 1] = pe.StationaryAutoCovariance(j) / var0;
                            }
                            peACGF.Add(desc.sName, tdata, desc.rgbColor);
                        }
                        catch
                        {
                        }

                    }
                    // The selection is applied once, after every component's series has been
                    // added.
                    int sel = SelectedComponent;
                    peGain.Select(sel);
                    peACGF.Select(sel);
                    peFilter.Select(sel);
                    pePhase.Select(sel);
                }
            }
	        catch(Exception)
            {
            }
        }

        private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Invalidating lets the newly shown page's Paint handler build its charts on first
            // display.
            this.Invalidate(true);
        }

#endregion
#region Private data
		/// <summary>
		/// Each descriptor's position is its list row, its series index in every chart, and the
		/// value SelectedComponent returns.
		/// </summary>
		private	CmpDesc[]	m_cmpDescs;
		/// <summary>
		/// Built from m_ucm in SetStandardDecomposition. The final, preliminary and error pages all
		/// compute from it.
		/// </summary>
		private CylaTec.UCArima.InfiniteWKEstimators m_wk;
		private CylaTec.UCArima.UCModel m_ucm;
		/// <summary>
		/// These flags start true so each page builds on its first paint. Clear sets all four, the
		/// lag spinner sets only m_redrawpe, and each Paint handler clears its own flag.
		/// ChangeSelection skips a page whose flag is set.
		/// </summary>
		private	bool		m_redrawfe = true;
		private	bool		m_redrawcmp = true;
		private bool		m_redrawpe = true;
		private bool		m_redrawerr = true;
		/// <summary>
		/// This descriptor survives Clear and is matched by name against the next model's
		/// descriptors.
		/// </summary>
		private CmpDesc m_sel;
#endregion
#region Disposing and Auto Generated stuff

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// components is disposed only on an explicit Dispose, not from a finalizer. The base
			// class then disposes the child controls.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.modelList = new System.Windows.Forms.ListView();
            this.Model = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.Var = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.AR = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.D = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.MA = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.cmpPage = new System.Windows.Forms.TabPage();
            this.tabControl2 = new System.Windows.Forms.TabControl();
            this.csPage = new System.Windows.Forms.TabPage();
            this.cSpectrum = new LORVOTRA.SpectrumView();
            this.cacgfPage = new System.Windows.Forms.TabPage();
            this.cACGF = new LORVOTRA.ACGFView();
            this.fePage = new System.Windows.Forms.TabPage();
            this.feTab = new System.Windows.Forms.TabControl();
            this.fesPage = new System.Windows.Forms.TabPage();
            this.feSpectrum = new LORVOTRA.SpectrumView();
            this.fesgPage = new System.Windows.Forms.TabPage();
            this.feGain = new LORVOTRA.SquareGainView();
            this.wkfPage = new System.Windows.Forms.TabPage();
            this.feFilter = new LORVOTRA.FilterView();
            this.feacgfPage = new System.Windows.Forms.TabPage();
            this.feACGF = new LORVOTRA.ACGFView();
            this.psiePage = new System.Windows.Forms.TabPage();
            this.psieFilter = new LORVOTRA.FilterView();
            this.pePage = new System.Windows.Forms.TabPage();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.peTab = new System.Windows.Forms.TabControl();
            this.pesgPage = new System.Windows.Forms.TabPage();
            this.splitContainer3 = new System.Windows.Forms.SplitContainer();
            this.peGain = new LORVOTRA.SquareGainView();
            this.pePhase = new LORVOTRA.PhaseEffectView();
            this.pefilterPage = new System.Windows.Forms.TabPage();
            this.peFilter = new LORVOTRA.FilterView();
            this.peacgfPage = new System.Windows.Forms.TabPage();
            this.peACGF = new LORVOTRA.ACGFView();
            this.errPage = new System.Windows.Forms.TabPage();
            this.errorTab = new System.Windows.Forms.TabControl();
            this.terrPage = new System.Windows.Forms.TabPage();
            this.teFilter = new LORVOTRA.FilterView();
            this.reverrPage = new System.Windows.Forms.TabPage();
            this.reFilter = new LORVOTRA.FilterView();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.cmpPage.SuspendLayout();
            this.tabControl2.SuspendLayout();
            this.csPage.SuspendLayout();
            this.cacgfPage.SuspendLayout();
            this.fePage.SuspendLayout();
            this.feTab.SuspendLayout();
            this.fesPage.SuspendLayout();
            this.fesgPage.SuspendLayout();
            this.wkfPage.SuspendLayout();
            this.feacgfPage.SuspendLayout();
            this.psiePage.SuspendLayout();
            this.pePage.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.peTab.SuspendLayout();
            this.pesgPage.SuspendLayout();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            this.pefilterPage.SuspendLayout();
            this.peacgfPage.SuspendLayout();
            this.errPage.SuspendLayout();
            this.errorTab.SuspendLayout();
            this.terrPage.SuspendLayout();
            this.reverrPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.modelList);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.tabControl1);
            this.splitContainer1.Size = new System.Drawing.Size(401, 312);
            this.splitContainer1.SplitterDistance = 93;
            this.splitContainer1.TabIndex = 0;
            // 
            // modelList
            // 
            this.modelList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Model,
            this.Var,
            this.AR,
            this.D,
            this.MA});
            this.modelList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.modelList.FullRowSelect = true;
            this.modelList.HideSelection = false;
            this.modelList.Location = new System.Drawing.Point(0, 0);
            this.modelList.MultiSelect = false;
            this.modelList.Name = "modelList";
            this.modelList.ShowItemToolTips = true;
            this.modelList.Size = new System.Drawing.Size(401, 93);
            this.modelList.TabIndex = 0;
            this.modelList.UseCompatibleStateImageBehavior = false;
            this.modelList.View = System.Windows.Forms.View.Details;
            this.modelList.SelectedIndexChanged += new System.EventHandler(this.modelList_SelectedIndexChanged);
            // 
            // Model
            // 
            this.Model.Text = "Model";
            this.Model.Width = 68;
            // 
            // Var
            // 
            this.Var.Text = "Var";
            this.Var.Width = 57;
            // 
            // AR
            // 
            this.AR.Text = "AR";
            this.AR.Width = 85;
            // 
            // D
            // 
            this.D.Text = "D";
            this.D.Width = 80;
            // 
            // MA
            // 
            this.MA.Text = "MA";
            this.MA.Width = 88;
            // 
            // tabControl1
            // 
            this.tabControl1.Alignment = System.Windows.Forms.TabAlignment.Right;
            this.tabControl1.Controls.Add(this.cmpPage);
            this.tabControl1.Controls.Add(this.fePage);
            this.tabControl1.Controls.Add(this.pePage);
            this.tabControl1.Controls.Add(this.errPage);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Multiline = true;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(401, 215);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // cmpPage
            // 
            this.cmpPage.Controls.Add(this.tabControl2);
            this.cmpPage.Location = new System.Drawing.Point(4, 4);
            this.cmpPage.Name = "cmpPage";
            this.cmpPage.Padding = new System.Windows.Forms.Padding(3);
            this.cmpPage.Size = new System.Drawing.Size(355, 207);
            this.cmpPage.TabIndex = 0;
            this.cmpPage.Text = "Components";
            this.cmpPage.UseVisualStyleBackColor = true;
            this.cmpPage.Paint += new System.Windows.Forms.PaintEventHandler(this.cmpPage_Paint);
            // 
            // tabControl2
            // 
            this.tabControl2.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.tabControl2.Controls.Add(this.csPage);
            this.tabControl2.Controls.Add(this.cacgfPage);
            this.tabControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl2.Location = new System.Drawing.Point(3, 3);
            this.tabControl2.Multiline = true;
            this.tabControl2.Name = "tabControl2";
            this.tabControl2.SelectedIndex = 0;
            this.tabControl2.Size = new System.Drawing.Size(349, 201);
            this.tabControl2.TabIndex = 0;
            // 
            // csPage
            // 
            this.csPage.Controls.Add(this.cSpectrum);
            this.csPage.Location = new System.Drawing.Point(4, 4);
            this.csPage.Name = "csPage";
            this.csPage.Padding = new System.Windows.Forms.Padding(3);
            this.csPage.Size = new System.Drawing.Size(341, 175);
            this.csPage.TabIndex = 0;
            this.csPage.Text = "Spectrum";
            this.csPage.UseVisualStyleBackColor = true;
            // 
            // cSpectrum
            // 
            this.cSpectrum.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cSpectrum.Location = new System.Drawing.Point(3, 3);
            this.cSpectrum.Name = "cSpectrum";
            this.cSpectrum.Size = new System.Drawing.Size(335, 169);
            this.cSpectrum.TabIndex = 0;
            // 
            // cacgfPage
            // 
            this.cacgfPage.Controls.Add(this.cACGF);
            this.cacgfPage.Location = new System.Drawing.Point(4, 4);
            this.cacgfPage.Name = "cacgfPage";
            this.cacgfPage.Padding = new System.Windows.Forms.Padding(3);
            this.cacgfPage.Size = new System.Drawing.Size(341, 175);
            this.cacgfPage.TabIndex = 1;
            this.cacgfPage.Text = "ACF (stationary)";
            this.cacgfPage.UseVisualStyleBackColor = true;
            // 
            // cACGF
            // 
            this.cACGF.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cACGF.Length = 36;
            this.cACGF.Location = new System.Drawing.Point(3, 3);
            this.cACGF.Name = "cACGF";
            this.cACGF.Size = new System.Drawing.Size(335, 169);
            this.cACGF.TabIndex = 0;
            // 
            // fePage
            // 
            this.fePage.Controls.Add(this.feTab);
            this.fePage.Location = new System.Drawing.Point(4, 4);
            this.fePage.Name = "fePage";
            this.fePage.Padding = new System.Windows.Forms.Padding(3);
            this.fePage.Size = new System.Drawing.Size(355, 207);
            this.fePage.TabIndex = 1;
            this.fePage.Text = "Final estimators";
            this.fePage.UseVisualStyleBackColor = true;
            this.fePage.Paint += new System.Windows.Forms.PaintEventHandler(this.fePage_Paint);
            // 
            // feTab
            // 
            this.feTab.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.feTab.Controls.Add(this.fesPage);
            this.feTab.Controls.Add(this.fesgPage);
            this.feTab.Controls.Add(this.wkfPage);
            this.feTab.Controls.Add(this.feacgfPage);
            this.feTab.Controls.Add(this.psiePage);
            this.feTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.feTab.Location = new System.Drawing.Point(3, 3);
            this.feTab.Multiline = true;
            this.feTab.Name = "feTab";
            this.feTab.SelectedIndex = 0;
            this.feTab.Size = new System.Drawing.Size(349, 201);
            this.feTab.TabIndex = 0;
            // 
            // fesPage
            // 
            this.fesPage.Controls.Add(this.feSpectrum);
            this.fesPage.Location = new System.Drawing.Point(4, 4);
            this.fesPage.Name = "fesPage";
            this.fesPage.Padding = new System.Windows.Forms.Padding(3);
            this.fesPage.Size = new System.Drawing.Size(341, 157);
            this.fesPage.TabIndex = 0;
            this.fesPage.Text = "Spectrum";
            this.fesPage.UseVisualStyleBackColor = true;
            // 
            // feSpectrum
            // 
            this.feSpectrum.Dock = System.Windows.Forms.DockStyle.Fill;
            this.feSpectrum.Location = new System.Drawing.Point(3, 3);
            this.feSpectrum.Name = "feSpectrum";
            this.feSpectrum.Size = new System.Drawing.Size(335, 151);
            this.feSpectrum.TabIndex = 0;
            // 
            // fesgPage
            // 
            this.fesgPage.Controls.Add(this.feGain);
            this.fesgPage.Location = new System.Drawing.Point(4, 4);
            this.fesgPage.Name = "fesgPage";
            this.fesgPage.Padding = new System.Windows.Forms.Padding(3);
            this.fesgPage.Size = new System.Drawing.Size(341, 157);
            this.fesgPage.TabIndex = 1;
            this.fesgPage.Text = "Square gain";
            this.fesgPage.UseVisualStyleBackColor = true;
            // 
            // feGain
            // 
            this.feGain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.feGain.Location = new System.Drawing.Point(3, 3);
            this.feGain.Name = "feGain";
            this.feGain.Size = new System.Drawing.Size(335, 151);
            this.feGain.TabIndex = 0;
            // 
            // wkfPage
            // 
            this.wkfPage.Controls.Add(this.feFilter);
            this.wkfPage.Location = new System.Drawing.Point(4, 4);
            this.wkfPage.Name = "wkfPage";
            this.wkfPage.Size = new System.Drawing.Size(341, 157);
            this.wkfPage.TabIndex = 2;
            this.wkfPage.Text = "WK filters";
            this.wkfPage.UseVisualStyleBackColor = true;
            // 
            // feFilter
            // 
            this.feFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.feFilter.LBound = -36;
            this.feFilter.Location = new System.Drawing.Point(0, 0);
            this.feFilter.Max = 0;
            this.feFilter.Min = 0;
            this.feFilter.Name = "feFilter";
            this.feFilter.Size = new System.Drawing.Size(341, 157);
            this.feFilter.TabIndex = 0;
            this.feFilter.UBound = 36;
            // 
            // feacgfPage
            // 
            this.feacgfPage.Controls.Add(this.feACGF);
            this.feacgfPage.Location = new System.Drawing.Point(4, 4);
            this.feacgfPage.Name = "feacgfPage";
            this.feacgfPage.Size = new System.Drawing.Size(341, 157);
            this.feacgfPage.TabIndex = 3;
            this.feacgfPage.Text = "ACF (stationary)";
            this.feacgfPage.UseVisualStyleBackColor = true;
            // 
            // feACGF
            // 
            this.feACGF.Dock = System.Windows.Forms.DockStyle.Fill;
            this.feACGF.Length = 36;
            this.feACGF.Location = new System.Drawing.Point(0, 0);
            this.feACGF.Name = "feACGF";
            this.feACGF.Size = new System.Drawing.Size(341, 157);
            this.feACGF.TabIndex = 0;
            // 
            // psiePage
            // 
            this.psiePage.Controls.Add(this.psieFilter);
            this.psiePage.Location = new System.Drawing.Point(4, 4);
            this.psiePage.Name = "psiePage";
            this.psiePage.Size = new System.Drawing.Size(341, 157);
            this.psiePage.TabIndex = 4;
            this.psiePage.Text = "PsiE weights";
            this.psiePage.UseVisualStyleBackColor = true;
            // 
            // psieFilter
            // 
            this.psieFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.psieFilter.LBound = -36;
            this.psieFilter.Location = new System.Drawing.Point(0, 0);
            this.psieFilter.Max = 0;
            this.psieFilter.Min = 0;
            this.psieFilter.Name = "psieFilter";
            this.psieFilter.Size = new System.Drawing.Size(341, 157);
            this.psieFilter.TabIndex = 0;
            this.psieFilter.UBound = 36;
            // 
            // pePage
            // 
            this.pePage.Controls.Add(this.splitContainer2);
            this.pePage.Location = new System.Drawing.Point(4, 4);
            this.pePage.Name = "pePage";
            this.pePage.Size = new System.Drawing.Size(355, 207);
            this.pePage.TabIndex = 2;
            this.pePage.Text = "Preliminary estimators";
            this.pePage.UseVisualStyleBackColor = true;
            this.pePage.Paint += new System.Windows.Forms.PaintEventHandler(this.pePage_Paint);
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.numericUpDown1);
            this.splitContainer2.Panel1.Controls.Add(this.label1);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.peTab);
            this.splitContainer2.Size = new System.Drawing.Size(355, 207);
            this.splitContainer2.SplitterDistance = 44;
            this.splitContainer2.TabIndex = 16;
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Dock = System.Windows.Forms.DockStyle.Top;
            this.numericUpDown1.Location = new System.Drawing.Point(0, 23);
            this.numericUpDown1.Maximum = new decimal(new int[] {
            120,
            0,
            0,
            0});
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new System.Drawing.Size(44, 20);
            this.numericUpDown1.TabIndex = 3;
            this.numericUpDown1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(44, 23);
            this.label1.TabIndex = 4;
            this.label1.Text = "lag";
            // 
            // peTab
            // 
            this.peTab.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.peTab.Controls.Add(this.pesgPage);
            this.peTab.Controls.Add(this.pefilterPage);
            this.peTab.Controls.Add(this.peacgfPage);
            this.peTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.peTab.Location = new System.Drawing.Point(0, 0);
            this.peTab.Name = "peTab";
            this.peTab.SelectedIndex = 0;
            this.peTab.Size = new System.Drawing.Size(307, 207);
            this.peTab.TabIndex = 16;
            // 
            // pesgPage
            // 
            this.pesgPage.Controls.Add(this.splitContainer3);
            this.pesgPage.Location = new System.Drawing.Point(4, 4);
            this.pesgPage.Name = "pesgPage";
            this.pesgPage.Size = new System.Drawing.Size(299, 181);
            this.pesgPage.TabIndex = 2;
            this.pesgPage.Text = "Frequency response";
            this.pesgPage.UseVisualStyleBackColor = true;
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
            this.splitContainer3.Size = new System.Drawing.Size(299, 181);
            this.splitContainer3.SplitterDistance = 208;
            this.splitContainer3.TabIndex = 1;
            // 
            // peGain
            // 
            this.peGain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.peGain.Location = new System.Drawing.Point(0, 0);
            this.peGain.Name = "peGain";
            this.peGain.Size = new System.Drawing.Size(208, 181);
            this.peGain.TabIndex = 2;
            // 
            // pePhase
            // 
            this.pePhase.BackColor = System.Drawing.SystemColors.Window;
            this.pePhase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pePhase.Location = new System.Drawing.Point(0, 0);
            this.pePhase.Name = "pePhase";
            this.pePhase.Size = new System.Drawing.Size(87, 181);
            this.pePhase.TabIndex = 2;
            // 
            // pefilterPage
            // 
            this.pefilterPage.Controls.Add(this.peFilter);
            this.pefilterPage.Location = new System.Drawing.Point(4, 4);
            this.pefilterPage.Name = "pefilterPage";
            this.pefilterPage.Padding = new System.Windows.Forms.Padding(3);
            this.pefilterPage.Size = new System.Drawing.Size(299, 181);
            this.pefilterPage.TabIndex = 0;
            this.pefilterPage.Text = "WK filters";
            this.pefilterPage.UseVisualStyleBackColor = true;
            // 
            // peFilter
            // 
            this.peFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.peFilter.LBound = -36;
            this.peFilter.Location = new System.Drawing.Point(3, 3);
            this.peFilter.Max = 1;
            this.peFilter.Min = -0.3;
            this.peFilter.Name = "peFilter";
            this.peFilter.Size = new System.Drawing.Size(293, 175);
            this.peFilter.TabIndex = 2;
            this.peFilter.UBound = 36;
            // 
            // peacgfPage
            // 
            this.peacgfPage.Controls.Add(this.peACGF);
            this.peacgfPage.Location = new System.Drawing.Point(4, 4);
            this.peacgfPage.Name = "peacgfPage";
            this.peacgfPage.Padding = new System.Windows.Forms.Padding(3);
            this.peacgfPage.Size = new System.Drawing.Size(299, 181);
            this.peacgfPage.TabIndex = 1;
            this.peacgfPage.Text = "ACF (stationary)";
            this.peacgfPage.UseVisualStyleBackColor = true;
            // 
            // peACGF
            // 
            this.peACGF.Dock = System.Windows.Forms.DockStyle.Fill;
            this.peACGF.Length = 36;
            this.peACGF.Location = new System.Drawing.Point(3, 3);
            this.peACGF.Name = "peACGF";
            this.peACGF.Size = new System.Drawing.Size(293, 175);
            this.peACGF.TabIndex = 1;
            // 
            // errPage
            // 
            this.errPage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.errPage.Controls.Add(this.errorTab);
            this.errPage.Location = new System.Drawing.Point(4, 4);
            this.errPage.Name = "errPage";
            this.errPage.Size = new System.Drawing.Size(355, 207);
            this.errPage.TabIndex = 3;
            this.errPage.Text = "Errors";
            this.errPage.UseVisualStyleBackColor = true;
            this.errPage.Paint += new System.Windows.Forms.PaintEventHandler(this.errPage_Paint);
            // 
            // errorTab
            // 
            this.errorTab.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.errorTab.Controls.Add(this.terrPage);
            this.errorTab.Controls.Add(this.reverrPage);
            this.errorTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.errorTab.Location = new System.Drawing.Point(0, 0);
            this.errorTab.Name = "errorTab";
            this.errorTab.SelectedIndex = 0;
            this.errorTab.Size = new System.Drawing.Size(353, 205);
            this.errorTab.TabIndex = 0;
            // 
            // terrPage
            // 
            this.terrPage.Controls.Add(this.teFilter);
            this.terrPage.Location = new System.Drawing.Point(4, 4);
            this.terrPage.Name = "terrPage";
            this.terrPage.Padding = new System.Windows.Forms.Padding(3);
            this.terrPage.Size = new System.Drawing.Size(345, 179);
            this.terrPage.TabIndex = 0;
            this.terrPage.Text = "Total error";
            this.terrPage.UseVisualStyleBackColor = true;
            // 
            // teFilter
            // 
            this.teFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.teFilter.LBound = -36;
            this.teFilter.Location = new System.Drawing.Point(3, 3);
            this.teFilter.Max = 0;
            this.teFilter.Min = 0;
            this.teFilter.Name = "teFilter";
            this.teFilter.Size = new System.Drawing.Size(339, 173);
            this.teFilter.TabIndex = 0;
            this.teFilter.UBound = 0;
            // 
            // reverrPage
            // 
            this.reverrPage.Controls.Add(this.reFilter);
            this.reverrPage.Location = new System.Drawing.Point(4, 4);
            this.reverrPage.Name = "reverrPage";
            this.reverrPage.Padding = new System.Windows.Forms.Padding(3);
            this.reverrPage.Size = new System.Drawing.Size(345, 179);
            this.reverrPage.TabIndex = 1;
            this.reverrPage.Text = "Revision error";
            this.reverrPage.UseVisualStyleBackColor = true;
            // 
            // reFilter
            // 
            this.reFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.reFilter.LBound = 0;
            this.reFilter.Location = new System.Drawing.Point(3, 3);
            this.reFilter.Max = 100;
            this.reFilter.Min = 0;
            this.reFilter.Name = "reFilter";
            this.reFilter.Size = new System.Drawing.Size(339, 173);
            this.reFilter.TabIndex = 0;
            this.reFilter.UBound = 36;
            // 
            // WKViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "WKViewer";
            this.Size = new System.Drawing.Size(401, 312);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.cmpPage.ResumeLayout(false);
            this.tabControl2.ResumeLayout(false);
            this.csPage.ResumeLayout(false);
            this.cacgfPage.ResumeLayout(false);
            this.fePage.ResumeLayout(false);
            this.feTab.ResumeLayout(false);
            this.fesPage.ResumeLayout(false);
            this.fesgPage.ResumeLayout(false);
            this.wkfPage.ResumeLayout(false);
            this.feacgfPage.ResumeLayout(false);
            this.psiePage.ResumeLayout(false);
            this.pePage.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.peTab.ResumeLayout(false);
            this.pesgPage.ResumeLayout(false);
            this.splitContainer3.Panel1.ResumeLayout(false);
            this.splitContainer3.Panel2.ResumeLayout(false);
            this.splitContainer3.ResumeLayout(false);
            this.pefilterPage.ResumeLayout(false);
            this.peacgfPage.ResumeLayout(false);
            this.errPage.ResumeLayout(false);
            this.errorTab.ResumeLayout(false);
            this.terrPage.ResumeLayout(false);
            this.reverrPage.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		#endregion
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ListView modelList;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage cmpPage;
        private System.Windows.Forms.TabPage fePage;
        private System.Windows.Forms.TabControl tabControl2;
        private System.Windows.Forms.TabPage csPage;
        private System.Windows.Forms.TabPage cacgfPage;
        private System.Windows.Forms.TabPage pePage;
        private System.Windows.Forms.TabPage errPage;
        /// <summary>
        /// Its Length of 36 sets how many ACF lags are drawn for the component models.
        /// </summary>
        private LORVOTRA.ACGFView cACGF;
        private System.Windows.Forms.TabControl feTab;
        private System.Windows.Forms.TabPage fesPage;
        private System.Windows.Forms.TabPage fesgPage;
        private System.Windows.Forms.TabPage wkfPage;
        private System.Windows.Forms.TabPage feacgfPage;
        private System.Windows.Forms.TabPage psiePage;
        private System.Windows.Forms.TabControl errorTab;
        private System.Windows.Forms.TabPage terrPage;
        private System.Windows.Forms.TabPage reverrPage;
        private System.Windows.Forms.ColumnHeader Model;
        private System.Windows.Forms.ColumnHeader Var;
        private System.Windows.Forms.ColumnHeader AR;
        private System.Windows.Forms.ColumnHeader D;
        private System.Windows.Forms.ColumnHeader MA;
        private LORVOTRA.SpectrumView feSpectrum;
        private LORVOTRA.SquareGainView feGain;
        private LORVOTRA.FilterView feFilter;
        private LORVOTRA.ACGFView feACGF;
        private LORVOTRA.FilterView psieFilter;
        /// <summary>
        /// Its axis runs from -36 to 0 in the designer, matching the reversed array that ShowErrors
        /// builds.
        /// </summary>
        private LORVOTRA.FilterView teFilter;
        /// <summary>
        /// Its axis runs over lags 0..36 and values 0..100, which match the percent reductions in
        /// myT.
        /// </summary>
        private LORVOTRA.FilterView reFilter;
        private System.Windows.Forms.SplitContainer splitContainer2;
        /// <summary>
        /// Its Value is the preliminary lag, and its Maximum sets the width of the peFilter window.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TabControl peTab;
        private System.Windows.Forms.TabPage pesgPage;
        private System.Windows.Forms.SplitContainer splitContainer3;
        /// <summary>
        /// Its DataLength and FrequencyStep define the frequency grid for the preliminary gain.
        /// </summary>
        private LORVOTRA.SquareGainView peGain;
        private LORVOTRA.PhaseEffectView pePhase;
        private System.Windows.Forms.TabPage pefilterPage;
        /// <summary>
        /// The designer bounds of -36..36 are overwritten on each preliminary rebuild by a window
        /// that ends at the chosen lag.
        /// </summary>
        private LORVOTRA.FilterView peFilter;
        private System.Windows.Forms.TabPage peacgfPage;
        private LORVOTRA.ACGFView peACGF;
        /// <summary>
        /// One spectrum series per component is added here by ShowComponents.
        /// </summary>
        private LORVOTRA.SpectrumView cSpectrum;
	}
}
