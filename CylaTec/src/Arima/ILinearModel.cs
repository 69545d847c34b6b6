using System;
using CylaTec.Maths.LinearFilters;

namespace CylaTec.Arima
{
	/// <summary>
	/// Linear model: a rational filter applied to a white noise of a given variance
	/// </summary>
	public interface ILinearModel : ICloneable
	{
		IRFilter Filter { get; }
		Double InnovationVariance { get; }
		bool IsStationary { get; }
		bool IsInvertible { get; }
		bool IsNull { get; }
		Spectrum Spectrum { get; }
		ACGF ACGF { get; }
	}
}
