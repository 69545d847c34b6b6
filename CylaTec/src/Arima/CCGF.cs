using System;
using CylaTec.Maths.Polynomials;
using LinearFilters = CylaTec.Maths.LinearFilters;

namespace CylaTec.Arima
{
    /// <summary>
    /// Represents a Cross-covariance generating function
    /// </summary>
    public class CCGF
    {
       private LinearFilters.RFilter m_r;
       private double   m_c=1.0;

        public CCGF(LinearModel m1, LinearModel m2) {

            LinearFilters.RFilter r1 = (LinearFilters.RFilter)m1.Filter;
            LinearFilters.RFilter r2 = (LinearFilters.RFilter)m2.Filter;

            LinearFilters.AbstractFiniteFilter m1m2_c=  new LinearFilters.FiniteFilter( r1.Numerator)
                * new LinearFilters.FiniteFilter( r2.Numerator).Mirror();

            LinearFilters.BFilter bfm1 = (LinearFilters.BFilter)r1.RBFilter.Denominator;
            LinearFilters.BFilter bfm2 = (LinearFilters.BFilter)r2.RBFilter.Denominator;
            LinearFilters.FFilter ffm1 = (LinearFilters.FFilter)r1.RFFilter.Denominator;
            LinearFilters.FFilter ffm2 = (LinearFilters.FFilter)r2.RFFilter.Denominator;

            // The combined denominator pairs the backward part of each model with the mirrored
            // forward part of the other.
            m_r = new LinearFilters.RFilter(
                m1m2_c,
                bfm1 * ffm2.Mirror(),
                ffm1 * bfm2.Mirror());

            // The weights come from normalised filters. The product is scaled by the square root
            // of the product of the two innovation variances.
            m_c = Math.Sqrt( m1.InnovationVariance * m2.InnovationVariance);
        }

        /// <summary>
        /// Constructs the Cross-covariance generating function between two
        /// arima models.
        /// The arima are specified in SBP convention.
        /// </summary>
        /// <param name="m1">Series from which to produce fcst</param>
        /// <param name="m2">Series to be forecasted</param>
        public CCGF(ArimaModel m1, ArimaModel m2)
        {

            // m2's MA and AR are mirrored, which puts the second model in forward time as the
            // cross-covariance requires.
            m_r = new LinearFilters.RFilter( 
                new LinearFilters.FiniteFilter( m1.MA) * (LinearFilters.AbstractFiniteFilter)m2.MA.Mirror(),
                                             m1.AR,
                                             m2.AR.Mirror());
            m_c = Math.Sqrt( m1.InnovationVariance * m2.InnovationVariance);
        }

        /// <summary>
        /// Prepares the CCGF.
        /// </summary>
        public void Prepare( int n, int m) { m_r.Prepare( n, m); }

        /// <summary>
        /// Get the coefficient at position k
        /// </summary>
        public double this[int k] { get { return m_r.Weight(k)*m_c; } }

        public bool HasLBound { get { return m_r.HasLBound; } }

        public bool HasUBound { get { return m_r.HasUBound; } }


        public int LBound { get { return m_r.LBound; } }

        public int UBound { get { return m_r.UBound; } }

    }
}
