namespace CylaTec.SeasonalAdjustment.X11{
	/// <summary>
	/// EasterEffect
	/// <para>Class used to regress easter effects based on the X-12 ARIMA program by the U.S. Census Bureau.</para>
	/// </summary>
	public class baseEasterEffect{
		/// <summary>
		/// A is the March coefficient
		/// </summary>
		internal double m_a;
		/// <summary>
		/// B is the April coefficient
		/// </summary>
		internal double m_b;
		internal int m_firstyear;
		internal int m_ny;
		/// <summary>
		/// True when the first calendar year of the series is left out of the m_ny years.
		/// </summary>
		internal bool m_dfy;
		internal X11Series m_series;
		/// <summary>
		/// Coefficient for March
		/// </summary>
		public double A{
			get{
				return m_a;
			}
		}
		/// <summary>
		/// Coefficient for April
		/// </summary>
		public double B{
			get{
				return m_b;
			}
		}

		internal bool m_bMulti = true;
		public virtual bool Multiplicative{
			get{
				return m_bMulti;
			}
			set{
				m_bMulti=value;
			}
		}
		/// <summary>
		/// Complete set of data that this class's calculations are based on
		/// </summary>
		public X11Series Series{
			get{
				return m_series;
			}
			set{
				m_series = value;
				m_ny = m_series.NYears;
				m_firstyear = m_series.FirstPeriod.Year;
				m_dfy = false;
				// When the series starts after March, the first year lacks the March/April pair
				// and is dropped.
				if(m_series.Start > 3){
					// forget the first year
					m_ny--;
					m_firstyear++;
					// Records that the first year was dropped, so output writing skips it as well.
					m_dfy = true;
				}
				// When the series ends before March, the last year has no March or April value and
				// is dropped.
				if(m_series.End < 3){
					// forget the last year
					m_ny--;
				}
			}
		}
		public baseEasterEffect(){
		}
	}
}
