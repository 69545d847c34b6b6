/*
 * Pairs a period with an outlier type, the key that OutliersFactory.Make turns into a variable;
 * equality compares both fields.
 */
using System.Text;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{

  public class OutlierDefinition : System.IEquatable<OutlierDefinition>
  {

    #region Public class interface

    public Data.TSPeriod Position;
    public OutlierType Type;

    public OutlierDefinition(Data.TSPeriod period, OutlierType type) {
      Position = period;
      Type = type;
    }

    public OutlierDefinition(OutlierDefinition def)
    {
      Position = new Data.TSPeriod(def.Position);
      Type = def.Type;
    }

    public override string ToString()
    {
      StringBuilder buf = new StringBuilder();
      // Renders as the type name in lower case, followed by the period in parentheses.
      buf.Append(Type.ToString().ToLower()).Append('(')
        .Append(Position.ToString()).Append(')');

      return buf.ToString();
    }

    public bool Equals(OutlierDefinition other)
    {
        return (Position.Equals(other.Position)) &&
           Type.Equals(other.Type);
    }

    #endregion
  }
}
