using System;

namespace CylaTec.TimeSeries.SimpleTS.Calendars
{
	/// <summary>
	/// Describes a special calendar day.
	/// </summary>
	public class SpecialCalendarDay : ISpecialDay, IEquatable<ISpecialDay>
	{
		/// <summary>
		/// The event to which it refers
		/// </summary>
		public readonly DayEvent Event;

		/// <summary>
		/// How many days after (if positive) or before (if negative)
		/// the event
		/// </summary>
		public readonly int Offset;

		/// <summary>
		/// Constructor
		/// </summary>
		public SpecialCalendarDay (DayEvent ev, int off)
		{
			Event = ev;
			Offset = off;
		}

		/// <summary>
		/// Transform to a special day
		/// </summary>
		/// <returns>Special day</returns>
		public ISpecialDay ToSpecialDay()
		{
			// Each event maps to a base day shifted by Offset days, with negative values meaning
			// before the event.
			switch(Event)
			{
				case DayEvent.AshWednesday:
					return EasterRelatedDay.AshWednesday + Offset;

				case DayEvent.Easter:
					return new EasterRelatedDay (Offset);

				case DayEvent.MaundyThursday:
					return EasterRelatedDay.EasterThursday + Offset;

				case DayEvent.GoodFriday:
					return EasterRelatedDay.EasterFriday + Offset;

				case DayEvent.EasterMonday:
					return EasterRelatedDay.EasterMonday + Offset;

				case DayEvent.Ascension:
					return EasterRelatedDay.Ascension + Offset;

				case DayEvent.Pentecost:
					return EasterRelatedDay.Pentecost + Offset;

				case DayEvent.WhitMonday:
					return EasterRelatedDay.PentecostMonday + Offset;

				case DayEvent.Christmas:
					return FixedDay.Christmas + Offset;

				case DayEvent.NewYear:
					return FixedDay.NewYear + Offset;

				case DayEvent.MayDay:
					return FixedDay.MayDay + Offset;

				case DayEvent.AllSaintsDay:
					return FixedDay.AllSaintsDay + Offset;

				case DayEvent.Halloween:
					return FixedDay.Halloween + Offset;
			}
			// An unlisted event gives null, which Iterator and LongTermMeanEffect pass on as null.
			return null;
		}
		
		/// <summary>
		/// Returns an enumerator over all holidays
		/// </summary>
		/// <param name="freq">The frequency of the date information</param>
		/// <param name="start">The date at which to begin the iteration</param>
		/// <param name="end">The date at which to stop the iteration</param>
		/// <returns>An IDayInfoIterator instance.</returns>
		public IDayInfoIterator Iterator (int freq, Day start, Day end)
		{
			ISpecialDay sd = ToSpecialDay();
			return sd == null ? null : sd.Iterator (freq, start, end);
		}
		
		/// <summary>
		/// Computes the long-term mean effect produced in all days of the
		/// year by this holiday over an aggregation period of a given
		/// frequency
		/// </summary>
		/// <param name="freq">The frequency of the aggregation period</param>
		/// <returns>Array of long-term mean effects</returns>
		public double[][] LongTermMeanEffect (int freq)
		{
			ISpecialDay sd = ToSpecialDay();
			return sd == null ? null : sd.LongTermMeanEffect(freq);
		}
		
		/// <summary>
		/// Is this special day equal to another instance?
		/// </summary>
		/// <param name="other">The instance to compare</param>
		/// <returns>True if they are equal</returns>
		public bool Equals(ISpecialDay other)
		{
			// Only another SpecialCalendarDay can compare equal, even if a different ISpecialDay
			// describes the same date; no GetHashCode override accompanies this.
			SpecialCalendarDay spd = other as SpecialCalendarDay;
			if (spd == null) return false;
			return spd.Event == Event && spd.Offset == Offset;
		}
	}
}
