/*
 * Clonable read access to a single observation series: indexed values, missing flags, Count,
 * ObsCount and an InitialState array.
 */
using System;

namespace CylaTec.Ssf
{
	public interface ISsfData : ICloneable
	{
		bool HasData { get; }
		bool HasMissingValues { get; }
		bool IsMissing(int pos);
		int Count { get; }
		int ObsCount { get; }
		double this[int n] { get; }
		double[] InitialState { get; }
	}
}
