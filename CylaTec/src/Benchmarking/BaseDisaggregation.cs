namespace CylaTec.Benchmarking
{
	/// <summary>
	/// Base class used to support the interpolation in the SSF space.
	/// </summary>
	public class BaseDisaggregation
	{
		/// <summary>
		/// The conversion factor is the number of high-frequency periods in one low-frequency
		/// period. The default is 4.
		/// </summary>
		protected int m_c = 4;

		protected BaseDisaggregation()
		{

		}

		protected BaseDisaggregation(int r)
		{
			m_c = r;
		}

		protected BaseDisaggregation(BaseDisaggregation e)
		{
			m_c = e.m_c;
		}

		public int ConversionFactor
		{
			[System.Diagnostics.DebuggerStepThrough()]
			get
			{
				return m_c;
			}
			[System.Diagnostics.DebuggerStepThrough()]
			set
			{
				m_c = value;
			}
		}
	}
}
