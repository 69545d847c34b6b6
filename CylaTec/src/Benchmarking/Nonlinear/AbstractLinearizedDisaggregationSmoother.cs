/*
 * Supplies the smoothing step of the linearized disaggregation loop. Each call wraps the current
 * linearized model in a disaggregation model with conversion length m_c and smooths the modified
 * observations, with no regressors. It returns the smoothed states, which Calc compares with the
 * previous ones and relinearizes around.
 */
using CylaTec.Data;
using CylaTec.Ssf;
using CylaTec.Ssf.ExtendedSsf;
using CylaTec.Benchmarking.Ssf;

namespace CylaTec.Benchmarking.Nonlinear
{
	/// <summary>
	/// Summary description for AbstractLinearizedDisaggregationSmoother.
	/// </summary>
	public abstract class AbstractLinearizedDisaggregationSmoother<S, T> : AbstractLinearizedDisaggregationAlgorithm<S, T> where S : class, INonLinearSsf where T:class, ISsf
	{
		#region Private fields

		private bool m_dsmoother = true;

		#endregion



		#region Ctor

		protected AbstractLinearizedDisaggregationSmoother(RC y, int conv, S nlssf) : base(y, conv, nlssf)
		{
		}

		protected AbstractLinearizedDisaggregationSmoother(AbstractLinearizedDisaggregationSmoother<S, T> alg) : base(alg)
		{
		}

		#endregion

		#region Protected;

		protected override RCStorage Iterate()
		{
			Disaggregation<T> dis = new Disaggregation<T>(m_c, m_lssf);
			SsfRefData ssfData = new SsfRefData(ModifiedObservations, new RC());

			if (m_dsmoother)
			{
				DisturbanceSmoother algorithm = new DisturbanceSmoother();
				algorithm.Ssf = dis;
				// A failed pass returns null, which makes Calc report failure.
				if (! algorithm.Process(ssfData))
				{
					return null;
				}
				// The disturbance smoother's smoothed states become the next iterate.
				SmoothingResults sr = algorithm.CalcSmoothedStates();
				return sr.SmoothedStates;
			}
			else
			{
				Smoother sms = new Smoother();
				sms.Ssf = dis;
				SmoothingResults sr = new SmoothingResults(true, false);
				sms.Process(ssfData, sr);
				return sr.SmoothedStates;
			}

		}


		#endregion

		// inherited
	}
}
