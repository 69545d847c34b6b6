using System;

namespace CylaTec.Benchmarking.Cholette
{
	/// <summary>
	/// Covariance between the positions i and j of the high-frequency series
	/// </summary>
	public interface IVariance
	{
		double V(int i, int j);
	}
}
