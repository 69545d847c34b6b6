using CylaTec.DStats;

namespace CylaTec.Stats
{
	/// <summary>
	/// Base structure for all test of settings
	/// </summary>
	public abstract class WhiteNoiseTest: Test
	{
		#region Members
		internal WhiteNoiseStatistics m_wn= null;
		#endregion 
		#region Constructors
		/// <summary>
		/// default constructor
		/// </summary>
		protected WhiteNoiseTest()
		{
		}
		#endregion 
		#region properties
		/// <summary>
		/// gets or sets a reference to an instance of WhiteNoiseStatistics
		/// setting recalculates the test immediately
		/// </summary>
		public WhiteNoiseStatistics WhiteNoise
		{
			set
			{
				m_wn = value;
				// The test reruns straight away. The value must not be null, because Test
				// dereferences it.
				Test();
			}
			get
			{
				return m_wn;
			}
		}
		/// <summary>
		/// returns test category: randomness etc
		/// </summary>
		public abstract string Category
		{
			get;
		}
		#endregion 
		#region methods
		protected abstract void Test();
		#endregion
		
	}
}
