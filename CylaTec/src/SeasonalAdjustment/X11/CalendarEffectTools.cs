using System;

namespace CylaTec.SeasonalAdjustment.X11
{
	/// <summary>
	/// Classifies monthly periods by length and starting weekday and builds calendar corrections;
	/// Make returns the quarterly subclass for any frequency other than 12.
	/// </summary>
	public class CalendarEffectTools
	{
		public delegate double CalcYValue(double meanday, double val, double xbar, double ndays);
		internal int[][] m_idx;
		internal double[][] m_days;
		internal double[] m_meanday;
		internal int[] m_ndays;
		internal double[] z_0, z_x;
		internal int m_maxclass;
		internal double m_xbar = 1;
		internal bool m_bAprioriTD = false;

		public static CalendarEffectTools Make(int frequency)
		{
			if(frequency == 12) 
			{
				return new CalendarEffectTools();
			}
			else
			{
				return new QCalendarEffectTools();
			}
		}			

		public CalendarEffectTools()
		{
			// Monthly classes: 0 is a non-leap February, 1-7 are 30-day months and 8-14 are 31-day
			// months, each offset by the starting weekday (Sunday = 0).
			m_maxclass = 14;

			// Weekday columns (0-6) that occur an extra time in a month of class cc, looked up
			// through GetIndex(cc) as m_idx[cc-1]. A 30-day month adds two weekdays and a 31-day
			// month adds three.
			m_idx = new int[m_maxclass][];
			m_idx[0] = new int[]{0,6};
			m_idx[1] = new int[]{0,1};
			m_idx[2] = new int[]{1,2};
			m_idx[3] = new int[]{2,3};
			m_idx[4] = new int[]{3,4};
			m_idx[5] = new int[]{4,5};
			m_idx[6] = new int[]{5,6};
			m_idx[7] = new int[]{0,1,6};
			m_idx[8] = new int[]{0,1,2};
			m_idx[9] = new int[]{1,2,3};
			m_idx[10] = new int[]{2,3,4};
			m_idx[11] = new int[]{3,4,5};
			m_idx[12] = new int[]{4,5,6};
			m_idx[13] = new int[]{5,6,0};

			// One regression row per class, indexed directly by class number (0..m_maxclass), so
			// it has one more entry than m_idx.
			m_days = new double[m_maxclass + 1][];
			m_days[0] = new double[]{0,0,0,0,0,0};
			m_days[1] = new double[]{0,-1,-1,-1,-1,-1};
			m_days[2] = new double[]{1,1,0,0,0,0};
			m_days[3] = new double[]{0,1,1,0,0,0};
			m_days[4] = new double[]{0,0,1,1,0,0};
			m_days[5] = new double[]{0,0,0,1,1,0};
			m_days[6] = new double[]{0,0,0,0,1,1};
			m_days[7] = new double[]{-1,-1,-1,-1,-1,0};
			m_days[8] = new double[]{0,0,-1,-1,-1,-1};
			m_days[9] = new double[]{1,1,1,0,0,0};
			m_days[10] = new double[]{0,1,1,1,0,0};
			m_days[11] = new double[]{0,0,1,1,1,0};
			m_days[12] = new double[]{0,0,0,1,1,1};
			m_days[13] = new double[]{-1,-1,-1,-1,0,0};
			m_days[14] = new double[]{0,-1,-1,-1,-1,0};

			// Mean and actual length per class; class 0 uses 28.25, February's length averaged
			// over leap years.
			m_meanday = new double[] { 28.25,30,30,30,30,30,30,30,31,31,31,31,31,31,31 };
			m_ndays = new int[]      {28,30,30,30,30,30,30,30,31,31,31,31,31,31,31}; 

			z_0 =  new double[]{-1,-1,-1,-1,-1,-1};
			z_x = new double[6];

		}

		public virtual int[] GetIndex(int cc)
		{
			if(cc < 1 || cc > m_maxclass) throw new X11Exception("Only classes 1 up till " + m_maxclass.ToString() + " are acceptable");
			return m_idx[cc-1];
		}
	
		public virtual int DetermineClass(System.DateTime dt)
		{
			int ret;
			switch(dt.Month)
			{
				case 2:
					ret = 0;
					break;
				case 1:
				case 3:
				case 5:
				case 7:
				case 8:
				case 10:
				case 12:
					ret = 8;
					break;
				default:
					ret = 1;
					break;
			}
			// A leap-year February returns -1, which every caller treats as its own case, apart
			// from the class means and deviations.
			if(ret != 0)
			{
				// For example, a 31-day month starting on a Wednesday (DayOfWeek 3) gives class 8
				// + 3 = 11.
				ret += (int)dt.DayOfWeek;
			}
			else if (System.DateTime.IsLeapYear(dt.Year))
				ret = -1;
			return ret;
		}
				
		public double[] GenerateZRow(int cc)
		{
			// This check accepts class 0 even though its message says classes start at 1.
			if(cc < 0 || cc > m_maxclass)
				throw new X11Exception("Only classes 1 up till " + m_maxclass.ToString() + " are acceptable");
			return m_days[cc];
		}

		/// <summary>
		/// Returns a shared buffer that the next call overwrites, so callers must copy it if they
		/// keep it. A Sunday gives the all -1 row.
		/// </summary>
		public virtual double[] GenerateZRow(System.DateTime dt)
		{
			int wd = (int)dt.DayOfWeek;
			if(wd == 0)
				return z_0;
			Array.Clear(z_x, 0, 6);
			z_x[wd-1] = 1;
			return z_x;
		}

		public virtual double[] MeansByMonthType(X11Series xs, bool[] outliers)
		{
			System.DateTime dt = xs.FirstPeriod;
			System.DateTime curr = new DateTime(dt.Year, xs.FirstPeriod.Month, xs.FirstPeriod.Day);
			double[] ret = new double[m_maxclass + 1];
			int[] count = new int[m_maxclass + 1];
			BlockIterator it = xs.FullSeries();
			if(!it.Next())
				throw new X11Exception("Invalid full series iterator");
			IDataBlock db = it.Current;
			int ii;
			for(ii = 0; ii < db.Count; ii++)
			{
				// Outlier flags are indexed by position, so the array must be at least as long as
				// the series.
				if(outliers == null || !outliers[ii])
				{
					int cc = DetermineClass(curr);
					// Leap Februaries (-1) are left out of every class mean.
					if(cc >= 0)
					{
						ret[cc] += db[ii];
						count[cc]++;
					}
				}
				curr = Next(curr);
			}
			// A class with no observations keeps a mean of 0.
			for(ii = 0; ii < ret.Length; ii++)
			{
				if(count[ii] != 0)
					ret[ii] /= count[ii];
			}		
			return ret;
		}
		public virtual System.DateTime Next(System.DateTime dt)
		{
			return dt.AddMonths(1);
		}

		public double[] StdDevByMonthType(X11Series xs, double[] means, bool[] outliers)
		{
			System.DateTime dt = xs.FirstPeriod;
			System.DateTime curr = new DateTime(dt.Year, xs.FirstPeriod.Month, xs.FirstPeriod.Day);

			double[] ret = new double[xs.Count];
			BlockIterator it = xs.FullSeries();	
			if(!it.Next())
				throw new X11Exception("Invalid full series iterator");
			IDataBlock db = it.Current;
			int ii;
			for(ii = 0; ii < db.Count; ii++)
			{
				if(outliers == null || !outliers[ii])
				{
					int cc = DetermineClass(curr);
					if(cc >= 0)
					{
						ret[ii] = (db[ii] - means[cc]) * (db[ii] - means[cc]);
					}
					else
					{
						// Periods without a class mean are measured against XBar instead.
						ret[ii] = (db[ii] - XBar) * (db[ii] - XBar);
					}
				}
				else
					ret[ii] = (db[ii] - XBar) * (db[ii] - XBar);

				curr = Next(curr);
			}
			return ret;
		}

		public double GlobalStdDev(X11Series xs, bool[] outliers)
		{
			double sum = 0;
			BlockIterator it = xs.FullSeries();
			if(!it.Next())
				throw new X11Exception("Invalid full series iterator");

			IDataBlock d = it.Current;
			int j = 0;
			System.DateTime sd = xs.FirstPeriod;
			
			for(int i = 0; i < d.Count; i++)
			{
				if(outliers == null || !outliers[i])
				{
					int jj = DetermineClass(sd);
					if(jj != -1)
					{
						sum += d[i];
						j++;
					}
				}
				sd = Next(sd);
			}
			// The input is expected to hold squared deviations, so this is the root of their mean.
			// If no period is counted, j is 0 and the result is NaN.
			return Math.Sqrt(sum / j);
		}
	
		public bool[] FindOutliers(X11Series xs, double crit)
		{
			BlockIterator it = xs.FullSeries();
			if(!it.Next())
				throw new X11Exception("Invalid full series iterator");

			IDataBlock d = it.Current;
			bool[] o = new bool[d.Count];
			for(int i = 0; i < d.Count; i++)
			{
				// Values are treated as squared deviations, so the root is compared with crit. NaN
				// entries are never flagged.
				if(!double.IsNaN(d[i]) && Math.Sqrt(d[i]) > crit)
					o[i] = true;
			}
			return o;
		}
	
		
		public X11Series Eliminate(X11Series xs, System.Collections.ArrayList al)
		{
			X11Series ret = xs.Clone();
			BlockIterator it = ret.FullSeries();
			if(!it.Next())
				throw new X11Exception("Invalid full series iterator");

			IDataBlock d = it.Current;
			for(int i = 0; i < al.Count; i++)
				d[(int)al[i]] = double.NaN;
			return ret;
		}
	
		public System.Collections.ArrayList FindOutliers2(X11Series xs, double crit)
		{
			System.Collections.ArrayList l = new System.Collections.ArrayList(10);
			BlockIterator it = xs.FullSeries();
			if(!it.Next())
				throw new X11Exception("Invalid full series iterator");

			IDataBlock d = it.Current;
			for(int i = 0; i < d.Count; i++)
				if(Math.Sqrt(d[i]) > crit)
					l.Add(i);
			return l;
		}

		public System.Collections.ArrayList FindOutliers2(X11Series xs)
		{
			System.Collections.ArrayList l = new System.Collections.ArrayList(10);
			BlockIterator it = xs.FullSeries();
			if(!it.Next())
				throw new X11Exception("Invalid full series iterator");

			IDataBlock d = it.Current;
			for(int i = 0; i < d.Count; i++)
				if(d[i] != 0)
					l.Add(i);
			return l;
		}

		public X11Series StoreOutliers(X11Series xs, System.Collections.ArrayList al)
		{
			// Positions not listed in al keep the new series' initial values.
			X11Series ret = new X11Series(xs.FirstPeriod, xs.Frequency, xs.Count);
			BlockIterator it = xs.FullSeries();
			BlockIterator rt = ret.FullSeries();
			if(!it.Next() || !rt.Next())
				throw new X11Exception("Invalid full series iterator");

			IDataBlock d = it.Current, r = rt.Current;
			for(int i = 0; i < al.Count; i++)
			{
				r[(int)al[i]] = d[(int)al[i]];
			}
			return ret;
		}

		public CalendarRegression OLS(IXRegression ix)
		{
			return ix.Result;
		}

		public static double MultiCalcYValue(double meanday, double val, double xbar, double ndays)
		{
			// For example, with meanday 30, val 1.02 and ndays 30 this gives 0.6.
			return meanday * val - ndays;
		}

		public static double AddCalcYValue(double meanday, double val, double xbar, double ndays)
		{
			return val;
		}

		public virtual X11Series CalcCorrection(X11Series xs, double[] b, double[] ap)
		{
			DateTime dt = xs.FirstPeriod;
			System.DateTime curr = new DateTime(dt.Year, xs.FirstPeriod.Month, xs.FirstPeriod.Day);
			X11Series ret = new X11Series(xs.FirstPeriod, xs.Frequency, xs.Count);
			BlockIterator it = ret.FullSeries();
			if(!it.Next())
				throw new X11Exception("Invalid full series iterator");

			IDataBlock d = it.Current;

			for(int i = 0; i < d.Count; i++)
			{
				double value = 0;
				int cc = DetermineClass(curr);
				// Leap February: the extra 29th day falls on the weekday of the first. A Sunday
				// start maps to index 6.
				if(cc < 0)
				{
					int wd = (int)curr.DayOfWeek;
					if(wd == 0) wd = 7;
					value = b[wd-1] + ap[wd-1] + 28;
					value /= m_bAprioriTD ? 29 : 28.25;
					if(m_bAprioriTD)
						value *= ((28.25 + b[wd-1]) * 29) / ((29 + b[wd-1]) * 28.25);
				}
				else if(cc == 0)
				{
					if(m_bAprioriTD)
						value = 1;
					else
						value = 112.0 / 113; 
				}
				else
				{
					int[] ttc = GetIndex(cc);
					value += 28;
					for(int j = 0; j < ttc.Length; j++)
						value += b[ttc[j]] + ap[ttc[j]];
					// Classes below 8 are 30-day months; the rest are 31-day months.
					value /= cc < 8 ? 30 : 31;
				}
				d[i] = value;
				curr = Next(curr);
			}
			return ret;
		}
		
		public virtual X11Series CalcCorrection(X11Series xs, double[] b, double lp)
		{
			DateTime dt = xs.FirstPeriod;
			System.DateTime curr = new DateTime(dt.Year, xs.FirstPeriod.Month, xs.FirstPeriod.Day);
			X11Series ret = new X11Series(xs.FirstPeriod, xs.Frequency, xs.Count);
			BlockIterator it = ret.FullSeries();
			if(!it.Next())
				throw new X11Exception("Invalid full series iterator");

			IDataBlock d = it.Current;

			for(int i = 0; i < d.Count; i++)
			{
				double value = 0;
				int cc = DetermineClass(curr);
				if(cc < 0)
				{
					int wd = (int)curr.DayOfWeek;
					if(wd == 0) wd = 7;
					value = b[wd-1];
					// For example, with lp = 1 a leap February gets +0.75 and a normal February
					// gets -0.25, so over four years they average to 0.
					value += 0.75 * lp;
				}
				else if(cc == 0)
				{
					value = -0.25 * lp;
				}
				else
				{
					int[] ttc = GetIndex(cc);
					for(int j = 0; j < ttc.Length; j++)
						value += b[ttc[j]];
				}
				d[i] = value;
				curr = Next(curr);
			}
			return ret;
		}

		public virtual double LeapDays
		{
			get
			{
				return (m_bAprioriTD ? m_meanday[0] : 29);
			}
		}
		
		public virtual double LeapMean
		{
			get
			{
				return m_meanday[0];
			}
		}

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

		public bool AprioriTD
		{
			get
			{
				return m_bAprioriTD;
			}
			set
			{
				m_bAprioriTD = value;
			}
		}

		public virtual double MeanDays(int idx)
		{
			return m_meanday[idx];
		}

		public virtual double TotalDays(int idx)
		{
			return m_ndays[idx];
		}
	}

	/// <summary>
	/// Quarterly version: classes 1-7 are second quarters, 8-14 are third and fourth quarters,
	/// 15-21 are non-leap first quarters, and -1 is a leap first quarter. Slots 22-28 stand for
	/// leap first quarters.
	/// </summary>
	internal class QCalendarEffectTools : CalendarEffectTools
	{
		public QCalendarEffectTools()
		{
			m_maxclass = 28;

			m_meanday = new double[] {0, 91, 91, 91, 91, 91, 91, 91, 92, 92, 92, 92, 92, 92, 92, 90.25, 90.25, 90.25, 90.25, 90.25, 90.25, 90.25, 90.25, 90.25, 90.25, 90.25, 90.25,90.25,90.25 };
			m_ndays = new int[] {0,91,91,91,91,91,91,91,92,92,92,92,92,92,92,90,90,90,90,90,90,90,91,91,91,91,91,91,91 };
			m_days = new double[29][];
			
			m_days[0] = new double[0];
			m_days[1] = new double[] {0,0,0,0,0,0};
			m_days[2] = new double[] {0,0,0,0,0,0};
			m_days[3] = new double[] {0,0,0,0,0,0};
			m_days[4] = new double[] {0,0,0,0,0,0};
			m_days[5] = new double[] {0,0,0,0,0,0};
			m_days[6] = new double[] {0,0,0,0,0,0};
			m_days[7] = new double[] {0,0,0,0,0,0};
			m_days[8] = new double[] {-1,-1,-1,-1,-1,-1};
			m_days[9] = new double[] {1,0,0,0,0,0};
			m_days[10] = new double[] {0,1,0,0,0,0};
			m_days[11] = new double[] {0,0,1,0,0,0};
			m_days[12] = new double[] {0,0,0,1,0,0};
			m_days[13] = new double[] {0,0,0,0,1,0};
			m_days[14] = new double[] {0,0,0,0,0,1};
			m_days[15] = new double[] {0,0,0,0,0,-1};
			m_days[16] = new double[] {1,1,1,1,1,1};
			m_days[17] = new double[] {-1,0,0,0,0,0};
			m_days[18] = new double[] {0,-1,0,0,0,0};
			m_days[19] = new double[] {0,0,-1,0,0,0};
			m_days[20] = new double[] {0,0,0,-1,0,0};
			m_days[21] = new double[] {0,0,0,0,-1,0};
			for(int i = 22; i <= 28; i++)
				m_days[i] = new double [] {0,0,0,0,0,0};
		}

		public override int DetermineClass(System.DateTime dt)
		{   
			int ret = 0;
			// Month/3 is 0 only for January and February, so the first period of each quarter must
			// fall in one of the first two months of its quarter.
			int val = dt.Month / 3;
			switch(val) 
			{ 
				case 0: 
					if (System.DateTime.IsLeapYear(dt.Year))
						ret = -1; 
					else 
						ret = 15; 
					break; 
				case 1: 
					ret = 1;
					break; 
				default: 
					ret = 8; 
					break; 
			}

			if(ret >= 0) ret += (int)dt.DayOfWeek;
			else if (System.DateTime.IsLeapYear(dt.Year))
				ret = -1;
			return ret;
		}
		public override System.DateTime Next(System.DateTime dt)
		{
			return dt.AddMonths(3);
		}

		public override X11Series CalcCorrection(X11Series xs, double[] b, double[] ap)
		{
			DateTime dt = xs.FirstPeriod;
			System.DateTime curr = new DateTime(dt.Year, xs.FirstPeriod.Month, xs.FirstPeriod.Day);
			X11Series ret = new X11Series(xs.FirstPeriod, xs.Frequency, xs.Count);
			BlockIterator it = ret.FullSeries();
			if(!it.Next())
				throw new X11Exception("Invalid full series iterator");

			IDataBlock d = it.Current;

			for(int i = 0; i < d.Count; i++)
			{
				double value = 0;
				int cc = DetermineClass(curr);
				if(cc > 0 && cc < 8)
				{
					value = 1;
				}
				else if(cc >= 8 && cc < 15)
				{
					// Picks the weekday that occurs an extra time in a 92-day quarter. A Sunday
					// start (class 8) maps to index 6.
					int j = cc == 8 ? 6 : (cc - 9);
					value = 91.0;
					value += b[j] + ap[j];
					value /= 92;					 
				}
				else if(cc >= 15 && cc < 22)
				{
					value = 91;
					// The index is shifted by two weekdays with wraparound, so class 15 maps to 5
					// and class 17 maps to 0.
					int j = cc - 17;
					if(j < 0) j += 7;
					value -= b[j] + ap[j];
					value /= m_bAprioriTD ? 91 : 90.25;
					if(m_bAprioriTD)
						value *= ((90.25 - b[j]) * 91) / ((90.0 - b[j]) * 90.25);
				}
				else if(m_bAprioriTD)
				{
					value = 1;
				}
				else
				{
					value = 91.0 / 90.25; 
				}
				d[i] = value;
				curr = Next(curr);
			}
			return ret;
		}
		
		public override X11Series CalcCorrection(X11Series xs, double[] b, double lp)
		{
			DateTime dt = xs.FirstPeriod;
			System.DateTime curr = new DateTime(dt.Year, xs.FirstPeriod.Month, xs.FirstPeriod.Day);
			X11Series ret = new X11Series(xs.FirstPeriod, xs.Frequency, xs.Count);
			BlockIterator it = ret.FullSeries();
			if(!it.Next())
				throw new X11Exception("Invalid full series iterator");

			IDataBlock d = it.Current;

			for(int i = 0; i < d.Count; i++)
			{
				double value = 0;
				int cc = DetermineClass(curr);

				if(cc > 0 && cc < 8)
				{
					value = 0;
				}
				else if(cc >= 8 && cc < 15)
				{
					int j = cc == 8 ? 6 : (cc - 9);
					value += b[j];					 
				}
				else if(cc >= 15 && cc < 22)
				{
					int j = cc - 17;
					if(j < 0) j += 7;
					value -= b[j];
					value += -0.25 * lp;
				}
				else
				{
					value = 0.75 * lp;
				}

				d[i] = value;
				curr = Next(curr);
			}
			return ret;
		}

		public override double[] GenerateZRow(System.DateTime dt)
		{
			// Only leap first quarters have a regression row here; any other quarter throws.
			if(DetermineClass(dt) != -1)
				throw new Exception("Should only be called for leap year first quarter");
			return m_days[22];
		}

		public override double[] MeansByMonthType(X11Series xs, bool[] outliers)
		{
			System.DateTime dt = xs.FirstPeriod;
			System.DateTime curr = new DateTime(dt.Year, xs.FirstPeriod.Month, xs.FirstPeriod.Day);
			double[] ret = new double[m_maxclass + 1];
			int[] count = new int[m_maxclass + 1];
			BlockIterator it = xs.FullSeries();
			if(!it.Next())
				throw new X11Exception("Invalid full series iterator");
			IDataBlock db = it.Current;
			int ii;
			for(ii = 0; ii < db.Count; ii++)
			{
				if(outliers == null || !outliers[ii])
				{
					int cc = DetermineClass(curr);
					if(cc >= 0)
					{
						ret[cc] += db[ii];
						count[cc]++;
					}
				}

				curr = Next(curr);
			}

			// Non-leap first quarters share one pooled mean across classes 15-21, no matter the
			// weekday.
			double tt = 0;
			int kk = 0;
			for(int j = 15; j < 22; j++)
			{
				tt += ret[j];
				kk += count[j];
			}
			if(kk != 0)
			{
				tt /= kk;
				for(int j = 15; j < 22; j++)
					ret[j] = tt;
			}

			// Classes 15-21 are already averaged above, so only classes 0-14 are divided here.
			for(ii = 0; ii < 15; ii++)
			{
				if(count[ii] != 0)
					ret[ii] /= count[ii];
			}		
			return ret;
		}


		public override double LeapDays
		{
			get
			{
				// Without a priori trading days this is 91, the real length of a leap first
				// quarter.
				return (!m_bAprioriTD ? m_ndays[22] : m_meanday[22]);
			}
		}
		
		public override double LeapMean
		{
			get
			{
				return m_meanday[22];
			}
		}

		public override double MeanDays(int idx)
		{
			// Every class from 22 up maps to the leap-quarter values.
			if(idx >= 22)
				return LeapMean;
			return m_meanday[idx];
		}

		public override double TotalDays(int idx)
		{
			if(idx >= 22)
				return LeapDays;
			return m_ndays[idx];
		}
	}
}
