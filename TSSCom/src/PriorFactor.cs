/*
 * Exposes, to COM, a transformation that combines a series with a given prior-factor series under
 * an OperationType, by wrapping a library TSDataTransformation. The default constructor leaves
 * that object null, and each member checks for this. Until Set is called, Data is null, Type is
 * the zero value, and both Transform and Converse return null. Set replaces the wrapped object as
 * a whole.
 */
using System;
using System.Runtime.InteropServices;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace TSSCom
{
	[ClassInterface(ClassInterfaceType.None), ComVisible(true), ComDefaultInterface(typeof(IPriorFactor))]
	public class PriorFactor : IPriorFactor, ITSDataTransformation
	{
		private CylaTec.TimeSeries.SimpleTS.Regression.TSDataTransformation m_instance;
		/// <summary>
		/// Gives null for a null factor or when its Data cannot be converted to a library series.
		/// </summary>
		internal static CylaTec.TimeSeries.SimpleTS.Regression.TSDataTransformation Create(IPriorFactor factor)
		{
			if (factor == null)
				return null;
			CylaTec.TimeSeries.SimpleTS.Data.TSData s = TSSCom.TSData.Create(factor.Data);
			if (s == null)
				return null;
			return new CylaTec.TimeSeries.SimpleTS.Regression.TSDataTransformation(s, factor.Type);
		}
		public PriorFactor()
		{
		}
		public PriorFactor(CylaTec.TimeSeries.SimpleTS.Regression.TSDataTransformation tr)
		{
			m_instance = tr;
		}

		#region IPriorFactor Members

		ITSData IPriorFactor.Data
		{
			get { return m_instance == null ? null : new TSData(m_instance.TSData); }
		}

		CylaTec.TimeSeries.SimpleTS.Data.OperationType IPriorFactor.Type
		{
			// 0 converts to whichever OperationType has the underlying value zero.
			get { return m_instance == null ? 0 : m_instance.Type; }
		}

		void IPriorFactor.Set(ITSData data, CylaTec.TimeSeries.SimpleTS.Data.OperationType type)
		{
			// Builds a new library object from the converted data and the type; a Converse
			// obtained before this call keeps wrapping the previous one.
			m_instance = new CylaTec.TimeSeries.SimpleTS.Regression.TSDataTransformation(TSData.Create(data), type);
		}

		#endregion

		#region ITSDataTransformation Members

		ITSData ITSDataTransformation.Transform(ITSData data)
		{
			if (m_instance == null)
				return null;
			CylaTec.TimeSeries.SimpleTS.Data.TSData s = TSData.Create(data);
			if (s == null)
				return null;
			if (m_instance.Transform(s, null))
				return new TSData(s);
			return null;
		}

		ITSDataTransformation ITSDataTransformation.Converse
		{
			// Null when nothing is set, or when the library's inverse is not itself a
			// TSDataTransformation.
			get { return m_instance == null ? null : m_instance.Converse is CylaTec.TimeSeries.SimpleTS.Regression.TSDataTransformation ? new PriorFactor(m_instance.Converse as CylaTec.TimeSeries.SimpleTS.Regression.TSDataTransformation) : null; }
		}

		#endregion
	}
}
