
/*
 * Holds the settings for one X11 seasonal adjustment run: additive or multiplicative mode, monthly
 * or quarterly frequency, outlier thresholds, the trend, seasonal and Henderson filters, a priori
 * trading-day weights and the input series. Several setters keep related fields in step. Switching
 * mode swaps the normalizer, outlier corrector, growth computer and mean level together. Changing
 * frequency rebuilds the trend and Henderson filters. The Multiplicative setter does not touch the
 * series, so the series' XBar reflects the mode in force when Data or XBar was last assigned; set
 * the mode before the data.
 */
namespace CylaTec.SeasonalAdjustment.X11
{
	#region Execution parameters...

	public class ExecutionParameters
	{
		internal bool m_bMul = true, m_bX11, m_bStrike;
		internal int m_iFreq = 12;
		internal double m_dLower = 1.5, m_dUpper = 2.5;
		internal X11Series m_A1, m_B1;
		internal bool m_bTD = true, m_bUserFilter;
		internal IFilter m_trendfilter = FilterFactory.TrendFilter(12);
		internal IFilter m_seasfilter = FilterFactory.MakeSymmetricFilter(3,3);
		internal IFilter m_seasfilter2 = FilterFactory.MakeSymmetricFilter(3,3);
		internal IFilter m_seasfilter3 = FilterFactory.MakeSymmetricFilter(3,5);
		internal IFilter m_Henderson = new HendersonFilter(13);
		internal bool m_bAutoHenderson = true, m_bApriori;
		/// <summary>
		/// Seven weights summing to 7, the same total that the AprioriTD setter rescales any user
		/// array to.
		/// </summary>
		internal double[] m_apriori = new double[] {1,1,1,1,1,1,1};
		internal bool m_bTotalAdjust = true;
		internal double m_delta = 1.0e-7;
		/// <summary>
		/// Neutral level of the series: 1.0 in multiplicative mode and 0.0 in additive mode, as the
		/// Multiplicative setter assigns.
		/// </summary>
		internal double m_xbar = 1.0;
		internal INormalizer m_nrm = new MultiplicativeNormalizer();
		internal IOutlierCorrector m_moc = new MultiplicativeOutlierCorrector();
		internal IGrowthComputer m_growth = new MultiplicativeGrowthComputer();


		public ExecutionParameters()
		{
		}

		/// <summary>
		/// Value fields are copied, but filters, series, the a priori array and the strategy
		/// objects are shared references. Editing a filter's coefficients or the a priori array
		/// through one instance is seen by the other.
		/// </summary>
		public ExecutionParameters Clone()
		{
			ExecutionParameters ep = new ExecutionParameters();
			ep.m_bMul = this.m_bMul;
			ep.m_bX11 = this.m_bX11;
			ep.m_iFreq = this.m_iFreq;
			ep.m_dLower = this.m_dLower;
			ep.m_dUpper = this.m_dUpper;
			ep.m_bTD = this.m_bTD;
			ep.m_bStrike = this.m_bStrike;
			ep.m_trendfilter = this.m_trendfilter;
			ep.m_seasfilter = this.m_seasfilter;
			ep.m_seasfilter2 = this.m_seasfilter2;
			ep.m_seasfilter3 = this.m_seasfilter3;
			ep.m_Henderson = this.m_Henderson;
			ep.m_bAutoHenderson = this.m_bAutoHenderson;
			ep.m_apriori = this.m_apriori;
			ep.m_bApriori = this.m_bApriori;
			ep.m_A1 = this.m_A1;
			ep.m_B1 = this.m_B1;
			ep.m_bUserFilter = this.m_bUserFilter;
			ep.m_bTotalAdjust = this.m_bTotalAdjust;
			ep.m_delta = this.m_delta;
			ep.m_xbar = this.m_xbar;
			ep.m_nrm = this.m_nrm;
			ep.m_moc = this.m_moc;
			ep.m_growth = this.m_growth;

			return ep;
		}

		public void ResetHendersonFilter()
		{
			// Uses 13 terms for monthly data and 5 otherwise, the same rule the Frequency setter
			// applies.
			m_Henderson = new HendersonFilter(m_iFreq==12 ? 13 : 5);
			m_bAutoHenderson = true;
		}

		public void ResetSeasonalFilter()
		{
			// Each s3x3 or s3x5 access builds a fresh filter, so the three fields end up holding
			// distinct objects.
			m_seasfilter = FilterFactory.s3x3;
			m_seasfilter2 = FilterFactory.s3x3;
			m_seasfilter3 = FilterFactory.s3x5;
			m_bUserFilter = false;
		}

		public bool Multiplicative
		{
			get
			{
				return m_bMul;
			}
			set
			{
				// Returning early keeps the existing normalizer, corrector and growth objects when
				// the mode does not change.
				if (value == m_bMul)
					return;

				if ((m_bMul = value) == true)
				{
					m_nrm = new MultiplicativeNormalizer();
					m_moc = new MultiplicativeOutlierCorrector();
					m_growth = new MultiplicativeGrowthComputer();
					m_xbar = 1.0;
				}
				else
				{
					m_nrm = new AdditiveNormalizer();
					m_moc = new AdditiveOutlierCorrector();
					m_growth = new AdditiveGrowthComputer();
					m_xbar = 0.0;
				}
			}
		}

		public bool X11
		{
			get
			{
				return m_bX11;
			}
			set
			{
				m_bX11 = value;
			}
		}

		public int Frequency
		{
			get
			{
				return m_iFreq;
			}
			set
			{
				// Only 4 and 12 are accepted; any other value throws and leaves every setting
				// untouched.
				switch (value)
				{
					case 4 :
					case 12 :
					{
						// Re-setting the same frequency keeps hand-set filters. A real change
						// overwrites the trend and Henderson filters but leaves m_bAutoHenderson
						// as it was.
						if (m_iFreq != value)
						{
							m_iFreq = value;
							m_trendfilter = FilterFactory.TrendFilter(m_iFreq);
							m_Henderson = new HendersonFilter(m_iFreq==12 ? 13 : 5);
						}
						break;
					}
					default :
						throw new X11Exception("X11 accepts Monthly and Quarterly data only");
				}
			}
		}


		public X11Series Data
		{
			get
			{
				return m_B1;
			}
			set
			{
				m_B1 = value;
				// Uses the mode flag rather than m_xbar, so an XBar set earlier is replaced by 1
				// or 0 here.
				m_B1.XBar = m_bMul ? 1 : 0;
			}
		}

		public X11Series RawData
		{
			get
			{
				return m_A1;
			}
			set
			{
				m_A1 = value;
			}
		}


		public double LowerTreshold
		{
			get
			{
				return m_dLower;
			}
			set
			{
				m_dLower = value;
			}
		}

		public double UpperTreshold
		{
			get
			{
				return m_dUpper;
			}
			set
			{
				m_dUpper = value;
			}
		}


		public bool TradingDayRegression
		{
			get
			{
				return m_bTD;
			}
			set
			{
				m_bTD = value;
			}
		}

		public IFilter TrendCycleFilter
		{
			get
			{
				return m_trendfilter;
			}
			set
			{
				m_trendfilter = value;
			}
		}

		public IFilter SeasonalityFilter
		{
			get
			{
				return m_seasfilter;
			}
		}

		public IFilter SeasonalityFilter2
		{
			get
			{
				return m_seasfilter2;
			}
		}

		/// <summary>
		/// Same effect as SetUserDefinedFilter: one filter for all three stages, and the
		/// user-defined flag is raised.
		/// </summary>
		public void SetSeasonalityFilters(IFilter filter)
		{
			m_seasfilter = filter;
			m_seasfilter2 = filter;
			m_seasfilter3 = filter;
			m_bUserFilter = true;
		}

		public void SetSeasonalityFilters(IFilter filter1, IFilter filter2, IFilter filter3)
		{
			m_seasfilter = filter1;
			m_seasfilter2 = filter2;
			m_seasfilter3 = filter3;
			m_bUserFilter = true;
		}

		/// <summary>
		/// Unlike the public setters, this one does not raise the user-defined flag.
		/// </summary>
		internal void SetSeasonalityFilter2(IFilter f)
		{
			m_seasfilter2 = f;
		}

		public IFilter SeasonalityFilter3
		{
			get
			{
				return m_seasfilter3;
			}
		}

		public void SetUserDefinedFilter(IFilter f)
		{
			m_seasfilter = f;
			m_seasfilter2 = f;
			m_seasfilter3 = f;
			m_bUserFilter = true;
		}

		public bool UserDefinedFilter
		{
			get
			{
				return m_bUserFilter;
			}
		}

		public bool AutoHenderson
		{
			get
			{
				return m_bAutoHenderson;
			}
		}

		public IFilter HendersonFilter
		{
			get
			{
				return m_Henderson;
			}
			set
			{
				m_Henderson = value;
				// A hand-set filter clears the auto flag; ResetHendersonFilter restores both.
				m_bAutoHenderson = false;
			}
		}

		public bool StrikeCorrection
		{
			get
			{
				return m_bStrike;
			}
			set
			{
				m_bStrike = value;
			}
		}

		public double[] AprioriTD
		{
			get
			{
				return m_apriori;
			}
			set
			{
				// The array is stored without copying and is rescaled in place so its entries sum
				// to 7.
				if (value.Length != 7)
					throw new X11Exception("The algorithm needs 7 a priori values");
				m_apriori = value;
				m_bApriori = true;
				double sum = 0;
				for (int i=0; i < m_apriori.Length; i ++)
					sum += m_apriori[i];
				// Example: {2,1,1,1,1,1,1} sums to 8, so each entry is scaled by 7/8, giving 1.75
				// and six entries of 0.875.
				if (sum != 7)
				{
					sum = 7/sum;
					for (int i=0; i < m_apriori.Length; i ++)
						m_apriori[i] *= sum;
				}
			}
		}

		public bool HasAprioriTD
		{
			get
			{
				return m_bApriori;
			}
		}

		public bool AdjustAnnualTotals
		{
			get
			{
				return m_bTotalAdjust;
			}
			set
			{
				m_bTotalAdjust = value;
			}
		}

		public double Delta
		{
			get
			{
				return m_delta;
			}
			set
			{
				m_delta = value;
			}
		}

		public INormalizer Normalizer
		{
			get
			{
				return m_nrm;
			}
		}

		public IOutlierCorrector OutlierCorrector
		{
			get
			{
				return m_moc;
			}
		}

		public IGrowthComputer GrowthComputer
		{
			get
			{
				return m_growth;
			}
		}

		public double XBar
		{
			get
			{
				return m_xbar;
			}
			set
			{
				m_xbar = value;
				// The value reaches the series only if one is already assigned; a series assigned
				// later gets 1 or 0 from the Data setter instead.
				if (m_B1 != null)
					m_B1.XBar = m_xbar;
			}
		}
	}

	#endregion


}
