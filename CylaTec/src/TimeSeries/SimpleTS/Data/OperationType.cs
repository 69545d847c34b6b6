/*
 * Serializable, COM-visible operation codes numbered implicitly: None 0, then Diff, Sum, Ratio and
 * Product.
 */
using System;

namespace CylaTec.TimeSeries.SimpleTS.Data
{
	[Serializable()]
	[System.Runtime.InteropServices.ComVisible(true)]
	public enum OperationType
	{
		None = 0,
		Diff,
		Sum,
		Ratio,
		Product
	}
}
