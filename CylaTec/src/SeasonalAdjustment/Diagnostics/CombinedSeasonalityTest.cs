/*
 * Classifies whether a series has identifiable seasonality. The constructor runs a Kruskal-Wallis
 * test and the stable and evolutive seasonality tests on the same series. Summary combines their
 * p-values and statistics, compared against three adjustable levels, into None, ProbablyNone or
 * Present.
 */
using System;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.SeasonalAdjustment.Diagnostics
{
	public class CombinedSeasonalityTest
	{
		// Stable Seasonality
		private SeasonalityTest m_stable;

		// Evolutive Seasonality
		private SeasonalityTest m_evolutive;

		// Kruskal Wallis
		private KruskalWallisTest m_kwtest;

		/// <summary>
		/// Default levels: 0.1% for stable seasonality, 5% for moving seasonality and 0.1% for
		/// Kruskal-Wallis.
		/// </summary>
		private double m_thfs = 0.001;
		private double m_thfm = 0.05;
		private double m_thkw = 0.001;

		public CombinedSeasonalityTest(TSData ts, bool mul)
		{
			m_kwtest = new KruskalWallisTest(ts);
			m_stable = SeasonalityTest.StableSeasonality(ts);
			m_evolutive = SeasonalityTest.EvolutiveSeasonality(ts, mul);
		}

		#region Properties

		public SeasonalityTest StableSeasonality
		{
			get { return m_stable; }
		}

		public KruskalWallisTest NonParametricTestForStableSeasonality
		{
			get { return m_kwtest; }
		}

		public SeasonalityTest EvolutiveSeasonality
		{
			get { return m_evolutive; }
		} 
		#endregion

		#region Summary

		public IdentifiableSeasonality Summary
		{
			get
			{
				double pvs = m_stable.PValue;
				double pvm = m_evolutive.PValue;

				// Example: with stable F = 14 and moving F = 2, f1 = 0.5 and f2 ≈ 0.43. If moving
				// seasonality is significant, f = sqrt(0.464) ≈ 0.68, which is below 1. Both
				// ratios are below 1, so the result is Present when the Kruskal-Wallis p-value is
				// below 0.001.
				if (pvs >= m_thfs)
					return IdentifiableSeasonality.None;
				bool test = pvm < m_thfm;

				// A stable value of zero makes these ratios infinite, which leads to None or
				// ProbablyNone.
				double f1 = 7.0/m_stable.Value;
				double f2 = 3.0*m_evolutive.Value/m_stable.Value;

				if (test)
				{
					double f = Math.Sqrt((f1 + f2)/2);
					if (f >= 1) 
						return IdentifiableSeasonality.None;
				}

				if (f1 >= 1 || f2 >= 1)
					return IdentifiableSeasonality.ProbablyNone;

				if (m_kwtest.PValue >= m_thkw)
					return IdentifiableSeasonality.ProbablyNone;

				return IdentifiableSeasonality.Present;
			}
		} 
		#endregion

		#region Customization

		public double StableSeasonalityAcceptanceLevel
		{
			get { return m_thfs; }
			set { m_thfs = value; }
		}

		public double MovingSeasonalityAcceptanceLevel
		{
			get { return m_thfm; }
			set { m_thfm = value; }
		}

		public double NonParametricAcceptanceLevel
		{
			get { return m_thkw; }
			set { m_thkw = value; }
		} 
		#endregion
	}
}
