/*
 * Holds one shared StochasticRandomizer behind a lazily created instance, so callers reach a
 * single random engine and its state through Instance().Rnd.
 */
namespace CylaTec.Random
{
    class SingletonRandomGenerator
    {
        /// <summary>
        /// instance
        /// </summary>
        static private SingletonRandomGenerator g_t = null;

        /// <summary>
        /// internal singleton
        /// </summary>
        private StochasticRandomizer m_sr;

        private SingletonRandomGenerator()
        {
            if (m_sr == null)
            {
                m_sr = new StochasticRandomizer();
            }
        }

        /// <summary>
        /// standart singleton class instancer
        /// </summary>
        static public SingletonRandomGenerator Instance()
        {
            // Created on the first call; later calls return the same object.
            if (g_t == null)
            {
                g_t = new SingletonRandomGenerator();
            }
            return g_t;
        }

        public StochasticRandomizer Rnd
        {
            get
            {
                return m_sr;
            }
        }
    }
}
