using CylaTec.Data;
using CylaTec.Maths;
using CylaTec.Maths.Matrices;

using CylaTec.DStats;

namespace CylaTec.Stats
{
	/// <summary>
	/// Provides the box pierce test, and test of homogeneity and independency of 
	/// a sample.  
	/// </summary>
    public class BoxPierceTest : WhiteNoiseTest
	{

		// members that hold state
		private bool m_bsquare = false;    // type of autocorrelation 
		private int m_hp = 0 ;              // hyperparameters
		private int m_lag = 1 ;             // lag 
		private int m_k = 12 ;              // number of autocorrelations 


        public BoxPierceTest()
        {
        }

        /// <summary>
        /// p-value from the upper tail of a chi-square with k - np degrees of freedom.
        /// </summary>
        public static double CalcPValue(int np, int k, double lb)
        {
            Chi2 chi = new Chi2();
            chi.DegreesofFreedom = k - np;
            return chi.Probability(lb, ProbabilityType.Upper);
        }

		/// <summary>
		/// CATEGORY property
		/// </summary>
        public override string Category
        {
            get { return (m_bsquare) ? "Homogeneity" : "Independence"; }
        }

		/// <summary>
		/// VALID property means, that the test has been calculated and the values are valid
		/// </summary>
        public override bool IsValid
        {
            get { return (m_dist != null); }
        }

		/// <summary>
		/// ONSQUARES property indicates if the bp test is on the white noise or 
		/// its squares.
		/// </summary>
		public bool OnSquares
		{
			get { return m_bsquare ; }
			// Changing a setting re-runs the test immediately once data is present. The same holds
			// for K, Lag and HyperParametersCount.
			set
			{
				if( value != m_bsquare )
				{
					m_bsquare = value;
					if(m_wn != null)
						Test();
				}
			}
		}

		/// <summary>
		/// K
		/// </summary>
		public int K
		{
			get { return m_k ; }
			set { if( m_k != value ) { m_k = value ; if(m_wn != null) Test(); } }
		}

		/// <summary>
		/// LAG
		/// </summary>
		public int Lag
		{
			get { return m_lag ; }
			set { if( m_lag != value ) { m_lag = value ; if(m_wn != null) Test(); } }
		}

		/// <summary>
		/// HYPERPARAMETERSCOUNT
		/// </summary>
		public int HyperParametersCount
		{
			get { return m_hp ; }
			set { if( m_hp != value ) { m_hp = value ; if(m_wn != null) Test(); } }
		}

		/// <summary>
		/// Sums the squared autocorrelations at lags lag, 2·lag, …, k·lag and multiplies by n. For
		/// example, with k = 12 and lag = 1, lags 1 to 12 are used.
		/// </summary>
		protected override void Test() 
		{
			AutoCorrelations ac = (m_bsquare) ? m_wn.AutocorrelationsOnSquares : m_wn.Autocorrelations ;
			ac.KMax = m_k * m_lag ;
			// If fewer autocorrelations are available than requested, the result is marked invalid
			// by clearing the distribution.
			if( ac.KMax < m_k * m_lag )
			{
				m_dist = null ; 
				return ;
			}
			double[] r = ac.AC ;
			int n = m_wn.Data.Length ;
			double sum = 0 ;
			for( int i = 1 ; i <= m_k ; ++i )
				sum += r[m_lag * i - 1] * r[ m_lag * i - 1] ;
			
			m_val = sum * n ;

			Chi2 dist = new Chi2() ;
			// Hyperparameters are subtracted only when lag is 1. Any other lag uses k - 1 degrees
			// of freedom.
			dist.DegreesofFreedom = (m_lag == 1) ? m_k - m_hp : m_k - 1 ;

			m_dist = dist ;
			m_type = TestType.Upper;

			m_asympt = true ;
		}
	}	
}
