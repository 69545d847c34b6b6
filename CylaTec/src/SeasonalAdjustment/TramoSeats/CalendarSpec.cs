using System;
using CylaTec.TimeSeries;

namespace CylaTec.SeasonalAdjustment.TramoSeats
{
	/// <summary>
	/// Calendar options: holidays and user variables exclude each other, and user variables also
	/// switch trading days off.
	/// </summary>
	public class CalendarSpec : ICloneable, IEquatable<CalendarSpec>
	{
		public const int DEF_IDUR = 6;
		private TramoChoice m_Easter;
		private string m_holidays;
		private string[] m_users;
		private TradingDaysOption m_TradingDaysOption;
		private TSPeriodSelector m_selection = new TSPeriodSelector();
		private int m_dur = DEF_IDUR;

		public CalendarSpec() { }

		public TradingDaysOption TradingDaysOption
		{
			get { return m_TradingDaysOption; }
			set { m_TradingDaysOption = value; }
		}

		public string Holidays
		{
			get { return m_holidays; }
			set 
			{ 
				m_holidays = value;
				// A value of "Default" or an empty string is stored as null, which Provider then
				// resolves to the default calendar.
				if (m_holidays == "Default")
				{
					m_holidays = null;
				}
				if (m_holidays != null && m_holidays.Length == 0)
				{
					m_holidays = null;
				}
				if (m_holidays != null)
				{
					// Setting a holiday calendar clears the user variables.
					m_users = null;
				}
			}
		}

		public string[] UserVariables
		{
			get { return m_users; }
			set 
			{ 
				m_users = value;
				// An empty array counts as no user variables.
				if (m_users != null && m_users.Length == 0)
				{
					m_users = null;
				}
				if (m_users != null)
				{
					m_holidays = null;
					m_TradingDaysOption = CylaTec.SeasonalAdjustment.TramoSeats.TradingDaysOption.None;
				}
			}
		}

		public TramoChoice EasterOption
		{
			get { return m_Easter; }
			set { m_Easter = value; }
		}

		public int EasterDuration
		{
			get { return m_dur; }
			set 
			{ 
				// Values from 1 to 15 are accepted; the default is 6.
				if (value <= 0 || value > 15)
					throw new ArgumentOutOfRangeException("Duration", "Should be inside [1, 15]");
				m_dur = value; 
			}
		}

		public TSPeriodSelector Span
		{
			get { return m_selection; }
			// A null value resets the current selector to All and keeps the same instance.
			set { if (value == null)m_selection.All(); else m_selection = value; }
		}

		public bool IsDefault
		{
			get
			{
				return (m_selection.Type == TSPeriodSelectionType.All) && (m_Easter == TramoChoice.No) && (m_TradingDaysOption == CylaTec.SeasonalAdjustment.TramoSeats.TradingDaysOption.None)
						&& m_holidays == null && m_users == null;
			}
		}

		public CylaTec.TimeSeries.SimpleTS.Calendars.ICalendarProvider Provider(CylaTec.TimeSeries.SimpleTS.Regression.TSContext context)
		{
			CylaTec.TimeSeries.SimpleTS.Calendars.ICalendarProvider calp = null;
			if (context != null && m_holidays != null)
			{
				// If the context has no calendar under this name, the default provider is used.
				calp = context.Calendars[m_holidays];
			}
			if (calp == null)
			{
				calp = new CylaTec.TimeSeries.SimpleTS.Calendars.DefaultCalendarProvider();
			}
			return calp;
		}

		public object Clone()
		{
			CalendarSpec spec = new CalendarSpec();
			if (m_selection != null)
			{
				spec.m_selection = (TSPeriodSelector)m_selection.Clone();
			}
			spec.m_Easter = this.m_Easter;
			spec.m_holidays = m_holidays;
			spec.m_TradingDaysOption = m_TradingDaysOption;
			spec.m_dur = m_dur;
			if (m_users != null)
			{
				// The user array is copied so the clone can be changed on its own.
				spec.m_users = (string[])m_users.Clone();
			}
			return spec;
		}

		public bool Equals(CalendarSpec other)
		{
			if (other == null)
				return false;

			return (m_dur == other.m_dur && m_Easter == other.m_Easter && TSPeriodSelector.Equals(m_selection, other.m_selection)
				&& CylaTec.Utilities.Utilities.LEquals<string>(m_users, other.m_users) && m_TradingDaysOption == other.m_TradingDaysOption
				&& m_holidays == other.m_holidays);
		}

		public static bool Equals(CalendarSpec l, CalendarSpec r)
		{
			if (object.ReferenceEquals(l, r))
				return true;

			// When l is null, r is not null here because the ReferenceEquals check above already
			// caught the case where both are null, and Equals(null) returns false.
			if (l != null)
				return l.Equals(r);
			else
				return r.Equals(l);
		}
	}
}
