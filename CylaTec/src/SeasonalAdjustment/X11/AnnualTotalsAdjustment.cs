/*
 * Spreads the gap between the annual totals of an original series and those of an adjusted series
 * back over the adjusted series' periods. Adjust first trims the adjusted series so it starts at
 * its first complete year, then computes one discrepancy per year from the two series. For each
 * year, GetPointers chooses a five-year window of discrepancies and a weight row, and Values
 * fetches that row's per-period weights from the monthly or quarterly table. CalcAdjustments then
 * weights the window into one correction per period. A trailing partial year takes the last
 * correction of the final full year.
 */
using CylaTec.Data;
using CylaTec.Maths.Matrices;
using CylaTec.Maths.LinearFilters;
using CylaTec.Maths.Polynomials;

namespace CylaTec.SeasonalAdjustment.X11
{

	/**
	 * This class compute the I2-X12 annual proportional revision
	 * Implement the method denominated CHOW-LIN (QMAX) method
	 * 
	 * This method is an alternative to a denton priness method
	 * <p>Reference: <i>DENTON-I2-X12 TS specifications. 23/08/2006</i>
	 * 
	 */
	public class AnnualTotalsAdjustment
	{
    /// <summary>
    /// Quarterly weights: 50 values in groups of five, one group per quarter. Rows 1 and 2 take 20
    /// values each from offsets 0 and 20. Row 3 takes the last 10 values and mirrors them, and rows
    /// 4 and 5 reverse rows 2 and 1.
    /// </summary>
    private static double[] qq = new double[]
  {	
																0.3101014,-0.0745478, 0.0179083,-0.0042489, 0.0007868,
																0.2860609,-0.0447286, 0.0107450,-0.0025492, 0.0004721,
																0.2379797, 0.0149095,-0.0035817, 0.0008498,-0.0001575,
																0.1658580, 0.1043667,-0.0250716, 0.0059485,-0.0011016, 
																0.0696957, 0.2236430,-0.0537249, 0.0127467,-0.0023605, 
																0.0033526, 0.2818963,-0.0436963, 0.0103673,-0.0019199,
																-0.0331716, 0.2791267, 0.0050143,-0.0011897, 0.0002203, 
																-0.0398767, 0.2153340, 0.0924069,-0.0219243, 0.0040601, 
																-0.0167627, 0.0905184, 0.2184814,-0.0518365, 0.0095994, 
																-0.0008120, 0.0043849, 0.2815186,-0.0430668, 0.0079753
  };
  /// <summary>
  /// Monthly weights, laid out like qq: 150 values in groups of five per month. Rows 1 and 2 start
  /// at offsets 0 and 60, and row 3 uses the 30 values from offset 120.
  /// </summary>
  private static double[] mm = new double[]
  {	
								  	0.1053950, -0.0279005, 0.0073776, -0.0019194, 0.0003807,
											0.1044693, -0.0267298, 0.0070680, -0.0018389, 0.0003647,
											0.1026180, -0.0243885, 0.0064489, -0.0016778, 0.0003327,
											0.0998410, -0.0208766, 0.0055203, -0.0014362, 0.0002849,
											0.0961383, -0.0161940, 0.0042821, -0.0011141, 0.0002210,
											0.0915100, -0.0103407, 0.0027344, -0.0007114, 0.0001410,
											0.0859560, -0.0033168, 0.0008771, -0.0002282, 0.0000453,
											0.0794764,  0.0048777, -0.0012898,  0.0003356, -0.0000666,
											0.0720711,  0.0142429, -0.0037662,  0.0009799, -0.0001943,
											0.0637402,  0.0247787, -0.0065521,  0.0017046, -0.0003381,
											0.0544835,  0.0364852, -0.0096476,  0.0025100, -0.0004978,
											0.0443012,  0.0493624, -0.0130527,  0.0033959, -0.0006735,
											0.0331933,  0.0634102, -0.0167673,  0.0043624, -0.0008652,
											0.0232560,  0.0750521, -0.0189211,  0.0049227, -0.0009764,
											0.0144893,  0.0842882, -0.0195142,  0.0050770, -0.0010070, 
											0.0068933,  0.0911184, -0.0185466,  0.0048253, -0.0009570, 
											0.0004679,  0.0955427, -0.0160183,  0.0041675, -0.0008267, 
											-0.0047868,  0.0975612, -0.0119292,  0.0031037, -0.0006156, 
											-0.0088708,  0.0971739, -0.0062794,  0.0016337, -0.0003240, 
											-0.0117842,  0.0943806,  0.0009312, -0.0002423, 0.0000480, 
											-0.0135270,  0.0891815,  0.0097025, -0.0025243, 0.0005007, 
											-0.0140991,  0.0815765,  0.0200345, -0.0052124, 0.0010338, 
											-0.0135006,  0.0715657,  0.0319272, -0.0083065, 0.0016475, 
											-0.0117315,  0.0591490,  0.0453807, -0.0118068, 0.0023417,
											-0.0087915,  0.0443265,  0.0603949, -0.0157130, 0.0031165, 
											-0.0061612,  0.0310647,  0.0729068, -0.0180586, 0.0035816, 
											-0.0038405,  0.0193636,  0.0829163, -0.0188434, 0.0037373,
											-0.0018293,  0.0092233,  0.0904234, -0.0180674, 0.0035834, 
											-0.0001277,  0.0006437,  0.0954281, -0.0157308, 0.0031200, 
											0.0012644, -0.0063752,  0.0979305, -0.0118334, 0.0023470
  };

  internal static double[] Values(int f, int row)
		{
      // Rows run from 1 to 5. The result holds five weights per period: 60 values for monthly data
      // and 20 for quarterly data.
      if(row > 5)
      {
        throw new X11Exception("At most 5 rows can be returned");
      }
			double[] v = new double[f*5];
			// Any frequency other than 12 is read from the quarterly table.
			if(f == 12) 
      { 
        CopyMonthly(v, row); 
      }
      else 
      { 
        CopyQuarterly(v, row);  
      }
			return v;
		}
	
    public static X11Series Adjust(X11Series xsorig,X11Series xs)
		{
			//
			// Complete years are adjusted
			//
			int inc = (xs.Frequency-xs.Start) % xs.Frequency;
			System.DateTime first = xs.m_frequency.Add(xs.FirstPeriod, inc);
			BlockIterator it = xs.FullSeries();
			it.Next();
			// ys holds the same values from that period on, so its yearly blocks line up with
			// whole years.
			double[] vs = new double[xs.Count-inc];
			System.Array.Copy(it.Current.DataArray,inc,vs,0,xs.Count-inc);
			X11Series ys = new X11Series(first, xs.Frequency, vs);

			BlockIterator io = xsorig.SeriesByYear(true);
			BlockIterator i = xs.SeriesByYear(true);
			double[] r = new double[xs.NCompleteYears];

			int year = 0;
			// Both iterators advance together and stop when either runs out. Each r entry is the
			// original annual total minus the adjusted one, for example 1200 - 1180 = 20.
			while(io.Next() && i.Next())
			{
				IDataBlock o = io.Current;
				IDataBlock v = i.Current;

				double diff = 0, sum = 0;
				for (int t = 0; t < o.Count; ++t)
				{
					diff += o[t];
					sum += v[t];
				}
				r[year++] = diff-sum;
			}

			BlockIterator si = ys.SeriesByYear(true);
			year = 0;
  		double rtks = 0.0;
			while(si.Next())
			{
				int row = 0, start = 0;
				// Example with 8 complete years: years 0 to 7 get (row, start) = (1,0), (2,0),
				// (3,0), (3,1), (3,2), (3,3), (4,3), (5,3).
				GetPointers(year++, xs.NCompleteYears, ref row, ref start);
				double[] values = Values(xs.Frequency, row);
				// wks holds one correction per period of the year, and these corrections are added
				// to ys in place.
				double[] wks = CalcAdjustments(values, r, xs.Frequency, start);
				IDataBlock db = si.Current;
				for (int t = 0; t < db.Count; ++t) 
        { 
          db[t] += wks[t]; 
        }
				// Keeps the correction of the last period of the latest year, for use on the
				// partial year below.
				rtks = wks[wks.Length-1]; 	
			}

			//
			// Incomplete year
			//
			if(ys.End != ys.Frequency-1)
			{
				si = ys.SeriesByYear(false);
        // The empty loop runs until Next fails, and Current is then read as the last block.
        while(si.Next())
        {
          // go to last
        }
				IDataBlock b = si.Current;
				for (int j = 0; j < b.Count; ++j) 
        {
          b[j] += rtks;
        }
			}
		
			return ys;
		}

		internal static void GetPointers(int i, int nyears, ref int row, ref int start)
		{
			// The first two years use rows 1 and 2 over the first five discrepancies, and the last
			// two use rows 4 and 5 over the last five. At least five complete years are needed so
			// that start+4 stays within r.
			if(i == 0 || i == 1)
			{
				row = i + 1;
				start = 0;
			}
			else
			{
				int n = nyears-1-i;
				if (n <= 1) 
				{
					row = 5-n;
					start = nyears-5;
				}
				else 
				{
					row = 3;
					// Centres the window on year i (years i-2 to i+2), clamped to stay inside [0,
					// nyears-5].
					start = System.Math.Min(System.Math.Max(i-2, 0),nyears-5);
				}
			}
		}

		internal static double[] CalcAdjustments(double[] w, double[] r, int frequency, int start)
		{
			double[] rt = new double[frequency];
			// The weights for period t sit at w[5t .. 5t+4] and pair with r[start .. start+4];
			// rt[t] is their dot product.
			for (int t = 0, k = 0; t < frequency; ++t) 
			{
				for (int j = 0, p = k; j < 5; ++j)
				{
					rt[t] += w[p]*r[start+j];
					++p;
				}
				k += 5;
			}
			return rt;
		}

		private static void CopyMonthly(double[] values, int row)
		{
			if (row == 1 || row == 2) 
			{
				System.Array.Copy(mm, (row-1)*60, values, 0, 60);
			}
			else if(row == 3)
			{
				// Row 3 stores only the first six months. The last six are the same groups fully
				// reversed, which mirrors both the month order and the window position.
				System.Array.Copy(mm, 120, values, 0, 30); 
				System.Array.Copy(mm, 120, values, 30, 30); 
				System.Array.Reverse(values, 30, 30); 
			}
			else
			{
				// Row 4 reuses row 2 and row 5 reuses row 1, each fully reversed so that month
				// order and window position are both mirrored.
				int row3 = 5-row;
				System.Array.Copy(mm, row3*60, values, 0, 60);
				System.Array.Reverse(values);
			}
		}

  	/// <summary>
  	/// Same layout as CopyMonthly, with 20-value rows and 10-value half rows.
  	/// </summary>
  	private static void CopyQuarterly(double[] values, int row)
  	{
  		if (row == 1 || row == 2) 
  		{
  			System.Array.Copy(qq, (row-1)*20, values, 0, 20);
  		}
  		else if(row == 3)
  		{
  			System.Array.Copy(qq, 40, values, 0, 10); 
  			System.Array.Copy(qq, 40, values, 10, 10); 
  			System.Array.Reverse(values, 10, 10); 
  		}
  		else
  		{
  			int row3 = 5-row;
  			System.Array.Copy(qq, row3*20, values, 0, 20);
  			System.Array.Reverse(values);
  		}
  	}
	}
}
