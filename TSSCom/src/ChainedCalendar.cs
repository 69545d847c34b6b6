/*
 * Exposes a ChainedCalendarProvider to COM through IChainedCalendar. Each calendar is converted
 * with GregorianCalendarFactory.Create in both directions, and the break is converted between
 * DateTime and Day. CreateProvider builds a separate provider from any IChainedCalendar, such as
 * another COM implementation.
 */
using System;
using System.Runtime.InteropServices;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Calendars;

namespace TSSCom
{
	/// <summary>
	/// COM wrapper over a chained calendar: First before the Break date, Second from it on.
	/// The two calendars are any calendar object the GregorianCalendarFactory takes.
	/// </summary>
	[ComVisible(true)]
	[ComDefaultInterface(typeof(IChainedCalendar))]
	[ClassInterface(ClassInterfaceType.None)]
	public class ChainedCalendar : IChainedCalendar
	{
		/// <summary>
		/// Every interface member reads and writes this provider. The constructor that takes one
		/// stores the caller's reference, so edits made through COM change that same object.
		/// </summary>
		private ChainedCalendarProvider m_instance;

		public static ChainedCalendarProvider CreateProvider(IChainedCalendar cal)
		{
			// A null source gives a null provider rather than an empty one.
			if (cal == null)
				return null;
			ChainedCalendarProvider p = new ChainedCalendarProvider();
			p.First = GregorianCalendarFactory.Create(cal.First);
			p.Second = GregorianCalendarFactory.Create(cal.Second);
			p.Break = new Day(cal.Break);
			return p;
		}

		public ChainedCalendar()
		{
			m_instance = new ChainedCalendarProvider();
		}

		public ChainedCalendar(ChainedCalendarProvider instance)
		{
			m_instance = instance;
		}

		#region IChainedCalendar Members

		object IChainedCalendar.First
		{
			get { return GregorianCalendarFactory.Create(m_instance.First); }
			set { m_instance.First = GregorianCalendarFactory.Create(value); }
		}

		object IChainedCalendar.Second
		{
			get { return GregorianCalendarFactory.Create(m_instance.Second); }
			set { m_instance.Second = GregorianCalendarFactory.Create(value); }
		}

		DateTime IChainedCalendar.Break
		{
			get { return m_instance.Break.ToDateTime(); }
			set { m_instance.Break = new Day(value); }
		}

		#endregion
	}
}
