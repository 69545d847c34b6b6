/*
 * Holds a first year and two arrays of initial and final values. Code in the assembly fills the
 * internal fields, and the properties expose the arrays by reference.
 */
namespace CylaTec.SeasonalAdjustment.X11
{
	public class MobileStandardDeviations
	{
		internal int m_year;
		internal double [] m_initial;
		internal double [] m_final;

		public MobileStandardDeviations()
		{ }

		public int FirstYear
		{
			get { return m_year; }
		}

		public double [] InitialValues
		{
			get { return m_initial; }
		}

		public double [] FinalValues
		{
			get { return m_final; }
		}
	}
}
