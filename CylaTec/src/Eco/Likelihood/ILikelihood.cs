/*
 * Read-only view of likelihood results: log-likelihood, factor, sum of squared errors, sigma, N
 * and residuals.
 */
namespace CylaTec.Eco.Likelihood
{
    public interface ILikelihood
    {
        double LogLikelihood { get; }
        double Factor { get; }
        double SsqErr { get; }
        double Sigma { get; }

        int N { get; }

        double[] Residuals { get; }
    }
}
