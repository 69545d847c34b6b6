/*
 * Exposes average-based filling of a series to COM and keeps no state. Interpolate converts the
 * ITSData, runs a fresh AverageInterpolator on it and wraps the result, or returns null if
 * conversion or interpolation fails.
 */
using System.Runtime.InteropServices;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace TSSCom
{
	[ClassInterface(ClassInterfaceType.None), ComVisible(true), ComDefaultInterface(typeof(IAverageInterpolation))]
	public class AverageInterpolation : IAverageInterpolation, ITSDataInterpolation
	{
		/// <summary>
		/// Any object implementing IAverageInterpolation maps to a new AverageInterpolator;
		/// anything else, including null, gives null.
		/// </summary>
		public static AverageInterpolator Create(object obj)
		{
			if (obj is IAverageInterpolation)
				return new AverageInterpolator();
			return null;
		}
		public AverageInterpolation()
		{
		}
		#region ITSDataInterpolation Members

		ITSData ITSDataInterpolation.Interpolate(ITSData data)
		{
			CylaTec.TimeSeries.SimpleTS.Data.TSData s = TSData.Create(data);
			if (s == null)
				return null;
			if (new AverageInterpolator().Interpolate(s, null))
				return new TSData(s);
			return null;
		}

		#endregion
	}
}
