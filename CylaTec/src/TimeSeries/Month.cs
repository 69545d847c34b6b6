/*
 * Months numbered from zero, with January 0 and December 11, one less than System.DateTime.Month.
 */
using System;

namespace CylaTec.TimeSeries
{
	[Serializable()]
	[System.Runtime.InteropServices.ComVisible(true)]
	public enum Month
	{
		January = 0, 
		February,
		March, 
		April, 
		May, 
		June, 
		July,
		August, 
		September, 
		October, 
		November,
		December
	}
}
