/*
 * Gives the lower-tail probability of a default Normal, the standard normal density exp(-x^2/2) /
 * sqrt(2π), and that density's derivative, which is -x times the density.
 */
using System;
using CylaTec.DStats;

namespace CylaTec.Eco.Probit
{
    public class Probit : ICumulativeDistributionFunction
    {
        public double Cdf(double x)
        {
            return m_n.Probability (x, ProbabilityType.Lower);
        }

        public double dCdf(double x)
        {
            return Math.Exp (-0.5*x*x)/c_sqrt2pi;
        }

        public double d2Cdf(double x)
        {
            return -x/c_sqrt2pi*Math.Exp (-0.5*x*x);
        }

        private Normal m_n = new Normal ();

        private const double c_sqrt2pi = 2.5066282746310007;
    }
}
