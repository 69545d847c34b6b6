/*
 * Runs up and down test for randomness: after dropping missing values, CalcRuns splits the
 * sequence into monotone stretches by the sign of successive differences, counting runs and runs
 * per length, and UpdateResults turns these into a normal statistic on the number of runs or a
 * chi-square statistic on run lengths. Changing Kind only recomputes the statistic.
 */
using System;
using CylaTec.DStats;

namespace CylaTec.Stats
{
	/// <summary>
	/// Summary description for TestofUDruns.
	/// </summary>
	public class TestofUDRuns: WhiteNoiseTest
	{
		#region Internal data members
		private int					m_r;
		private int[]				m_nr;
		private RunsTestKind		m_kind;
		private double[]			m_wnc;
		#endregion Internal data members
		public TestofUDRuns()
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
		public int RunsCount(int length)
		{
			if (length <= 0) return m_r;
			
			return m_nr[length-1];
		}
		protected override void Test()
		{
			m_wnc = new double[m_wn.Data.Length-m_wn.MissingValuesCount];
			int j = 0;
			for (int i=0;i<m_wn.Data.Length;i++)
			{
				if (!Double.IsNaN(m_wn.Data[i])) m_wnc[j++] = m_wn.Data[i];
			}
			CalcRuns();
			UpdateResults();
		}
		protected void TestNumber()
		{
			double n    	= (double)m_wnc.Length;
			// For n 20 the expected run count is 13 and the variance 291/90, about 3.23.
			double mean 	= (2.0 * n - 1.0) / 3.0;
			double dev		= (16.0*n - 29.0) / 90.0;
			Normal dist = new Normal();

			m_dist = dist;
			m_val = ((double)m_r-mean) / System.Math.Sqrt(dev);
			m_type = TestType.TwoSided;
			m_asympt = true;
		}
		protected void TestLength()
		{
			int n = m_wnc.Length;
			double v = 0.0;
			double r;
			int k;

			for (k=1;k<n;k++)
			{
				r = 0.0;

				if (k != n-1)
				{
					// Expected number of runs of length k, divided by (k+3)! in dfact; for k 1 and
					// n 20 this is 202/24, about 8.42. The longest length, n-1, gets 2/n! instead.
					r = 2*((n*(k*k+3*k+1)) - (k*k*k + 3*k*k - k - 4));
					r = dfact(r, k+3);
				}
				else
				{
					r = dfact(2, n);
				}

				if (m_nr[k-1] == 0)
				{
					v += r;
				}
				else
				{
					if (r != 0)
					{
						v += 
							(((double)m_nr[k-1]-r) / r) * ((double)m_nr[k-1]-r);
					}
					else
					{
						v += 999999.0;
					}
				}
			}

			Chi2 dist = new Chi2();
			dist.DegreesofFreedom = n-1;
			m_dist = dist;
			m_val = v;
			m_type = TestType.Upper;
			m_asympt = true;
		}
		protected void CalcRuns()
		{
			int n = m_wnc.Length;
			m_nr = new int[n-1];
			m_r = 1;
			if (n < 2) return;

			// A tie counts as ascending. Example: 1, 3, 2, 4, 5 has directions up, down, up, up,
			// giving 3 runs with m_nr[0] 2 and m_nr[1] 1; m_nr[k-1] counts runs of k differences.
			bool asc = m_wnc[1] >= m_wnc[0];
			int k=1;

			for (int i=2;i<n;i++)
			{
				if ( (m_wnc[i] >= m_wnc[i-1]) != asc)
				{
					m_r++;
					asc = !asc;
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
		private static double dfact(double x, int k)
		{
			// Divides x by every integer from 2 to k, so it returns x/k!, stopping early at zero.
			for (int i=2;i<=k;i++)
			{
				if (x == 0)
				{
					return 0;
				}
				x /= i;
			}

			return x;
		}
		#endregion methods

	}
}
