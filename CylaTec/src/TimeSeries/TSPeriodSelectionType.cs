/*
 * Serializable, COM-visible period selection kinds, explicitly numbered: None 0, then All, From,
 * To, Between, Last, First and Excluding.
 */
using System;

namespace CylaTec.TimeSeries
{
	[Serializable()]
	[System.Runtime.InteropServices.ComVisible(true)]
	public enum TSPeriodSelectionType
	{
		None			= 0,
		All 			= 1,
		From			= 2,
		To				= 3,
		Between			= 4,
		Last			= 5,
		First			= 6,
		Excluding		= 7
	}
}
