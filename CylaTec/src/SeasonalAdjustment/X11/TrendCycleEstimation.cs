/*
 * Keeps named X11Series tables in a ListDictionary, where adding under an existing name replaces
 * it, together with two scalar values exposed as TC and I.
 */
using System.Collections.Specialized;

namespace CylaTec.SeasonalAdjustment.X11
{
	public class TrendCycleEstimation
	{
		public TrendCycleEstimation()
		{
			m_list = new ListDictionary();
		}

		public X11Series Table(string name)
		{
			// A missing name gives null from the ListDictionary, so this returns null instead of
			// throwing.
			X11Series xs = (X11Series)m_list[name];

			return xs;
		}

		public void Add(string name, X11Series xs)
		{
			m_list[name] = xs;
		}

		public double TC
		{
			get
			{
				return m_c;
			}
			set
			{
				m_c = value;
			}
		}

		public double I
		{
			get
			{
				return m_i;
			}
			set
			{
				m_i = value;
			}
		}

		private ListDictionary m_list;
		private double m_i;
		private double m_c;

	}
}
