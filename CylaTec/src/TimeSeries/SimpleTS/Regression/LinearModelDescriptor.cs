using CylaTec.Maths;
using CylaTec.Data;
using CylaTec.Arima;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.TimeSeries.SimpleTS;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
	/// <summary>
	/// Describes a linear model.
	/// </summary>
	public class LinearModelDescriptor
	{
		/// <summary>
		/// A plain holder with no validation; either property may be null.
		/// </summary>
		private DeterministicComponent m_deterministicComponent;
		
		/// <summary>
		/// Gets or sets the deterministic component of the linear model
		/// </summary>
		public DeterministicComponent DeterministicComponent
		{
			get { return m_deterministicComponent; }
			set { m_deterministicComponent = value; }
		}
		
		/// <summary>
		/// The series is stored by reference, and no copy is made.
		/// </summary>
		private Series m_y;

		/// <summary>
		/// Gets or sets the time series to analyze
		/// </summary>
		public Series Y
		{
			get { return m_y; }
			set { m_y = value; }
		}
		

		/// <summary>
		/// Default constructor
		/// </summary>
		public LinearModelDescriptor()
		{
		}
	}
}
