using System;

namespace CylaTec.Arima.Estimation
{
	/// <summary>
	/// Estimation of regression models with arima noises
	/// </summary>
	public interface IRegArimaProcessor<S>
		where S : class, IArimaModel
	{
		RegArimaEstimation<S> Process(RegArimaModel<S> regs);
		RegArimaEstimation<S> Optimize(RegArimaModel<S> regs);
	}
}
