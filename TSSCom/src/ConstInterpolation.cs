/*
 * Exposes constant-value interpolation to COM by wrapping a library ConstInterpolator, whose Value
 * is read and written directly through the interface. Interpolate converts the incoming ITSData,
 * lets the wrapped interpolator fill it and wraps the result, returning null when conversion or
 * interpolation fails.
 */
using System.Runtime.InteropServices;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace TSSCom
{
	[ClassInterface(ClassInterfaceType.None), ComVisible(true), ComDefaultInterface(typeof(IConstInterpolation))]
	public class ConstInterpolation : IConstInterpolation, ITSDataInterpolation
	{
		private CylaTec.TimeSeries.SimpleTS.Regression.ConstInterpolator m_instance;
		/// <summary>
		/// Copies Value from any IConstInterpolation into a new library interpolator; other objects
		/// and null give null.
		/// </summary>
		public static ConstInterpolator Create(object obj)
		{
			if (obj is IConstInterpolation)
				return new ConstInterpolator((obj as IConstInterpolation).Value);
			return null;
		}
		public ConstInterpolation(CylaTec.TimeSeries.SimpleTS.Regression.ConstInterpolator interp)
		{
			m_instance = interp;
		}
		public ConstInterpolation()
		{
			m_instance = new CylaTec.TimeSeries.SimpleTS.Regression.ConstInterpolator();
		}
		#region IConstInterpolation Members

		double IConstInterpolation.Value
		{
			get { return m_instance.Value; }
			// The setter changes the wrapped library object in place, so whoever passed that
			// interpolator to the constructor sees the new value.
			set { m_instance.Value = value; }
		}

		#endregion

		#region ITSDataInterpolation Members

		ITSData ITSDataInterpolation.Interpolate(ITSData data)
		{
			CylaTec.TimeSeries.SimpleTS.Data.TSData s = TSData.Create(data);
			if (s == null)
				return null;
			if (m_instance.Interpolate(s, null))
				return new TSData(s);
			return null;
		}

		#endregion
	}
}
