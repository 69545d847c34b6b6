/*
 * Internal date-arithmetic contract for a frequency: number of periods, the period index of a
 * date, the period distance between two dates, and a date shifted by a period count.
 */
#region using directives
using System;
#endregion

namespace CylaTec.SeasonalAdjustment.X11
{
	internal interface IX11Frequency
	{
		int Periods { get; }
		int Period(DateTime dt);
		int Count(DateTime dt1, DateTime dt2);
		DateTime Add(DateTime dt, int nperiods);
	}
}
