/*
 * Translates between COM calendar objects and library calendar providers, and produces calendar
 * regressors as named series. Create(object) and Create(ICalendarProvider) are the two directions
 * of that mapping. CreateCalendar uses the first, asks the provider to fill one row per regressor
 * over the requested domain, then wraps each row as a series starting at the domain start and
 * stores it in a dictionary under a fixed name.
 */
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
		/// Type tests run national, then chained, then composite; null maps to null and any other
		/// object throws.
		/// </summary>
		public static ICalendarProvider Create(object instance)
		{
			if (instance == null)
				return null;

			INationalCalendar national = instance as INationalCalendar;
			if (national != null)
				return NationalCalendar.CreateProvider(national);

			IChainedCalendar chained = instance as IChainedCalendar;
			if (chained != null)
				return ChainedCalendar.CreateProvider(chained);

			ICompositeCalendar composite = instance as ICompositeCalendar;
			if (composite != null)
				return CompositeCalendar.CreateProvider(composite);

			throw new CylaTec.BaseException("Invalid calendar");
		}

		public static object Create(ICalendarProvider instance)
		{
			if (instance == null)
				return null;

			NationalCalendarProvider national = instance as NationalCalendarProvider;
			if (national != null)
				return new NationalCalendar(new CylaTec.TimeSeries.SimpleTS.Calendars.NationalCalendar(national.Events), national.UseLongTermMeanCorrection);

			DefaultCalendarProvider defaultProvider = instance as DefaultCalendarProvider;
			// The default provider maps to null rather than to a COM object.
			if (defaultProvider != null)
				return null;
		
			ChainedCalendarProvider chained = instance as ChainedCalendarProvider;
			if (chained != null)
				return new ChainedCalendar(chained);

			CompositeCalendarProvider composite = instance as CompositeCalendarProvider;
			if (composite != null)
				return new CompositeCalendar(composite);

			throw new CylaTec.BaseException("Invalid calendar");
		}


		#region IGregorianCalendarFactory Members

		ITSDataDictionary IGregorianCalendarFactory.CreateCalendar(object calendar, ITSDomain domain, DayOfWeekType dtype, LengthOfPeriodType ltype)
		{
			ICalendarProvider p = GregorianCalendarFactory.Create(calendar);
			if (p == null)
				return null;

			CylaTec.TimeSeries.SimpleTS.Data.TSDomain dom = TSDomain.Create(domain);

			// create the result matrix
			System.Collections.Generic.List<RC> results = new System.Collections.Generic.List<RC>();

			// Rows are allocated in the same order they are read back below: six for trading days
			// or one for working days, then one for length of period unless it is None; trading
			// days with leap year, for example, gives seven rows of domain length.
			int tc = dom.Length;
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
			// idx walks the rows in allocation order, so day rows come before the length-of-period
			// row.
			if (dtype == DayOfWeekType.TradingDays)
			{
				for (int i = 0; i < 6; i++)
				{
					TSData tss= new TSData(new CylaTec.TimeSeries.SimpleTS.Data.TSData(dom.Start, results[idx++].Data));
					// Keys are the DayOfWeek names for values 1 to 6, one per trading-day row.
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
