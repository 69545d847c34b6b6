/*
 * Measures how seasonality changes over the years with a two-way analysis of variance on absolute
 * deviations of the series from XBar (1 by default), laid out as one row per year and one column
 * per period. The between-year sum of squares and the residual, after also removing the
 * between-period part, go into a SeasonalityTestResult whose F-test compares them.
 */
using System;

namespace CylaTec.SeasonalAdjustment.X11
{
	/// <summary>
	/// Summary description for EvolutiveSeasonalityTest.
	/// </summary>
	internal class EvolutiveSeasonalityTest : ISeasonalityTest
	{
		public EvolutiveSeasonalityTest()
		{
		}

		private double m_xbar = 1;

		public double XBar
		{
			get
			{
				return m_xbar;
			}
			set
			{
				m_xbar = value;
			}
		}

		#region ISeasonalityTest Members

		public SeasonalityTestResult Check(X11Series xs)
		{
			BlockIterator yearly = xs.SeriesByPeriod(true);
			if (!yearly.Next())
			{
				throw new X11Exception("Invalid series iterator");
			}

			IDataBlock dp = yearly.Current;

			int np = xs.Frequency;
			// The number of years is taken from the length of the first per-period block.
			int nt = dp.Count;

			double[] vbar = new double[np];
			double[] sum = new double[nt];
			double gm = 0;

			// reset iterator
			yearly.Reset();

			// get full series block
			BlockIterator full = xs.FullSeries();
			if (!full.Next())
			{
				throw new X11Exception("Invalid series iterator");
			}

			IDataBlock fs = full.Current;
			double[] abth = new double[nt * np];

			// Skips leading values so the grid starts at a period boundary; with Frequency 12 and
			// Start 3, reading begins at index 9.
			int start = (xs.Frequency - xs.Start) % xs.Frequency;
            for (int i = 0, j = start; i < abth.Length; i++)
                abth[i] = System.Math.Abs(fs[j++] - m_xbar);

			// compute sum[j]
			// compute vbar[i] & compute gm
			for (int j=0, k=0; j<nt;j++)
			{
				for (int i=0;i<np;i++)
				{
					vbar[i] += abth[k];
					sum[j] += abth[k];
					k++;
				}

				gm += sum[j];
			}

			gm /= (double)(np * nt);

			for (int i=0;i<np;i++)
			{
				vbar[i] /= (double)nt;
			}

			for (int i=0;i<nt;i++)
			{
				sum[i] /= (double)np;
			}

			double ssreg = 0;
			double ssm = 0;
			double ssr = 0;

			for (int j=0, k=0; j<nt; j++)
			{
				for (int i=0;i<np;i++)
				{
					ssreg += (abth[k] - gm) * (abth[k] - gm);
					k++;
				}
			}

			for (int i=0;i<nt;i++)
			{
				ssm += (sum[i] - gm) * (sum[i] - gm);
			}

			ssm *= (double)np;

			for (int i=0;i<np;i++)
			{
				ssr += (vbar[i] - gm) * (vbar[i] - gm);
			}

			ssr *= (double)nt;

			// The residual is the total minus the between-period and between-year parts, with
			// (nt-1)(np-1) degrees of freedom.
			double ssresiduals = ssreg - ssr - ssm;

			SeasonalityTestResult result = new SeasonalityTestResult(ssm, nt-1, ssresiduals, (nt-1)*(np-1)); 

			return result;
		}

		#endregion
	}
}
