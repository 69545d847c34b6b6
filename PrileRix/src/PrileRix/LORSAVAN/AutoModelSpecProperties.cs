/*
 * Shows the automatic-modelling options of an AutoModelSpec in a property grid. Each property
 * reads and writes its Core field directly. Every property except IsEnabled is editable only when
 * the proxy was not built read-only and Core.IsEnabled is true. InitAutoModel sets the display
 * positions and the first read-only states. The IsEnabled setter calls UpdateAutoModel to
 * recompute those states after a change.
 */
using System.ComponentModel;
using System.Linq;

namespace PrileRix.LORSAVAN
{
  [DefaultProperty("IsEnabled")]
  public class AutoModelSpecProperties : ProxyTypeDescriptor<CylaTec.SeasonalAdjustment.LORSAVAN.AutoModelSpec>
  {

    /// <summary>
    /// Set once in the constructor. When it is true, every property stays read-only whatever
    /// IsEnabled holds.
    /// </summary>
    private bool m_readonly;

    public AutoModelSpecProperties(CylaTec.SeasonalAdjustment.LORSAVAN.AutoModelSpec spec, bool ro)
      : base (spec)
    {
      m_readonly = ro;

      InitAutoModel();
    }

    /// <summary>
    /// The enabled state is the only summary text this object gives.
    /// </summary>
    public override string ToString()
    {
      return IsEnabled ? "Enabled" : "Disabled";
    }

    /// <summary>
    /// Returns true. The properties carry Category attributes whose numeric prefixes ("0.", "1.",
    /// "2.") order the groups.
    /// </summary>
    public override bool HasCategories
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Hidden from the grid. It exposes the construction flag to code that holds this object.
    /// </summary>
    [Browsable(false)]
    public bool IsReadOnly
    {
      get
      {
        return m_readonly;
      }
    }

    [Category("0. Basic")]
    [DisplayName("Is enabled")]
    [Description("Enables automatic modelling")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(false)]
    public bool IsEnabled
    {
      get
      {
        return Core.IsEnabled;
      }
      // Core must be written first, because UpdateAutoModel reads Core.IsEnabled to decide which
      // properties to unlock.
      set
      {
        Core.IsEnabled = value;
        UpdateAutoModel();
      }
    }

    /// <summary>
    /// The DefaultValue attributes in this class only describe defaults to the grid. They never
    /// write to Core.
    /// </summary>
    [Category("1. General")]
    [Description("[acceptdefault] Controls whether the default model is acceptable")]
    [DisplayName("Accept Default")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(false)]
    public bool AcceptDefault
    {
      get
      {
        return Core.AcceptDefault;
      }
      set
      {
        Core.AcceptDefault = value;
      }
    }

    [Category("2. Advanced")]
    [Description("[balanced] Controls whether the automatic model procedure will have a preference for balanced models")]
    [DisplayName("Balanced")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(false)]
    public bool Balanced
    {
      get
      {
        return Core.Balanced;
      }
      set
      {
        Core.Balanced = value;
      }
    }

    [Category("1. General")]
    [Description("[mixed] Controls whether ARIMA models with nonseasonal AR and MA terms or seasonal AR and MA terms will be considered in the automatic model identification procedure")]
    [DisplayName("Mixed")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(true)]
    public bool Mixed
    {
      get
      {
        return Core.Mixed;
      }
      set
      {
        Core.Mixed = value;
      }
    }

    [Category("1. General")]
    [Description("[checkmu] Controls whether the automatic model selection procedure will check for the significance of a constant term")]
    [DisplayName("CheckMu")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(true)]
    public bool CheckMu
    {
      get
      {
        return Core.CheckMu;
      }
      set
      {
        Core.CheckMu = value;
      }
    }

    [Category("2. Advanced")]
    [Description("[hrinitial] Controls whether Hannan-Rissanen estimation is done before exact maximum likelihood estimation to provide initial values")]
    [DisplayName("HR initial")]
    [RefreshProperties(RefreshProperties.All)]
    [DefaultValue(false)]
    public bool HRInit
    {
      get
      {
        return Core.HR;
      }
      set
      {
        Core.HR = value;
      }
    }

    /// <summary>
    /// The value is stored as given. The grid's default of 1.05 comes only from the attribute.
    /// </summary>
    [Category("2. Advanced")]
    [Description("[urfinal] Unit root limit for final model. Should be > 1")]
    [DisplayName("Unit root limit")]
    [DefaultValue(1.05)]
    public double UbFinal
    {
      get
      {
        return Core.UnitRootLimit;
      }
      set
      {
        Core.UnitRootLimit = value;
      }
    }

    [Category("2. Advanced")]
    [Description("Initial unit root limit in the automatic differencing procedure")]
    [DisplayName("Initial unit root limit")]
    [DefaultValue(1.0416666666666667)]
    public double Ub1
    {
      get
      {
        return Core.InitialUnitRootLimit;
      }
      set
      {
        Core.InitialUnitRootLimit = value;
      }
    }

    [Category("2. Advanced")]
    [Description("Final unit root limit in the automatic differencing procedure")]
    [DisplayName("Final unit root limit")]
    [DefaultValue(.88)]
    public double Ub2
    {
      get
      {
        return Core.FinalUnitRootLimit;
      }
      set
      {
        Core.FinalUnitRootLimit = value;
      }
    }

    [Category("2. Advanced")]
    [Description("Cancelation limit for AR and MA roots")]
    [DisplayName("Cancelation limit")]
    [DefaultValue(.1)]
    public double Cancel
    {
      get
      {
        return Core.CancelationLimit;
      }
      set
      {
        Core.CancelationLimit = value;
      }
    }

    /// <summary>
    /// The grid shows Core.LjungBoxLimit under the proxy name Pcr.
    /// </summary>
    [Category("1. General")]
    [Description("[ljungboxlimit] Ljung-Box Q statistic limit for the acceptance of a model")]
    [DisplayName("LjungBox Limit")]
    [DefaultValue(.95)]
    public double Pcr
    {
      get
      {
        return Core.LjungBoxLimit;
      }
      set
      {
        Core.LjungBoxLimit = value;
      }
    }

    [Category("2. Advanced")]
    [Description("[armalimit] Threshold value for t-statistics of ARMA coefficients used for final test of model parsimony")]
    [DisplayName("ArmaLimit")]
    [DefaultValue(1.00)]
    public double Tsig
    {
      get
      {
        return Core.ArmaLimit;
      }
      set
      {
        Core.ArmaLimit = value;
      }
    }

    [Category("2. Advanced")]
    [Description("[reducecv] The percentage by which the outlier critical value will be reduced when an identified model is found to have a Ljung-Box Q statistic with an unacceptable confidence coefficient")]
    [DisplayName("ReduceCV")]
    [DefaultValue(0.14268)]
    public double PredCV
    {
      get
      {
        return Core.PercentReductionCV;
      }
      set
      {
        Core.PercentReductionCV = value;
      }
    }

    [Category("2. Advanced")]
    [Description("Percent reduction of SE")]
    [DisplayName("Reduce SE")]
    [DefaultValue(1.0126582278481011)]
    public double PredSE
    {
      get
      {
        return Core.PercentRSE;
      }
      set
      {
        Core.PercentRSE = value;
      }
    }

    /// <summary>
    /// Properties are looked up by their proxy names (Pcr, Tsig, Ub1 and so on), not by Core's
    /// names, so renaming a property means changing its string here and in UpdateAutoModel.
    /// Positions run 1 to 14, from IsEnabled down to UbFinal, regardless of declaration order. For
    /// example, a proxy that is not read-only over a disabled spec leaves only IsEnabled editable.
    /// </summary>
    private void InitAutoModel()
    {
      int pos = 1;
      var info = Information("IsEnabled");
      info.Position = pos++;
      info.IsReadOnly = m_readonly;

      info = Information("AcceptDefault");
      info.IsReadOnly = m_readonly || !Core.IsEnabled;
      info.Position = pos++;

      info = Information("CheckMu");
      info.IsReadOnly = m_readonly || !Core.IsEnabled;
      info.Position = pos++;

      info = Information("Mixed");
      info.IsReadOnly = m_readonly || !Core.IsEnabled;
      info.Position = pos++;

      info = Information("Balanced");
      info.IsReadOnly = m_readonly || !Core.IsEnabled;
      info.Position = pos++;

      info = Information("HRInit");
      info.IsReadOnly = m_readonly || !Core.IsEnabled;
      info.Position = pos++;

      info = Information("Ub1");
      info.IsReadOnly = m_readonly || !Core.IsEnabled;
      info.Position = pos++;

      info = Information("Ub2");
      info.IsReadOnly = m_readonly || !Core.IsEnabled;
      info.Position = pos++;


      info = Information("Cancel");
      info.IsReadOnly = m_readonly || !Core.IsEnabled;
      info.Position = pos++;

      info = Information("Pcr");
      info.IsReadOnly = m_readonly || !Core.IsEnabled;
      info.Position = pos++;

      info = Information("Tsig");
      info.IsReadOnly = m_readonly || !Core.IsEnabled;
      info.Position = pos++;

      info = Information("PredCV");
      info.IsReadOnly = m_readonly || !Core.IsEnabled;
      info.Position = pos++;

      info = Information("PredSE");
      info.IsReadOnly = m_readonly || !Core.IsEnabled;
      info.Position = pos++;

      info = Information("UbFinal");
      info.IsReadOnly = m_readonly || !Core.IsEnabled;
      info.Position = pos++;
    }

    /// <summary>
    /// Returns early when read-only, so that toggling IsEnabled can never unlock fields that
    /// InitAutoModel locked. Past that check m_readonly is false, so each flag reduces to
    /// !Core.IsEnabled. Positions are left as InitAutoModel set them.
    /// </summary>
    private void UpdateAutoModel()
    {
      if (m_readonly)
      {
        return;
      }

      // update all properties
      if (Owner != null)
      {
        Owner.UpdateProperties();
      }

      var info = Information("AcceptDefault");
      info.IsReadOnly = !Core.IsEnabled;

      info = Information("Balanced");
      info.IsReadOnly = !Core.IsEnabled;

      info = Information("Mixed");
      info.IsReadOnly = !Core.IsEnabled;

      info = Information("CheckMu");
      info.IsReadOnly = !Core.IsEnabled;

      info = Information("HRInit");
      info.IsReadOnly = !Core.IsEnabled;

      info = Information("Ub1");
      info.IsReadOnly = !Core.IsEnabled;

      info = Information("Ub2");
      info.IsReadOnly = !Core.IsEnabled;

      info = Information("Cancel");
      info.IsReadOnly = !Core.IsEnabled;

      info = Information("Pcr");
      info.IsReadOnly = !Core.IsEnabled;

      info = Information("Tsig");
      info.IsReadOnly = !Core.IsEnabled;

      info = Information("PredCV");
      info.IsReadOnly = !Core.IsEnabled;

      info = Information("PredSE");
      info.IsReadOnly = !Core.IsEnabled;

      info = Information("UbFinal");
      info.IsReadOnly = !Core.IsEnabled;
    }

  }

}
