/*
 * Produces yearly comparisons of two compatible X11 series. Make picks the multiplicative or
 * additive variant. TotalReport and TotalReportAll check compatibility, choose the years and the
 * first year, and pass year-by-year block iterators to CreateReport. CreateReport sums each year
 * in both series and combines the two sums with the series mean XBar.
 */
using System;

namespace CylaTec.SeasonalAdjustment.X11
{
	public abstract class TotalReporter : IAnnualReporter
	{
		abstract internal AnnualTotalReport CreateReport(BlockIterator b1, BlockIterator b2, int nyears, int fyear, double xbar);

		static public TotalReporter Make(bool bMul)
		{
			if (bMul) return new MultiTotalReporter();
			else return new AdditiveTotalReporter();
		}

		public AnnualTotalReport TotalReport(X11Series xs1, X11Series xs2)
		{
			if (!xs1.Compatible(xs2))
			{
				throw new X11Exception("X11Series must be compatible in frequency, first period and length");
			}
			int nyears = xs1.NCompleteYears;
			int fyear;
			// When the series does not start at position 0 of a year, the partial first year is
			// skipped and reporting starts with the next calendar year.
			if (xs1.Start != 0)
			{
				DateTime t0 = xs1.FirstPeriod;
				fyear = t0.Year + 1;
			}
			else fyear = xs1.FirstPeriod.Year;
			// true restricts iteration to complete years, matching NCompleteYears.
			BlockIterator b1 = xs1.SeriesByYear(true);
			BlockIterator b2 = xs2.SeriesByYear(true);
			return CreateReport(b1, b2, nyears, fyear, xs1.XBar);
		}

		public AnnualTotalReport TotalReportAll(X11Series xs1, X11Series xs2)
		{
			if (!xs1.Compatible(xs2))
				throw new X11Exception("X11Series must be compatible in frequency, first period and length");
			// All years are included, partial ones too, and the first year is that of the first
			// period.
			int nyears = xs1.NYears;
			int fyear = xs1.FirstPeriod.Year;
			BlockIterator b1 = xs1.SeriesByYear(false);
			BlockIterator b2 = xs2.SeriesByYear(false);
			return CreateReport(b1, b2, nyears, fyear, xs1.XBar);
		}

		#region constructors
		protected TotalReporter()
		{
		}
		#endregion
	}
	public class MultiTotalReporter : TotalReporter
	{
		#region implementation
		internal override AnnualTotalReport
		CreateReport(BlockIterator b1, BlockIterator b2, int nyears, int fyear, double xbar)
		{
			int k = 0;
			double [] data = new double[nyears];
			// Stops when either iterator runs out, and slots not reached stay 0. Both blocks are
			// summed over db1.Count values.
			while (b1.Next() && b2.Next())
			{
				double sum1 = 0, sum2 = 0;
				IDataBlock db1 = b1.Current;
				IDataBlock db2 = b2.Current;
				for (int t = 0; t < db1.Count; t++)
				{
					sum1 += db1[t];
					sum2 += db2[t];
				}
				// Ratio of the yearly sums times XBar: sums 120 and 100 with XBar 1 give 1.2.
				data[k++] = sum1 / sum2 * xbar;
			}
			return new AnnualTotalReport(fyear, data);
		}
		#endregion

		#region constructors
		public MultiTotalReporter()
		{}
		#endregion
	}

	public class AdditiveTotalReporter : TotalReporter
	{
		#region implementation
		internal override AnnualTotalReport
		CreateReport(BlockIterator b1, BlockIterator b2, int nyears, int fyear, double xbar)
		{
			int k = 0;
			double [] data = new double[nyears];
			while (b1.Next() && b2.Next())
			{
				double sum1 = 0, sum2 = 0;
				IDataBlock db1 = b1.Current;
				IDataBlock db2 = b2.Current;
				for (int t = 0; t < db1.Count; t++)
				{
					sum1 += db1[t];
					sum2 += db2[t];
				}
				// Difference of the yearly sums plus XBar: sums 120 and 100 give 20 + XBar.
				data[k++] = sum1 - sum2 + xbar;
			}
			return new AnnualTotalReport(fyear, data);
		}
		#endregion

		#region constructors
		public AdditiveTotalReporter()
		{}
		#endregion
	}
}
