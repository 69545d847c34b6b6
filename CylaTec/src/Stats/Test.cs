using System;
using CylaTec.DStats;

namespace CylaTec.Stats
{

	/// <summary>
	/// Base structure for all test calculations
	/// </summary>
	public class Test
	{
		#region Internal data members
		internal IDistribution m_dist;
		internal double m_val;
		internal TestType m_type;
		internal bool m_asympt;
		/// <summary>
		/// Default threshold of 1%. IsSignificant compares the p-value against it.
		/// </summary>
		internal double m_significancethreshold = 0.01;
		#endregion 
		#region Constructors
		/// <summary>
		/// default constructor, used from deriving classes only
		/// </summary>
		protected Test()
		{
		}
		/// <summary>
		/// fully specified constructor
		/// </summary>
		/// <param name="dist">stat underlying distribution</param>
		/// <param name="val">computed expected value</param>
		/// <param name="type">type of test, lower, upper, two-sided</param>
		/// <param name="asymptotical">asymptotical or not (true or false)</param>
		public Test(IDistribution dist, double val, TestType type, bool asymptotical)
		{
			m_dist  = dist;
			m_val   = val;
			m_type  = type;
			m_asympt = asymptotical;
		}
		#endregion 
		#region properties
		/// <summary>
		/// determines whether if all parameters are present and calculations can be done
		/// </summary>
		public virtual bool IsValid 
		{
			get
			{
				return m_dist != null;
			}
		}
		/// <summary>
		/// gets underlying distribution
		/// </summary>
		public IDistribution Distribution
		{
			get
			{
				return m_dist;
			}
		}
		/// <summary>
		/// gets otb evaluated expected calue of a stat
		/// </summary>
		public double Value
		{
			get
			{
				return m_val;
			}
		}
		/// <summary>
		/// gets the p-value
		/// </summary>
		public double PValue
		{
			get
			{
				try
				{
					switch (m_type)
					{
						case TestType.TwoSided:
						{
							// A two-sided p-value doubles the tail on the side of the expectation
							// where the value lies. That only holds for a symmetric distribution,
							// so anything else is rejected.
							if (!m_dist.IsSymmetrical)
							{
								throw new StatException("misspecified test");
							}
							double exp = m_dist.Expectation;
							return 2*m_dist.Probability(m_val, (m_val < exp ? ProbabilityType.Lower : ProbabilityType.Upper));
						}
						case TestType.Lower:
						{
							return m_dist.Probability(m_val, ProbabilityType.Lower);
						}
						case TestType.Upper:
						{
							return m_dist.Probability(m_val, ProbabilityType.Upper);
						}
						
						default:
							// An unknown test type gives -1 as a sentinel, not a probability.
							return -1;
					}
				}
				catch (BaseException)
				{
					// Library failures, including the misspecified-test exception, turn into NaN.
					// NaN is never below the threshold, so IsSignificant is then false.
					return double.NaN;
				}

			}
		}
		/// <summary>
		/// determines whether test is asymptotical, not very useful info
		/// </summary>
		public bool IsAsymptotical
		{
			get
			{
				return m_asympt;
			}
		}
		/// <summary>
		/// gets or sets significance threshold, last action will stand
		/// </summary>
		public double SignificanceThreshold
		{
			get
			{
				return m_significancethreshold;
			}
			set
			{
				m_significancethreshold = value;
			}
		}
		/// <summary>
		/// gets the test type
		/// </summary>
		public TestType Type
		{
			get
			{
				return m_type;
			}
		}
		/// <summary>
		/// is significant
		/// </summary>
		public bool IsSignificant
		{
			get
			{
				// Strict comparison: a p-value equal to the threshold is not significant.
				return PValue < SignificanceThreshold; 
			}
		}
		#endregion 
		
	}
}
