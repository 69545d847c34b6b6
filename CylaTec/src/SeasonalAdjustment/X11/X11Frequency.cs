using System;

namespace CylaTec.SeasonalAdjustment.X11
{
	/// <summary>
	/// Monthly calendar of an X11Series. Periods are 1-based (January = 1).
	/// </summary>
	internal class X11FrequencyM : IX11Frequency
	{
		public X11FrequencyM()
		{
		}

		public int Periods
		{
			get { return 12; }
		}

		public int Period(DateTime dt)
		{
			return dt.Month;
		}

		/// <summary>
		/// Number of periods from dt1 to dt2, both included
		/// </summary>
		public int Count(DateTime dt1, DateTime dt2)
		{
			return (dt2.Year - dt1.Year) * 12 + dt2.Month - dt1.Month + 1;
		}

		public DateTime Add(DateTime dt, int nperiods)
		{
			return dt.AddMonths(nperiods);
		}
	}

	/// <summary>
	/// Quarterly calendar of an X11Series. Periods are 1-based (first quarter = 1).
	/// </summary>
	internal class X11FrequencyQ : IX11Frequency
	{
		public X11FrequencyQ()
		{
		}

		public int Periods
		{
			get { return 4; }
		}

		public int Period(DateTime dt)
		{
			return (dt.Month - 1) / 3 + 1;
		}

		/// <summary>
		/// Number of periods from dt1 to dt2, both included
		/// </summary>
		public int Count(DateTime dt1, DateTime dt2)
		{
			return (dt2.Year - dt1.Year) * 4 + Period(dt2) - Period(dt1) + 1;
		}

		public DateTime Add(DateTime dt, int nperiods)
		{
			return dt.AddMonths(3 * nperiods);
		}
	}
}
