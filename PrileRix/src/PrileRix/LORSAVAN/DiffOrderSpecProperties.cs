/*
 * Shows the differencing orders and their type from an AutoModelSpec in a property grid. InitSpec
 * sets positions 1 to 3 and applies the read-only flag given at construction. Each setter checks
 * its range before changing anything. A new OrderSpec is created only when a non-default value is
 * entered, and its other order is filled with the default. ToString gives "" while Diff is null.
 */
using System;
using System.Text;
using System.ComponentModel;
namespace PrileRix.LORSAVAN
{
    /// <summary>
    /// Property-grid view of the differencing orders and their type; a null Diff reads as {2,1}
    /// with type Fixed.
    /// </summary>
    public class DiffOrderSpecProperties: ProxyTypeDescriptor<CylaTec.SeasonalAdjustment.LORSAVAN.AutoModelSpec>
    {
      /// <summary>
      /// Copied into each property's information by InitSpec. Nothing here changes it afterwards.
      /// </summary>
      private bool m_readonly;
      public DiffOrderSpecProperties(CylaTec.SeasonalAdjustment.LORSAVAN.AutoModelSpec spec, bool ro)
        : base (spec)
        
      {
        m_readonly = ro;
        InitSpec();
      }

      private void InitSpec()
      {
        int pos = 1;
        var info = Information("Regular");
        info.Position = pos++;
        info.IsReadOnly = m_readonly;

        info = Information("Seasonal");
        info.Position = pos++;
        info.IsReadOnly = m_readonly;

        info = Information("Kind");
        info.Position = pos++;
        info.IsReadOnly = m_readonly;
      }

      /// <summary>
      /// Shows only the two orders, not Kind. For example, orders 1 and 1 give "{1,1}" whether Kind
      /// is Fixed or Max.
      /// </summary>
      public override string ToString()
      {
        if (Core.Diff == null)
        {
          return "";
        }
        StringBuilder sb = new StringBuilder();
        sb.Append('{').Append(Core.Diff.Regular).Append(',').Append(Core.Diff.Seasonal).Append('}');
        return sb.ToString();
      }


      [Description("Order of regular differencing. Should be in [0, 2]")]
      [DisplayName("Regular order")]
      [RefreshProperties(RefreshProperties.All)]
      [DefaultValue(2)]
      public int Regular
      {
        get
        {
          return Core.Diff != null ? Core.Diff.Regular : 2;
        }
        set
        {
          // Out-of-range input throws before Diff is touched.
          if (value < 0 || value > 2)
          {
            throw new CylaTec.SeasonalAdjustment.LORSAVAN.LORSAVANException("Invalid value. Should be in [0, 2]");
          }
          // Setting 0 on a null spec creates {0,1}. Type is not set here, so it keeps whatever a
          // new OrderSpec starts with. Setting 2 on a null spec leaves it null.
          if (Core.Diff == null && value != 2)
          {
            Core.Diff = new CylaTec.SeasonalAdjustment.LORSAVAN.OrderSpec();
            Core.Diff.Seasonal = 1;
            Core.Diff.Regular = value;
          }
          else if (Core.Diff != null)
          {
            Core.Diff.Regular = value;
          }
        }
      }

      [Description("Order of seasonal differencing. Should be in [0, 1]")]
      [DisplayName("Seasonal order")]
      [DefaultValue(1)]
      public int Seasonal
      {
        get
        {
          return Core.Diff != null ? Core.Diff.Seasonal : 1;
        }
        set
        {
          // Only 0 and 1 pass this check. Anything else throws before any change.
          if (value < 0 || value > 1)
          {
            throw new CylaTec.SeasonalAdjustment.LORSAVAN.LORSAVANException("Invalid value. Should be in [0, 1]");
          }
          // Setting 0 on a null spec creates {2,0}. Setting 1 leaves the spec null.
          if (Core.Diff == null && value != 1)
          {
            Core.Diff = new CylaTec.SeasonalAdjustment.LORSAVAN.OrderSpec();
            Core.Diff.Regular = 2;
            Core.Diff.Seasonal = value;
          }
          else if (Core.Diff != null)
          {
            Core.Diff.Seasonal = value;
          }
        }
      }

      [Description("Meaning of the differencing order")]
      [DisplayName("Type")]
      [DefaultValue(CylaTec.SeasonalAdjustment.LORSAVAN.OrderType.Fixed)]
      public CylaTec.SeasonalAdjustment.LORSAVAN.OrderType Kind
      {
        get
        {
          // A null spec reports Fixed, which matches the attribute's default.
          return Core.Diff != null ? Core.Diff.Type : CylaTec.SeasonalAdjustment.LORSAVAN.OrderType.Fixed;
        }
        set
        {
          // Only Max forces the spec into existence, with default orders 2 and 1.
          // Choosing Fixed on a null spec leaves it null, since null already reads as
          // Fixed.
          if (value == CylaTec.SeasonalAdjustment.LORSAVAN.OrderType.Max)
          {
            if (Core.Diff == null)
            {
              Core.Diff = new CylaTec.SeasonalAdjustment.LORSAVAN.OrderSpec();
              Core.Diff.Regular = 2;
              Core.Diff.Seasonal = 1;
              Core.Diff.Type = CylaTec.SeasonalAdjustment.LORSAVAN.OrderType.Max;
            }
            else
            {
              Core.Diff.Type = CylaTec.SeasonalAdjustment.LORSAVAN.OrderType.Max;
            }
          }
          else
          {
            if (Core.Diff != null)
            {
              Core.Diff.Type = CylaTec.SeasonalAdjustment.LORSAVAN.OrderType.Fixed;
            }
          }
        }
      }
    }

}
