/*
 * Enumerators over time series blocks. TSIterator walks the observations of one block and can skip
 * non-finite values. YearIterator yields one block per calendar year that the series touches,
 * trimmed to the series, while FullYearIterator yields only complete years. PeriodIterator yields,
 * for each position within the year, a block strided across the years; PeriodIteratorOnFullYears
 * does the same over complete years only. Each block iterator builds Current from a template block
 * m_start, copied and moved by m_cur, so Current is valid only after a MoveNext that returned
 * true.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CylaTec.TimeSeries.SimpleTS.Data
{
	public class TSIterator : IEnumerator<TSObservation>
	{
		private TSDataBlock m_block;
		private int m_cur = -1;
		private bool m_skip = false;

		public TSIterator(TSData TSData)
		{
			m_block = new TSDataBlock(TSData);
			// Built from a series, the iterator skips missing values by default; built from a
			// block, it returns every value.
			m_skip = true;
		}
		public TSIterator(TSDataBlock block)
		{
			m_block = block;
			m_skip = false;
		}

		public bool SkipMissings
		{
			get { return m_skip; }
			// Changing the mode restarts enumeration from before the first element.
			set { m_skip = value; Reset(); }
		}
		private void SearchNext()
		{
			// Advances to the next finite value; if none is left, m_cur ends at Length and
			// MoveNext returns false.
			while (m_cur < m_block.Data.Length)
			{
				if (TSData.IsFinite(m_block.Data[m_cur]))
					return;
				++m_cur;
			}
		}
		#region IEnumerator<TSObservation> Members

		object IEnumerator.Current
		{
			get { return this.Current; }
		}

		public TSObservation Current
		{
			get
			{
				var v = m_block.Data[m_cur];
				return new TSObservation(m_block.Start + m_cur * m_block.Data.Increment, v);
			}
		}

		public bool MoveNext()
		{
			++m_cur;
			if (m_skip)
				SearchNext();
			// Without skipping, every value is returned, non-finite ones included.
			return (m_cur < m_block.Data.Length);
		}

		public void Reset()
		{
			m_cur = -1;
		}
		#endregion

		#region IDisposable Members
		public void Dispose()
		{
		}
		#endregion

		#region IEnumerator Members

		bool IEnumerator.MoveNext()
		{
			return this.MoveNext();
		}

		void IEnumerator.Reset()
		{
			this.Reset();
		}
		#endregion
	}

	public class YearIterator : IEnumerator<TSDataBlock>
	{
		int m_cur;
		int m_nyears;
		int m_n;
		TSDataBlock m_start;

		public YearIterator(TSData series)
		{
			m_cur = -1;
			TSDomain dom = series.Domain;
			m_n = dom.Length;
			TSPeriod beg = dom[0];
			TSPeriod end = dom[m_n - 1];
			int ks = beg.Position;
			int freq = dom.Frequency;
			// The template covers one year's span from index 0 and is then moved back by
			// beg.Position, so it starts at the beginning of beg's year. For example, with freq 12
			// and position 3, it covers positions -3 to 9.
			m_start = new TSDataBlock(series, 0, freq, 1);
			if (ks > 0)
			{
				m_start.Move(-ks);
			}
			// Counts calendar years, including a partial first year and a partial last year.
			m_nyears = end.Year - beg.Year + 1;
		}
		public int YearsCount
		{
			get { return m_nyears; }
		}

		#region IEnumerator<TSDataBlock> Members

		public TSDataBlock Current
		{
			get
			{
				TSDataBlock dt = new TSDataBlock(m_start);
				int freq = m_start.Start.Frequency;
				// Shifts the template by whole years; with freq 12, m_cur 1 moves the span from
				// -3..9 to 9..21.
				dt.Move(freq * m_cur);
				int nbeg = 0;
				int nend = 0;
				int b = dt.Data.StartPosition;
				int e = dt.Data.EndPosition;
				// Trims the parts before index 0 or past the series end. For example, b = -3 drops
				// three leading values, and Start advances three periods.
				if (b < 0)
					nbeg = -b;
				if (e > m_n)
					nend = e - m_n;
				if (nbeg > 0 || nend > 0)
					dt.Drop(nbeg, nend);
				return dt;
			}
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
		}

		#endregion

		#region IEnumerator Members

		object System.Collections.IEnumerator.Current
		{
			get { return this.Current; }
		}

		public bool MoveNext()
		{
			++m_cur;
			return m_cur < m_nyears;
		}

		public void Reset()
		{
			m_cur = -1;
		}

		#endregion
	}
	public class FullYearIterator : IEnumerator<TSDataBlock>
	{
		int m_cur;
		TSDataBlock m_start;
		int m_nyears;

		public FullYearIterator(TSData series)
		{
			m_cur = -1;
			TSDomain dom = series.Domain;
			TSPeriod beg = dom[0];
			int freq = dom.Frequency;
			int ks = beg.Position;
			// ks becomes the number of leading values before the first full year; with freq 4 and
			// position 1, ks is 3.
			if (ks != 0)
				ks = freq - ks;
			int jend = ks + freq;
			// When less than one full year follows the leading values, the template is empty.
			if (jend > dom.Length)
				jend = ks;
			m_start = new TSDataBlock(series, ks, jend, 1);
			int n = dom.Length - ks;
			// Integer division drops a trailing partial year; length 10, freq 4 and ks 3 give n =
			// 7 and one full year.
			m_nyears = n / freq;
		}
		public int FullYearsCount
		{
			get { return m_nyears; }
		}
		#region IEnumerator<TSDataBlock> Members

		public TSDataBlock Current
		{
			get
			{
				TSDataBlock dt = new TSDataBlock(m_start);
				int freq = m_start.Start.Frequency;
				dt.Move(freq * m_cur);
				return dt;
			}
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
		}

		#endregion

		#region IEnumerator Members

		object System.Collections.IEnumerator.Current
		{
			get { return this.Current; }
		}

		public bool MoveNext()
		{
			++m_cur;
			return (m_cur < m_nyears);
		}

		public void Reset()
		{
			m_cur = -1;
		}

		#endregion
	}
	public class PeriodIterator : IEnumerator<TSDataBlock>
	{
		int m_cur;
		TSDataBlock m_start;
		int m_n;
		int m_freq;

		public PeriodIterator(TSData series)
		{
			m_cur = -1;
			TSDomain dom = series.Domain;
			m_n = dom.Length;
			TSPeriod beg = dom[0];
			TSPeriod end = dom[m_n - 1];
			m_freq = dom.Frequency;
			int py = end.Year - beg.Year + 1;
			// The template strides by freq over py years from index 0 and is moved back by ks, so
			// Move(m_cur) in Current selects period m_cur of every year.
			m_start = new TSDataBlock(series, 0, py * m_freq, m_freq);
			int ks = beg.Position;
			if (ks != 0)
				m_start.Move(-ks);
		}
		#region IEnumerator<TSDataBlock> Members

		public TSDataBlock Current
		{
			get
			{
				TSDataBlock dt = new TSDataBlock(m_start);
				dt.Move(m_cur);
				int nbeg = 0;
				int nend = 0;
				int b = dt.Data.StartPosition;
				int e = dt.Data.EndPosition;
				// Drops the first element when it falls before the series, and the last element
				// when it lies past the end. For example, with freq 4, position 1 and length 6,
				// period 0 keeps only index 3 and period 3 keeps only index 2.
				if (b < 0)
					nbeg = 1;
				if (e - m_freq >= m_n)
					nend = 1;
				if (nbeg > 0 || nend > 0)
					dt.Drop(nbeg, nend);
				return dt;
			}
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
		}

		#endregion

		#region IEnumerator Members

		object System.Collections.IEnumerator.Current
		{
			get { return this.Current; }
		}

		public bool MoveNext()
		{
			++m_cur;
			// Yields freq blocks, one for each position within the year.
			return m_cur < m_freq;
		}

		public void Reset()
		{
			m_cur = -1;
		}

		#endregion
	}
	public class PeriodIteratorOnFullYears : IEnumerator<TSDataBlock>
	{
		int m_cur;
		TSDataBlock m_start;
		int m_freq;

		public PeriodIteratorOnFullYears(TSData series)
		{
			m_cur = -1;
			TSDomain dom = series.Domain;
			TSPeriod beg = dom[0];
			m_freq = dom.Frequency;
			int ks = beg.Position;
			if (ks != 0)
				ks = m_freq - ks;
			int n = dom.Length - ks;
			// Keeps py complete years after the ks leading values, strided by m_freq, so no
			// trimming is needed in Current.
			int py = n / m_freq;
			int jend = ks + m_freq * py;
			m_start = new TSDataBlock(series, ks, jend, m_freq);
		}
		#region IEnumerator<TSDataBlock> Members

		public TSDataBlock Current
		{
			get
			{
				TSDataBlock dt = new TSDataBlock(m_start);
				dt.Move(m_cur);
				return dt;
			}
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
		}

		#endregion

		#region IEnumerator Members

		object System.Collections.IEnumerator.Current
		{
			get { return this.Current; }
		}

		public bool MoveNext()
		{
			++m_cur;
			return m_cur < m_freq;
		}

		public void Reset()
		{
			m_cur = -1;
		}

		#endregion
	}
}
