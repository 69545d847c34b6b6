/*
 * Computes a normality statistic on the residual set m_wn by combining its skewness and kurtosis.
 * Each moment is transformed to an approximately standard normal score, and the sum of the two
 * squared scores is compared with the upper tail of a chi-square distribution with 2 degrees of
 * freedom.
 */
using System;
using CylaTec.DStats;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.Stats
{
    public class DoornikHansenTest : WhiteNoiseTest
    {
        public DoornikHansenTest()
        {
        }

        public override string Category
        {
            get
            {
                return "Normality";
            }
        }

        public override bool IsValid
        {
            get
            {
                // More than 7 values are required, matching the early return in Test, which leaves
                // the statistic unset for smaller samples.
                return (m_wn != null && m_wn.Data.Length > 7);
            }
        }
        
        protected override void Test()
        {
            double S = m_wn.Skewness;
            double n = m_wn.ObsCount;
            if (n <= 7)
                return;

            // Skewness is mapped to a z-score through an inverse hyperbolic sine, since log(y +
            // sqrt(y*y + 1)) equals asinh(y), scaled by d.
            double b2 = (3.0 * (n * n + 27 * n - 70) * (n + 1) * (n + 3)) / ((n - 2) * (n + 5) * (n + 7) * (n + 9));
            double w2 = -1 + Math.Sqrt(2 * (b2 - 1));
            double d = 1 / Math.Sqrt(0.5 * Math.Log(w2));
            double y = S * Math.Sqrt((w2 - 1) * (n + 1) * (n + 3) / (12 * (n - 2)));
            double zs2 = d * Math.Log(y + Math.Sqrt(y * y + 1));
            // Kurtosis
            double K = m_wn.Kurtosis;
            // The kurtosis score uses a cube-root transform. Its mean and variance depend on n,
            // and through a and b also on the squared skewness.
            double s = (n - 3) * (n + 1) * (n * n + 15 * n - 4);
            double E = (n - 2) * (n + 5) * (n + 7) * (n * n + 27 * n - 70) / (6 * s);
            double VAR = (n - 7) * (n + 5) * (n + 7) * (n * n + 2 * n - 5) / (6 * s);
            double c = (n + 5) * (n + 7) * (n * n * n + 37 * n * n + 11 * n - 313) / (12 * s);
            double a = E + VAR * S * S;
            double b = 2 * c * (K - 1 - S * S);
            double zk = Math.Sqrt(a * 9) * (Math.Pow(b / (2 * a), 1.0 / 3.0) - 1 + 1 / (9 * a));
            // A large value of either score raises the statistic, which is why the test is
            // upper-tailed and asymptotic.
            m_val = zs2 * zs2 + zk * zk;
            m_dist = new Chi2() { DegreesofFreedom = 2 };
            m_type = TestType.Upper;
            m_asympt = true;
        }
    }
}
