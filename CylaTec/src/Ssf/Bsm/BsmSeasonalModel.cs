/*
 * Serializable, COM-visible choice of seasonal model form, explicitly numbered from Unused at 0 to
 * Trigonometric at 5.
 */
using System;

namespace CylaTec.Ssf.Bsm
{
	[Serializable()] 
	[System.Runtime.InteropServices.ComVisible(true)]
	public enum BsmSeasonalModel
	{
		Unused = 0,
		Fixed = 1,
		Dummy = 2,
		Crude = 3, 
		HarrisonStevens = 4,
		Trigonometric = 5
	}
}
