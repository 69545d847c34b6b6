using System;

namespace CylaTec.SeasonalAdjustment.X11
{
	/// <summary>
	/// The filtered series is shorter than the input: MidPoint values are dropped at each end
	/// (no end-point estimation). The filter writes its output shifted by MidPoint.
	/// </summary>
	public class ReducedEndPoints : IEndPointProcessor
	{
		private int m_sz;

		public ReducedEndPoints(int sz)
		{
			m_sz = sz;
		}

		public X11Series Create(X11Series xs)
		{
			return new X11Series(xs.m_frequency.Add(xs.FirstPeriod, m_sz), xs.Frequency, xs.Count - 2 * m_sz);
		}

		public void Process(X11Series xs)
		{
		}

		public int SizeChange
		{
			get { return m_sz; }
		}
	}

	/// <summary>
	/// The filtered series has the length of the input; the filter is expected to fill it
	/// completely (stable filters), so the ends are left as they are.
	/// </summary>
	public class NullEndPoints : IEndPointProcessor
	{
		public NullEndPoints()
		{
		}

		public X11Series Create(X11Series xs)
		{
			return new X11Series(xs.FirstPeriod, xs.Frequency, xs.Count);
		}

		public void Process(X11Series xs)
		{
		}

		public int SizeChange
		{
			get { return 0; }
		}
	}

	/// <summary>
	/// The sz first (last) values, which a symmetric filter can't give, are copies of the values
	/// one year later (earlier).
	/// </summary>
	public class CopyYearEndPoints : IEndPointProcessor
	{
		private int m_sz;

		public CopyYearEndPoints(int sz)
		{
			m_sz = sz;
		}

		public X11Series Create(X11Series xs)
		{
			return new X11Series(xs.FirstPeriod, xs.Frequency, xs.Count);
		}

		public void Process(X11Series xs)
		{
			double[] data = xs.Data;
			int freq = xs.Frequency, n = data.Length;
			// Filled from the inside out, so that sz larger than a year still finds computed values
			for (int i = m_sz - 1; i >= 0; --i)
				data[i] = data[i + freq];
			for (int i = n - m_sz; i < n; ++i)
				data[i] = data[i - freq];
		}

		public int SizeChange
		{
			get { return 0; }
		}
	}

	/// <summary>
	/// The sz first (last) values, which a symmetric filter can't give, are copies of the first
	/// (last) computed value.
	/// </summary>
	public class CopyObservationEndPoints : IEndPointProcessor
	{
		private int m_sz;

		public CopyObservationEndPoints(int sz)
		{
			m_sz = sz;
		}

		public X11Series Create(X11Series xs)
		{
			return new X11Series(xs.FirstPeriod, xs.Frequency, xs.Count);
		}

		public void Process(X11Series xs)
		{
			double[] data = xs.Data;
			int n = data.Length;
			double first = data[m_sz], last = data[n - 1 - m_sz];
			for (int i = 0; i < m_sz; ++i)
			{
				data[i] = first;
				data[n - 1 - i] = last;
			}
		}

		public int SizeChange
		{
			get { return 0; }
		}
	}

	/// <summary>
	/// Completes the ends of a series filtered by period (FA_Period) with the asymmetric filters
	/// of a chain. Filter k of the chain is used for the point that has k observations after it
	/// (at the end) or before it (at the beginning, weights mirrored). The coefficients of an
	/// end filter run from the most distant observation to the nearest one.
	/// </summary>
	public class ASymmetricEndPoints : IEndPointProcessor
	{
		internal X11Series m_xs;
		internal FilterChain m_chain;

		public ASymmetricEndPoints(X11Series xs, FilterChain chain)
		{
			m_xs = xs;
			m_chain = chain;
		}

		public X11Series Create(X11Series xs)
		{
			return new X11Series(xs.FirstPeriod, xs.Frequency, xs.Count);
		}

		public virtual void Process(X11Series xs)
		{
			if (m_chain == null)
				return;
			BlockIterator cur = m_xs.SeriesByPeriod(false);
			BlockIterator rcur = xs.SeriesByPeriod(false);
			while (cur.Next() && rcur.Next())
				ApplyChain(m_chain, cur.Current, rcur.Current);
		}

		public int SizeChange
		{
			get { return 0; }
		}

		/// <summary>
		/// Applies the end filters of the chain on both ends of a block. Points whose end filter
		/// would need more observations than the block holds are left unchanged.
		/// </summary>
		internal static void ApplyChain(FilterChain chain, IDataBlock bin, IDataBlock bout)
		{
			int n = bin.Count;
			for (int k = 0; k < chain.Count; ++k)
			{
				double[] c = chain.GetFilter(k).Coefficients;
				int past = c.Length - 1 - k;
				int tend = n - 1 - k, tbeg = k;
				if (tend - past < 0 || tbeg + past > n - 1 || tend < 0)
					continue;
				double se = 0, sb = 0;
				for (int j = 0; j < c.Length; ++j)
				{
					se += c[j] * bin[tend - past + j];
					sb += c[j] * bin[tbeg + past - j];
				}
				bout[tend] = se;
				bout[tbeg] = sb;
			}
		}
	}

	/// <summary>
	/// Completes the ends of a series filtered as a whole (FA_Series), typically by a Henderson
	/// filter, with the asymmetric (Musgrave) filters of a chain. Same conventions as
	/// ASymmetricEndPoints.
	/// </summary>
	public class ASymmetricEndPointsFull : ASymmetricEndPoints
	{
		public ASymmetricEndPointsFull(X11Series xs, FilterChain chain)
			: base(xs, chain)
		{
		}

		public override void Process(X11Series xs)
		{
			if (m_chain == null)
				return;
			BlockIterator cur = m_xs.FullSeries();
			BlockIterator rcur = xs.FullSeries();
			if (cur.Next() && rcur.Next())
				ApplyChain(m_chain, cur.Current, rcur.Current);
		}
	}
}
