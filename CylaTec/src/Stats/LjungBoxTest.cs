using CylaTec.Data;

using CylaTec.DStats;

namespace CylaTec.Stats
{
	/// <summary>
	/// Provides the Ljung-Box test, and test of homogeneity and independency of 
	/// a sample. Q = n(n+2) sum(r(lag*i)^2 / (n-lag*i)), i = 1..k. Settings, p-value and
	/// degrees of freedom are those of the Box-Pierce test.
	/// </summary>
    public class LjungBoxTest : BoxPierceTest
	{
        public LjungBoxTest()
        {
        }

		/// <summary>
		/// Sums the squared autocorrelations at lags lag, 2·lag, …, k·lag, each divided by n minus
		/// its lag, and multiplies by n(n+2).
		/// </summary>
		protected override void Test() 
		{
			int k = K, lag = Lag;
			AutoCorrelations ac = OnSquares ? m_wn.AutocorrelationsOnSquares : m_wn.Autocorrelations ;
			ac.KMax = k * lag ;
			if( ac.KMax < k * lag )
			{
				m_dist = null ; 
				return ;
			}
			double[] r = ac.AC ;
			int n = m_wn.Data.Length ;
			double sum = 0 ;
			for( int i = 1 ; i <= k ; ++i )
				sum += r[lag * i - 1] * r[ lag * i - 1] / ( n - lag * i ) ;
			
			m_val = sum * n * ( n + 2 ) ;

			Chi2 dist = new Chi2() ;
			dist.DegreesofFreedom = (lag == 1) ? k - HyperParametersCount : k - 1 ;

			m_dist = dist ;
			m_type = TestType.Upper;

			m_asympt = true ;
		}
	}	
}
