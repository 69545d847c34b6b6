/*
 * Serializable, COM-visible aggregation choice: None, Sum, Average, First, Last, Min or Max.
 */
using System;

namespace CylaTec.TimeSeries
{
	[Serializable()]
	[System.Runtime.InteropServices.ComVisible(true)]
	public enum TSAggregationType
	{
		None = 0,
		Sum,
		Average,
		First,
		Last,
		Min,
		Max
	}
}
