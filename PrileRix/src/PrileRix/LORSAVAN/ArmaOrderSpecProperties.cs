/*
 * Shows the maximum ARMA orders of an AutoModelSpec in a property grid. A null Arma reads as
 * regular 2 and seasonal 1 and prints as an empty string. The setters create an OrderSpec only
 * when a value other than the default is entered, and they fill the other order with its default.
 * The constructor stores the read-only flag before InitSpec runs, because InitSpec copies the flag
 * into each property's information.
 */
using System.Linq;
using System.Text;

namespace PrileRix.LORSAVAN
{
  public class ArmaOrderSpecProperties : ProxyTypeDescriptor<CylaTec.SeasonalAdjustment.LORSAVAN.AutoModelSpec>
  {
    private bool m_readonly;
    public ArmaOrderSpecProperties(CylaTec.SeasonalAdjustment.LORSAVAN.AutoModelSpec spec, bool ro)
      : base (spec)
    {
      m_readonly = ro;
      InitSpec();
    }

    /// <summary>
    /// Positions 1 and 2 put Regular above Seasonal in the grid.
    /// </summary>
    private void InitSpec()
    {
      int pos = 1;
      var info = Information("Regular");
      info.Position = pos++;
      info.IsReadOnly = m_readonly;

      info = Information("Seasonal");
      info.Position = pos++;
      info.IsReadOnly = m_readonly;
    }

    /// <summary>
    /// Returns "" while Arma is null, even though the getters then report 2 and 1.
    /// </summary>
    public override string ToString()
    {
      if (Core.Arma == null)
      {
        return "";
      }
      StringBuilder sb = new StringBuilder();
      sb.Append('{').Append(Core.Arma.Regular).Append(',').Append(Core.Arma.Seasonal).Append('}');
      return sb.ToString();
    }

    [System.ComponentModel.Description("Maximum order for regular arma polynomials. Should be in [0, 4]")]
    [System.ComponentModel.DisplayName("Max regular order")]
    [System.ComponentModel.DefaultValue(2)]
    [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
    public int Regular
    {
      get
      {
        return Core.Arma != null ? Core.Arma.Regular : 2;
      }
      set
      {
        // The range check runs before anything changes, so a rejected value leaves the spec as it
        // was.
        if (value < 0 || value > 4)
        {
          throw new CylaTec.SeasonalAdjustment.LORSAVAN.LORSAVANException("Invalid value. Should be in [0, 4]");
        }
        // Setting 3 on a null spec creates {3,1}. Setting 2 on a null spec leaves it null, because
        // null already reads as 2.
        if (Core.Arma == null && value != 2)
        {
          Core.Arma = new CylaTec.SeasonalAdjustment.LORSAVAN.OrderSpec();
          Core.Arma.Seasonal = 1;
          Core.Arma.Regular = value;
        }
        else if (Core.Arma != null)
        {
          Core.Arma.Regular = value;
        }
      }
    }

    [System.ComponentModel.Description("Maximum order for seasonal arma polynomials. Should be in [0, 2]")]
    [System.ComponentModel.DisplayName("Max seasonal order")]
    [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
    [System.ComponentModel.DefaultValue(1)]
    public int Seasonal
    {
      get
      {
        return Core.Arma != null ? Core.Arma.Seasonal : 1;
      }
      set
      {
        if (value < 0 || value > 2)
        {
          throw new CylaTec.SeasonalAdjustment.LORSAVAN.LORSAVANException("Invalid value. Should be in [0, 2]");
        }
        // Setting 0 on a null spec creates {2,0}. Setting 1 leaves the spec null.
        if (Core.Arma == null && value != 1)
        {
          Core.Arma = new CylaTec.SeasonalAdjustment.LORSAVAN.OrderSpec();
          Core.Arma.Regular = 2;
          Core.Arma.Seasonal = value;
        }
        else if (Core.Arma != null)
        {
          Core.Arma.Seasonal = value;
        }
      }
    }
  }

}
