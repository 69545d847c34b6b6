/*
 * Multiplicative calendar regression that stores an apriori array, sets the calendar tools itself
 * before running the multiplicative Calc, and overrides TotalDays and LeapDays so the pseudo-data
 * use mean day counts instead of totals.
 */
using CylaTec.Eco.Regression;
using CylaTec.Maths.Matrices;
using CylaTec.Eco.Likelihood;
using CylaTec.Data;

namespace CylaTec.SeasonalAdjustment.X11
{
	internal class APrioriMultiX11Regression : MultiX11Regression
	{
		internal double[] m_apriori;

		public APrioriMultiX11Regression(X11Series xs, System.Collections.ArrayList al, CalendarEffectTools cet, double[] apriori)
		{
			m_cet = cet;	
			m_apriori = apriori;

			Calc(xs, al, new CalendarEffectTools.CalcYValue(CalendarEffectTools.MultiCalcYValue));
		}

		public override double TotalDays(int idx)
		{
			return base.MeanDay(idx);
		}

		public override double LeapDays
		{
			get
			{
				return base.LeapMean;
			}
		}
	}
}
