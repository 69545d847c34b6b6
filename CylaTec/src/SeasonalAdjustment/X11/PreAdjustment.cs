namespace CylaTec.SeasonalAdjustment.X11
{
	/// <summary>
	/// Base class for all pre-adjustments. Provides type safety for
	/// the pre-adjustment classes.
	/// </summary>
	public class PreAdjustment : IPreAdjustment
	{

		/// <summary>
		/// The series being adjusted. It must be set through Data before Run is called.
		/// </summary>
		internal X11Series m_data;

		public PreAdjustment()
		{
		}

		#region PreAdjustmentRegDefinition Members
		public virtual X11Series Run()
		{
			// The base class returns the series unchanged. Subclasses override this to apply their
			// correction.
			return m_data;
		}

		public X11Series Data
		{
			get { return m_data; }
			set { m_data = value; }
		}
		#endregion
	}
}
