/*
 * Walks a strided view of a shared double array one row at a time: row k starts at start + k*rinc
 * and holds nc values spaced cinc apart. Next, Previous, Begin, End and the Position setter all
 * shift the single cursor m_cur by calling RC.InternalMove. ToArray instead builds a new RC for
 * every row.
 */
namespace CylaTec.Data
{
	public struct RCIterator
	{
		int		m_bstart;
		int		m_estart;
		int		m_del;
		double[]m_data;
		RC		m_cur;
		public RCIterator(double[]data, int start, int nr, int nc, int rinc, int cinc)
		{
			m_data = data;
			m_bstart = start;
			// m_estart is one stride past the last row start. For example, start 0, nr 3 and rinc
			// 4 give 12, so the rows start at 0, 4 and 8.
			m_estart = start+nr*rinc;
			m_del = rinc;
			m_cur = new RC(data, start, start+nc*cinc, cinc);
		}
		public RC[] ToArray()
		{
			RC[]	rcs = new RC[Count];
			int		incr = m_cur.EndPosition-m_cur.StartPosition;
			int		inci = m_cur.Increment;
			for (int i = 0, ibeg=m_bstart; i < rcs.Length; i++, ibeg+=m_del)
				rcs[i] = new RC(m_data, ibeg, ibeg+incr, inci);
			return rcs;
		}
		public void Begin()
		{
			// Shifts the cursor back by its distance from the first row start, and only when that
			// distance is positive.
			int	delta = m_cur.m_beg-m_bstart;
			if (delta > 0)
				m_cur.InternalMove(-delta);
		}
		public bool Next()
		{
			// Moves only while the next start stays below m_estart, so the last row reached starts
			// at m_estart - m_del.
			if (m_cur.m_beg+m_del < m_estart)
			{
				m_cur.InternalMove(m_del);
				return true;
			}
			return false;
		}
		public void End()
		{
			// m_estart - m_del is the last row start, so delta is the shift needed from the
			// current row to reach it.
			int	delta = m_estart-m_cur.m_beg-m_del;
			if (delta > 0)
				m_cur.InternalMove(delta);
		}
		public bool Previous()
		{
			if (m_cur.m_beg > m_bstart)
			{
				m_cur.InternalMove(-m_del);
				return true;
			}
			return false;
		}
		public int Position
		{
			// The row index is the offset from the first start divided by the stride. With start 0
			// and rinc 4, a cursor at 8 reads 2.
			get {return (m_cur.m_beg-m_bstart)/m_del;}
			set 
			{
				int	delta = m_bstart+value*m_del-m_cur.m_beg;
				if (delta != 0)
					m_cur.InternalMove(delta);
			}
		}
		public RC Current
		{
			get { return m_cur;}
		}
		public int Count
		{
			get
			{
				// Both branches give the span divided by the stride, which equals nr.
				if (m_del != 1)
					return (m_estart-m_bstart)/m_del;
				return m_estart-m_bstart;
			}
		}
	}
}
