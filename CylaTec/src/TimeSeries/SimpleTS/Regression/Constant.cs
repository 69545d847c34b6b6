using System;
using CylaTec.Data;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
	/// <summary>
	/// Constant regressor. Produces the value 1 for every period.
	/// </summary>
	public class Constant: AbstractSingleTSVariable, ITSRegVariable, ITSVariable, IEquatable<ITSVariable>, ICloneable
	{
		#region Constructors and destructors
		/// <summary>
		/// Creates a new constant variable
		/// </summary>
		public Constant()
		{
		}
		#endregion

		#region (Protected) overrides
		/// <summary>
		/// Fills the container with ones
		/// </summary>
		/// <param name="start">Start</param>
		/// <param name="data">reference to container</param>
		public override void Data(TSPeriod start, RC data)
		{
			// The start period is ignored; the output does not depend on dates.
			for(int i = 0; i < data.Length; ++i)
				data[i] = 1.0;
		}

		/// <summary>
		/// The component which the variable acts on
		/// </summary>
		public override ComponentType Component
		{
			get
			{
				return ComponentType.Trend;
			}
		}

		/// <summary>
		/// Creates a copy of this Object
		/// </summary>
		/// <returns>A clone, same as Object.Clone</returns>
		public override object Clone()
		{
			return new Constant();
		}

		public override bool Equals(AbstractSingleTSVariable other)
		{
			// All Constant instances compare equal, since they have no state.
			return other is Constant;
		}

		public override string Description
		{
			get
			{
				return "Constant";
			}
		}

		public override bool IsSignificant(TSDomain domain)
		{
			return true;
		}
		#endregion
	}
}
