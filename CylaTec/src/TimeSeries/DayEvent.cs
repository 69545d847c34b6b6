/*
 * Serializable, COM-visible named calendar days, explicitly numbered 0 to 12 from NewYear to
 * Christmas, so reordering lines keeps the values.
 */
using System;

namespace CylaTec.TimeSeries
{
	[Serializable()]
	[System.Runtime.InteropServices.ComVisible(true)]
	public enum DayEvent
	{
		NewYear = 0,
		AshWednesday = 1,
		Easter = 2,
		MaundyThursday = 3,
		GoodFriday = 4,
		EasterMonday = 5,
		Ascension = 6,
		Pentecost = 7,
		WhitMonday = 8,
		MayDay = 9,
		Halloween = 10,
		AllSaintsDay = 11,
		Christmas = 12,
	}
}
