/*
 * Seasonally adjusts the first series on the input chart, then benchmarks the adjusted series to
 * the annual sums of the original in two ways: by the Denton method and by a naive method that
 * spreads each year's gap evenly over that year. Both results go back onto the input chart beside
 * the original and the adjusted series. The gap between the Denton result and the adjusted series
 * goes onto the lower chart. Edits in the property grid and changes to the input chart both rerun
 * calc, and the m_calc flag stops calls that overlap.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
namespace TSTools
{
  /// <remarks>
  /// Denton Berechnungen, siehe 
  /// Deutsche Bundesbank: Durchführung der Benchmarking-Methode nach Denton
  /// im Programmpaket BV4.1, 2. Überarbeitete Auflage, Dezember 2000
  /// Frankfurt am Main
  /// </remarks>
  public partial class DentonView : UserControl
  {
    #region Constructor

    public DentonView()
    {
      InitializeComponent();
      // The grid edits m_props directly, so calc reads the current settings on every run.
      algProperties.SelectedObject = m_props;
    }

    #endregion

    #region Events

    private void algProperties_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
    {
      calc();
    }
    private void tsInput_Changed(PrileRix.TSEvent ev, object sender)
    {
      // Only events other than selection and content changes trigger a recalculation.
      if (ev != PrileRix.TSEvent.Selection && ev != PrileRix.TSEvent.Content)
        calc();
    }

    #endregion

    #region Implementation

    private void calc()
    {
      // If replacing the input collection raises Changed while calc is running, this flag makes
      // the nested call return at once.
      if (m_calc) return;
      m_calc = true;
      try
      {
       
        // Only the difference chart is emptied, so the original series stays on the input chart.
        clear();
        if (tsInput.TSCollection.Count == 0) return;

        // Only the first series is used; any others are dropped by the Replace below.
        CylaTec.TimeSeries.SimpleTS.Series.TS ts = tsInput.TSCollection[0];

        if (ts.HasData == CylaTec.TimeSeries.SimpleTS.Series.TSStatus.Undefined)
          ts.Load(CylaTec.TimeSeries.SimpleTS.Series.TSInformationType.All);

        CylaTec.SeasonalAdjustment.ISASpecification spec = Utilities.CreateSpec(m_props.SeasonalAdjustmentMethod, m_props.Specification, false);
        CylaTec.SeasonalAdjustment.ISeasonalAdjustment sa = CylaTec.SeasonalAdjustment.SAProcessing.SAManager.Instance.Process(ts.TSData, null, spec);
        // If adjustment gives no result, the difference chart stays empty.
        if (sa == null) return;

        CylaTec.TimeSeries.SimpleTS.Series.TS saTS = CylaTec.TimeSeries.SimpleTS.Series.TSFactory.Instance.CreateTS();
        saTS.Moniker.Name = ts.Moniker.Name + " (SA)";
        saTS.Set(sa.Series(CylaTec.SeasonalAdjustment.SAComponentType.SA));

        CylaTec.TimeSeries.SimpleTS.Data.TSData dsa = denton(ts.TSData,saTS.TSData);
        CylaTec.TimeSeries.SimpleTS.Series.TS benchAnnual = CylaTec.TimeSeries.SimpleTS.Series.TSFactory.Instance.CreateTS();
        benchAnnual.Moniker.Name = ts.Moniker.Name + " (benchmarked)";
        benchAnnual.Set(dsa);

        // In multiplicative mode this is the ratio Denton / SA, otherwise the difference Denton -
        // SA.
        CylaTec.TimeSeries.SimpleTS.Data.TSData dsadifs = m_props.IsMul ? dsa / saTS.TSData : dsa - saTS.TSData;
        CylaTec.TimeSeries.SimpleTS.Series.TS tsdifs = CylaTec.TimeSeries.SimpleTS.Series.TSFactory.Instance.CreateTS();
        tsdifs.Moniker.Name = ts.Moniker.Name + " (differences)";
        tsdifs.Set(dsadifs);

        // Annual sums of the original and of the adjusted series; the naive benchmark uses their
        // gaps.
        CylaTec.TimeSeries.SimpleTS.Data.TSData yv = ts.TSData.ChangeFrequency(1, CylaTec.TimeSeries.TSAggregationType.Sum, true);
        CylaTec.TimeSeries.SimpleTS.Data.TSData sav = saTS.TSData.ChangeFrequency(1, CylaTec.TimeSeries.TSAggregationType.Sum, true);
        
        CylaTec.TimeSeries.SimpleTS.Data.TSData sad = new CylaTec.TimeSeries.SimpleTS.Data.TSData(saTS.TSData);
        
        
        if (m_props.IsMul)
        {
          CylaTec.TimeSeries.SimpleTS.Data.TSData rat=yv / sav;
          // The counter i pairs the k-th full year of sad with the k-th annual value. For example,
          // an original year summing to 110 against an adjusted sum of 100 gives r = 1.1, and each
          // period of that year is scaled by 1.1.
          CylaTec.TimeSeries.SimpleTS.Data.FullYearIterator it = new CylaTec.TimeSeries.SimpleTS.Data.FullYearIterator(sad);
          int i = 0;
          while (it.MoveNext())
          {
            double r = rat[i++];
            it.Current.Data.Mul(r);
          }

        }
        else
        {
          CylaTec.TimeSeries.SimpleTS.Data.TSData dif = yv - sav;
          CylaTec.TimeSeries.SimpleTS.Data.FullYearIterator it = new CylaTec.TimeSeries.SimpleTS.Data.FullYearIterator(sad);
          int i = 0;
          while (it.MoveNext())
          {
            // The annual gap is shared evenly. With monthly data (Frequency 12), a gap of 12 adds
            // 1 to each month.
            double d = dif[i++] / sad.Frequency;
            it.Current.Data.Add(d);
          }

        }

         CylaTec.TimeSeries.SimpleTS.Series.TS tsnaivebench = CylaTec.TimeSeries.SimpleTS.Series.TSFactory.Instance.CreateTS();
        tsnaivebench.Moniker.Name = ts.Moniker.Name + " (naive bench.)";
        tsnaivebench.Set(sad);
        // The input chart ends up holding the original, SA, Denton and naive series, in that
        // order.
        tsInput.TSCollection.Replace(new CylaTec.TimeSeries.SimpleTS.Series.TS[]{ts,saTS,benchAnnual,tsnaivebench});
        tsDel.TSCollection.Replace(tsdifs);

      }
      catch
      {
      }
      finally
      {
        m_calc = false;
      }
    }

    /// <summary>
    /// Chooses the multiplicative or additive Denton variant from the IsMul setting.
    /// </summary>
    private CylaTec.TimeSeries.SimpleTS.Data.TSData denton(
      CylaTec.TimeSeries.SimpleTS.Data.TSData s,
      CylaTec.TimeSeries.SimpleTS.Data.TSData sa)
    {
      if (m_props.IsMul)
        return mdenton(s, sa);
      return adenton(s, sa);
    }

    private CylaTec.TimeSeries.SimpleTS.Data.TSData mdenton(CylaTec.TimeSeries.SimpleTS.Data.TSData s,
      CylaTec.TimeSeries.SimpleTS.Data.TSData sa)
    {
		// The adjusted series is the indicator, and the original's annual sums are the benchmark
		// it is fitted to.
		return new CylaTec.Benchmarking.Denton.TSDenton() { IsMultiplicative = true }.Process(sa, s.ChangeFrequency(1,CylaTec.TimeSeries.TSAggregationType.Sum, true));
	}


    private CylaTec.TimeSeries.SimpleTS.Data.TSData adenton(CylaTec.TimeSeries.SimpleTS.Data.TSData s,
      CylaTec.TimeSeries.SimpleTS.Data.TSData sa)
    {
		return new CylaTec.Benchmarking.Denton.TSDenton() { IsMultiplicative = false }.Process(sa, s.ChangeFrequency(1, CylaTec.TimeSeries.TSAggregationType.Sum, true));
    }



    private void clear()
    {
      tsDel.TSCollection.Clear();
    }

    #endregion

    #region Members

    private Properties m_props = new Properties();
    private bool m_calc;

    #endregion

    /// <summary>
    /// Settings shown in the property grid. By default the SA specification is RSA5 and
    /// benchmarking is multiplicative.
    /// </summary>
    private class Properties
    {
      private SAMethod m_seasonalAdjustmentMethod;

      [Category("Seasonal adjustment"), DisplayName("SA method")]
      public SAMethod SeasonalAdjustmentMethod
      {
        get { return m_seasonalAdjustmentMethod; }
        set { m_seasonalAdjustmentMethod = value; }
      }

      [Category("Seasonal adjustment"), DisplayName("SA specification")]
      public SASpec Specification
      {
        get { return m_saspec; }
        set { m_saspec = value; }
      }

      [Category("Benchmarking"), DisplayName("Multiplicative")]
      public bool IsMul
      {
        get { return m_mul; }
        set { m_mul = value; }
      }

      [ReadOnly(true), Category("Benchmarking"), DisplayName("Ssf implementation")]
      public bool UseSsf
      {
        get { return m_ssf; }
        set { m_ssf = value; }
      }


      private SASpec m_saspec = SASpec.RSA5;
      private bool m_mul = true;
      private bool m_ssf = true;
    }
  }
}
