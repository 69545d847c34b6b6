using System;
using CylaTec.Data;

namespace CylaTec.Benchmarking.Denton
{
	/// <summary>
	/// Penalty function of the Denton method: the quadratic form of (A'A) on the differences
	/// between the benchmarked and the original series
	/// </summary>
	public interface IPenaltyFunction
	{
		int Dim { get; }
		/// <summary>
		/// Element (i, j) of the inverse of the penalty matrix
		/// </summary>
		double InvA(int i, int j);
		double Penalty(RC r);
	}
}
