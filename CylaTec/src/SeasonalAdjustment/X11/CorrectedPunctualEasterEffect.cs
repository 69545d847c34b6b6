using System;

namespace CylaTec.SeasonalAdjustment.X11
{
	public class CorrectedPunctualEasterEffect : EasterEffect
	{
		internal double m_aia;
		internal double m_aim;

		public CorrectedPunctualEasterEffect(X11Series xs, bool multi) : base(xs, multi)
		{
		}

		public override double April(int idx)
		{
			// For example, m_b = 6, m_aia = 100 and X = 1 give 1.03.
			if (m_bMulti)
				return 1 + m_b * m_X[idx] / (2 * m_aia);
			else
				return m_b * m_X[idx] / 2;
		}

		public override void CalcAB()
		{
			// calculate totals
			// ywith is total for full effect
			double ywith  = 0;
			// ywoth is total for no effect
			double ywoth  = 0;
			// ymix is total for Easter with partial effect
			double ymix   = 0;
			// countwith is count for full effect
			int countwith = 0;
			// countmix is count for Easter with partial effect
			int countmix = 0;
			// countwoth is count for no effect
			int countwoth = 0;
			for (int i = 0; i < m_ny; i++)
			{
				if (m_X[i] == 1)
				{
					ywith += m_Y[i];
					countwith++;
				}
				else if (m_X[i] == 0.5)
				{
					ymix += m_Y[i];
					countmix ++;
				}
				else
				{
					ywoth += m_Y[i];
					countwoth ++;
				}
			}
			// calculate the values for a1 and a2 (actually, recalculate weighted values)
			m_aia /= countwoth;
			m_aim /= countwoth;

			// now calculate alpha / 2
			double sum = ywith + ymix + ywoth;
			double p   = (countwith + 0.5 * countmix) / m_ny;
			// The bracket is half the least-squares slope of Y on X, since the denominator is
			// twice X's summed squared deviations. Doubling it gives the slope.
			m_b        = (ywith + 0.5 * ymix - p * sum) / (2 * m_ny * p * (1.0 - p) - (0.5 * countmix));
			m_b *= 2.0;
		}

		public override void CalcXY()
		{
			// calculate linearized values from series
			// X = 1 for full overlap with late March, 0.5 for partial overlap, 0 otherwise
			BlockIterator bi = m_series.SeriesByYear(false);

			// if there is a defining year, then advance to it first
			if (m_dfy)
				bi.Next();

			int count = 0;
			int year = m_firstyear;
			DateTime middleDate = new DateTime(m_firstyear, 3, 22);

			while (count < m_ny && bi.Next())
			{
				IDataBlock cb = bi.Current;
				m_Y[count] = cb[3] - cb[2];

				TimeSpan overlap = EasterCalculator.Easter(year++) - middleDate;
				// Days counts from March 22 of that year: Easter through March 30 counts fully,
				// and March 31 to April 2 counts half.
				if (overlap.Days <= 8)
					m_X[count] = 1;

				// partial overlap with the holy week
				else if (overlap.Days <= 11 )
					m_X[count] = 0.5;

				// there is no overlap with the holy week
				else
				{
					m_aia += cb[3];
					m_aim += cb[2];
				}
				count++;
				middleDate = middleDate.AddYears(1);
			}
		}

		public override double March(int idx)
		{
			if (m_bMulti)
				return 1 - m_b * m_X[idx] / (2 * m_aim);
			else
				return -m_b * m_X[idx] / 2;
		}
	}
}
