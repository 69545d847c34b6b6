using System;
using System.Collections.Generic;
using System.Collections;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Data;
using CylaTec.TimeSeries;

namespace CylaTec.TimeSeries.SimpleTS.Calendars
{
	/// <summary>
	/// Represents a fixed day (for example Christmas), i.e. a day which is fixed in the monthly calendar
	/// </summary>
	public class FixedDay: ISpecialDay, IEquatable<ISpecialDay>
	{
		/// <summary>
		/// Christmas day
		/// </summary>
		static public readonly FixedDay Christmas = new FixedDay(24, Month.December);
		/// <summary>
		/// New year's day
		/// </summary>
		static public readonly FixedDay NewYear = new FixedDay(0, Month.January);
		/// <summary>
		/// May, the 1st
		/// </summary>
		static public readonly FixedDay MayDay = new FixedDay(0, Month.May);
		/// <summary>
		/// The day of all saints
		/// </summary>
		static public readonly FixedDay AllSaintsDay = new FixedDay(0, Month.November);
		/// <summary>
		/// Halloween
		/// </summary>
		static public readonly FixedDay Halloween = new FixedDay(30, Month.October);


		/// <summary>
		/// The day index
		/// </summary>
		private int m_day;
		/// <summary>
		/// The month
		/// </summary>
		private Month m_month;

		/// <summary>
		/// Private constructor
		/// </summary>
		private FixedDay()
		{
		}


		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="day">the day in the month (0-based index)</param>
		/// <param name="month">the month</param>
		public FixedDay(int day, Month month)
		{
			// Days are zero-based: 0 is the first day of the month, so Christmas is stored as 24.
			this.m_day = day;
			this.m_month = month;
		}


		/// <summary>
		/// Calculates the (absolute) day corresponding to a date (year-wise)
		/// </summary>
		/// <param name="year">The year defining the date</param>
		/// <returns>The considered day</returns>
		public Day CalcDay(int year)
		{
			return new Day(year, m_month, m_day);
		}

		/// <summary>
		/// The day index
		/// </summary>
		public int Day
		{
			get
			{
				return m_day;
			}
		}
		/// <summary>
		/// The month index
		/// </summary>
		public Month Month
		{
			get
			{
				return m_month;
			}
		}
		/// <summary>
		/// Iterator function (a day iterator is returned)
		/// </summary>
		/// <param name="freq">The frequency of the iteration</param>
		/// <param name="start">The starting date</param>
		/// <param name="end">The ending date</param>
		/// <returns>A day info iterator</returns>
		public IDayInfoIterator Iterator(int freq, Day start, Day end)
		{
			return new FixedDayIterator(freq, this, start, end);
		}
		/// <summary>
		/// Becnhmarking: average effects
		/// </summary>
		/// <param name="freq">The data frequency</param>
		/// <returns>The benchmarking matrix</returns>
		public double[][] LongTermMeanEffect(int freq)
		{
			// The months per period; for monthly data 12/12 gives 1, for quarterly 12/4 gives 3.
			// freq must divide 12.
			int step = 12/freq;
			int monthpos = (int)m_month;
			// The period index holding the day; November (10) in quarterly data gives 10/3 = 3.
			int pos = monthpos / step;

			// Six weights of 1/7 each: the day falls on any weekday with equal long-term
			// probability, with one day of the week left implicit.
			double[] cur = new double[6];

			for (int i = 0; i < 6; i++)
				cur[i] = 1.0 / 7.0;

			//----Assignment
			double[][] lte = new double[freq][];
			// Other periods stay null, meaning the day has no effect there.
			lte[pos] = cur;

			return lte;
		}

		/// <summary>
		/// Adds an offset (in days) to the current day, and returns the result.
		/// </summary>
		/// <param name="fd">The day</param>
		/// <param name="offset">The offset to add</param>
		/// <returns>The shifted day, or null if it falls outside the year</returns>
		public static FixedDay operator +(FixedDay fd, int offset)
		{
			if (offset == 0)
				return fd;
			int month = (int)fd.Month;
			// The day is turned into a zero-based position in a 365-day year; leap days are not
			// represented.
			int idx = CylaTec.TimeSeries.Day.CumulatedMonthDays[month] + fd.Day;
			idx += offset;
			// A shift that leaves the year gives null rather than wrapping.
			if (idx < 0 || idx >= 365)
				return null;

			int newmonth = 0;
			while (idx >= CylaTec.TimeSeries.Day.CumulatedMonthDays[newmonth+1])
				++newmonth;
			int newday = idx - CylaTec.TimeSeries.Day.CumulatedMonthDays[newmonth];

			// A result crossing from January or February into a later month returns null, the same
			// as leaving the year.
			if (month <= 1 && newmonth >= 2)
				return null;	//jump to another year

			return new FixedDay(newday, (Month)newmonth);		
		
		}

		#region IEquatable<ISpecialDay> Members
		/// <summary>
		/// Equality function
		/// </summary>
		/// <param name="other">The day to check equality against</param>
		/// <returns>True if both days are the same fixed day</returns>
		public bool Equals(ISpecialDay other)
		{
			FixedDay fd = other as FixedDay;
			if (fd == null)
				return false;
			return fd.m_day == this.m_day && fd.m_month == this.m_month;
		}

		#endregion
	}

	/// <summary>
	/// Special day information
	/// </summary>
	class FixedDayInfo : IDayInfo
	{
		/// <summary>
		/// The current period (month)
		/// </summary>
		TSPeriod m_period;
		/// <summary>
		/// The fixed day
		/// </summary>
		FixedDay m_fday;
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="period">The base period</param>
		/// <param name="fday">The fixed day</param>
		internal FixedDayInfo(TSPeriod period, FixedDay fday)
		{
			m_fday = fday;
			// The period is copied because Move mutates it.
			m_period = new TSPeriod(period);
		}


		/// <summary>
		/// Current day
		/// </summary>
		public Day Day
		{
			get
			{
				return new Day(m_period.Year, m_fday.Month, m_fday.Day);
			}
		}

		/// <summary>
		/// Current period
		/// </summary>
		public TSPeriod Period
		{
			get
			{
				return m_period;
			}
		}
		/// <summary>
		/// Day of week
		/// </summary>
		public DayOfWeek DayOfWeek
		{
			get
			{
				return Day.DayOfWeek;
			}
		}
		/// <summary>
		/// Periodical movement
		/// </summary>
		/// <param name="n">The number of periods</param>
		public void Move(int n)
		{
			// One step moves by a full year of periods, since the fixed day occurs once a year.
			m_period.Move(n * m_period.Frequency);
		}
	}

	/// <summary>
	/// Iterator for fixed days
	/// </summary>
	class FixedDayIterator: IDayInfoIterator
	{
		/// <summary>
		/// The info
		/// </summary>
		private FixedDayInfo m_info;
		/// <summary>
		/// The number of months
		/// </summary>
		private int m_n;
		/// <summary>
		/// The current position
		/// </summary>
		private int m_cur;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="freq">The data frequency for the iteration</param>
		/// <param name="fday">The fixed day</param>
		/// <param name="fstart">The first date to iterate on</param>
		/// <param name="fend">The last date to iterate on</param>
		internal FixedDayIterator(int freq, FixedDay fday, Day fstart, Day fend)
		{
			//domain (years to span);
			int ystart, yend;

			DateTime ydstart = fstart.ToDateTime();
			ystart = ydstart.Year;

			DateTime ydend = fend.ToDateTime();
			yend = ydend.Year;

			Day dstart = new Day(ystart, fday.Month, fday.Day);
			Day dend = new Day(yend, fday.Month, fday.Day);

			TSPeriod basestart = new TSPeriod(freq), baseend = new TSPeriod(freq);

			basestart.Set(dstart);
			baseend.Set(dend);
			// The start is moved back one year so that the first MoveNext lands on the first
			// occurrence at or after fstart.
			if (dstart >= fstart)
				basestart.Move(-freq);
			// An occurrence after fend in the last year is excluded.
			if (dend > fend)
				baseend.Move(-freq);

			m_info = new FixedDayInfo(basestart, fday);
			m_cur = -1;
			// Count is the number of yearly occurrences, one per year between the adjusted bounds.
			m_n = baseend.Year - basestart.Year;
		}
		/// <summary>
		/// Total number of months
		/// </summary>
		public int Count
		{
			get
			{
				return m_n;
			}
		}
		/// <summary>
		/// Current day info
		/// </summary>
		public IDayInfo Current
		{
			get { return m_info; }
		}
		/// <summary>
		/// Disposes of the iterator
		/// </summary>
		public void Dispose()
		{
		}
		/// <summary>
		/// Current day, boxed into an object
		/// </summary>
		object IEnumerator.Current
		{
			get { return m_info; }
		}
		/// <summary>
		/// Moves to the next day
		/// </summary>
		/// <returns>False when the iteration is finished</returns>
		public bool MoveNext()
		{
			// MoveNext advances the shared info object in place; earlier Current references see
			// the new position.
			if (m_cur == (m_n - 1))
				return false;
			m_info.Move(1);
			++m_cur;
			return true;
		}
		/// <summary>
		/// Resets the iterator to the first day
		/// </summary>
		public void Reset()
		{
			// Undoes all moves made since the start, returning to the position before the first
			// occurrence.
			m_info.Move(-m_cur - 1);
			m_cur = -1;
		}
	}

}
