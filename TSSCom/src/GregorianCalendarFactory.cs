using System;
using System.Runtime.InteropServices;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Data;

namespace TSSCom
{
	[ComVisible(true)]
	[ComDefaultInterface(typeof(IGregorianCalendarFactory))]
	[ClassInterface(ClassInterfaceType.None)]
	public class GregorianCalendarFactory : IGregorianCalendarFactory
	{
				
		/// <summary>
		/// Maps a COM calendar object to a toolkit provider by trying national, chained and
		/// composite interfaces in that order. Null gives null; any other type throws.
		/// </summary>
		public static ICalendarProvider Create(object instance)
		{
			if (instance == null)
				return null;

			INationalCalendar cal1 = instance as INationalCalendar;
			if (cal1 != null)
				return NationalCalendar.CreateProvider(cal1);

			IChainedCalendar cal2 = instance as IChainedCalendar;
			if (cal2 != null)
				return ChainedCalendar.CreateProvider(cal2);

			ICompositeCalendar cal3 = instance as ICompositeCalendar;
			if (cal3 != null)
				return CompositeCalendar.CreateProvider(cal3);

			throw new CylaTec.BaseException("Invalid calendar");
		}

		/// <summary>
		/// Reverse mapping. The default provider maps to null, so a caller cannot tell it apart
		/// from a null provider.
		/// </summary>
		public static object Create(ICalendarProvider instance)
		{
			if (instance == null)
				return null;

			NationalCalendarProvider cal1 = instance as NationalCalendarProvider;
			if (cal1 != null)
				return new NationalCalendar(new CylaTec.TimeSeries.SimpleTS.Calendars.NationalCalendar(cal1.Events), cal1.UseLongTermMeanCorrection);

			DefaultCalendarProvider cal0 = instance as DefaultCalendarProvider;
			if (cal0 != null)
				return null;
		
			ChainedCalendarProvider cal2 = instance as ChainedCalendarProvider;
			if (cal2 != null)
				return new ChainedCalendar(cal2);

			CompositeCalendarProvider cal3 = instance as CompositeCalendarProvider;
			if (cal3 != null)
				return new CompositeCalendar(cal3);

			throw new CylaTec.BaseException("Invalid calendar");
		}


		#region IGregorianCalendarFactory Members

		/// <summary>
		/// Builds one series per regressor, keyed by name. Returns null when the calendar object is
		/// null.
		/// </summary>
		ITSDataDictionary IGregorianCalendarFactory.CreateCalendar(object calendar, ITSDomain domain, DayOfWeekType dtype, LengthOfPeriodType ltype)
		{
			ICalendarProvider p = GregorianCalendarFactory.Create(calendar);
			if (p == null)
				return null;

			CylaTec.TimeSeries.SimpleTS.Data.TSDomain dom = TSDomain.Create(domain);

			// create the result matrix
			System.Collections.Generic.List<RC> results = new System.Collections.Generic.List<RC>();

			int tc = dom.Length;
			// Individual days give six columns, one per weekday from Monday to Saturday.
			// Aggregated days give one column. Length of period adds one more column.
			if (dtype == DayOfWeekType.TradingDays)
				for (int i = 0; i < 6; i++)
					results.Add(new RC(tc));
			else if (dtype == DayOfWeekType.WorkingDays)
				results.Add(new RC(tc));
			if (ltype != LengthOfPeriodType.None)
				results.Add(new RC(tc));



			// fill in the calendar
			p.CalendarData(dtype, ltype, dom, results, 0);

			TSDataDictionary v = new TSDataDictionary();
			int idx = 0;
			if (dtype == DayOfWeekType.TradingDays)
			{
				for (int i = 0; i < 6; i++)
				{
					TSData tss= new TSData(new CylaTec.TimeSeries.SimpleTS.Data.TSData(dom.Start, results[idx++].Data));
					// The offset of one skips Sunday (value 0), so i = 0..5 maps to
					// Monday..Saturday.
					DayOfWeek day = (DayOfWeek)(i+1);
					v.Set(day.ToString(), tss);
				}
			}
			else if (dtype == DayOfWeekType.WorkingDays)
			{
				TSData tss = new TSData(new CylaTec.TimeSeries.SimpleTS.Data.TSData(dom.Start, results[idx++].Data));
				v.Set("Working Days", tss);
			}
			if (ltype == LengthOfPeriodType.LeapYear)
			{
				TSData tss = new TSData(new CylaTec.TimeSeries.SimpleTS.Data.TSData(dom.Start, results[idx++].Data));
				v.Set("Leap year", tss);
			}
			else if (ltype == LengthOfPeriodType.LengthofPeriod)
			{
				TSData tss = new TSData(new CylaTec.TimeSeries.SimpleTS.Data.TSData(dom.Start, results[idx++].Data));
				v.Set("Length of period", tss);
			}
			return v;
		}

		#endregion
	}
}
