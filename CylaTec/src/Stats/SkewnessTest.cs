using System;
using CylaTec.DStats;
using CylaTec.Data;

namespace CylaTec.Stats
{
	/// <summary>
	/// Testing for skewness of the distribution.
	/// </summary>
	public class SkewnessTest : WhiteNoiseTest
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public SkewnessTest() { }
		
		/// <summary>
		/// Under normality the sample skewness is roughly normal with a standard deviation of
		/// sqrt(6/n); with n = 150 that gives an sd of 0.2. An n of 0 yields an infinite standard
		/// deviation.
		/// </summary>
		public static double CalcPValue(int n, double skewness)
		{
			Normal norm = new Normal();
			norm.Stdev = Math.Sqrt(6.0/n);

			// Two tailed test.
			return 2.0 * norm.Probability(Math.Abs(skewness), DStats.ProbabilityType.Upper);
		}

		///<summary>
		///Is valid
		///</summary>
		public override bool IsValid { get { return m_wn != null; } }
		///<summary>
		///Category is Normality.
		///</summary>
		public override String Category { get { return "Normality"; } }

		///<summary>
		///Test
		///</summary>
		protected override void Test()
		{
			// Uses the full data length, including any NaN entries, as n for the asymptotic
			// variance 6/n.
			int limit = m_wn.Data.Length;
			Normal norm = new Normal();
			norm.Stdev = Math.Sqrt(6.0/limit);

			m_dist = norm;
			m_val = m_wn.Skewness;
			m_type = TestType.TwoSided;
			m_asympt = true;
		}
	}
}
