using System;

namespace CylaTec.SeasonalAdjustment.X11
{
	/// <summary>
	/// The RMSTable contains a list of results, each one pertaining to the 
	/// X11Series on the period index. These results are ordered based on
	/// the order in which they appear.
	/// </summary>
	/// <remarks>
	/// RMSTable is <b>not</b> serializable!
	/// </remarks>
	public class RMSTable
	{
		/// <summary>
		/// A null n is allowed but then GlobalRMS throws; rs and ri must hold at least frequency
		/// entries.
		/// </summary>
		public RMSTable(int frequency, double[] rs, double[] ri, int[] n)
		{
			m_freq = frequency;
			m_rs = rs;
			m_ri = ri;
			if ( n != null )
				m_n = n;
		}

		public int Count
		{
			get
			{
				return m_freq;
			}
		}

		public double[] MeanIrregularEvolutions
		{
			get
			{
				return m_ri;
			}
		}

		public double[] MeanSeasonalEvolutions
		{
			get
			{
				return m_rs;
			}
		}

		public double MeanIrregularEvolution(int idx)
		{
			if ( idx < 0 || idx >= m_freq )
				throw new X11Exception("Index out of bounds");

			return m_ri[idx];
		}
		
		public double MeanSeasonalEvolution(int idx)
		{
			if ( idx < 0 || idx >= m_freq )
				throw new X11Exception("Index out of bounds");

			return m_rs[idx];
		}

		public double RMS(int idx)
		{
			if ( idx < 0 || idx >= m_freq )
				throw new X11Exception("Index out of bounds");

			// The ratio is irregular over seasonal mean evolution; a zero seasonal entry gives
			// infinity or NaN.
			return m_ri[idx] / m_rs[idx];
		}

		public double GlobalRMS
		{
			get
			{
				if ( m_n == null )
					throw new X11Exception("This RMS Table does not contain " + 
						"enough information to compute the global RSM. Last parameter must be != null");

				// Each period is weighted by its count, e.g. counts 9 and 10 weight the periods 9
				// and 10 before the two sums are divided.
				double rems_all  = 0.0;
				double rsms_all  = 0.0;
				for ( int i = 0; i < m_freq; i++ )
				{
					rems_all += m_ri[i] * m_n[i];
					rsms_all += m_rs[i] * m_n[i];
				}

				return rems_all / rsms_all;
			}
		}

		double[] m_rs;
		double[] m_ri;
		int[] m_n;
		int m_freq;
	}
}
