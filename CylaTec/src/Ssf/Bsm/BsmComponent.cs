/*
 * Serializable, COM-visible labels for Level, Slope, Seas and Noise components, with Undefined at
 * 4.
 */
using System;

namespace CylaTec.Ssf.Bsm
{
	[Serializable()]
	[System.Runtime.InteropServices.ComVisible(true)]
	public enum BsmComponent
	{
		Level = 0,
		Slope = 1,
		Seas = 2,
		Noise = 3,
		Undefined = 4
	}
}
