using System;
using CylaTec.Ssf;

namespace CylaTec.Eco.Likelihood
{
	/// <summary>
	/// Computes likelihoods from the results of a filter.
	/// </summary>
	public static class LikelihoodEvaluation
	{
		/// <summary>
		/// Fills the diffuse likelihood with a prediction error decomposition: the observations
		/// are the regular prediction errors plus the diffuse ones, which are lost for the
		/// estimation of the variance.
		/// </summary>
		/// <param name="dped">The prediction error decomposition.</param>
		/// <param name="ll">The likelihood (output).</param>
		public static void Evaluate(DiffusePredictionErrorDecomposition dped, DiffuseLikelihood ll)
		{
			int nd = dped.DiffuseCount;
			ll.Set(dped.SsqErr, dped.LogDeterminant, dped.DiffuseLogDeterminant, dped.ObsCount + nd, nd);
			if (dped.HasResiduals)
				ll.SetRes(dped.Residuals(true));
		}
	}
}
