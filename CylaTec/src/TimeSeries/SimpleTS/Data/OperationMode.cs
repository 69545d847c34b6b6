/*
 * Serializable, COM-visible choice between Permanent at 0 and Temporary at 1.
 */
using System;

namespace CylaTec.TimeSeries.SimpleTS.Data
{
	
	[Serializable()]
	[System.Runtime.InteropServices.ComVisible(true)]
	public enum OperationMode
	{
		Permanent = 0,
		Temporary = 1
	}
}
