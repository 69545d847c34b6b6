/*
 * Exposes a CompositeCalendarProvider to COM as an indexed list of weighted calendars, converting
 * each calendar with GregorianCalendarFactory.Create on the way in and out. CreateProvider copies
 * any ICompositeCalendar into a new provider.
 */
using System.Runtime.InteropServices;
using CylaTec;
using CylaTec.TimeSeries.SimpleTS.Calendars;

namespace TSSCom
{
	/// <summary>
	/// COM wrapper over a composite calendar: weighted calendars (any calendar object the
	/// GregorianCalendarFactory takes).
	/// </summary>
	[ComVisible(true)]
	[ComDefaultInterface(typeof(ICompositeCalendar))]
	[ClassInterface(ClassInterfaceType.None)]
	public class CompositeCalendar : ICompositeCalendar
	{
		private CompositeCalendarProvider m_instance;

		public static CompositeCalendarProvider CreateProvider(ICompositeCalendar cal)
		{
			if (cal == null)
				return null;
			CompositeCalendarProvider p = new CompositeCalendarProvider();
			// Items are copied by index in source order. A source with calendars A and B weighted
			// 0.7 and 0.3 gives two weighted items in that same order, and a Count of 0 gives an
			// empty provider.
			for (int i = 0; i < cal.Count; ++i)
				p.Add(new WeightedItem<ICalendarProvider>(GregorianCalendarFactory.Create(cal.Calendar(i)), cal.Weight(i)));
			return p;
		}

		public CompositeCalendar()
		{
			m_instance = new CompositeCalendarProvider();
		}

		public CompositeCalendar(CompositeCalendarProvider instance)
		{
			m_instance = instance;
		}

		#region ICompositeCalendar Members

		/// <summary>
		/// Calling Clear and then Add rebuilds the list from scratch.
		/// </summary>
		void ICompositeCalendar.Clear()
		{
			m_instance.Clear();
		}

		void ICompositeCalendar.Add(object calendar, double weight)
		{
			m_instance.Add(new WeightedItem<ICalendarProvider>(GregorianCalendarFactory.Create(calendar), weight));
		}

		object ICompositeCalendar.Calendar(int idx)
		{
			return GregorianCalendarFactory.Create(m_instance[idx].Item);
		}

		double ICompositeCalendar.Weight(int idx)
		{
			return m_instance[idx].Weight;
		}

		int ICompositeCalendar.Count
		{
			get { return m_instance.Count; }
		}

		#endregion
	}
}
