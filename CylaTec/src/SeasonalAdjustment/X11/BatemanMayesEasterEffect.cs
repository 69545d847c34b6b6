/*
 * Estimates a multiplicative Easter effect from the March and April values of a series of
 * seasonal-irregular factors. GroupData assigns each year to one of four groups by how many days
 * Easter falls after March 22. ComputeMeans averages the March value and 2 minus the April value
 * within each group. The means of groups 0 and 3 are recomputed without observations beyond 2
 * standard deviations; groups 1 and 2 are treated the same way, but their deviations are measured
 * from means interpolated by Easter day. RecalcEffect turns the four means into a 35-day curve,
 * normalises it, and writes March and April factors into a new series. Calc runs these steps in
 * this order because each one uses the arrays set by the previous ones.
 */
using System;

namespace CylaTec.SeasonalAdjustment.X11
{
	public class BatemanMayesEasterEffect : baseEasterEffect , IEasterEffect
	{
		/// <summary>
		/// One weight per day offset 0..34 from March 22. The weights are applied to the curve in
		/// RecalcEffect, indexed the same way as m_k.
		/// </summary>
		internal static double[] g_easterfreq;
		/// <summary>
		/// m_g is the group per year, m_k the days from March 22 to Easter per year, m_m the group
		/// means (temporarily sums) and m_n the group observation counts.
		/// </summary>
		internal short[] m_g;
		internal int[] m_k;
		internal double[] m_m;
		internal int[] m_n;
		static BatemanMayesEasterEffect()
		{
			g_easterfreq = new double [] { .010 , .015 , .005 , .0175 , .030 , .0325 , .025 , .030 ,
										   .030 , .040 , .0375, .035  , .025 , .0275 , .0425, .0425 ,
										   .0275, .030 , .0225 , .040, .0425 , .0325 , .030 , .035 ,
										   .030 , .0425 , .0375 , .035 , .030 , .025 , .035 , .030 ,
										   .010 , .010 , .010 };
		}
		public BatemanMayesEasterEffect(X11Series xs)
		{
			m_series=xs;
		}

		public X11Series Calc()
		{
			m_m=new double[4];
			m_n=new int[4];

			GroupData();
			ComputeMeans();

			double s1 , s2;
			double tts2;

			// Groups 0 and 3 have their spread measured against their plain group means.
			// Observations beyond twice that spread are dropped from the means.
			ComputeStd(0,3,out s1,out tts2);
			ComputeTruncatedMeans(0,3 , 2.0*s1 , 2.0*tts2);

			// Groups 1 and 2 measure their spread against day-interpolated means instead, then are
			// trimmed the same way.
			ComputeStdBis(out s1 , out s2);
			ComputeTruncatedMeans(1,2 , 2.0*s1 , 2.0*s2);

			X11Series xs=new X11Series(m_series.FirstPeriod , m_series.Frequency , m_series.Count);

			RecalcEffect(xs);

			return xs;
		}
		public static double EasterFrequency(int idx)
		{
			if(idx <0 || idx>34)
				throw new Exception("Index out of bounds. Must be 0 <= idx <= 34");
			return g_easterfreq[idx];
		}
		public override bool Multiplicative
		{
			get
			{
				return true;
			}
			set
			{
				if(value == false)
					throw new Exception("This Easter effect method applies to multiplicative models only.");
			}
		}


		#region general function
		internal void ComputeMeans()
		{
			BlockIterator it=m_series.SeriesByYear(false);
			// When m_dfy is set, the first yearly block is skipped so that index t stays aligned
			// with the per-year arrays built from m_firstyear.
			if(m_dfy == true)
				it.Next();
			for(int t=0 ; t<m_ny && it.Next() ; ++t)
			{
				IDataBlock db=it.Current;
				// A block with more than three values includes April. April is mirrored as 2 minus
				// its value, so both months estimate the March-side effect.
				if(db.Count>3)						// if april 
				{
					m_m[m_g[t]]+=2.0 - db[3];		// add april month value
					++(m_n[m_g[t]]);
				}
				m_m[m_g[t]]+=db[2];					// add march month value
				++(m_n[m_g[t]]);
 			}

			// A group with no years keeps a mean of 0.
			for(int t=0 ; t<4 ; ++t)
			{
				if(m_n[t] != 0)
					m_m[t]/=m_n[t];
			}

		}

		internal void ComputeStd(short g1 , short g2 , out double ss1 , out double ss2)
		{
			ss1=0.0;
			ss2=0.0;
			BlockIterator it=m_series.SeriesByYear(false);
			if(m_dfy == true)
				it.Next();
			for(int t=0 ; t<m_ny && it.Next() ; ++t)
			{
				IDataBlock db=it.Current;
				short gr=m_g[t];
				if(gr == g1 || gr == g2)
				{
					double val=0.0;
					if(db.Count>3)						// if april 
						val+= ( 2.0 - db[3] - m_m[gr] ) * ( 2.0 - db[3] - m_m[gr] );
					val+= ( db[2] - m_m[gr] ) * ( db[2] - m_m[gr] );
					if(gr == g1)
						ss1+=val;
					else
						ss2+=val;
				}
			}

			// Population standard deviation per group. An empty group gives 0/0.
			ss1=Math.Sqrt(ss1 / (double)m_n[g1]);
			ss2=Math.Sqrt(ss2 / (double)m_n[g2]);

		}

		internal void ComputeStdBis(out double ss1 , out double ss2)
		{
			ss1=0.0;	// var1-6
			ss2=0.0;	// var7-14

			// The first 14 cells serve group 1 and the next 14 serve group 2, indexed by k = days
			// − 11 (days 11..24). m holds the March-side reference and lm holds 2 minus it for
			// April.
			double[] m=new double [14 * 2];
			double[] lm=new double [14 * 2];

			BlockIterator it=m_series.SeriesByYear(false);

			double tmp=0;
			if(m_dfy)
				it.Next();

			int t=0;
			for( ; t<m_ny && it.Next() ; ++t)
			{
				IDataBlock db=it.Current;
				int gr=m_g[t];
				if(gr == 1 || gr == 2)
				{
					int k=m_k[t] - 11;
					if(k >= 0 && k < 14)
					{
						// A cell of 0 means not yet filled, so each day's reference is computed
						// once. The interpolation matches RecalcEffect: for 12 days, k=1 gives m0
						// + (m1−m0)·2/4.
						if(m[k + ((gr - 1) * 14)]==0.0)
						{
							if(k <= 3)
								tmp=m_m[0] + ((m_m[1] - m_m[0]) * (m_k[t] - 10) / 4.0);
							else if(k <= 9)
								tmp=m_m[1] + ((m_m[2] - m_m[1]) * (m_k[t] - 14) / 7.0);
							else
								tmp=m_m[2] + ((m_m[3] - m_m[2]) * (m_k[t] - 21) / 4.0);
							m[k + ((gr - 1) * 14)]=tmp;
							lm[k + ((gr - 1) * 14)]=2.0 - tmp;
						}
					}
				}

			}

			t=0;
			it.Reset();
			if(m_dfy)
				it.Next();

			int ct1=0;
			int ct2=0;
			for( ; t<m_ny && it.Next() ; ++t)
			{
				IDataBlock db=it.Current;
				int gr=m_g[t];
				if(gr == 1 || gr == 2)
				{
					int k=m_k[t] - 11;
					if(k >= 0 && k <= 13)
					{
						double val0=0.0;
						double val=0.0;
						int cnt=1;

						val0=Math.Abs(db[2] - m[k + ((gr-1) * 14)]);
						val0*=val0;

						if(db.Count>3)						// if april 
						{
							val=Math.Abs(2.0 - db[3] - lm[k + ((gr-1) * 14)]);
							val*=val;
							++cnt;
						}

						// k ≤ 6 covers days 11..17, which are the group 1 years, and k 7..13
						// covers the group 2 years. ss1 and ss2 are therefore the spreads of
						// groups 1 and 2.
						if(k <=6)							// 1-6
						{
							ss1+=(val0+val);
							ct1+=cnt;
						}
						else if(k <=13)						// 7-13
						{
							ss2+=(val0+val);
							ct2+=cnt;
						}
					}
				}

			}

			ss1=Math.Sqrt(ss1 / (double)ct1);
			ss2=Math.Sqrt(ss2 / (double)ct2);
		}

		internal void ComputeTruncatedMeans(short g1 , short g2 , double ss0 , double ss1)
		{
			double lm0=m_m[g1];
			double lm1=m_m[g2];
			// Turns the means back into sums, so that outlying values can be subtracted along with
			// their counts.
			m_m[g1]*= (double)m_n[g1];
			m_m[g2]*= (double)m_n[g2];

			BlockIterator it=m_series.SeriesByYear(false);
			if(m_dfy)
				it.Next();

			for(int t=0 ; t<m_ny && it.Next() ; ++t)
			{
				IDataBlock db=it.Current;
				int g=m_g[t];
				if(g == g1 || g == g2)
				{
					double lm = g == g1 ? lm0 : lm1;
					double ss = g == g1 ? ss0 : ss1;
					if(db.Count>3)						// if april 
					{
						// Each observation is tested against the untrimmed mean (lm), not against
						// the running one.
						if( Math.Abs(2.0 - db[3] - lm) > ss )
						{
							m_m[g]-= 2.0 - db[3];
							--m_n[g];
						}
					}
					if(Math.Abs(db[2] - lm) > ss)
					{
						m_m[g]-=db[2];
						--m_n[g];
					}
				}

			}
			// The remaining count divides the trimmed sum. If every observation was removed, this
			// divides by zero.
			m_m[g1]/= (double)m_n[g1];
			m_m[g2]/= (double)m_n[g2];
		}


		internal void GroupData()
		{
			m_k=new int[m_ny];
			m_g=new short[m_ny];

			// Offsets are whole days after March 22 of each year. For example, Easter on April 2
			// gives 11 days and group 1.
			DateTime time=new DateTime(m_firstyear,3,22);
			for(int t=0 ; t<m_ny ; ++t)
			{
				TimeSpan ts=EasterCalculator.Easter(m_firstyear+t) - time;
				m_k[t]=ts.Days;
				if(m_k[t] < 11)
					m_g[t]=0;
				else if(m_k[t] < 18)
					m_g[t]=1;
				else if(m_k[t] < 25)
					m_g[t]=2;
				else
					m_g[t]=3;
				time=time.AddYears(1);
			}
		}

		internal void RecalcEffect( X11Series xs )
		{
			// The curve de is flat at m0 for days 0..10 and ramps linearly through m1 and m2. It
			// is flat at m3 for days 25..34.
			double[] de=new double [35];
			int k;
			for(k=0 ; k<=10 ; ++k)
				de[k]=m_m[0];

			for(k=11 ; k <= 14 ;++k)
				de[k]=m_m[0] + ((m_m[1] - m_m[0]) * (double)(k-10) / 4.0);
			for(k=15 ; k <= 20 ;++k)
				de[k]=m_m[1] + ((m_m[2] - m_m[1]) * (double)(k-14) / 7.0);
			for(k=21 ; k <= 24 ; ++k)
				de[k]=m_m[2] + (m_m[3] - m_m[2]) * (double)(k-21) / 4.0;
			for(k=25 ; k < 35 ; ++k)
				de[k]=m_m[3];

			double sum=0.0;
			for(k=0 ; k<35 ; ++k)
				sum+=de[k] * EasterFrequency(k);

			BlockIterator it=xs.SeriesByYear(false);
			if(m_dfy)
				it.Next();
			for(int t=0 ; t<m_ny && it.Next() ; ++t)
			{
				IDataBlock db=it.Current;
				// March gets de/sum and April gets (2−de)/(2−sum), mirroring the 2-minus transform
				// used when the means were built.
				db[2]=de[m_k[t]]/sum;
				if(db.Count>3)
					db[3]=(2.0 - de[m_k[t]] )/(2.0 - sum);
			}
		}
		#endregion general function
	}
}
