/*
 * Keeps a national calendar as a list of COM SpecialDay objects plus a mean-correction flag, and
 * CreateProvider turns it into a toolkit NationalCalendarProvider. Days enter either from a
 * toolkit calendar in the constructor or through Add. Add converts the COM day with
 * SpecialDay.Create and wraps the result again, so the list holds only SpecialDay instances built
 * from toolkit events. SpecialDay.CreateDay takes a toolkit day as is, or builds one from the
 * fixed-day, fixed-week-day or predefined-day interface, and throws for anything else.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CylaTec.TimeSeries.SimpleTS.Calendars;

namespace TSSCom
{
	/// <summary>
	/// COM wrapper over a national calendar: a list of special days (holidays), each valid in a
	/// period, and the long-term mean correction of the calendar provider.
	/// </summary>
	[ComVisible(true)]
	[ComDefaultInterface(typeof(INationalCalendar))]
	[ClassInterface(ClassInterfaceType.None)]
	public class NationalCalendar : INationalCalendar
	{
		private List<SpecialDay> m_days = new List<SpecialDay>();
		/// <summary>
		/// Defaults to true, so a new calendar asks for long-term mean correction until it is
		/// switched off.
		/// </summary>
		private bool m_mean = true;

		public static NationalCalendarProvider CreateProvider(INationalCalendar cal)
		{
			if (cal == null)
				return null;
			CylaTec.TimeSeries.SimpleTS.Calendars.NationalCalendar ncal = new CylaTec.TimeSeries.SimpleTS.Calendars.NationalCalendar();
			// Reads only through the interface, so any INationalCalendar implementation works;
			// entries for which SpecialDay.Create gives null are skipped.
			for (int i = 0; i < cal.Count; ++i)
			{
				SpecialDayEvent ev = SpecialDay.Create(cal[i]);
				if (ev != null)
					ncal.Add(ev);
			}
			NationalCalendarProvider p = new NationalCalendarProvider(ncal);
			p.UseLongTermMeanCorrection = cal.LongTermMeanCorrection;
			return p;
		}

		public NationalCalendar()
		{
		}

		public NationalCalendar(CylaTec.TimeSeries.SimpleTS.Calendars.NationalCalendar cal, bool longTermMeanCorrection)
		{
			foreach (SpecialDayEvent ev in cal.Events)
				m_days.Add(new SpecialDay(ev));
			m_mean = longTermMeanCorrection;
		}

		#region INationalCalendar Members

		System.Collections.IEnumerator INationalCalendar.GetEnumerator()
		{
			return m_days.GetEnumerator();
		}

		void INationalCalendar.Clear()
		{
			m_days.Clear();
		}

		/// <summary>
		/// The day is copied; a null day is not added.
		/// </summary>
		void INationalCalendar.Add(ISpecialDay data)
		{
			// Conversion happens first, so a Day that CreateDay rejects throws BaseException and
			// the list is left unchanged.
			SpecialDayEvent ev = SpecialDay.Create(data);
			if (ev != null)
				m_days.Add(new SpecialDay(ev));
		}

		ISpecialDay INationalCalendar.this[int idx]
		{
			get { return m_days[idx]; }
		}

		int INationalCalendar.Count
		{
			get { return m_days.Count; }
		}

		bool INationalCalendar.LongTermMeanCorrection
		{
			get { return m_mean; }
			set { m_mean = value; }
		}

		#endregion
	}

	/// <summary>
	/// A special day of a national calendar. Day takes a fixed day (IFixedDay), a fixed week day
	/// (IFixedWeekDay), a predefined day (IPredefinedDay) or a toolkit day, and gives back the
	/// toolkit day.
	/// </summary>
	[ComVisible(true)]
	[ComDefaultInterface(typeof(ISpecialDay))]
	[ClassInterface(ClassInterfaceType.None)]
	public class SpecialDay : ISpecialDay
	{
		private CylaTec.TimeSeries.SimpleTS.Calendars.ISpecialDay m_day;
		private CylaTec.TimeSeries.SimpleTS.Calendars.ValidityPeriod m_validity;

		internal static SpecialDayEvent Create(ISpecialDay day)
		{
			if (day == null)
				return null;
			// CreateDay runs before the validity period is looked at; a default SpecialDay whose
			// Day was never set reaches CreateDay with null and throws.
			SpecialDayEvent ev = new SpecialDayEvent(CreateDay(day.Day));
			if (day.ValidityPeriod != null)
				ev.ValidityPeriod = TSSCom.ValidityPeriod.Create(day.ValidityPeriod);
			return ev;
		}

		internal static CylaTec.TimeSeries.SimpleTS.Calendars.ISpecialDay CreateDay(object day)
		{
			// A toolkit day is returned as the same object, so it is not rebuilt.
			if (day is CylaTec.TimeSeries.SimpleTS.Calendars.ISpecialDay)
				return (CylaTec.TimeSeries.SimpleTS.Calendars.ISpecialDay)day;
			IFixedDay fd = day as IFixedDay;
			if (fd != null)
				return new FixedDay(fd.Day, fd.Month);
			IFixedWeekDay fwd = day as IFixedWeekDay;
			if (fwd != null)
				return new FixedWeekDay(fwd.Week, fwd.DayOfWeek, fwd.Month);
			IPredefinedDay pd = day as IPredefinedDay;
			if (pd != null)
				return new SpecialCalendarDay(pd.Event, pd.Offset);
			throw new CylaTec.BaseException("Invalid day");
		}

		public SpecialDay()
		{
			m_validity = new CylaTec.TimeSeries.SimpleTS.Calendars.ValidityPeriod();
		}

		public SpecialDay(SpecialDayEvent ev)
		{
			m_day = ev.Day;
			// An event with no validity period gets a new default one, so the ValidityPeriod
			// getter always has a stored period to wrap.
			m_validity = ev.ValidityPeriod ?? new CylaTec.TimeSeries.SimpleTS.Calendars.ValidityPeriod();
		}

		#region ISpecialDay Members

		object ISpecialDay.Day
		{
			get { return m_day; }
			set { m_day = CreateDay(value); }
		}

		IValidityPeriod ISpecialDay.ValidityPeriod
		{
			// Each read returns a new wrapper over the same stored toolkit period.
			get { return new ValidityPeriod(m_validity); }
		}

		#endregion
	}
}
