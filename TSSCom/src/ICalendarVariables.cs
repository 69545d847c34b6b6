/*
 * COM contract for calendar regression variables: the calendar and the day-of-week and
 * length-of-period choices, set together through Set, plus a dimension with per-position
 * descriptions and an optional change of regime.
 */
using System.Runtime.InteropServices;

namespace TSSCom
{
    [ComVisible(true)]
	public interface ICalendarVariables : IRegressionItem
	{
		int Dim { get; }

		string Name { get; }

		string GetDescription(int pos);

		CylaTec.TimeSeries.SimpleTS.Calendars.LengthOfPeriodType LengthOfPeriod { get; }

		CylaTec.TimeSeries.SimpleTS.Calendars.DayOfWeekType DayOfWeek { get; }

		object Calendar { get; }

		IChangeOfRegime ChangeOfRegime { get; set; }

        void Set(object calendar, CylaTec.TimeSeries.SimpleTS.Calendars.DayOfWeekType dtype, CylaTec.TimeSeries.SimpleTS.Calendars.LengthOfPeriodType ltype);
	}
}
