/*
 * Builds a series of Easter regression values for March and April in each complete year. Calc
 * sizes the per-year arrays, calls the subclass steps CalcXY and CalcAB in that order, and then
 * writes March(i) and April(i) into positions 2 and 3 of each year block of a new series.
 */
using System;
namespace CylaTec.SeasonalAdjustment.X11{
	public abstract class EasterEffect : baseEasterEffect , IEasterEffect
	{
		internal double[] m_X;
		internal double[] m_Y;

		public abstract void CalcAB();
		public abstract void CalcXY();
		public abstract double March(int idx);
		public abstract double April(int idx);

		protected EasterEffect(X11Series xs, bool multi){
			Series = xs;
			Multiplicative = multi;
		}

		public X11Series Calc(){
			m_X = new double[m_ny];
			m_Y = new double[m_ny];
			CalcXY();
			CalcAB();
			X11Series xs = new X11Series(m_series.FirstPeriod, m_series.Frequency, m_series.Count);
			// save calculated data in series
			BlockIterator it = xs.SeriesByYear(false);
			// m_dfy is set when the series begins after March, and in that case the first year
			// block is skipped, so index i lines up with the first complete year.
			if(m_dfy){
				// first year is incomplete, skip it
				it.Next();
			}
			for(int i=0; it.Next() && (i < m_ny); i++){
				IDataBlock dp = it.Current;
				dp[2] = March(i);
				dp[3] = April(i);
			}
			return xs;
		}
	}
}
