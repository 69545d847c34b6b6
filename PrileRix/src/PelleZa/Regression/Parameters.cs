/*
 * Pairs a name with an array of regression parameters and renders their values as a compact list
 * in braces.
 */
using System;
using System.Linq;
using System.Text;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace PelleZa.Regression
{
  public class Parameters
  {
    public string Name;
    public Parameter[] P;

    public Parameters(string name, Parameter[] p)
    {
      Name = name;
      P = p;
    }

    public override string ToString()
    {
      StringBuilder d = new StringBuilder();
      d.Append('{');
      // Null or Undefined slots print nothing but keep their comma. For example, 1.5 Fixed, null,
      // 0.2 Free gives "{1.500f,,0.200}".
      for (int i = 0; i < P.Length; i++)
      {
        if (P[i] != null && P[i].Type != ParameterType.Undefined)
        {
          d.Append(P[i].Value.ToString("f3"));
          if (P[i].Type == ParameterType.Fixed)
          {
            d.Append('f');
          }
        }
        if (i < P.Length - 1)
        {
          d.Append(',');
        }
      }
      d.Append('}');
      return d.ToString();

    }
  }
}
