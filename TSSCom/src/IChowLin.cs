/*
 * COM contract for Chow-Lin temporal disaggregation. It offers options for the constant, trend,
 * zero initialization, aggregation type and Ro, and three Process overloads that differ in how
 * regressors or the target domain are given. Results are read afterwards as coefficients,
 * likelihood, residuals, and the disaggregated series with its standard error.
 */
using System.Runtime.InteropServices;

namespace TSSCom
{
	[ComVisible(true)]
	public interface IChowLin
	{
		bool UseConst
		{
			get; set;
		}
		bool UseTrend
		{
			get; set;
		}
		bool UseZeroInitialization
		{
			get; set;
		}
		CylaTec.TimeSeries.TSAggregationType AggregationType
		{
			get; set;
		}
		bool Process(ITSData y, IDeterministicComponent x);
		bool Process(ITSData y, int freq, int nfcasts);
		bool Process(ITSData y, ITSDomain domain);
		double Ro
		{
			get; set;
		}
		double RoStdError
		{
			get;
		}
		bool EstimateRo
		{
			get; set;
		}
		ICoefficientEstimation Coefficient(int idx);
		ILikelihoodStatistics Likelihood
		{
			get;
		}
		int CoefficientsCount
		{
			get;
		}
		IResiduals Residuals
		{
			get;
		}
		ITSData DisaggregatedSeries
		{
			get;
		}
		ITSData DisaggregatedSeriesStdError
		{
			get;
		}
	}
}
