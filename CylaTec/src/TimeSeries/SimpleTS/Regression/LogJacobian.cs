/*
 * Holds a settable log-Jacobian Value with a start and end index fixed at construction.
 */
namespace CylaTec.TimeSeries.SimpleTS.Regression
{
	public class LogJacobian
	{
		public double Value;
		private int m_start;
		private int m_end;

		public LogJacobian(int start, int end)
		{
			m_start = start;
			m_end = end;
		}

		public int Start
		{
			get { return m_start; }
		}

		public int End
		{
			get { return m_end; }
		}
	}
}
