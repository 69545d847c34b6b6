/*
 * Exposes a log transformation of a series to COM. Transform converts the ITSData, applies the
 * wrapped library LogTransformation and wraps the result, or returns null when either step fails.
 * Converse always yields a new ExpTransformation, whatever instance is wrapped.
 */
using System.Runtime.InteropServices;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace TSSCom
{
	[ClassInterface(ClassInterfaceType.None), ComVisible(true), ComDefaultInterface(typeof(ILogTransformation))]
	public class LogTransformation : ILogTransformation, ITSDataTransformation
	{
		private CylaTec.TimeSeries.SimpleTS.Regression.LogTransformation m_instance;
		/// <summary>
		/// Only the null check uses fn, since the transformation has no settings; any non-null
		/// argument gives a fresh library LogTransformation.
		/// </summary>
		internal static CylaTec.TimeSeries.SimpleTS.Regression.LogTransformation Create(ILogTransformation fn)
		{
			if (fn == null)
				return null;
			return new CylaTec.TimeSeries.SimpleTS.Regression.LogTransformation();
		}
		public LogTransformation()
		{
			m_instance = new CylaTec.TimeSeries.SimpleTS.Regression.LogTransformation();
		}
		public LogTransformation(CylaTec.TimeSeries.SimpleTS.Regression.LogTransformation log)
		{
			m_instance = log;
		}
		#region ITSDataTransformation Members

		ITSData ITSDataTransformation.Transform(ITSData data)
		{
			CylaTec.TimeSeries.SimpleTS.Data.TSData s = TSData.Create(data);
			if (s == null)
				return null;
			if (m_instance.Transform(s, null))
				return new TSData(s);
			return null;
		}

		ITSDataTransformation ITSDataTransformation.Converse
		{
			// Unlike the other transformation wrappers, the inverse is not taken from the library
			// object; an ExpTransformation is constructed directly.
			get { return new ExpTransformation(); }
		}
		#endregion
	}
}
