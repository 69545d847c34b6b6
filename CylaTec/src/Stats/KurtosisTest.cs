/*
 * Tests whether a sample's kurtosis fits normality, using an asymptotic normal law with mean 3 and
 * standard deviation sqrt(24/n).
 */
using System;
using CylaTec.DStats;

namespace CylaTec.Stats
{
    public class KurtosisTest : WhiteNoiseTest
    {
        public KurtosisTest() { }

        /// <summary>
        /// Two-sided p-value: twice the Normal's upper tail at |kurtosis - 3|, with the standard
        /// deviation set to sqrt(24/n), which is 0.5 for n = 96.
        /// </summary>
        public static double CalcPValue(int n, double kurtosis)
        {
            Normal nml = new Normal();
            nml.Stdev = Math.Sqrt(24.0 / n);
            return 2 * nml.Probability(Math.Abs(kurtosis - 3), ProbabilityType.Upper);
        }

        public override bool IsValid
        {
            get { return m_wn != null; }
        }

        public override string Category
        {
            get { return "Normality"; }
        }

        protected override void Test()
        {
            int n = m_wn.Data.Length;
            Normal nml = new Normal();
            nml.Mean = 3;
            nml.Stdev = Math.Sqrt(24.0 / n);
            this.m_dist = nml;
            this.m_val = m_wn.Kurtosis;
            this.m_type = TestType.TwoSided;
            this.m_asympt = true;
        }
    }
}
