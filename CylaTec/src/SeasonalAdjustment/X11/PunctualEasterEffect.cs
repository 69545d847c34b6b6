using System;

namespace CylaTec.SeasonalAdjustment.X11
{
	public class PunctualEasterEffect : EasterEffect
	{
		public PunctualEasterEffect(X11Series xs, bool multi) : base(xs, multi)
		{
		}

		public override double April(int idx)
		{
			if (m_X[idx] == 1)
			{
				if (m_bMulti)
					return 1 + (m_b / 2.0);
				else
					return (m_b / 2.0);
			}
			return 0;
		}

		public override void CalcAB()
		{
			double ywith = 0;
			double ywoth = 0;
			int countwith = 0;
			int countwoth = 0;
			for (int i = 0; i < m_ny; i++)
			{
				if (m_X[i] == 1)
				{
					ywith += m_Y[i];
					countwith++;
				}
				else
				{
					ywoth += m_Y[i];
					countwoth++;
				}
			}
			// now calculate
			m_a = ywoth / countwoth;
			// b is how far the mean April-minus-March gap in March-Easter years exceeds the other
			// years' mean. March and April each take half, so b = 0.04 gives multiplicative
			// factors 0.98 and 1.02.
			m_b = (ywith / countwith) - m_a;
		}

		public override void CalcXY()
		{
			// calculate linearized values from series
			// we must count correctly, X = 1 if Easter in March, 0 otherwise
			BlockIterator bi = m_series.SeriesByYear(false);

			// if there is a defining year, then advance to it first
			if (m_dfy)
				bi.Next();

			int count = 0;
			int year = m_firstyear;
			while (count < m_ny && bi.Next())
			{
				IDataBlock cb = bi.Current;
				// Blocks are indexed from 0 by month, so this is April minus March.
				m_Y[count] = cb[3] - cb[2];

				DateTime easter = EasterCalculator.Easter(year++);
				if (easter.Month == 3)
					m_X[count] = 1;
				count++;
			}
		}

		public override double March(int idx)
		{
			if (m_X[idx] == 1)
			{
				if (m_bMulti)
					return 1 - (m_b / 2.0);
				else 
					return -(m_b / 2.0);
			}
			else 
				return 0;
		}
	}
}
