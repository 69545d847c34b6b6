/*
 * Exposes a constant-sum transformation of a series to COM by wrapping a ConstTransformation built
 * with ConstTransformation.Sum. Setting Value rebuilds that object. Transform converts the series,
 * applies the sum and wraps the result, returning null on any failure. Converse wraps the
 * library's inverse when that inverse is also a ConstTransformation.
 */
using System.Linq;
using System.Runtime.InteropServices;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace TSSCom
{
	[ComVisible(true), ComDefaultInterface(typeof(IConstantAdjustment)), ClassInterface(ClassInterfaceType.None)]
	public class ConstantAdjustment : IConstantAdjustment, ITSDataTransformation
	{
		private ConstTransformation m_instance;
		/// <summary>
		/// Null input gives null; otherwise the result is a Sum transformation carrying the
		/// caller's Value.
		/// </summary>
		public static CylaTec.TimeSeries.SimpleTS.Regression.ConstTransformation Create(IConstantAdjustment adj)
		{
			if (adj == null)
				return null;
			return ConstTransformation.Sum(adj.Value);
		}
		public ConstantAdjustment()
		{
			// Defaults to a sum of 0.
			m_instance = ConstTransformation.Sum(0);
		}
		public ConstantAdjustment(ConstTransformation c)
		{
			m_instance = c;
		}
		#region IConstantAdjustment Members

		double IConstantAdjustment.Value
		{
			get { return m_instance.Value; }
			// Replaces the library object instead of mutating it, so a Converse taken earlier
			// still reflects the old value.
			set { m_instance = ConstTransformation.Sum(value); }
		}

		#endregion
		#region ITSDataTransformation Members


		ITSData ITSDataTransformation.Transform(ITSData data)
		{
			CylaTec.TimeSeries.SimpleTS.Data.TSData s = TSData.Create(data);
			if (s == null)
				return null;
			if (!m_instance.Transform(s, null))
				return null;
			return new TSData(s);
		}

		ITSDataTransformation ITSDataTransformation.Converse
		{
			// Null when the library's inverse is of a different kind.
			get { return m_instance.Converse is ConstTransformation ? new ConstantAdjustment(m_instance.Converse as ConstTransformation) : null; }
		}

		#endregion
	}
}
