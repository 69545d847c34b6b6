/*
 * Supplies a distribution function and its first two derivatives for discrete models.
 */
namespace CylaTec.Eco.Probit
{
    public interface ICumulativeDistributionFunction
    {
        double Cdf(double x);
        double dCdf(double x);
        double d2Cdf(double x);
    }
}
