using System;

namespace CylaTec.SeasonalAdjustment.X11
{
	/// <summary>
	/// An additive X-11 Growth Computer
	/// </summary>
	public class AdditiveGrowthComputer : IGrowthComputer
	{
		private double m_xbar;

		/// <summary>
		/// Returns the additive growth of the series.
		/// </summary>
		/// <param name="xs">The series</param>
		/// <returns>The additive growth of <paramref name="xs"/>.</returns>
		public double Growth(X11Series xs) 
		{
			BlockIterator iter = xs.FullSeries();
			double growth = 0;

			// Only the first block of the full series is used; an empty iterator gives 0.
			if(iter.Next()) 
			{
				IDataBlock db = iter.Current;

				// Each step is the first difference minus XBar, so a constant drift of XBar
				// contributes nothing.
				for(int i=1; i<db.Count; i++)
					growth += Math.Abs(db[i]-db[i-1]-m_xbar);

				// A single-point block divides 0 by 0 and yields NaN.
				growth/=(db.Count-1);
			}
			return growth;
		}

		/// <summary>
		/// Returns an array of averge (by period) and absolute average
		/// additive growths of the series.
		/// </summary>
		/// <param name="xs">The series</param>
		/// <returns>An array of averge (by period) and absolute average
		/// additive growths of <paramref name="xs"/>.</returns>
		public double[] MeanGrowth(X11Series xs) 
		{
			// One slot per period; the iterator is expected to yield exactly Frequency blocks.
			double[] ret = new double[xs.Frequency];

			BlockIterator iter = xs.SeriesByPeriod(false);
			int period = 0;
			while(iter.Next()) {
				double growth = 0;
				IDataBlock db = iter.Current;

				for(int i=1; i<db.Count; i++)
					growth += Math.Abs(db[i]-db[i-1]-m_xbar);

				// Divides by the number of differences within this period's block, e.g. 5 values
				// give 4.
				ret[period++] = growth/(db.Count-1);
			}		
			return ret;
		}
		/// <summary>
		/// Returns the growth series of the original
		/// </summary>
		/// <param name="xs">The series</param>
		/// <returns>The "growth" series of <paramref name="xs"/>.</returns>
		public X11Series SeriesEvolution(X11Series xs) 
		{
			BlockIterator iter = xs.FullSeries();
			if(iter.Next()) 
			{
				IDataBlock db = iter.Current;
				// The result has one value fewer than the input, so it starts one period later.
				double[] evol = new double[db.Count-1];

				for(int i=1; i<db.Count; i++)
					evol[i-1] = db[i]-db[i-1]-m_xbar;

				return new X11Series(xs.m_frequency.Add(xs.FirstPeriod, 1), xs.Frequency, evol);
			} 
			else
				return null;
		}

		/// <summary>
		/// <see cref="IGrowthComputer.XBar"/>
		/// </summary>
		/// <see cref="IGrowthComputer.XBar"/>
		public double XBar 
		{
			get { return m_xbar; }
			set { m_xbar = value; }
		}

		/// <summary>
		/// Returns statistics in a EvolutionStatistics object. Includes average growth,
		/// absulute average, and standarddev.
		/// </summary>
		/// <param name="xs">The series</param>
		/// <returns>Evolutionstatistics for <paramref name="xs"/> </returns>
		public EvolutionStatistics LaggedEvolution(X11Series xs) 
		{
			double[] absavg = new double[xs.Frequency];
			double[] avg = new double[xs.Frequency];
			double[] stddev = new double[xs.Frequency];

			BlockIterator iter=xs.FullSeries();
			if(!iter.Next())
				throw new X11Exception("Invalid series iterator");
			
			IDataBlock db = iter.Current;
			// Lags run from 1 to Frequency inclusive, so index i-1 holds lag i.
			for(int i=1; i<=xs.Frequency; i++) 
			{
				// Sized from xs.Count while the loops run to db.Count; the two are assumed equal.
				double[] preliminary = new double[xs.Count-i];
				for(int j=i; j<db.Count; j++) 
				{
					preliminary[j-i]=db[j]-db[j-i];
					absavg[i-1] += Math.Abs(preliminary[j-i]);
					avg[i-1] += preliminary[j-i];
				}
				absavg[i-1] /= (db.Count-i);
				avg[i-1] /= (db.Count-i);
				
				for(int j=i; j<db.Count; j++)
					stddev[i-1]+= ((preliminary[j-i]-avg[i-1])*(preliminary[j-i]-avg[i-1]));

				// Population standard deviation, divided by the number of lagged differences, not
				// by one less.
				stddev[i-1] = Math.Sqrt(stddev[i-1]/(db.Count-i));
			}
			
			EvolutionStatistics ret = new EvolutionStatistics();
			ret.Average = avg;
			ret.AbsoluteAverage = absavg;
			ret.StdDev = stddev;
			
			return ret;
		}
	}
}
