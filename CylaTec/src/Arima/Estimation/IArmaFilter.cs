using System;
using CylaTec.Data;

namespace CylaTec.Arima.Estimation
{
	/// <summary>
	/// Filter that transforms an ARMA process into (a linear combination of) white noises.
	/// Initialize gives the length of the filtered series.
	/// </summary>
	public interface IArmaFilter
	{
		int Initialize(IArimaModel model, int length);
		void Filter(RC y, RC yf);
		double LogDeterminant { get; }
	}
}
