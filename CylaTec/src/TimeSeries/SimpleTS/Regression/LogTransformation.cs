/*
 * Defines reversible changes to a time series' values: Transform applies each one in place, and
 * the transformation its Converse returns undoes it. When a log-Jacobian accumulator is passed,
 * transformations that rescale values add the log of that scaling over the accumulator's [Start,
 * End) index range. Adding or subtracting values leaves the accumulator as it is. A list applies
 * its members in order and stops at the first that returns false, and its converse applies the
 * converses in reverse order.
 */
using System;
using System.Collections.Generic;

using CylaTec.Data;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Calendars;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
  public class LogTransformation : ITSDataTransformation
  {
    /// <summary>
    /// Transform checks this first and returns false without changing the data when it fails.
    /// </summary>
    public bool CanTransform(TSData data)
    {
      DescriptiveStatistics stats = new DescriptiveStatistics(data.Values);
      return stats.IsPositive;
    }
    public bool Transform(TSData data, LogJacobian ljacobian)
    {
      if (!CanTransform(data))
        return false;

      data.Values.Log();

      if (ljacobian != null)
      {
        // Since d(log y)/dy = 1/y, the log-Jacobian is minus the sum of log y, and after Log those
        // logs are the stored values over [Start, End).
        double jacm = new RC(data.Values.InternalStorage()).Range(ljacobian.Start, ljacobian.End).Sum();
        ljacobian.Value -= jacm;
      }

      return true;
    }

    public ITSDataTransformation Converse
    {
      get { return new ExpTransformation(); }
    }
  }

  public class ExpTransformation : ITSDataTransformation
  {
    public bool Transform(TSData data, LogJacobian ljacobian)
    {
      double jacm = 0;
      if (ljacobian != null)
        jacm = new RC(data.Values.InternalStorage()).Range(ljacobian.Start, ljacobian.End).Sum();

      // Exp is applied to every value, not only to the accumulator's range.
      data.Values.Exp();

      if (ljacobian != null)
      {
        // Before exp the values are log(y), so summing them over [Start, End) adds the
        // Jacobian term; the sum is taken on the values before exp, not on the transformed values.
        ljacobian.Value += jacm;
      }

      return true;
    }

    public ITSDataTransformation Converse
    {
      get { return new LogTransformation(); }
    }
  }

  public class ConstTransformation : ITSDataTransformation
  {
    /// <summary>
    /// Chooses a power-of-1000 factor that brings the magnitudes of y into a moderate range.
    /// Returns null when the smallest magnitude is above 1e-6 and the largest below 1e8, or when
    /// the largest is 0. NaN entries after the first are skipped.
    /// </summary>
    public static ConstTransformation Unit(IDataSet y)
    {
      const double precision = 1e-6;
      const double biggestval = 1e+8;

      double small = Math.Abs(y[0]);
      double big = small;
      for (int i = 1; i < y.Length; i++)
      {
        if (double.IsNaN(y[i]))
          continue;
        double v = Math.Abs(y[i]);
        if (v < small)
          small = v;
        else if (v > big)
          big = v;
      }

      int sh = 0;
      if ((big < biggestval && small > precision) || big == 0)
        return null;

      // Each division by 1000 of a smallest magnitude above 1000 lowers the exponent. For values
      // from 2e8 to 5e9, small goes 2e8 -> 2e5 -> 200, giving sh = -2 and scale 1e-6, which leaves
      // 200 to 5000.
      while (small > 1e+3)
      {
        sh--;
        small /= 1e+3;
      }

      // A largest magnitude under 0.1 raises the exponent: values from 2e-8 to 5e-8 take big 5e-8
      // -> 5e-5 -> 0.05 -> 50, giving sh = 3 and scale 1e9. If neither loop runs, as for
      // magnitudes from 0 to 1e9, sh stays 0 and the scale is 1.
      while (big < 0.1)
      {
        sh++;
        big *= 1e+3;
      }


      // calculate scale factor
      double scale = 1;
      if (sh != 0)
      {
        for (int i = 0; i < sh; i++)
          scale *= 1e+3;
        for (int i = sh; i < 0; i++)
          scale /= 1e+3;
      }

      // Returned as a Product, so applying it adds (End - Start) * log(scale) to a log-Jacobian.
      return new ConstTransformation(OperationType.Product, scale);
    }


    public static ConstTransformation Sum(double c)
    {
      return new ConstTransformation(OperationType.Sum, c);
    }
    public static ConstTransformation Ratio(double c)
    {
      return new ConstTransformation(OperationType.Ratio, c);
    }
    public static ConstTransformation Product(double c)
    {
      return new ConstTransformation(OperationType.Product, c);
    }
    public static ConstTransformation Difference(double c)
    {
      return new ConstTransformation(OperationType.Diff, c);
    }

    public OperationType Type { get { return m_type; } }
    public double Value { get { return m_val; } }

    private ConstTransformation(OperationType type, double val)
    {
      m_type = type; m_val = val;
    }
    /// <summary>
    /// Multiplying n = End - Start values by c adds n*log(c) to the log-Jacobian, and dividing
    /// subtracts it; adding or subtracting c leaves it unchanged. A Ratio by zero returns false
    /// before touching the data.
    /// </summary>
    public bool Transform(TSData data, LogJacobian ljacobian)
    {
      Values v = data.Values;

      switch (m_type)
      {
        case OperationType.Diff:
          v.Sub(m_val);
          break;
        case OperationType.Product:
          v.Mul(m_val);
          if (ljacobian != null)
            ljacobian.Value += (ljacobian.End - ljacobian.Start) * Math.Log(m_val);
          break;
        case OperationType.Sum:
          v.Add(m_val);
          break;
        case OperationType.Ratio:
          if (m_val == 0) return false;
          v.Div(m_val);
          if (ljacobian != null)
            ljacobian.Value -= (ljacobian.End - ljacobian.Start) * Math.Log(m_val);
          break;
        default:
          return false;
      }
      return true;
    }
    /// <summary>
    /// Types other than the four handled here map to None; its Transform falls to the default case
    /// and returns false.
    /// </summary>
    public ITSDataTransformation Converse
    {
      get
      {
        OperationType op = OperationType.None;
        switch (m_type)
        {
          case OperationType.Diff:    op = OperationType.Sum; break;
          case OperationType.Sum:     op = OperationType.Diff; break;
          case OperationType.Ratio:   op = OperationType.Product; break;
          case OperationType.Product: op = OperationType.Ratio; break;
        }
        return new ConstTransformation(op, m_val);
      }
    }

    private OperationType m_type;
    private double m_val;
  }

  public class TSDataTransformation : ITSDataTransformation
  {
    public TSDataTransformation(TSData tsdata, OperationType mode)
    {
      m_tsdata = new TSData(tsdata);
      m_mode = mode;
    }

    public OperationType Type { get { return m_mode; } }
    public TSData TSData { get { return m_tsdata; } }

    /// <summary>
    /// Combines data with the stored series period by period, only over the periods the two domains
    /// share; values of data outside that overlap are left as they are.
    /// </summary>
    public bool Transform(TSData data, LogJacobian ljacobian)
    {
      Values v = data.Values;

      TSDomain D0 = m_tsdata.Domain;
      TSDomain D = data.Domain.Intersection(D0);
      // t indexes data and s the stored series: if data starts at period 10, the stored series at
      // 12 and they overlap for 5 periods, t runs 2..6 and s runs 0..4.
      int t0 = D.Start - data.Start;
      int s0 = D.Start - D0.Start;
      int t1 = t0 + D.Length;
      int s1 = s0 + D.Length;

      double[] sv = m_tsdata.Values.InternalStorage();

      int t, s;

      switch (m_mode)
      {
        case OperationType.Diff:
          for (t = t0, s = s0; t < t1; t++, s++)
            v[t] = v[t] - sv[s];
          break;

        case OperationType.Product:
          for (t = t0, s = s0; t < t1; t++, s++)
            v[t] = v[t] * sv[s];
          break;

        case OperationType.Sum:
          for (t = t0, s = s0; t < t1; t++, s++)
            v[t] = v[t] + sv[s];
          break;

        case OperationType.Ratio:
          for (t = t0, s = s0; t < t1; t++, s++)
            v[t] = v[t] / sv[s];
          break;

        default:
          return false;
      }

      // Clips the overlap to the accumulator's [Start, End) range, moving s0 and s1 by the same
      // amounts as t0 and t1. The logs of the stored factors in that range are added for a product
      // and subtracted for a ratio.
      if (ljacobian != null && (m_mode == OperationType.Product || m_mode == OperationType.Ratio))
      {
        if (ljacobian.Start > t0)
        {
          s0 += ljacobian.Start - t0;
          t0 = ljacobian.Start;
        }
        if (ljacobian.End < t1)
        {
          s1 -= t1 - ljacobian.End;
        }

        double js = 0;

        for (s = s0; s < s1; s++)
          js += Math.Log(sv[s]);

        if (m_mode == OperationType.Product)
          ljacobian.Value += js;
        else
          ljacobian.Value -= js;
      }

      return true;
    }
    public ITSDataTransformation Converse
    {
      get
      {
        OperationType type = OperationType.None;
        switch (m_mode)
        {
          case OperationType.Diff:    type = OperationType.Sum; break;
          case OperationType.Sum:     type = OperationType.Diff; break;
          case OperationType.Ratio:   type = OperationType.Product; break;
          case OperationType.Product: type = OperationType.Ratio; break;
        }
        return new TSDataTransformation(m_tsdata, type);
      }
    }

    private OperationType m_mode;
    private TSData m_tsdata;
  }

  public class LenghOfPeriodTransformation : ITSDataTransformation
  {

    public LenghOfPeriodTransformation(LengthOfPeriodType lkind)
    {
      m_type = lkind;
    }
    public LengthOfPeriodType Type { get { return m_type; } }

    /// <summary>
    /// The direction comes from m_back, which is false for a new instance; CalendarUtilities
    /// computes both the change and its log-Jacobian term.
    /// </summary>
    public bool Transform(TSData data, LogJacobian ljacobian)
    {
      CalendarUtilities.Transform(m_type, data, m_back);

      if (ljacobian != null)
      {
        // Asks Drop to remove ljacobian.Start periods at the front and Length - End at the back:
        // for 12 periods with Start 2 and End 10, that leaves the 8 periods of [2, 10).
        TSDomain lg_domain = data.Domain.Drop(ljacobian.Start, data.Domain.Length - ljacobian.End);
        ljacobian.Value += CalendarUtilities.LogJacobian(m_type, lg_domain, m_back);
      }

      return true;
    }

    /// <summary>
    /// The converse keeps the same length type and flips m_back, so applying it runs the other
    /// direction.
    /// </summary>
    public ITSDataTransformation Converse
    {
      get
      {
        LenghOfPeriodTransformation ltrans = new LenghOfPeriodTransformation(m_type);
        ltrans.m_back = !m_back;
        return ltrans;
      }
    }

    bool m_back; LengthOfPeriodType m_type = LengthOfPeriodType.LengthofPeriod;
  }

  public class TSDataTransformationList : ITSDataTransformation
  {
    public void Add(ITSDataTransformation transformation) { m_transformations.Add(transformation); }

    /// <summary>
    /// Applies the members in insertion order to the same data and accumulator; on the first false
    /// it returns at once, leaving the earlier changes in place.
    /// </summary>
    public bool Transform(TSData data, LogJacobian log)
    {
      foreach (ITSDataTransformation t in m_transformations)
      {
        if (!t.Transform(data, log))
          return false;
      }
      return true;
    }
    /// <summary>
    /// Applies the transformations without computing the log-Jacobian.
    /// </summary>
    public bool Transform(TSData data)
    {
      return Transform(data, null);
    }
    /// <summary>
    /// Undoing f then g needs g's converse before f's, so the converses are added from the last
    /// member back to the first.
    /// </summary>
    public ITSDataTransformation Converse
    {
      get
      {
        TSDataTransformationList tl = new TSDataTransformationList();
        for (int i = m_transformations.Count - 1; i >= 0; i--)
        {
          tl.m_transformations.Add(m_transformations[i].Converse);
        }
        return tl;
      }
    }

    List<ITSDataTransformation> m_transformations = new List<ITSDataTransformation>();
  }
}
