using System;
using CylaTec.DStats;
using CylaTec.Maths;
using CylaTec.Maths.Matrices;

namespace CylaTec.Stats
{
	/// <summary>
	/// Execute a test about a population mean, null hypothesis assume that the sample is drawn 
	/// from a population with a specified mean, a given standard deviation and wether it follows (asympotically) a normal law, or
	/// with a specified mean, an unknown standard devation and wether it follows a T-law.
	/// </summary>
	public class MeanTest : Test
	{
		private double m_mean;
		private double m_stdev;

    public MeanTest()
    {
    }

	   
		/// <summary>
		/// Specific a sample with a mean mean, and std dev stdev that is distributed following a normal law, test that this normal law has an expected mean value of expectedMean
		/// </summary>
    public void PopulationMean(BasicStatistics bs, double expectedMean, double stdev, TestType alternative)
    {				
	    // Standard error of the mean: for stdev 2 and 16 observations this gives 0.5.
	    m_stdev   = (stdev/Math.Sqrt(bs.ObsCount));
	    m_val = ( bs.Average - expectedMean) / m_stdev; 
      m_dist = new Normal();
      m_type = alternative;
			m_asympt = false;
			m_mean = expectedMean;
    }
			
		/// <summary>
		/// With no known deviation, the sample deviation is used, and the statistic follows a T law
		/// with n-1 degrees of freedom.
		/// </summary>
		public void PopulationMean(BasicStatistics bs, double expectedMean, TestType alternative)
		{				
	    m_stdev   = (bs.Stdev/Math.Sqrt(bs.ObsCount));
	    m_val = ( bs.Average - expectedMean) / m_stdev; 
			T t = new T();
			t.DegreesofFreedom = bs.ObsCount - 1;
      m_dist = t;
      m_type = alternative;
			m_asympt = false;
			m_mean = expectedMean;
		}

    public double ExpectedMean
    {
      get
      {
        return m_mean;
      }
    }

    public double Stdev
    {
      get
      {
        return m_stdev;
      }
    }

    
	}
}
