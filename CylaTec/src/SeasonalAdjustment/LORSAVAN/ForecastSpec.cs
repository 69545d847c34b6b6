using System;

namespace CylaTec.SeasonalAdjustment.LORSAVAN {
	/// <summary>
	/// Forecasts and backcasts of the regARIMA model: number of leads and backcasts, observations
	/// excluded at the end of the series before forecasting, and coverage probability of the
	/// forecast intervals. The defaults are 12 leads, no backcasts, no exclusion and 0.95.
	/// </summary>
	[Serializable]
	public class ForecastSpec : ICloneable {
		public const int DEF_MAXLEAD = 12;
		public const double DEF_PROBABILITY = 0.95;

		public ForecastSpec() { }
		public ForecastSpec(ForecastSpec spec) {
			m_maxlead = spec.m_maxlead;
			m_maxback = spec.m_maxback;
			m_exclude = spec.m_exclude;
			m_probability = spec.m_probability;
		}

		/// <summary>Number of forecasts.</summary>
		public int MaxLead { get { return m_maxlead; } set { m_maxlead = value; } }

		/// <summary>Number of backcasts.</summary>
		public int MaxBack { get { return m_maxback; } set { m_maxback = value; } }

		/// <summary>Number of observations excluded at the end of the series.</summary>
		public int Exclude { get { return m_exclude; } set { m_exclude = value; } }

		/// <summary>Coverage probability of the forecast intervals.</summary>
		public double Probability { get { return m_probability; } set { m_probability = value; } }

		public object Clone() {
			return new ForecastSpec(this);
		}

		public bool Equals(ForecastSpec other) {
			return other != null && m_maxlead == other.m_maxlead && m_maxback == other.m_maxback
				&& m_exclude == other.m_exclude && m_probability == other.m_probability;
		}

		public static bool Equals(ForecastSpec l, ForecastSpec r) {
			if (Object.ReferenceEquals(l, r)) return true;
			return l != null && l.Equals(r);
		}

		private int m_maxlead = DEF_MAXLEAD;
		private int m_maxback;
		private int m_exclude;
		private double m_probability = DEF_PROBABILITY;
	}
}
