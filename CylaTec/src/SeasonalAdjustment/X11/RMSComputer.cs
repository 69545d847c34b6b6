/*
 * Builds an RMSTable from per-period mean growth rates of a seasonal series and an irregular
 * series, scaling each rate by a correction factor that depends on how many year-to-year
 * differences that period contributes.
 */
using System;

namespace CylaTec.SeasonalAdjustment.X11
{
	internal class RMSComputer
	{
		public static RMSTable Compute(X11Series xs, X11Series xi, IGrowthComputer gc)
		{
			// The arrays returned by the growth computer are scaled in place and handed to
			// RMSTable, so the table holds those same arrays.
			double[] rs = gc.MeanGrowth(xs);
			double[] ri = gc.MeanGrowth(xi);
			int[] n = new int[ xs.Frequency ];

			BlockIterator bit = xs.SeriesByPeriod(false);
			int ii = 0;
			while ( bit.Next() )
			{
				IDataBlock db = bit.Current;
				// db.Count-1 is the number of year-to-year steps in this period; fewer than two
				// makes CS or FIS throw.
				rs[ii] *= CS(db.Count-1);
				ri[ii] *= FIS(db.Count-1);
				n[ii] = db.Count-1;
				ii++;
			}

			return new RMSTable(xs.Frequency, rs, ri, n);
		}

		internal static double FIS(int n)
		{
			if ( n < 2 ) throw new Exception("FIS: Too few years to continue");

			switch ( n )
			{
				case 2: return 1.0;
				case 3: return FIS_ct[0];
				case 4: return FIS_ct[1];
				case 5: return FIS_ct[2];
				default:
					return 5.0 * System.Math.Sqrt(6.0) * n / ( 6.0 * System.Math.Sqrt(149.0)  + 5.0 * System.Math.Sqrt(6.0) * (n-6) );
			}
		}

		/// <summary>
		/// For 6 or more steps this uses the closed form, e.g. n = 6 gives sqrt(3)*6/(6*sqrt(2)) ≈
		/// 1.2247; n = 2 gives exactly 1.
		/// </summary>
		internal static double CS(int n)
		{
			if ( n < 2 ) throw new Exception("CS: Too few years to continue");

			switch ( n )
			{
				case 2: return 1.0;
				case 3: return CS_ct[0];
				case 4: return CS_ct[1];
				case 5: return CS_ct[2];
				default:
					return System.Math.Sqrt(3.0) * n / ( 6.0 * System.Math.Sqrt(2.0) + System.Math.Sqrt(3.0) * (n-6) );
			}
		}

		private static double[] FIS_ct = new double[]
			{
				90.0 / ( System.Math.Sqrt(842.0) * 2.0 + System.Math.Sqrt(2.0) * 21.0 ),
				60.0 / ( System.Math.Sqrt(894.0) + System.Math.Sqrt(211.0) * 2.0 ),
				(25.0*System.Math.Sqrt(3.0)) / ( System.Math.Sqrt(298.0)*2.0 + System.Math.Sqrt(67.0))
			};

		private static double[] CS_ct = new double[]
			{
				3.0,
				( 3.0 * System.Math.Sqrt(2) ) / ( 1 + System.Math.Sqrt(3.0) ),
				( 5.0 * System.Math.Sqrt(6) ) / ( 8.0 + System.Math.Sqrt(2.0) )
			};
	}
}
