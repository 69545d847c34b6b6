using CylaTec.DStats;

namespace CylaTec.Stats
{
    /// <summary>
    /// Test for normal distribution of residuals - Bowman-Shenton (skewness and kurtosis)
    /// http://en.wikipedia.org/wiki/Bowman-Shenton_test
    /// </summary>
    public class
    BowmanShentonTest : WhiteNoiseTest
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public BowmanShentonTest() : base() { }

        /// <summary>
        /// Considering len as length of regression data.
        /// Valid if len greater than 10
        /// </summary>
        public override bool IsValid { get { return m_wn != null && m_wn.Data.Length > 10; } }
        public override string Category { get { return "Normality"; } }

        /// <summary>
        /// Statistic n/6*S^2 + n/24*(K-3)^2, compared with a chi-square with 2 degrees of freedom,
        /// upper tail, asymptotic.
        /// </summary>
        protected
        override
        void
        Test()
        {
            int len = m_wn.Data.Length;
            double mu_1 = m_wn.Skewness,
                mu_2 = m_wn.Kurtosis - 3;
            // Example: n = 48, skewness 0.5, kurtosis 4 gives 48/6*0.25 + 48/24*1 = 4.
            m_val = len/6.0*mu_1*mu_1 + len/24.0*mu_2*mu_2;
            Chi2 chi2 = new Chi2();
            chi2.DegreesofFreedom = 2;

            m_dist = chi2;
            m_type = TestType.Upper;
            m_asympt = true;
        }
    }
}
