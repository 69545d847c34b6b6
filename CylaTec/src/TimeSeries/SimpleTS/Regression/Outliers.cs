/*
 * Defines outlier regression variables of several shapes: spike (AO), step (LS), +1 then -1 (WO),
 * geometric decay (TC) and a periodic pattern (SO). Each one fills an RC column for a window that
 * starts at a given period, using its offset from that period. Each type has a factory that
 * creates it with configured settings and narrows the domain where it may be placed.
 * OutliersFactory keeps at most one factory per type and dispatches by type; Default registers AO,
 * LS, TC and SO but not WO.
 */
using System.Text;
using System.Collections.Generic;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{

  /// <summary>
  /// Abstract definition for outlier 
  /// </summary>
  public abstract class BaseOutlierVariable : AbstractSingleTSVariable, 
    IOutlierVariable
  {
    protected Data.TSPeriod m_pos;
    private bool m_prespecified;

    #region Public class interface

    public abstract OutlierType Type { get; }

    protected BaseOutlierVariable() {m_pos = new Data.TSPeriod();}
    protected BaseOutlierVariable(Data.TSPeriod p) {m_pos = new Data.TSPeriod(p);}
    protected BaseOutlierVariable(BaseOutlierVariable o) {m_pos = 
        new Data.TSPeriod(o.m_pos); m_prespecified = o.m_prespecified;}
	public override string Description {
		get { StringBuilder buf = new StringBuilder(); buf.Append(Type).
				Append(" (").Append(m_pos).Append(')'); return buf.ToString();}		}
    public bool IsPrespecified { 
      get { return m_prespecified; } 
      set { m_prespecified = value; }
    }

    public Data.TSPeriod Position {
      get { return m_pos; }
      set { m_pos = new Data.TSPeriod(value); }
    }

    /// <summary>
    /// Median Absolute Deviation. Return Z score.
    /// </summary>
    /// <param name="data"></param>
    /// <param name="medcorrection"></param>
    /// <returns></returns>
    public static double MAD(double[] data, bool medcorrection) 
    {
      // Sorting a copy leaves the caller's array unchanged; an empty array throws, because index
      // -1 is read.
      double[] cpy = (double[])data.Clone();
      System.Array.Sort(cpy);
      int len = cpy.Length;

      // calc first median
      double med = 0;
      int half = len / 2;
      if ((half * 2) == len)
        med = (cpy[half - 1] + cpy[half]) / 2;
      else
        med = cpy[half];

      // calc mad
      if (medcorrection) {
        // With medcorrection the result is the median absolute deviation; e.g. [1,2,3,4,10] has
        // median 3 and deviations [2,1,0,1,7], whose median 1 gives 1.483. Without it, the result
        // is 1.483 times the median of the data itself.
        for (int i = 0; i < len; ++i)
        {
          if (cpy[i] >= med) 
            cpy[i] -= med;
          else
            cpy[i] = med - cpy[i];
        }
      }

      // calc second mad
      System.Array.Sort(cpy);
      if ((half * 2) == len)
        med = (cpy[half - 1] + cpy[half]) / 2;
      else
        med = cpy[half];

      // 1.483 scales the MAD so that it estimates a standard deviation for normal data.
      return 1.483 * med;
    }

    #endregion
  }

	/// <summary>
  ///	Level shift outlier
  /// </summary>
	public class LevelShift : BaseOutlierVariable 
	{
		/// <summary>
		/// True for direct construction, while LevelShiftFactory defaults to false.
		/// </summary>
		internal bool m_zend = true;

		#region Public class interface
    public LevelShift(Data.TSPeriod p) : base (p)
    {
    }
		public LevelShift(LevelShift ls) : base(ls)
		{
			m_zend = ls.m_zend;
		}

		public override Data.ComponentType Component
		{
			get { return CylaTec.TimeSeries.SimpleTS.Data.ComponentType.Trend; }
		}

		public bool ZeroEnded {
			get { return m_zend; }
			set { m_zend = value; }
		}

		public override OutlierType Type { get { return OutlierType.LS;}}
		
		public override void Data(Data.TSPeriod start, CylaTec.Data.RC data) 
		{
			int len = data.Length;
			// Zero-ended gives -1 before the position and 0 from it on; otherwise 0 and then 1.
			// Example: pos 2, length 5, zero-ended gives [-1,-1,0,0,0].
			double low = m_zend ? -1 : 0;
			double high = m_zend ? 0 : 1;
			int pos = m_pos - start;

			if (pos <= 0) {
				data.Set(high);
				return;
			}

			if (pos >= len) {
				data.Set(low);
				return;
			}

			CylaTec.Data.RC rc = data.Range(0, pos);
			rc.Set(low);
			data.Range(pos, len).Set(high);
		}

		public override object Clone()
		{
			return new LevelShift(this);
		}

		public override bool Equals(AbstractSingleTSVariable other)
		{
			LevelShift ls = other as LevelShift;  
			if ((object) ls == null)
				return false;

			return this.m_pos.Equals(ls.m_pos) && this.m_zend == ls.m_zend;
		}

		public override bool IsSignificant(Data.TSDomain domain) {
			if (domain.Frequency != m_pos.Frequency)
				return false;
			// Requires Search > 0, so a shift at the domain's first period, whose column would be
			// constant, is rejected.
			return domain.Search(m_pos) > 0;
		}
		#endregion
	}

	public class LevelShiftFactory : IOutlierFactory
	{

		#region Public class interface

		public const int DEF_MINLENGTH = 2;

		public LevelShiftFactory() {}

		public LevelShift Create(Data.TSPeriod position) {
			LevelShift temp = new LevelShift(position);
			// The factory's zero-ended setting overrides the variable's own default of true.
			temp.m_zend = m_zend;
			return temp;
		}
		public Data.TSDomain DefinitionDomain(Data.TSDomain tsdomain) {
			// With the default minimum length, this passes 2 and 1 to Drop.
			return tsdomain.Drop(m_minlength, m_minlength - 1);
		}


		public OutlierType Type { get { return OutlierType.LS;}}
		public int MinLength {
			get { return m_minlength; }
			set { m_minlength = value; }
		}

		public bool ZeroEnded {
			get { return m_zend; }
			set { m_zend = value; }
		}

		IOutlierVariable IOutlierFactory.Create(Data.TSPeriod position) {
			return Create(position);
		}

		#endregion

		#region Private class data
			private int m_minlength = DEF_MINLENGTH;

			private bool m_zend;
		#endregion
	}

  /// <summary>
  /// Describe Additive outlier variable  
  /// [ 0 ..  1 .. 0 ]
  /// </summary>

  public class AdditiveOutlier : BaseOutlierVariable 
  {

      #region Public class interface

      public AdditiveOutlier(Data.TSPeriod p) : base(p) {}

      public AdditiveOutlier(AdditiveOutlier ao) : base(ao) {}

      public override Data.ComponentType Component
      {
          get { return CylaTec.TimeSeries.SimpleTS.Data.ComponentType.Irregular; }
      }

      public override OutlierType Type { get { return OutlierType.AO;} }

      public override void Data(Data.TSPeriod start, CylaTec.Data.RC data) {
        int pos = m_pos - start;
        data.Set(0.0);
			  if (pos >= 0 && pos < data.Length) 
				  data[pos] = 1.0; 
		  }

      public override object Clone()
      {
        return new AdditiveOutlier(this);
      }

      public override bool Equals(AbstractSingleTSVariable other)
      {
        AdditiveOutlier o = other as AdditiveOutlier;
        if ((object) o == null)
          return false;

        return this.m_pos.Equals(o.m_pos);
      }
      public override bool IsSignificant(Data.TSDomain domain) {
        if (domain.Frequency != m_pos.Frequency)
          return false;
        // Any period found in the domain qualifies, the first one included.
        return domain.Search(m_pos) >= 0;
      }
      #endregion
  }

    public class AdditiveOutlierFactory : IOutlierFactory
    {

      #region Public class interface

      public AdditiveOutlier Create(Data.TSPeriod position) {
        return new AdditiveOutlier(position);
      }

      public Data.TSDomain DefinitionDomain(Data.TSDomain tsdomain) {
        return tsdomain;
      }

      public OutlierType Type { get { return OutlierType.AO;}}
      IOutlierVariable IOutlierFactory.Create(Data.TSPeriod position) {
        return Create(position);
      }

      #endregion
    }

  /// <summary>
  /// Describe Switch outlier variable 
  ///  [ 0 .. 1 .. -1 .. 0 ..  ]
  /// </summary>

	public class SwitchOutlier : BaseOutlierVariable 
	{
		#region Public class interface

		public SwitchOutlier(Data.TSPeriod p) : base(p) {}

		public SwitchOutlier(SwitchOutlier dpo) : base(dpo) {}

		public override Data.ComponentType Component
		{
			get { return CylaTec.TimeSeries.SimpleTS.Data.ComponentType.Irregular; }
		}

		public override OutlierType Type { get { return OutlierType.WO;}}
		
		public override void Data(Data.TSPeriod start, CylaTec.Data.RC data) {
			int pos = m_pos - start;
			data.Set(0.0);
			if (pos >= 0 && pos < data.Length)
				data[pos] = 1.0;
			// Each entry is checked on its own, so pos -1 still writes -1 at index 0.
			if (pos + 1 >= 0 && pos + 1 < data.Length)
				data[pos + 1] = -1.0; 
		}

		public override object Clone()
		{
			return new SwitchOutlier(this);
		}

		public override bool Equals(AbstractSingleTSVariable other)
		{
			SwitchOutlier wo = other as SwitchOutlier;  
			if ((object) wo == null)
				return false;

			return this.m_pos.Equals(wo.m_pos);
		}
		public override bool IsSignificant(Data.TSDomain domain) {
			if (domain.Frequency != m_pos.Frequency)
				return false;
			int pos = domain.Search(m_pos);
      // The position must come before the last period so that both the +1 and the -1 fall inside
      // the domain.
      return pos >= 0 && pos < domain.Length - 1;
		}

		#endregion

	}

  public class SwitchOutlierFactory : IOutlierFactory 
  {
    #region Public class interface

    public SwitchOutlier Create(Data.TSPeriod position) {
      return new SwitchOutlier(position);
    }

    public Data.TSDomain DefinitionDomain(Data.TSDomain tsdomain) {
      return tsdomain.Drop(0, 1);
    }

    public OutlierType Type { get { return OutlierType.WO;}}

    IOutlierVariable IOutlierFactory.Create(Data.TSPeriod position) {
      return Create(position);
    }

    #endregion

  }

  /// <summary>
  /// Describe Transitory Change OUtlier
  ///  [ 0 .. 1 .. c .. c(2) .. c(3) .. 0 ]
  /// </summary>
  public class TransitoryChange : BaseOutlierVariable 
  {
    private double m_c;

    #region Public class interface

    public TransitoryChange(Data.TSPeriod p, double c) : base(p) {m_c = c;}

    /// <summary>
    /// Same default rate as TransitoryChangeFactory.DEF_TCRATE.
    /// </summary>
    public TransitoryChange(Data.TSPeriod p) : base(p) {m_c = 0.7;}

    public TransitoryChange(TransitoryChange tc) : base(tc) {m_c = tc.m_c;}

		public override Data.ComponentType Component
		{
			get { return CylaTec.TimeSeries.SimpleTS.Data.ComponentType.Irregular; }
		}


    public override OutlierType Type { get { return OutlierType.TC;}}
		
		public override void Data(Data.TSPeriod start, CylaTec.Data.RC data) 
    {

      for (int i = 0; i < data.Length; ++i)
        data[i] = 0;
      
      double thetaB = 1.0;
      int end = data.Length;
      int h = m_pos - start;
      // For a position before the window, the decay is applied once per missing period; e.g. c =
      // 0.7 and pos -2 give 0.49 at index 0 and 0.343 at index 1.
      while (h < 0) {
        thetaB *= m_c;
        if (System.Math.Abs(thetaB) < g_Zero)
          return;
        ++h;
      }

      while (h < end) {
        data[h] = thetaB;
        thetaB *= m_c;
        // Stops once |c^k| falls below 1e-15 and leaves the rest at zero; c = 0 writes only the 1.
        if (System.Math.Abs(thetaB) < g_Zero)
          return;
        ++h;
      }
    }

    public override object Clone()
    {
      return new TransitoryChange(this);
    }

    public double Coefficient
    {
      get { return m_c; }
      set { m_c = value; }
    }

    public override bool Equals(AbstractSingleTSVariable other)
    {
      TransitoryChange tc = other as TransitoryChange;  
      if ((object) tc == null)
        return false;

      return this.m_pos.Equals(tc.m_pos) &&
        this.m_c == tc.m_c;
    }

    public override bool IsSignificant(Data.TSDomain domain) {
      if (domain.Frequency != m_pos.Frequency)
        return false;
      // True for any position strictly before the last period, including positions before the
      // domain starts.
      return domain.LastPeriod - m_pos > 0;
    }

    private static double g_Zero = 1E-15;
    #endregion
  }

  public class TransitoryChangeFactory : IOutlierFactory
  {

    #region Public class interface

    public const double DEF_TCRATE  = 0.7;

    public TransitoryChange Create(Data.TSPeriod position) {
      double c = m_c;
      // Scales a monthly rate to other frequencies by integer division, e.g. quarterly gives 0.7^3
      // = 0.343.
      if (m_monthlyC && position.Frequency != 12)
        c = System.Math.Pow(c, 12 / position.Frequency);
      return new TransitoryChange(position, c);
    }
    public Data.TSDomain DefinitionDomain(Data.TSDomain tsdomain) {
      return tsdomain.Drop(0, 1);
    }

    public OutlierType Type { get { return OutlierType.TC;}}
    public double Coefficient {
      get { return m_c; }
      set { m_c = value; }
    }

    public bool MonthlyCoefficient {
      get { return m_monthlyC; }
      set { m_monthlyC = value; }
    }

    IOutlierVariable IOutlierFactory.Create(Data.TSPeriod position) {
      return Create(position);
    }
    #endregion

    #region Private class data
    private double m_c = DEF_TCRATE;
    private bool m_monthlyC;
    #endregion
  }

  
  /// <summary>
  /// Defain Seasonal Outlier
  ///   
  /// </summary>

  public class SeasonalOutlier : BaseOutlierVariable 
  {
    private bool m_zend;

    #region Public class interface

    public SeasonalOutlier(Data.TSPeriod pos) : base(pos) {}

    public SeasonalOutlier(SeasonalOutlier so) : base(so) {m_zend = so.m_zend;}

    public override Data.ComponentType Component
    {
        get { return CylaTec.TimeSeries.SimpleTS.Data.ComponentType.Seasonal; }
    }

    public bool ZeroEnded {
      set { m_zend = value; }
      get { return m_zend; }
    }

    /// <summary>
    /// Reports the frequency of its own position, since the pattern repeats every freq periods.
    /// </summary>
    public override int DefinitionFrequency {
      get { return m_pos.Frequency; }
    }

    public override object Clone() { return new SeasonalOutlier(this);}
    public override OutlierType Type { get { return OutlierType.SO;}}
		
    public override void Data(Data.TSPeriod start, CylaTec.Data.RC data) {
      // internal representation
      // idx position of the outlier
      // curpos position to be fill with 1.0 or factor value

      int idx = m_pos - start;
      data.Set(0.0);
      int freq = m_pos.Frequency;
      // With this value each full cycle sums to zero, e.g. monthly gives 1 + 11 × (-1/11) = 0.
      double fvalue = -(1.0 / (freq - 1));
      int curpos;

      // Zero-ended fills backward from the position and leaves it and later periods at 0. Example:
      // freq 4, idx 5, length 8 gives [f,1,f,f,f,0,0,0].
      if (m_zend) {
        int idxrel = 1;
        if (idx < 0)
          return;
        else if (idx > data.Length) {
          // When the position is past the window, idxrel is set so that the cycle phase at the
          // window's end matches the real distance to the position.
          int shift = idx - data.Length;
          idxrel = 1 + (shift % freq);
          curpos = data.Length;
        }
        else
          curpos = idx;

        while (true) {
          while ((idxrel < freq) && (curpos > 0)) {
            data[--curpos] = fvalue;
            ++idxrel;
          }
          if (curpos <= 0)
            break;
          data[--curpos] = 1.0;
          idxrel = 1;
        }
      }

      else {
        // C# % keeps the sign: idx -5 and freq 4 give -1, so indexes 0..2 get fvalue and index 3
        // gets 1, which gives [f,f,f,1,f,f,f,1,...].
        if (idx < 0)
          curpos = idx % freq;
        else
          curpos = idx;
        if (curpos < 0) {
          for (int k = 0; k < freq + curpos && k < data.Length; ++k)
            data[k] = fvalue;

          curpos += freq;
        }

        int i = curpos;
        while (i < data.Length) {
          data[i++] = 1.0;
          for (int j = 1; j < freq && i < data.Length; ++i, ++j)
            data[i] = fvalue;
        }
      }
    }

    public override bool Equals(AbstractSingleTSVariable other)
    {
      SeasonalOutlier o = other as SeasonalOutlier;
      if ((object) o == null)
        return false;

      return this.m_pos.Equals(o.m_pos) && this.m_zend == o.m_zend;
    }

    public override bool IsSignificant(Data.TSDomain domain) {
      if (domain.Frequency != m_pos.Frequency)
        return false;
      return domain.Search(m_pos) >= 0;
    }

    #endregion
  }

  public class SeasonalOutlierFactory : IOutlierFactory
  {

    #region Public class interface

    public const int DEF_MINREPEAT = 1;

    public SeasonalOutlier Create(Data.TSPeriod position) {
      SeasonalOutlier temp = new SeasonalOutlier(position);
      temp.ZeroEnded = m_zend;
      return temp;
    }
    public Data.TSDomain DefinitionDomain(Data.TSDomain tsdomain) {
      int freq = tsdomain.Frequency;
      if (freq <= 1)
        return null;
      // Excludes m_repeat full cycles at each end, 12 periods per end for monthly data by default;
      // frequencies of 1 or less return null.
      return tsdomain.Drop(m_repeat * freq, m_repeat * freq);
    }
    public OutlierType Type { get { return OutlierType.SO;}}

    IOutlierVariable IOutlierFactory.Create(Data.TSPeriod position) {
      return Create(position);
    }

    public int RepeatCount {
      get { return m_repeat; }
      set { m_repeat = value; }
    }
    public bool ZeroEnded {
      get { return m_zend; }
      set { m_zend = value; }
    }

    #endregion

    #region Private class data
    private int m_repeat = DEF_MINREPEAT;
    private bool m_zend = false;
    #endregion
  }

  public class OutliersFactory
  {
      /// <summary>
      /// Registry built by the static constructor, with no factory for switch outliers.
      /// </summary>
      public static readonly OutliersFactory Default;

      static OutliersFactory() {
        Default = new OutliersFactory();
        Default.Register(new AdditiveOutlierFactory());
        Default.Register(new LevelShiftFactory());
        Default.Register(new TransitoryChangeFactory());
        Default.Register(new SeasonalOutlierFactory());
      }

      #region Public calss interface
      public OutliersFactory() {}

      /// <summary>
      /// Uses the first factory whose type matches; returns null when none does, e.g. WO with
      /// Default.
      /// </summary>
      public IOutlierVariable Make(OutlierDefinition def) {
        foreach (IOutlierFactory fac in m_fo) {
          if (fac.Type == def.Type)
            return fac.Create(def.Position);
        }
        return null;
      }

      /// <summary>
      /// Refuses a second factory for a type that is already registered and returns false.
      /// </summary>
      public bool Register(IOutlierFactory fac) {
        foreach (IOutlierFactory f in m_fo) {
          if (fac.Type == f.Type) 
            return false;
        }
        m_fo.Add(fac);
        return true;
      }

      public bool Unregister(OutlierType code) {
        foreach (IOutlierFactory f in m_fo) {
          if (code == f.Type) {
            // Returning at once after Remove means the enumeration never continues over the
            // changed list.
            m_fo.Remove(f);
            return true;
          }
        }
        return false;
      }

      /// <summary>
      /// Exposes the internal list itself, so changes made through it skip Register's duplicate
      /// check.
      /// </summary>
      public IList<IOutlierFactory> Factories { get { return m_fo; } }
      #endregion

      #region Private class data

      private List<IOutlierFactory> m_fo = new List<IOutlierFactory>();
      #endregion
  }
}
