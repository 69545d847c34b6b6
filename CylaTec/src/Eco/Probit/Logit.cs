/*
 * Gives the logistic function 1 / (1 + e^-x) and its first two derivatives. At x = 0 these are
 * 0.5, 0.25 and 0.
 */
using System;

namespace CylaTec.Eco.Probit
{
    public class Logit : ICumulativeDistributionFunction
    {
        public double Cdf(double x)
        {
            double ex = Math.Exp (-x);
            return 1.0 / (1.0 + ex);
        }


        public double dCdf(double x)
        {
            double ex = Math.Exp (-x);
            double t = 1.0 + ex;
            return ex/(t*t);
        }

        public double d2Cdf(double x)
        {
            double ex = Math.Exp (-x);
            double t = 1.0 + ex;
            return ex*(ex - 1.0)/(t*t*t);
        }

    }
}
