/*
 * Lines up a list of time series that may have different frequencies on one table domain and
 * answers cell queries by row and series. The layout is built lazily by recalc and thrown away by
 * clear whenever the series or the selector change; m_curfreq == 0 marks it as stale. The table
 * frequency is a common multiple of the series frequencies, capped at 12. Each series period maps
 * to the last table period it covers, and the union of all series is narrowed by the selector.
 * DataInfo and Data map a row back to a series index through getid, which accepts only rows that
 * end a series period.
 */
using System.Collections.Generic;

namespace CylaTec.TimeSeries.SimpleTS.Data
{

  public class TSTable
  {

    #region Private class data
    private List<TSData> m_data = new List<TSData>();
    private TSPeriodSelector m_periodselector = new TSPeriodSelector();

    private TSDomain m_domain;
    private int[] m_freqs;
    private int[] m_ids;
    private int[] m_ns;

    /// <summary>
    /// Zero means the cached layout is stale; recalc rebuilds it only then.
    /// </summary>
    private int m_curfreq;
    /// <summary>
    /// Table id of row 0: row r is table id r + m_firstid.
    /// </summary>
    private int m_firstid;
    private int m_count;
    #endregion

    #region Public class interface

    public TSTable() {}

    public TSData Series(int idx) { return m_data[idx];}

    public TSPeriodSelector Selector {
      get { return m_periodselector; }
      // A null value resets the current selector to All instead of storing null; either way the
      // layout is invalidated.
      set { if (value == null) {m_periodselector.All();} else { m_periodselector = value;}; clear();}
    }

    public void Clear() { m_data.Clear(); clear();}

    public void Insert(int pos, TSData ts) {
      clear();
      // Out-of-range positions, negative ones included, append at the end.
      if (pos < 0 || pos >= m_data.Count) {
        m_data.Add(ts);
        return;
      }
      m_data.Insert(pos, ts);
    }

    #region Domain based methods

    public TSDomain Domain {
      get { recalc();return m_domain;}
    }

    public int SeriesCount {
      get { return m_data.Count;}
    }

    public bool IsEmpty {
      get { recalc(); return m_count == 0;}
    }

    public TableInfo DataInfo(int periodId, int seriesId) 
    {
      recalc();

      // check input parameters
      if ((periodId < 0) || (periodId >= m_count) || (seriesId < 0) || 
          (seriesId >= m_data.Count))
        throw new System.ArgumentOutOfRangeException("periodId");

      // check series frequency
      if (m_freqs[seriesId] == 0) // there is no data for this series
        return TableInfo.Empty; 
 
      int id = 0;
      // find series idx
      bool rslt = getid(periodId + m_firstid, m_curfreq, m_freqs[seriesId], ref id);
      if (!rslt) // no data available
        return TableInfo.Empty;

      // series range check
      if (id < m_ids[seriesId] || id >= (m_ids[seriesId] + m_ns[seriesId]))
        return TableInfo.Empty;
      
      // series data
      double val = m_data[seriesId].Values[id - m_ids[seriesId]];
      // Values that TSData.IsFinite rejects are reported as Missing rather than Empty.
      if(!TSData.IsFinite(val))
        return TableInfo.Missing;

      return TableInfo.Valid;
    }

    /// <summary>
    /// Same mapping as DataInfo, but it throws where DataInfo returns Empty.
    /// </summary>
    public double Data(int periodId, int seriesId) 
    {
      recalc();

      // check input parameters
      if ((periodId < 0) || (periodId >= m_count) || (seriesId < 0) || 
          (seriesId >= m_data.Count))
        throw new System.ArgumentOutOfRangeException("periodId");

      int id = 0;
      if(!getid(periodId + m_firstid, m_curfreq, m_freqs[seriesId], ref id))
          throw new System.ArgumentOutOfRangeException("periodId");

      // series range check
      if (id < m_ids[seriesId] || id >= (m_ids[seriesId] + m_ns[seriesId]))
        throw new System.ArgumentOutOfRangeException("seriesId");

      return m_data[seriesId].Values[id - m_ids[seriesId]]; 
    }
    #endregion

    #endregion

    #region Private helper methods

    private void recalc() {
      if (m_curfreq != 0) return;
      
      int nser = m_data.Count;
      // With no series, or only null ones, the layout stays stale and m_count is 0, so IsEmpty is
      // true and Domain is null.
      if (nser == 0) return;

      // record info about all series
      m_freqs = new int[nser];
      TSDomain[] doms = new TSDomain[nser];
      m_ids = new int[nser];
      m_ns = new int[nser];
      // Index of the first non-null series, which seeds the table frequency and range.
      int datapos = -1;

      int i;
      TSDomain d;
      for (i = 0; i < nser; ++i) {
        if (m_data[i] != null) {
          if (datapos < 0)
            datapos = i;
          d = m_data[i].Domain;
          m_freqs[i] = d.Frequency;
          m_ids[i] = d.FirstId;
          m_ns[i] = d.Length;
          doms[i] = d;
        }
      }

      if (datapos < 0)
        return;
      
      // calculate new table frequency
      m_curfreq = m_freqs[datapos];
      int j;
      for (j = datapos + 1; j < nser; ++j) {
        if (m_freqs[j] == 0)
          continue;
        // Raises the frequency to a common multiple, e.g. 4 and 3 step through 3, 6, 9 to 12;
        // results above 12 are capped at 12.
        if (m_curfreq % m_freqs[j] != 0) {
          int f = m_curfreq;
          while (f % m_freqs[j] != 0) f += m_curfreq;
          m_curfreq = f;
          if (m_curfreq > 12)
            m_curfreq = 12;
        }
      }

      // find first table position
      int mult = m_curfreq / m_freqs[datapos];
      // A series period maps to the last table period it covers: quarterly id q with mult 3
      // becomes 3q + 2, so quarter 0 becomes table id 2.
      int fpos = ((m_ids[datapos] + 1) * mult) - 1;
      // find last table position
      int lpos = fpos + ((m_ns[datapos] - 1) * mult);

      int id;
      int id2;
      for (j = datapos + 1; j < nser; ++j) {
        if (m_freqs[j] == 0)
          continue;
        mult = m_curfreq / m_freqs[j];
        id = ((m_ids[j] + 1) * mult) - 1;
        id2 = id + ((m_ns[j] - 1) * mult);
        if (id < fpos)
          fpos = id;
        if (id2 > lpos)
          lpos = id2;
      }

      TSPeriod newfirst = new TSPeriod(m_curfreq, fpos);
      TSDomain view = new TSDomain(newfirst, lpos - fpos + 1);
      // The selector is applied to the union of all series ranges, not to each series separately.
      m_domain = view.Select(m_periodselector);
      m_firstid = m_domain.FirstId;
      m_count = m_domain.Length;
    }
    /// <summary>
    /// Resets only the cached layout; the series list is kept.
    /// </summary>
    private void clear() { 
      m_curfreq = 0;
      m_count = 0;
      m_domain = null;
      m_freqs = null;
      m_ids = null;
      m_ns = null;
    }

    /// <summary>
    /// Find the largest series position <= to the table one.
    /// </summary>
    /// <param name="curid"></param>
    /// <param name="freq"></param>
    /// <param name="newfreq"></param>
    /// <param name="newid"></param>
    /// <returns>true if exist, false otherwise</returns>
    private static bool getid(int curid, int freq, int newfreq, ref int newid) {
      // Example: freq 12, newfreq 4, curid 5 gives mult 3 and 5 - 2 = 3, which divides by 3, so
      // newid is 1; curid 4 gives 2, so it returns false.
      if (freq == newfreq) {
        newid = curid;
        return true;
      }

      int mult = freq / newfreq;
      curid -= mult - 1;
      if (curid % mult != 0)
        return false;

      newid = curid / mult;
      return true;
    }
    #endregion
  }

}
