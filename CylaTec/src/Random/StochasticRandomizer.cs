namespace CylaTec.Random
{
    /// <summary>
    /// This class is a RandomEngine wrapper that implements random(normal, T, ...) 
    /// algorithms using random engine.
    /// </summary>
    [System.CLSCompliant(false)]
    public class StochasticRandomizer
    {
        /// <summary>
        /// base random engine (linear etc.)
        /// </summary>
        private RandomEngine m_engine;

        /// <summary>
        /// This constructor make it's own internal xorshift random engine.
        /// </summary>
        public StochasticRandomizer()
        {
            m_engine = new XorshiftRNG();
        }

        /// <summary>
        /// This constructor init this class to use random engine 'engine'.
        /// </summary>
        public StochasticRandomizer(RandomEngine engine)
        {
            m_engine = engine;
        }

        /// <summary>
        /// Gets or sets internal random engine (for example linear congruential,
        /// xorshift etc)
        /// </summary>
        public RandomEngine Engine
        {
            get
            {
                return m_engine;
            }
            set
            {
                m_engine = value;
            }
        }

        /// <summary>
        /// Normal distribution with mean = 0, standard deviation = 1 (Box-Muller method)
        /// </summary>
        public double Normal()
        {
            double v1, v2, s;
            do
            {
                v1 = 2.0 * m_engine.NextDouble() - 1.0;
                v2 = 2.0 * m_engine.NextDouble() - 1.0;
                // Pairs are redrawn until they fall inside the unit circle and away from zero, so
                // Log(s) / s stays finite.
                s = v1 * v1 + v2 * v2;
            } while (s >= 1.0 || s < 1.0e-30);

            s = System.Math.Sqrt((-2.0 * System.Math.Log(s)) / s);
            v1 = v1 * s;
            // Only one of the two variates is returned; v2 is discarded.
            return v1;
        }

        /// <summary>
        /// Normal distribution with specify mean and stdev
        /// </summary>
        public double Normal(double mean, double stdev)
        {
            return this.Normal() * stdev + mean;
        }

        /// <summary>
        /// chi2 distribution using normal distribution
        /// </summary>
        public double Chi2(int degreesoffreedom)
        {
            double chi = 0.0;
            // Sum of squared standard normals. Zero degrees of freedom give 0.
            for (int i = 0; i < degreesoffreedom; ++i)
            {
                double x = Normal();
                chi += x * x;
            }
            return chi;
        }

        /// <summary>
        /// T distribution using normal distribution
        /// </summary>
        public double T(int degreesoffreedom)
        {
            // degreesoffreedom must be positive; zero gives 0 / 0.
            return Normal() / System.Math.Sqrt(Chi2(degreesoffreedom) / degreesoffreedom);
        }

        /// <summary>
        /// F distribution using normal distribution
        /// </summary>
        public double F(int dfnum, int dfdenom)
        {
            // Numerator and denominator use independent draws, and both counts must be positive.
            return ((Chi2(dfnum) / dfnum) / (Chi2(dfdenom) / dfdenom));
        }

        /// <summary>
        /// uniform distribution using base engine
        /// </summary>
        public double Uniform(double a, double b)
        {
            return a + (m_engine.NextDouble() * (b - a));
        }
    }
}
