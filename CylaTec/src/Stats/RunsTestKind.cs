/*
 * Serializable choice of runs test statistic: Number at 0 or Length at 1.
 */
using System;

namespace CylaTec.Stats
{
	[Serializable()]
	public enum RunsTestKind
	{
		Number = 0, 
		Length = 1
	}
}
