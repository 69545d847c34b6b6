/*
 * Holds the trading-day regression options of a regarima specification: a trading-day option, a
 * length-of-period option, a change-of-regime setting, a holiday calendar name, a test type and
 * user regressors. The Holidays and UserVariables setters keep the calendar name and the user
 * variables mutually exclusive, and assigning user variables also switches both built-in options
 * to None. Provider turns the calendar name into a calendar provider through a context, while
 * Clone and Equals cover every field.
 */
using System;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.Utilities;

namespace CylaTec.SeasonalAdjustment.LORSAVAN
{
	/// <summary>
	/// Specification for the options of trading day adjustment to be applied to regarima regressors
	/// </summary>
	[Serializable]
	public class TDVariablesSpec : ICloneable, IEquatable<TDVariablesSpec>
	{

		#region private variables
		private TradingDaysOption m_tdOption;
		private LengthOfPeriodOption m_lpOption;
		private ChangeOfRegimeSpec m_changeofregime;
		private string m_holidays;
		private RegressionTestType m_test;
		private string[] m_users;
		#endregion
		#region public get-set

		/// <summary>
		/// True when both built-in options are None; because assigning user variables forces both
		/// to None, a spec that carries only user regressors also reports true.
		/// </summary>
		public bool IsUnused
		{
			get
			{
				return (m_tdOption == TradingDaysOption.None && m_lpOption==LengthOfPeriodOption.None);
			}
		}

		public TradingDaysOption TDOption
		{
			get { return m_tdOption; }
			set { m_tdOption = value; }
		}

		public LengthOfPeriodOption LPOption
		{
			get { return m_lpOption; }
			set { m_lpOption = value; }
		}

		public ChangeOfRegimeSpec ChangeOfRegime
		{
			get { return m_changeofregime; }
			set { m_changeofregime = value; }
		}

		public RegressionTestType AICTest
		{
			get { return m_test; }
			set { m_test = value; }
		}

		public string Holidays
		{
			get { return m_holidays; }
			set
			{
				// The name "Default" and the empty string both normalize to null, which selects
				// the default calendar; any name that remains drops the user variables.
				m_holidays = value;
				if (m_holidays == "Default")
					m_holidays=null;
				if (m_holidays != null && m_holidays.Length == 0)
					m_holidays = null;
				if (m_holidays != null)
					m_users = null;
			}
		}

		public string[] UserVariables
		{get { return m_users; }
		set
		{m_users=value;
			// An empty array is stored as null, so only a non-empty array clears the calendar name
			// and both options.
			if (m_users!=null && m_users.Length==0)
				m_users=null;
			if (m_users != null)
			{
				m_holidays = null;
				m_tdOption = TradingDaysOption.None;
				m_lpOption = LengthOfPeriodOption.None;
			}
		}
		}

		#endregion

		public ICalendarProvider Provider(TSContext context)
		{
			ICalendarProvider p = null;
			// The lookup runs only when there is both a context and a calendar name; otherwise, or
			// when the lookup yields null, a new default provider is returned.
			if (context != null && m_holidays!=null)
			{
				p = context.Calendars[m_holidays];
			}
			if (p == null)
			{
				p = new DefaultCalendarProvider();
			}
			return p;
		}

		public TDVariablesSpec()
		{

		}

		#region clone, equals

		/// <summary>
		/// Clone
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			TDVariablesSpec r = new TDVariablesSpec();
			r.m_lpOption = m_lpOption;
			r.m_tdOption = m_tdOption;
			r.m_test = m_test;
			if (m_changeofregime != null)
				r.m_changeofregime = (ChangeOfRegimeSpec)m_changeofregime.Clone();
			r.m_holidays=m_holidays;
			if (m_users!=null)
				r.m_users=(string[])m_users.Clone();
			return r;
		}

		public bool Equals(TDVariablesSpec other)
		{
			if (other==null)
				return false;
			return Object.Equals(m_holidays, other.m_holidays) && Utilities.Utilities.LEquals(m_users, other.m_users) && 
				ChangeOfRegimeSpec.Equals(m_changeofregime, other.m_changeofregime) && m_lpOption == other.m_lpOption && 
				m_tdOption == other.m_tdOption && m_test == other.m_test;
		}

		public static bool Equals(TDVariablesSpec l, TDVariablesSpec r)
		{
			if (ReferenceEquals(l, r))
				return true;
			if (l != null)
				return l.Equals(r);
			// Reached only when l is null and r is not, since two nulls return true above;
			// r.Equals(null) then returns false.
			return r.Equals(l);
		}

		#endregion
	}
}
