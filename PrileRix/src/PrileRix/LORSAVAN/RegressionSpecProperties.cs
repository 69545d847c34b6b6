/*
 * Shows the regression part of a seasonal adjustment specification in a property grid.
 * Pre-specified outliers pass straight through. Intervention variables, ramps and user variables
 * are wrapped in property objects on each read, and on write Core's list is cleared and refilled
 * from the edited array. The stored domain lets CustomX13OutliersEditor choose its domain-aware
 * dialog. InitRegression sets the display order and read-only state of the four collections.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using CylaTec.SeasonalAdjustment.LORSAVAN;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using PrileRix.Regression;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace PrileRix.LORSAVAN
{
  [DefaultProperty("PreSpecifiedOutliers")]
  public class RegressionSpecProperties : ProxyTypeDescriptor<RegressionSpec>
  {
    private bool m_readonly;
    /// <summary>
    /// May be null. The outlier editor then falls back to its dialog without a domain.
    /// </summary>
    private TSDomain m_domain;

    public RegressionSpecProperties(RegressionSpec spec, TSDomain domain, bool ro)
      : base (spec)
        
    {
      m_readonly = ro;
      m_domain = domain;
      InitRegression();
    }

    /// <summary>
    /// Gives no summary text for this object.
    /// </summary>
    public override string ToString()
    {
      return "";
    }

    [Browsable(false)]
    public bool IsReadOnly
    {
      get
      {
        return m_readonly;
      }
    }

    /// <summary>
    /// Hidden from the grid. It is read by CustomX13OutliersEditor through the edited instance, and
    /// it can be replaced after construction.
    /// </summary>
    [Browsable(false)]
    public TSDomain Domain
    {
      get
      {
        return m_domain;
      }
      set
      {
        m_domain = value;
      }
    }

    [Category("1. General")]
    [Editor(typeof(CustomX13OutliersEditor), typeof(UITypeEditor))]
    [RefreshProperties(RefreshProperties.All)]
    [DisplayName("Pre-specified outliers")]
    [TypeConverter(typeof(CustomTSSArrayObjectConverter))]
    public OutlierDefinition[] PreSpecifiedOutliers
    {
      get
      {
        return Core.PreSpecifiedOutliers;
      }
      set
      {
        Core.PreSpecifiedOutliers = value;
      }
    }

    [TypeConverter(typeof(CustomTSSArrayObjectConverter))]
    [DisplayName("Intervention variables")]
    [Editor(typeof(CustomArrayEditor), typeof(UITypeEditor))]
    [RefreshProperties(RefreshProperties.All)]
    public InterventionVariableProperties[] InterventionVariables
    {
      // Builds a new array with one new wrapper per stored variable on each read.
      get
      {
        int l = Core.InterventionVariablesCount;
        InterventionVariableProperties[] ret = new InterventionVariableProperties[l];
        for (int i = 0; i < l; i++)
        {
          ret[i] = new InterventionVariableProperties(Core.InterventionVariable(i));
        }
        return ret;
      }
      set
      {
        // Core's list is cleared before the new items are added, so a null array empties the list
        // and any other array replaces it.
        Core.ClearInterventionVariables();
        if (value != null)
        {
          for (int i = 0; i < value.Length; i++)
          {
            Core.Add(value[i].Instance);
          }
        }
      }
    }

    [TypeConverter(typeof(CustomTSSArrayObjectConverter))]
    [DisplayName("Ramps")]
    [Editor(typeof(CustomArrayEditor), typeof(UITypeEditor))]
    [RefreshProperties(RefreshProperties.All)]
    public RampProperties[] Ramps
    {
      get
      {
        int l = Core.RampsCount;
        RampProperties[] ret = new RampProperties[l];
        for (int i = 0; i < l; i++)
        {
          ret[i] = new RampProperties(Core.Ramp(i));
        }
        return ret;
      }
      set
      {
        Core.ClearRamps();
        if (value != null)
        {
          for (int i = 0; i < value.Length; i++)
          {
            // Each RampProperties is turned back into a ramp before it is stored.
            Core.Add(value[i].ToRamp());
          }
        }
      }
    }

    [TypeConverter(typeof(CustomTSSArrayObjectConverter))]
    [DisplayName("User-defined variables")]
    [Editor(typeof(CustomArrayEditor), typeof(UITypeEditor))]
    [RefreshProperties(RefreshProperties.All)]
    public RegVarProperties[] UserVariables 
    {
      get
      {
        int l = Core.UserDefinedVariablesCount;
        RegVarProperties[] ret = new RegVarProperties[l];
        for (int i = 0; i < l; i++)
        {
          ret[i] = new RegVarProperties(Core.UserDefinedVariable(i));
        }
        return ret;
      }
      set
      {
        Core.ClearUserDefinedVariables();
        if (value != null)
        {
          for (int i = 0; i < value.Length; i++)
          {
            // Entries whose Name is null are dropped. For example, three entries with one unnamed
            // leave Core with two.
            if (value[i].Instance.Name != null)
            {
              Core.Add(value[i].Instance);
            }
          }
        }
      }
    }

    /// <summary>
    /// Gives positions 1 to 4: outliers, ramps, intervention variables, then user variables. The
    /// read-only flag from construction applies to all four.
    /// </summary>
    private void InitRegression() 
    {
      int pos = 1;
      var info = Information("PreSpecifiedOutliers");
      info.Position = pos++;
      info.IsReadOnly = m_readonly;

      info = Information("Ramps");
      info.Position = pos++;
      info.IsReadOnly = m_readonly;

      info = Information("InterventionVariables");
      info.Position = pos++;
      info.IsReadOnly = m_readonly;

      info = Information("UserVariables");
      info.Position = pos++;
      info.IsReadOnly = m_readonly;
    }
  }
}
