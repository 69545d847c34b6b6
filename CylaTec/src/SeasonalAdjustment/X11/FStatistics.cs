namespace CylaTec.SeasonalAdjustment.X11
{
	/// <summary>
	/// Average duration of run (average length of the runs of changes with the same sign) of the
	/// seasonally adjusted series, the irregular, the trend-cycle and the MCD smoothed series.
	/// </summary>
	public class AverageCycleLength
	{
		private double[] m_data;

		/// <param name="data">Values in the order: seasonally adjusted, irregular, trend-cycle, MCD</param>
		public AverageCycleLength(double[] data)
		{
			m_data = data;
		}

		public double SeasonallyAdjusted
		{
			get { return m_data[0]; }
		}

		public double Irregular
		{
			get { return m_data[1]; }
		}

		public double TrendCycle
		{
			get { return m_data[2]; }
		}

		public double MCD
		{
			get { return m_data[3]; }
		}
	}

	/// <summary>
	/// Relative contributions (in percent) of the components to the variance of the stationary
	/// part of the series (table F2F).
	/// </summary>
	public class VarianceContributions
	{
		private double[] m_data;

		/// <param name="data">Values in the order: irregular, trend-cycle, seasonal, prior adjustment, trading days, total</param>
		public VarianceContributions(double[] data)
		{
			m_data = data;
		}

		public double Irregular
		{
			get { return m_data[0]; }
		}

		public double TrendCycle
		{
			get { return m_data[1]; }
		}

		public double Seasonal
		{
			get { return m_data[2]; }
		}

		public double PreAdjustment
		{
			get { return m_data[3]; }
		}

		public double TradingDays
		{
			get { return m_data[4]; }
		}

		public double Total
		{
			get { return m_data[5]; }
		}
	}

	/// <summary>
	/// The quality statistics M1 to M11. When the series is too short, M8 to M11 are not
	/// computed (Terminated).
	/// </summary>
	public class QualityTestResults
	{
		private bool m_terminated, m_excludeM6, m_mimicDemetra;
		private double[] m_data;

		public QualityTestResults(bool terminated)
		{
			m_terminated = terminated;
		}

		public bool Terminated
		{
			get { return m_terminated; }
		}

		/// <summary>
		/// M6 is not relevant (user-defined seasonal filter)
		/// </summary>
		public bool ExcludeM6
		{
			get { return m_excludeM6; }
			set { m_excludeM6 = value; }
		}

		/// <summary>
		/// M1 to M11
		/// </summary>
		public double[] Data
		{
			get { return m_data; }
			set { m_data = value; }
		}

		public bool MimicDemetra
		{
			get { return m_mimicDemetra; }
			set { m_mimicDemetra = value; }
		}
	}
}
