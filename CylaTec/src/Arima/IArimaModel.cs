using System;
using CylaTec.Maths.LinearFilters;

namespace CylaTec.Arima
{
	/// <summary>
	/// Arima model: AR(B) * D(B) y(t) = MA(B) e(t)
	/// </summary>
	public interface IArimaModel : ILinearModel
	{
		BFilter AR { get; }
		BFilter StationaryAR { get; }
		BFilter NonStationaryAR { get; }
		BFilter MA { get; }
		int ARCount { get; }
		int StationaryARCount { get; }
		int NonStationaryARCount { get; }
		int MACount { get; }
		RBFilter PsiWeights { get; }
		RBFilter PiWeights { get; }

		/// <summary>
		/// Removes the non stationary part of the model; the unit roots are multiplied into ur (if not null)
		/// </summary>
		IArimaModel DoStationary(BFilter ur);
		void Normalize();
	}
}
