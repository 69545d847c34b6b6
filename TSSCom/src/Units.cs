/*
 * Exposes scaling of a series by a units factor to COM. Unlike the other transformation wrappers,
 * this one keeps only the number, which defaults to 1. It builds ConstTransformation.Ratio from
 * that number on every Transform call, so a new Units value takes effect on the next call.
 * Converse is a new Units holding the reciprocal factor.
 */
using System.Runtime.InteropServices;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace TSSCom
{
	[ClassInterface(ClassInterfaceType.None), ComVisible(true), ComDefaultInterface(typeof(IUnits))]
	public class Units : IUnits, ITSDataTransformation
	{
		private double m_units = 1;
		public static CylaTec.TimeSeries.SimpleTS.Regression.ConstTransformation Create(IUnits u)
		{
			if (u == null)
				return null;
			// A null argument gives null; otherwise the result is a ratio transformation carrying
			// the caller's Units value.
			return CylaTec.TimeSeries.SimpleTS.Regression.ConstTransformation.Ratio(u.Units);
		}
		public Units()
		{
		}
		public Units(double u)
		{
			m_units = u;
		}
		#region IUnits Members

		double IUnits.Units
		{
			get { return m_units; }
			set { m_units = value; }
		}

		#endregion

		#region ITSDataTransformation Members

		ITSData ITSDataTransformation.Transform(ITSData data)
		{
			CylaTec.TimeSeries.SimpleTS.Data.TSData s = TSData.Create(data);
			if (s == null)
				return null;
			CylaTec.TimeSeries.SimpleTS.Regression.ConstTransformation c = CylaTec.TimeSeries.SimpleTS.Regression.ConstTransformation.Ratio(m_units);
			if (!c.Transform(s, null))
				return null;
			return new TSData(s);
		}

		ITSDataTransformation ITSDataTransformation.Converse
		{
			// A factor of 0 has no reciprocal, so the result is null; otherwise units of 1000, for
			// example, give a converse of 0.001.
			get { return m_units == 0 ? null : new Units(1.0/m_units); }
		}

		#endregion
	}
}
