/*
 * Estimates an Easter effect by regressing each year's April-minus-March difference (Y) on a
 * proximity regressor X. X is 1 when Easter falls at most 9 days after March 22, falls linearly to
 * 0 over the next k days, and is 0 afterwards. When K is left at −1, CalcXY tries k = 1..8 and
 * keeps the k with the smallest residual error. CalcAB then takes a as the mean Y of the X=0 years
 * and b as the mean Y of the X=1 years minus a, optionally after removing outlying X=0 years.
 * March and April each carry half of b·X with opposite signs.
 */
using System;

namespace CylaTec.SeasonalAdjustment.X11
{
	public class GradualEasterEffect : EasterEffect
	{
		internal bool m_bExclude=false;
		/// <summary>
		/// −1 means the k parameter is chosen automatically in CalcXY.
		/// </summary>
		internal int m_k=-1;

		public GradualEasterEffect(X11Series xs , bool multi):base(xs,multi)
		{
			
		}

		/// <summary>
		/// k-parameter
		/// 
		/// if the K-parameter is set manualy it is necessary to call CalcXY manualy.
		/// </summary>
		public int K
		{
			get{return m_k;}
			set{m_k=value;}
		}


		public override double April(int idx)
		{
			// April gets +b·X/2 and March gets −b·X/2, so their difference reproduces the fitted
			// b·X.
			if(m_bMulti)
				return 1.0+(m_b*(double)m_X[idx]/2.0);
			else
				return (m_b*(double)m_X[idx]/2.0);
		}

		private double CalcError()
		{
			int cnt=0;
			double err=0.0;

			for(int i=0 ; i<( m_X.Length ) ; ++i)
			{
				// Years with X=1 are left out, so the error measures the fit only where X is below
				// 1.
				if(m_X[i]!=1)
				{
					double t=m_Y[i]-(m_a+(m_b*m_X[i]));
					err +=t*t;
					++cnt;
				}
			}
			return Math.Sqrt(err/(double)cnt);
		}


		private int CalcK(DateTime[] dt)
		{
			double min=double.MaxValue;
			int mk=1;
			for(int k=1; k<9; ++k)
			{
				innerCalcXY(k,dt);
				CalcAB();
				double err=CalcError();
				if(err<min)
				{
					min=err;
					mk=k;
				}
			}
			return mk;
		}

		public override void CalcXY()
		{
			
			DateTime[] dt=new DateTime[m_ny];					// create date table for easter days in all years 

			for(int t=0 ; t<m_ny ; ++t)
				dt[t]=EasterCalculator.Easter(m_firstyear+t);

			// Once chosen, m_k is kept, so later calls reuse it instead of searching again.
			if(m_k == -1)
				m_k=CalcK(dt);
			innerCalcXY(m_k,dt);							// recalculate the X, Y values with the determined k

		}

		public override void CalcAB()
		{
			bool[] ol=null;

			if(m_bExclude)
			{
				innerCalcAB(null);
				ol=new bool[m_ny];
				// If no outliers are found, the fit from the unfiltered pass above is kept as it
				// is.
				if(!RemoveOutliers(m_k,ol))
					return;
			}
			innerCalcAB(ol);
		}

		private void innerCalcAB(bool[] ol)
		{
			double summe1=0.0;
			double summe0=0.0;
			int n1=0 ,n0=0;

			for(int i=0 ; i<m_X.Length ; ++i)
			{
				// Only years with X exactly 1 or exactly 0 enter the fit; years with fractional X
				// do not.
				if(ol==null || (ol!=null && ol[i] == false))
				{
					if(m_X[i]==1)
					{
						summe1+=m_Y[i];
						++n1;	
					}
					else if(m_X[i] == 0)
					{
					
						summe0+=m_Y[i];
						++n0;
					}
				}
			}

			m_a=summe0/(double)n0;
			m_b=(summe1 / (double)(n1)) - m_a;
		}

		private void innerCalcXY(int k,DateTime[] dt)
		{
			BlockIterator it=m_series.SeriesByYear(false);
			if(m_dfy==true)
				it.Next();

			int n=0;
			DateTime fyear=new DateTime(m_firstyear,3,22);
			while(n<m_ny && it.Next())								// calculate X and Y
			{
				IDataBlock db=it.Current;
				m_Y[n]=db[3]-db[2];									// calculteY

				TimeSpan ts=(dt[n]-fyear);							// calculation of X
				if(ts.Days<=9)
					m_X[n]=1.0;
				else if(ts.Days< (9 + k))
					m_X[n]=(k+9-ts.Days ) / (double)k;
				else
				{
					m_X[n]=0.0;
				}
				++n;

				fyear=fyear.AddYears(1);

			}

		}

		public override double March(int idx)
		{
			if(m_bMulti)
				return 1.0 - (m_b *(double)m_X[idx] /2.0);
			else
				return -(m_b *(double)m_X[idx] /2.0);
		}

		private bool RemoveOutliers(int k,bool[] ol)
		{
					
			bool o=false;
			
			double sum=0.0;
			int n=0;
			for(int i=0 ; i<m_X.Length ; ++i)									// calculate the sigma
			{
				if(m_X[i] == 0)
				{
					sum+=(m_Y[i] - m_a) *(m_Y[i] - m_a);
					++n;
				}
			}
			// Sample standard deviation (n−1) of the X=0 residuals around a. Residuals beyond
			// twice this value are flagged.
			sum/=(n-1);
			sum=Math.Sqrt(sum);
			sum*=2.0;

			for(int i=0 ; i<m_X.Length ; ++i)									// calculate outliers
			{
				if(m_X[i] == 0 && Math.Abs(m_Y[i] - m_a) > sum)
				{
					ol[i]=true;
					o=true;
				}
			}

			return o;
		}

		/// <summary>
		/// Exclude outliers.
		/// </summary>
		public bool ExcludeOutliers
		{
			get{return m_bExclude;}
			set{m_bExclude=value;}
		}

	}
}
