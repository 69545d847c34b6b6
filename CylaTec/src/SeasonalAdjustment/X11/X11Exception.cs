using System;

namespace CylaTec.SeasonalAdjustment.X11
{
	/// <summary>
	/// Exception raised by the X11 algorithm (invalid series, parameters or filters)
	/// </summary>
	public class X11Exception : Exception
	{
		public X11Exception()
		{
		}

		public X11Exception(string msg)
			: base(msg)
		{
		}

		public X11Exception(string msg, Exception inner)
			: base(msg, inner)
		{
		}
	}
}
