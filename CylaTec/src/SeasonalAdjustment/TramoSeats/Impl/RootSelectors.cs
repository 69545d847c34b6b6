using System;
using CylaTec.Maths;
using CylaTec.Maths.Polynomials;

namespace CylaTec.SeasonalAdjustment.TramoSeats.Impl
{
    /// <summary>
    /// Selects the trend-cycle roots of an autoregressive polynomial: the real positive roots
    /// whose inverse modulus is at least Bound (a unit root at frequency 0 always qualifies).
    /// </summary>
    public class TCSelector : AbstractRootSelector
    {
        private double m_bound = 0.5;
        private double m_eps = 1e-6;

        public TCSelector() { }

        /// <summary>
        /// Minimum inverse modulus of a real positive root assigned to the trend-cycle.
        /// </summary>
        public double Bound
        {
            get { return m_bound; }
            set { m_bound = value; }
        }

        public override bool Accept(Complex root)
        {
            if (Math.Abs(root.Im) > m_eps || root.Re <= 0)
                return false;
            return 1.0 / root.Abs() >= m_bound;
        }
    }

    /// <summary>
    /// Selects the seasonal roots of an autoregressive polynomial: the roots whose frequency lies
    /// within the tolerance (in radians) of a seasonal frequency 2*pi*k/freq, k = 1..freq/2.
    /// </summary>
    public class SeasSelector : AbstractRootSelector
    {
        private int m_freq;
        private double m_tol;

        public SeasSelector(int freq, double tolerance)
        {
            m_freq = freq;
            m_tol = tolerance;
        }

        public int Frequency { get { return m_freq; } }

        public double Tolerance { get { return m_tol; } }

        public override bool Accept(Complex root)
        {
            double arg = Math.Abs(root.Arg());
            for (int k = 1; k <= m_freq / 2; ++k)
            {
                double sf = 2 * Math.PI * k / m_freq;
                if (Math.Abs(arg - sf) <= m_tol)
                    return true;
            }
            return false;
        }
    }
}
