/*
 * Builds multiplicative Easter factors from a window of w days that ends on Easter. Each year's
 * weight is the share of that window lying before April 1. CalcW fills the weights, and CalcB fits
 * one coefficient b by least squares to the weighted March-minus-April differences. Calc writes
 * 1+b·w into March and 1−b·w into April of a new series, or into the first and second quarter for
 * quarterly data. CalcW must run before CalcB, and Calc calls them in that order.
 */
using System;

namespace CylaTec.SeasonalAdjustment.X11
{
	public class X12SCEasterEffect : baseEasterEffect , IEasterEffect
	{
		internal int					m_w=5;
		internal double[]				m_wi;
      public X12SCEasterEffect()
      {
         m_a=0.0;
         m_b=0.0;
         m_w=5;
		      m_bMulti=true;
         m_dfy=false;
      }
		public X12SCEasterEffect(X11Series xs , int w)
		{
         m_a=0.0;
         m_b=0.0;
			m_bMulti=true;
         m_dfy=false;

			Series=xs;
			m_w=w;
		}

      public X11Series Calc()
      {
         CalcW();
         CalcB();
         
         X11Series xs=new X11Series(m_series.FirstPeriod,m_series.Frequency , m_series.Count);

         BlockIterator it   =m_series.SeriesByYear(false);
         BlockIterator it2  =xs.SeriesByYear(false);

         if(m_dfy == true)
         {
            it.Next();
            it2.Next();
         }
         for(int m =0 ; it.Next() && it2.Next() && m < m_ny ;++m )
         {
            if(m_wi[m] != 0.0)
            {
               IDataBlock db =it.Current;
               IDataBlock db2=it2.Current;

               // Monthly blocks use positions 2 and 3 (March and April); quarterly blocks use
               // positions 0 and 1.
               int idx =(m_series.Frequency==12) ? 3 : 1;
               db2[idx-1]=1.0 + (m_b* m_wi[m]);
               // A final partial year may not reach the second position.
               if(db.Count > idx)
                  db2[idx]=1.0 - (m_b* m_wi[m]);
            }
         }

         return xs;
      }
		public int W
		{
			get{return m_w;}
			set
			{
				// Only this setter checks the range; the constructor assigns w directly.
				if(value <1 || value>24)
					throw new Exception("W must lie between 1 and 24 (both inclusive)");
				m_w=value;
			}
		}

      internal void CalcB()
      {
         // 2/n * sum(wi*wi)
         double s=0.0;
         int m;
         for(m=0 ; m<m_ny ; ++m)
            s+=m_wi[m] * m_wi[m];
         s*=2.0 / (double)m_series.Count;

         // sum(wi(MAR-APR))
         BlockIterator it=m_series.SeriesByYear(false);
         if(m_dfy == true)
            it.Next();

         double z=0.0;
         int fm=(m_series.Frequency==12 ) ? 3 : 1;
         for(m =0 ; it.Next()  && m<m_ny ; ++m )
         {
            if(m_wi[m] != 0.0)
            {
               IDataBlock db =it.Current;
               double o=0.0;
               if(db.Count>fm)
                  o=db[fm];
               z+=(db[fm-1]-o)* m_wi[m];
            }
         }

         // Since s is 2·Σwi²/Count, b = Σwi(M−A) / (2Σwi²). This is the least-squares slope for
         // M−A modelled as 2·b·wi.
         m_b=z / ((double)m_series.Count * s);
      }
		internal void CalcW()
		{

			m_wi=new double[m_ny];

			DateTime dt=new DateTime(m_firstyear,4,1);
			for(int m=0 ; m<m_ny ; ++m)
			{
            DateTime edate=EasterCalculator.Easter(m_firstyear+m);
            DateTime sdate=edate.AddDays((double)-m_w);

            // The window ends at whichever comes first, Easter or April 1.
            DateTime ldate=((edate < dt) ? edate : dt );
            TimeSpan ts=ldate-sdate;
            // Example with w=5: Easter on April 2 gives a window from March 28, 4 days up to and
            // including March 31, and a weight of 0.8.
            int days=Math.Max(ts.Days,0);
            m_wi[m]=(double)days / (double)m_w;
            dt=dt.AddYears(1);
			}
		}
	}
}
