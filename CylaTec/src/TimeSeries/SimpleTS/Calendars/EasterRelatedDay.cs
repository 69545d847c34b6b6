/*
 * Models days set at a fixed offset from Easter Sunday, such as -2 or 39. The date for a year is
 * Easter plus the offset, and Easter dates are cached per year in a static dictionary that all
 * instances share under a lock. LongTermMeanEffect spreads the possible Easter window over the
 * periods of a year and returns, for each period, the share of that window in the weekday slot of
 * the offset. EasterDayInfo gives a single occurrence of such a day for a given year and
 * frequency.
 */
namespace CylaTec.TimeSeries.SimpleTS.Calendars
{
  public class EasterRelatedDay : ISpecialDay, System.IEquatable<ISpecialDay>
  {
    /// <summary>
    /// Days relative to Easter Sunday: 0 is Easter itself, and negative values come before it.
    /// </summary>
    private int m_offset;

    #region Public static members

    public static readonly EasterRelatedDay AshWednesday = new EasterRelatedDay(-46);
    public static readonly EasterRelatedDay Easter = new EasterRelatedDay(0);
    public static readonly EasterRelatedDay EasterMonday = new EasterRelatedDay(1);
    public static readonly EasterRelatedDay EasterFriday = new EasterRelatedDay(-2);
    public static readonly EasterRelatedDay EasterThursday = new EasterRelatedDay(-3);
    public static readonly EasterRelatedDay Ascension = new EasterRelatedDay(39);
    public static readonly EasterRelatedDay Pentecost = new EasterRelatedDay(49);
    public static readonly EasterRelatedDay PentecostMonday = new EasterRelatedDay(50);

    #endregion

    #region Public class interface

    public EasterRelatedDay() { }

    public EasterRelatedDay(int offset) 
    { 
      m_offset = offset;
    }

    /// <summary>
    /// Day offset
    /// </summary>
    public int Offset { get { return m_offset;} }

    /// <summary>
    /// Returns a new instance, so shared static days such as Easter are never changed.
    /// </summary>
    public static EasterRelatedDay operator+(EasterRelatedDay day, int ndays) 
    { 
      return new EasterRelatedDay(day.Offset + ndays);
    }


    public Day CalcDay(int year) {
      Day e = easter(year);
      if (m_offset != 0)
        e += m_offset;
      return e;
    }

    private Day easter(int year) {
      Day dt;
      
      // The lock stops two threads from both missing the same year and calling Add twice, which
      // would throw on the duplicate key.
      lock (g_dic) {
        if (!g_dic.TryGetValue(year, out dt)) {
          dt = CalendarUtilities.Easter(year);
          g_dic.Add(year, dt);
        }
      }

      return dt;
    }

    public IDayInfoIterator Iterator(int freq, Day start, Day end) {
      return new EasterDayIterator(freq, m_offset, start, end);
    }

    public double[][] LongTermMeanEffect(int freq) {
      // C# keeps the sign of %, so -46 % 7 = -4, which becomes 3 and then index 2; offsets that
      // are multiples of 7 (Easter, Pentecost) fall on a Sunday and give null.
      int shift = m_offset % 7;
      if (shift == 0)
        return null;
      if (shift < 0)
        shift += 7;

      // Because Easter is a Sunday, this maps offsets 1..6 (Monday..Saturday) to indexes 0..5.
      shift -= 1;

      // Easter range ( jour julien ) - [21 mars, 25 avril]
      double easterSJ = 21 + 60.25 + m_offset; // shift for march 21
      double easterEJ = 25 + 91.25 + m_offset; // shift for april 25
      double endj_easter = 25.0 + 91.25 ; // april 25
      double startj_easter = 21.0 + 60.25; // march 21

      int nfreq = freq;
      // Months per period: 1 when freq is 12, 3 when it is 4; e starts at the end of the first
      // period.
      int nscale =  12 / nfreq;
      double s = 0.0;
      double e = 0.0;
      for (int j = 0; j < nscale; ++j)
        e += g_days[j];

      double[][] se = new double[nfreq][];
      for (int i = 0; i < nfreq; ++i) {
        // Gives each period its share of the window; for Easter Monday (offset 1) the window is
        // [82.25, 117.25], so a monthly March gets 8/35 and April 27/35. Periods outside the
        // window keep null entries.
        if (easterSJ < e && easterEJ > s) {
          double[] lt = new double[6]; // max day is 6 when easter fall on Sunday
          double val = endj_easter - startj_easter;
          if (easterSJ < s)
            val -= (s - easterSJ);
          if (e < easterEJ) 
            val -= (easterEJ - e);

          val /= endj_easter - startj_easter;
          lt[shift] = val;
          se[i] = lt;
        }

        s = e;
        // The guard stops the month index going past the twelfth month after the last period.
        if (i + 1 < nfreq) {
          for (int j = 0; j < nscale; ++j) 
            e += g_days[(i + 1) * nscale + j] ;
        }
      }

      return se;
    }

    /// <summary>
    /// Equal only to another EasterRelatedDay with the same offset.
    /// </summary>
    public bool Equals(ISpecialDay other)
    {
      EasterRelatedDay dayoff = other as EasterRelatedDay;
      if ((object)dayoff == null)
        return false;

      return dayoff.m_offset == m_offset;
    }
    #endregion

    private static System.Collections.Generic.Dictionary<int, Day> g_dic = 
      new System.Collections.Generic.Dictionary<int, Day>();

    /// <summary>
    /// Month lengths with February at 28.25 to average in leap years.
    /// </summary>
    private static readonly double[] g_days = 
    { 31, 28.25, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };

  }

  /// <summary>
  /// Computes Easter directly through CalendarUtilities, without using the shared cache.
  /// </summary>
  internal class EasterDayInfo : IDayInfo {
    #region Private class data
    private Day m_day;
    private int m_freq;
    #endregion

    #region Public class interface
    public EasterDayInfo(int freq, int year, int offset) {
      Day d = CalendarUtilities.Easter(year);
      m_day = d + offset;
      m_freq = freq;
    }
    public Day Day { get { return m_day;} }
    public Data.TSPeriod Period {
      get { Data.TSPeriod p = new Data.TSPeriod(m_freq); p.Set(m_day); return p;}}
    public System.DayOfWeek DayOfWeek { get { return m_day.DayOfWeek;}}
    #endregion
  }
}
