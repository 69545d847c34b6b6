/*
 * Generic contract that evaluates an SsfModel and returns a likelihood evaluation over a
 * DiffuseConcentratedLikelihood.
 */
using CylaTec.Eco.Likelihood;

namespace CylaTec.Ssf
{
    public interface ISsfAlgorithm<F> where F : ISsf
	{
		DefaultLikelihoodEvaluation<DiffuseConcentratedLikelihood> Evaluate(SsfModel<F> instance);
	}
}
