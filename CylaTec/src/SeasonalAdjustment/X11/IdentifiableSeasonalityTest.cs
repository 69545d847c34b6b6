/*
 * Classifies seasonality as identifiable, probably absent or absent, using the stable F statistic
 * FS, the moving F statistic FM, the p-values of both and a Kruskal-Wallis p-value, each compared
 * with an adjustable acceptance level.
 */
using System;

namespace CylaTec.SeasonalAdjustment.X11
{
	/// <summary>
	/// Summary description for IdentifiableSeasonalityTest.
	/// </summary>
	public class IdentifiableSeasonalityTest
	{
		private double m_fs;
		private double m_fm;
		private double m_pfs;
		private double m_pfm;
		private double m_pkw;

		// defaults
		private double m_thfs = 0.001;
		private double m_thfm = 0.05;
		private double m_thkw = 0.001;

		public IdentifiableSeasonalityTest()
		{
		}

		/// <param name="FS">F-statistick for stability (pooled-par-month)</param>
		public IdentifiableSeasonalityTest(double FS, double probFS, double FM, double probFM, double probKW)
		{
			m_fs = FS;
			m_fm = FM;
			m_pfs = probFS;
			m_pfm = probFM;
			m_pkw = probKW;
		}

		public ISR_VALUE Check()
		{
			// Without significant stable seasonality (p at or above 0.001 by default), seasonality
			// is ruled absent at once.
			if (m_pfs >= m_thfs)
			{
				return ISR_VALUE.ISR_NONE;
			}

			// Moving seasonality counts as present when its p-value is below the FM
			// threshold.
			bool bisrPresent = m_pfm < m_thfm;

			// Worked example: FS 10 and FM 2 give na 0.7 and nb 0.6; with moving seasonality
			// present, sqrt(0.65) is about 0.81, below 1, so the check goes on to the
			// Kruskal-Wallis step.
			double na = 7.0 / m_fs;
			double nb = 3.0 * m_fm / m_fs;

			if (bisrPresent)
			{
				double aa = System.Math.Sqrt( (na+nb) / 2.0 );
				if (aa >= 1)
					return ISR_VALUE.ISR_NONE;
			}

			if ((na >= 1) || (nb >= 1))
			{
				return ISR_VALUE.ISR_PROBNONE;
			}

			if (m_pkw >= m_thkw)
			{
				return ISR_VALUE.ISR_PROBNONE;
			}

			return ISR_VALUE.ISR_IDENT;
		}

		/// <summary>
		/// Overwrites the stored statistics before checking, so later calls to Check() reuse these
		/// values.
		/// </summary>
		public ISR_VALUE Check(double FS, double probFS, double FM, double probFM, double probKW)
		{
			m_fs = FS;
			m_fm = FM;
			m_pfs = probFS;
			m_pfm = probFM;
			m_pkw = probKW;

			return Check();
		}

		public double FSAcceptanceLevel
		{
			get
			{
				return m_thfs;
			}
			set
			{
				m_thfs = value;
			}
		}

		public double FMAcceptanceLevel
		{
			get
			{
				return m_thfm;
			}
			set
			{
				m_thfm = value;
			}
		}

		public double KWAcceptanceLevel
		{
			get
			{
				return m_thkw;
			}
			set
			{
				m_thkw = value;
			}
		}
	}
}
