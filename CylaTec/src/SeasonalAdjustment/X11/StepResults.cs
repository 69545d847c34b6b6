using System;
using System.Collections.Generic;

namespace CylaTec.SeasonalAdjustment.X11
{
	/// <summary>
	/// Tables of one step of the X11 algorithm, kept by name in the order they were added.
	/// Adding a table under an existing name replaces it.
	/// </summary>
	public abstract class X11StepResults
	{
		private string m_title;
		private List<string> m_names = new List<string>();
		private Dictionary<string, X11Series> m_tables = new Dictionary<string, X11Series>();

		protected X11StepResults(string title)
		{
			m_title = title;
		}

		/// <summary>
		/// Description of the step
		/// </summary>
		public string Title
		{
			get { return m_title; }
		}

		/// <summary>
		/// Stores a table; the series receives the name and the description.
		/// </summary>
		public void Add(string name, X11Series xs, string description)
		{
			if (xs != null)
			{
				xs.Name = name;
				xs.Description = description;
			}
			if (!m_tables.ContainsKey(name))
				m_names.Add(name);
			m_tables[name] = xs;
		}

		/// <summary>
		/// The table stored under the name, or null
		/// </summary>
		public X11Series Table(string name)
		{
			X11Series xs;
			m_tables.TryGetValue(name, out xs);
			return xs;
		}

		/// <summary>
		/// Names of the tables, in the order they were added
		/// </summary>
		public string[] TableNames
		{
			get { return m_names.ToArray(); }
		}

		/// <summary>
		/// Removes all the tables
		/// </summary>
		public virtual void Flush()
		{
			m_names.Clear();
			m_tables.Clear();
		}
	}

	/// <summary>
	/// Results of steps B and C (outliers and calendar effects)
	/// </summary>
	public class StepBCResults : X11StepResults
	{
		internal double m_ic;
		internal CalendarRegression m_tdreg;
		internal SeasonalityTestResult m_sr;
		private Dictionary<string, MobileStandardDeviations> m_msd = new Dictionary<string, MobileStandardDeviations>();

		public StepBCResults(string title)
			: base(title)
		{
		}

		public void AddMobileStdDev(string name, MobileStandardDeviations msd)
		{
			m_msd[name] = msd;
		}

		/// <summary>
		/// I/C ratio used to choose the Henderson filter (only with automatic choice)
		/// </summary>
		public double ICRatio
		{
			get { return m_ic; }
		}

		/// <summary>
		/// Trading-day regression (null when no regression is done)
		/// </summary>
		public CalendarRegression TDRegression
		{
			get { return m_tdreg; }
		}

		public override void Flush()
		{
			base.Flush();
			m_msd.Clear();
			m_tdreg = null;
			m_sr = null;
			m_ic = 0;
		}
	}

	/// <summary>
	/// Results of step D (final tables) and of the seasonality tests
	/// </summary>
	public class StepDResults : X11StepResults
	{
		internal double m_ic, m_gic, m_globrms;
		internal int m_rmsrounds;
		internal RMSTable m_rms, m_globalrms;
		internal SeasonalityTestResult m_sr, m_est, m_diffst, m_diff3st;
		internal KruskalWallisResult m_kwr;

		public StepDResults()
			: base("Step D : Final estimation of the different components")
		{
		}

		/// <summary>
		/// I/C ratio of D7
		/// </summary>
		public double ICRatio
		{
			get { return m_ic; }
		}

		/// <summary>
		/// I/C ratio of D12
		/// </summary>
		public double GlobalICRatio
		{
			get { return m_gic; }
		}

		/// <summary>
		/// Moving seasonality ratios on the whole series
		/// </summary>
		public RMSTable MRSTable
		{
			get { return m_rms; }
		}

		/// <summary>
		/// Moving seasonality ratios on the complete years
		/// </summary>
		public RMSTable GlobalMSRTable
		{
			get { return m_globalrms; }
		}

		public SeasonalityTestResult StableSeasonality
		{
			get { return m_sr; }
		}

		public SeasonalityTestResult EvolutiveSeasonality
		{
			get { return m_est; }
		}

		public override void Flush()
		{
			base.Flush();
			m_ic = m_gic = m_globrms = 0;
			m_rmsrounds = 0;
			m_rms = m_globalrms = null;
			m_sr = m_est = m_diffst = m_diff3st = null;
			m_kwr = null;
		}
	}

	/// <summary>
	/// Results of step E (components corrected for extreme values, annual totals)
	/// </summary>
	public class StepEResults : X11StepResults
	{
		internal AnnualTotalReport m_atr1, m_atr2;

		public StepEResults()
			: base("Step E : Components modified for large extreme values")
		{
		}

		public override void Flush()
		{
			base.Flush();
			m_atr1 = m_atr2 = null;
		}
	}

	/// <summary>
	/// Results of step F (summary measures and quality statistics)
	/// </summary>
	public class StepFResults : X11StepResults
	{
		internal double[] m_mcd, m_ac;
		internal LaggedData m_absavg, m_basestats, m_contributions;
		internal AverageCycleLength m_cyclelength;
		internal VarianceContributions m_varcont;
		internal QualityTestResults m_q;
		internal double m_ic, m_is;

		public StepFResults()
			: base("Step F : Summary measures")
		{
		}

		/// <summary>
		/// Average absolute changes of the components, by span (table F2B)
		/// </summary>
		public LaggedData F2B
		{
			get { return m_absavg; }
		}

		/// <summary>
		/// Relative contributions of the components to the variance (table F2F)
		/// </summary>
		public VarianceContributions F2F
		{
			get { return m_varcont; }
		}

		/// <summary>
		/// Months (quarters) for cyclical dominance: the span that follows the last span where
		/// the I/C ratio is at least 1 (1 if none), at most 6 and at most the frequency.
		/// </summary>
		public int MCD
		{
			get
			{
				int last = -1;
				for (int i = m_mcd.Length - 1; i >= 0; --i)
					if (m_mcd[i] >= 1.0)
					{
						last = i + 2;
						break;
					}
				if (last == -1)
					return 1;
				return Math.Min(last, Math.Min(6, m_mcd.Length));
			}
		}

		/// <summary>
		/// Global I/S ratio (moving seasonality ratio)
		/// </summary>
		public double RatioIS
		{
			get { return m_is; }
		}

		public override void Flush()
		{
			base.Flush();
			m_mcd = m_ac = null;
			m_absavg = m_basestats = m_contributions = null;
			m_cyclelength = null;
			m_varcont = null;
			m_q = null;
			m_ic = m_is = 0;
		}
	}
}
