namespace CylaTec.DStats
{
	public class Interval : IInterval
	{
		private double m_r0;
		private double m_r1;

		public Interval()
		{
		}

		public Interval(double r0, double r1)
		{
			m_r0 = r0;
			m_r1 = r1;
		}

		#region Properties

		public double LBound
		{
			get { return m_r0; }
			set { m_r0 = value; }
		}

		public double UBound
		{
			get { return m_r1; }
			set { m_r1 = value; }
		}

		public double Length
		{
			get { return m_r1 - m_r0; }
		}

		public bool IsValid
		{
			// Equal bounds count as valid, with zero length.
			get { return m_r1 >= m_r0; }
		}

		public bool IsEmpty
		{
			// Returns true when the bounds are equal, so an interval with differing bounds reports false.
			get { return m_r0 == m_r1; }
		} 
		#endregion
	}
}
