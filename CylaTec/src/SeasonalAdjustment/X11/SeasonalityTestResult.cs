using CylaTec.DStats;

namespace CylaTec.SeasonalAdjustment.X11
{
	/// <summary>
	/// Summary description for SeasonalityTestResult.
	/// </summary>
	public class SeasonalityTestResult
	{
		private double m_ssr;
		private double m_ssm;
		private int m_dfm;
		private int m_dfr;

		public SeasonalityTestResult()
		{
		}

		public SeasonalityTestResult(double SSM, int dfm, double SSR, int dfr)
		{
			m_ssm = SSM;
			m_ssr = SSR;
			m_dfm = dfm;
			m_dfr = dfr;
		}

		/// <summary>
		/// Inter-Periods sum of squares
		/// </summary>
		public double SSM
		{
			get
			{
				return m_ssm;
			}
			set
			{
				m_ssm = value;
			}
		}

		/// <summary>
		/// Residual sum of squares
		/// </summary>
		public double SSR
		{
			get
			{
				return m_ssr;
			}
			set
			{
				m_ssr = value;
			}
		}

		/// <summary>
		/// Inter-Periods Degrees of freedom
		/// </summary>
		public int DFInterPeriod
		{
			get
			{
				return m_dfm;
			}
			set
			{
				m_dfm = value;
			}
		}

		/// <summary>
		/// Residual degress of freedom
		/// </summary>
		public int DFResidual
		{
			get
			{
				return m_dfr;
			}
			set
			{
				m_dfr = value;
			}
		}

		public double F_Value
		{
			get
			{
				// F = (SSM/dfm)/(SSR/dfr). No guard: zero dfm gives infinity or NaN, and zero SSR
				// gives infinity.
				return (m_ssm/(double)m_dfm) * (m_dfr/m_ssr);
			}
		}

		/// <summary>
		/// returns P(F > F_Value)
		/// </summary>
		public double Probability
		{
			get
			{
				// Computed again on every read. A new F distribution is built each time from the
				// current degrees of freedom.
				double f = this.F_Value;
				F fstat = new F();
				fstat.DFNum = m_dfm;
				fstat.DFDenom = m_dfr;
				return fstat.Probability(f, ProbabilityType.Upper);
			}
		}
	}
}
