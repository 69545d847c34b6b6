/*
 * Runs test for randomness on the non-missing values of the attached white-noise statistics:
 * values at or above the mean, or the median, count as plus and the rest as minus. Test compacts
 * the data and resets counts, then counts plus and minus values, runs and runs per length, then
 * turns them into either a normal statistic on the number of runs or a chi-square statistic on run
 * lengths. Changing UseMean redoes all three steps, while changing Kind only recomputes the
 * statistic from the stored counts.
 */
using System;
using CylaTec.DStats;

namespace CylaTec.Stats
{
	/// <summary>
	/// Summary description for TestofRuns.
	/// </summary>
	public class TestofRuns: WhiteNoiseTest
	{
		#region Internal data members
		private double				m_ref;
		private int					m_p;
		private int					m_m;
		private int					m_r;
		private int[]				m_nr;
		private RunsTestKind		m_kind;
		private double[]			m_wnc;
		private bool				m_bMean = true;
		#endregion Internal data members
		public TestofRuns()
		{
		}
		#region properties
		/// <summary>
		/// Test the data only if the the length is more the 10, otherwise the number of observations and significance is not enough for reasonable validation
		/// </summary>
		public override bool IsValid
		{
			get
			{
				return m_wn != null && m_wn.Data.Length-m_wn.MissingValuesCount > 10;
			}
		}
		public override string Category
		{ 
			get
			{
				return "Randomness";
			}
		}
		public bool UseMean
		{
			get
			{
				return m_bMean;
			}
			set
			{
				if (m_bMean != value)
				{
					m_bMean = value;
					Test();
				}
			}
		}

		/// <summary>
		/// resetting recalculates test using new procedure
		/// </summary>
		public RunsTestKind Kind
		{
			get
			{
				return m_kind;
			}
			set
			{
				if (m_kind != value)
				{
					m_kind = value;
					if (m_wnc != null) UpdateResults();
				}
			}
		}
		#endregion 
		#region methods

		public int RunsCount(int length)
		{
			if (length <= 0) return m_r;
			
			return m_nr[length-1];
		}

		public int PCount
		{
			get
			{
				return m_p;
			}
		}

		public int MCount
		{
			get
			{
				return m_m;
			}
		}

		protected override void Test()
		{
			Prepare();
			Races();
			UpdateResults();
		}

		protected void UpdateResults()
		{
			if (m_kind == RunsTestKind.Number)
			{
				TestNumber();
			}
			else
			{
				TestLength();
			}
		}
		protected void TestNumber()
		{
			double n = (double)m_wnc.Length;
			double v = (double)m_m * (double)m_p;
			
			// Example: n 10 with 5 plus and 5 minus gives an expected 6 runs and variance
			// 2000/900, about 2.22, so 4 runs give z of about -1.34.
			double e = 1.0 + 2.0 * v / n;
			double dev = 2.0 * v * ( 2.0 * v  - n) / (n * n * (n - 1.0));
			// The floor keeps the division finite when one side is empty, since m or p of zero
			// makes the variance zero.
			if (dev < 1e-9) dev = 1e-9;
			
			Normal dist = new Normal();
			m_dist = dist;
			m_val = ((double)m_r-e) / System.Math.Sqrt(dev);
			m_type = TestType.TwoSided;
			m_asympt = true;
		}
		
		protected void TestLength()
		{
			int n = m_wnc.Length;
			double v = 0.0;
			double df = (double)m_p;
			double dm = (double)m_m;
			double r;
			double e = (double)m_p / (double)n;
			double em = (double)m_m / (double)n;

			double num = (double)n / ( (double)m_p/(double)m_m + (double)m_m/(double)m_p );

			double ek = em;
			double rk = e;

			for (int k=0;k<n;k++)
			{
				ek *= e;
				rk *= em;

				// Expected number of runs of length k+1: ek holds em times e to the power k+1 and
				// rk holds e times em to the power k+1.
				r = num * (ek + rk);

				if (m_nr[k] == 0)
				{
                    // An empty cell contributes (0-r)²/r, which is r.
                    v += r;
				}
				else
				{
					if (r != 0)
					{
						v += (((double)m_nr[k]-r) / r) * ((double)m_nr[k]-r);
					}
					else
					{
						v += 999999.0;
					}
				}
			}

			Chi2 dist = new Chi2();
			dist.DegreesofFreedom = n;
			m_dist = dist;
			m_val = v;
			m_type = TestType.Upper;
			m_asympt = true;
		}		
		protected void Races()
		{
			int n = m_wnc.Length;
			if (n == 0) return;
			bool isresidperiod = (m_wnc[0] >= m_ref);
			if (isresidperiod)
			{
				m_p++;
			}
			else
			{
				m_m++;
			}
			// Example: + + - + + + gives p 5, m 1, 3 runs, and one run each of lengths 2, 1 and 3
			// in m_nr[1], m_nr[0] and m_nr[2]; the last run is counted after the loop.
			m_r = 1;
			int k = 1;
		
			for (int i=1;i<n;i++)
			{
                bool current = (m_wnc[i] >= m_ref);
				if (current)
				{
					m_p++;
				}
				else
				{
					m_m++;
				}
				if (current != isresidperiod)
				{
					m_r++;
					isresidperiod = current;
					m_nr[k-1]++;
					k = 1;
				}
				else
				{
					k++;
				}
			}
			m_nr[k-1]++;
		}
		protected void Prepare()
		{
			m_p = 0;
			m_m = 0;
			m_r = 0;
			if (m_bMean)
			{
				m_ref = m_wn.Average;
			}
			else
			{
				m_ref = m_wn.Median;
			}
			m_wnc = new double[m_wn.Data.Length-m_wn.MissingValuesCount];
			int j = 0;
			for (int i=0;i<m_wn.Data.Length;i++)
			{
				if (!Double.IsNaN(m_wn.Data[i])) m_wnc[j++] = m_wn.Data[i];
			}
			m_nr = new int[m_wnc.Length];
		}
		#endregion methods
	}
}
