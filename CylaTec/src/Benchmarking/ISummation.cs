using System;
using CylaTec.Data;
using CylaTec.Maths.Matrices;
using CylaTec.Benchmarking.Cholette;
using CylaTec.Benchmarking.Denton;

namespace CylaTec.Benchmarking
{
	/// <summary>
	/// Summation (aggregation) operator B from a high-frequency series of length Dim to SDim
	/// low-frequency totals.
	/// </summary>
	public interface ISummation
	{
		/// <summary>
		/// Length of the high-frequency series
		/// </summary>
		int Dim { get; }
		/// <summary>
		/// Number of aggregated (low-frequency) values
		/// </summary>
		int SDim { get; }
		/// <summary>
		/// (B x)[i] for a low-frequency vector x, at high-frequency position i
		/// </summary>
		double Bx(int i, RC x);
		/// <summary>
		/// (B' z)[i]: aggregate i of the high-frequency vector z
		/// </summary>
		double Btz(int i, RC z);
		/// <summary>
		/// B' V B for the given variance
		/// </summary>
		Matrix BAB(IVariance var);
		/// <summary>
		/// B' InvA B for the given penalty function
		/// </summary>
		Matrix BXB(IPenaltyFunction fn);
	}
}
