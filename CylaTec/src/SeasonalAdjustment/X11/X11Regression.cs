/*
 * Base for the calendar regressions: holds the matrix Z, the pseudo-data Y, the calendar tools and
 * a result object that Calc in each subclass fills. The virtual day-count members forward to the
 * calendar tools, so a subclass can replace the counts Calc feeds into Y.
 */
using CylaTec.Maths.Matrices;

namespace CylaTec.SeasonalAdjustment.X11
{
	/// <summary>
	/// Summary description for X11Regression.
	/// </summary>
	internal abstract class X11Regression : IXRegression
	{
		internal Matrix m_Z;
		internal double[] m_Y;
		internal CalendarEffectTools.CalcYValue m_cy;
		internal CalendarEffectTools m_cet;

		internal abstract void Calc(X11Series xs, System.Collections.ArrayList al, CalendarEffectTools.CalcYValue cy);

		/// <summary>
		/// Created with the instance so Calc can fill it directly.
		/// </summary>
		internal CalendarRegression m_cr = new CalendarRegression();

		#region IXRegression Members

		public X11Regression()
		{
		}

		public X11Regression(CalendarEffectTools cet)
		{
			m_cet = cet;
		}

		public Matrix RegressionMatrix
		{
			get
			{
				return m_Z;
			}
		}

		public double[] Y
		{
			get
			{
				return m_Y;
			}
		}

		public CalendarRegression Result
		{
			get
			{
				return m_cr;
			}
		}

		public virtual double MeanDay(int idx)
		{
			return m_cet.MeanDays(idx);
		}

		public virtual double TotalDays(int idx)
		{
			return m_cet.TotalDays(idx);
		}

		public virtual double LeapDays
		{
			get
			{
				return m_cet.LeapDays;
			}
		}

		public virtual double LeapMean
		{
			get
			{
				return m_cet.LeapMean;
			}
		}

		#endregion
	}
}
