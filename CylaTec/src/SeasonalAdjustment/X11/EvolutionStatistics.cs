namespace CylaTec.SeasonalAdjustment.X11
{
	/// <summary>
	/// Statistics on the lagged changes of a series: for each lag 1..frequency (index lag-1),
	/// the average change, the average absolute change and the standard deviation of the changes.
	/// </summary>
	public class EvolutionStatistics
	{
		private double[] m_avg, m_absavg, m_stddev;

		public EvolutionStatistics()
		{
		}

		public double[] Average
		{
			get { return m_avg; }
			set { m_avg = value; }
		}

		public double[] AbsoluteAverage
		{
			get { return m_absavg; }
			set { m_absavg = value; }
		}

		public double[] StdDev
		{
			get { return m_stddev; }
			set { m_stddev = value; }
		}
	}
}
