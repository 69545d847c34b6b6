/*
 * Clonable multivariate data access in which missing flags, counts and values are all indexed by
 * variable v.
 */
using System;

namespace CylaTec.Ssf.Multivariate
{
	public interface IMSsfData:ICloneable
	{
		int VarsCount { get; }
		bool HasData { get; }
		bool IsMissing(int v, int pos);
		int Count(int v);
		int ObsCount(int v);
		double this[int v, int pos] { get; }
		double[] InitialState { get; }
	}
}
