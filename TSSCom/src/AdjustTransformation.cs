/*
 * Exposes a length-of-period adjustment to COM callers by wrapping a library
 * LenghOfPeriodTransformation that holds the adjustment type. Transform converts the incoming
 * ITSData to a library series, lets the wrapped object change it, and wraps the result again; a
 * failed conversion or a failed transform gives null. Converse wraps the library's own inverse,
 * but only when that inverse is of the same kind.
 */
using System;
using System.Runtime.InteropServices;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Calendars;

namespace TSSCom
{
	[ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IAdjustTransformation)), ComVisible(true)]
	public class AdjustTransformation : IAdjustTransformation, ITSDataTransformation
	{
		private CylaTec.TimeSeries.SimpleTS.Regression.LenghOfPeriodTransformation m_instance;
		/// <summary>
		/// Builds a library transformation from any IAdjustTransformation; both null input and type
		/// None give null, so None means there is no adjustment step at all.
		/// </summary>
		public static CylaTec.TimeSeries.SimpleTS.Regression.LenghOfPeriodTransformation Create(IAdjustTransformation adjust)
		{
			if (adjust == null || adjust.Adjust == LengthOfPeriodType.None)
				return null;
			return new CylaTec.TimeSeries.SimpleTS.Regression.LenghOfPeriodTransformation(adjust.Adjust);

		}
		public AdjustTransformation()
		{
			// With no argument the adjustment starts as LeapYear, so a fresh object reports that
			// type until Adjust is set.
			m_instance = new CylaTec.TimeSeries.SimpleTS.Regression.LenghOfPeriodTransformation(LengthOfPeriodType.LeapYear);
		}
		public AdjustTransformation(LenghOfPeriodTransformation adj)
		{
			m_instance = adj;
		}
		#region IAdjustTransformation Members

		LengthOfPeriodType IAdjustTransformation.Adjust
		{
			get { return m_instance.Type; }
			// The library object is replaced rather than updated, so a Converse obtained earlier
			// keeps the type it was built from.
			set { m_instance = new LenghOfPeriodTransformation(value); }
		}

		#endregion
		#region ITSDataTransformation Members

		ITSData ITSDataTransformation.Transform(ITSData data)
		{
			CylaTec.TimeSeries.SimpleTS.Data.TSData s = TSData.Create(data);
			if (s == null)
				return null;
			// The library call reports success as a bool; on success s, now transformed, is
			// wrapped for the caller.
			if (m_instance.Transform(s, null))
				return new TSData(s);
			return null;
		}

		ITSDataTransformation ITSDataTransformation.Converse
		{
			// Null when the library's inverse is not a LenghOfPeriodTransformation.
			get { return m_instance.Converse is LenghOfPeriodTransformation ? new AdjustTransformation(m_instance.Converse as LenghOfPeriodTransformation) : null; }
		}

		#endregion
	}
}
