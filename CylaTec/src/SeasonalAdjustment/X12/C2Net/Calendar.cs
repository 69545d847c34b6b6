namespace CylaTec.SeasonalAdjustment.X12.C2Net
{
	/// <summary>
	/// Summary description for Calendar.
	/// </summary>
	internal class Calendar
	{
		internal Calendar()
		{
		}

		/// <summary>
		/// X12 Easter Duration handling. The duration is set when the
		/// series is set up, based on the EasterType attribute in the specification
		/// </summary>
		internal int EasterDuration
		{
			get
			{
				return m_edur;
			}
			set
			{
				// A zero value is ignored, so a previously set duration is kept.
				if(value != 0)
				{
					m_edur = value;
				}
			}
		}

		/// <summary>
		/// Retrieves whether the series has an EasterRegression or not
		/// </summary>
		internal bool HasEaster
		{
			get
			{
				return m_beaster;
			}
		}

		/// <summary>
		/// The number of Trading effects available
		/// </summary>
		internal int TDCount
		{
			get
			{
				if(null != m_td)
					return m_td.Length;
				return 0;
			}
		}

		/// <summary>
		/// Retrieves easter coefficient, standard error and t-statistic
		/// </summary>
		internal Coeff Easter
		{
			get
			{
				return m_easter;
			}
		}

		internal Coeff TD(int td)
		{
			return m_td[td];
		}
		
		/// <summary>
		/// Retrieves number of Other (non-regARIMA outliers) variables
		/// </summary>
		internal int OthersCount
		{
			get
			{
				if(m_others != null)
					return m_others.Length;
				return 0;
			}
		}

		/// <summary>
		/// Retrieves the others coefficient, standard error and t-statistic
		/// </summary>
		/// <param name="o">The index to find a coefficient for</param>
		internal Coeff Other(int o)
		{
			return m_others[o];
		}
		
		/// <summary>
		/// p points to ntd triples of value, standard error and t-statistic, read in that order.
		/// </summary>
		unsafe internal void SetTD(double* p, int ntd)
		{
			m_td = new Coeff[ntd];
			for(int i =0; i < ntd; ++i)
			{
				m_td[i].val = *p++;
				m_td[i].se = *p++;
				m_td[i].tstat = *p++;
			}
		}

		unsafe internal void SetOthers(double* p, int nothers)
		{
			m_others = new Coeff[nothers];
			for(int i = 0; i < nothers; ++i)
			{
				m_others[i].val = *p++;
				m_others[i].se = *p++;
				m_others[i].tstat = *p++;
			}
		}

		unsafe internal void SetEaster(double* p)
		{
			// Setting any Easter values marks the series as having Easter regression.
			m_beaster = true;
			m_easter.val = *p++;
			m_easter.se = *p++;
			m_easter.tstat = *p++;
		}

		private bool m_beaster = false;
		private int m_edur0, m_edur1, m_edur;
		private Coeff m_easter;
		private Coeff[] m_td = null;
		private Coeff[] m_others = null;
	}
}
