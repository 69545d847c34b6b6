/*
 * Tests for stable seasonality with a one-way analysis of variance of the whole series grouped by
 * period: the between-period sum of squares, weighting each period mean by its count, is set
 * against the residual left from the total, with Frequency-1 and Count-Frequency degrees of
 * freedom.
 */
namespace CylaTec.SeasonalAdjustment.X11
{
	/// <summary>
	/// Summary description for StableSeasonalityTest.
	/// </summary>
	internal class StableSeasonalityTest : ISeasonalityTest
	{
		public StableSeasonalityTest()
		{
		}

		#region ISeasonalityTest Members

		public SeasonalityTestResult Check(X11Series xs)
		{
			double xbar = 0;

			// calculate mean
			BlockIterator bi = xs.FullSeries();
			if (!bi.Next())
			{
				throw new X11Exception("No block iterator available");
			}

			IDataBlock dp = bi.Current;
			for (int i=0;i<dp.Count;i++)
			{
				xbar += dp[i];
			}
			xbar /= (double)dp.Count;

			// calculate SSreg
			double ssreg = 0;
			for (int i=0;i<dp.Count;i++)
			{
				ssreg += (dp[i]-xbar)*(dp[i]-xbar);
			}

			// calculate SSm
			BlockIterator si = xs.SeriesByPeriod(false);
			double ssm = 0;
			while (si.Next())
			{
				double mean = 0;
				dp = si.Current;
				for (int i=0;i<dp.Count;i++)
				{
					mean += dp[i];
				}
				mean /= (double)dp.Count;

				// A period with 5 values whose mean is 2 above the grand mean adds 4 times 5, so
				// 20.
				ssm += ( (mean-xbar)*(mean-xbar) ) * dp.Count;
			}

			// calculate SSR
			double ssr =  ssreg - ssm;

			SeasonalityTestResult result = new SeasonalityTestResult(ssm, xs.Frequency-1, ssr, xs.Count-xs.Frequency);

			return result;
		}

		#endregion
	}
}
