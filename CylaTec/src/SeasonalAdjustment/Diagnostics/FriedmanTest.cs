/*
 * Ranks the values within each full year of a series and computes a Friedman statistic that tests
 * whether the positions within a year differ in level. Ranking.Sort gives each year's values
 * 1-based ranks, and tied values share their average rank. Process writes one matrix row per full
 * year, then compares the column means of the ranks with the overall mean rank. Depending on the
 * constructor flag, the result is the chi-square form or its F-test transform, each paired with an
 * upper-tail distribution.
 */
using System;
using CylaTec.Maths.Matrices;
using CylaTec.Data;
using CylaTec.DStats;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Stats;

namespace CylaTec.SeasonalAdjustment.Diagnostics
{
	internal class Ranking
	{
		internal static void Sort(RC data, RC r)
		{
			int n=data.Length;
			Item[]	tmp=new Item[n];

			int t;
			for(t=0 ; t < n ; ++t)
				tmp[t]=new Item(t,data[t]);

			// The sort only orders the items by value. Ties are resolved below by giving each tied
			// item the average rank, so the order among equal values does not matter.
			Array.Sort(tmp);

			t=0;

			while(t<n)
			{
				int t0=t;
				int tt;
				// Advances t past the whole run of values equal to tmp[t0]. On exit, t is the
				// first index of the next distinct value, or n.
				do
					tt=++t;
				while(tt<n && tmp[t].val == tmp[t-1].val);

				int ln=t-t0;
				if(ln==1)
					tmp[t0].rank=t0+1;
				else
				{
					// Tied items take the mean of the 1-based ranks t0+1 .. t0+ln. For example,
					// with t0=2 and ln=2 the ranks 3 and 4 average to 2+3/2 = 3.5.
					double rank=((double)t0+(double)(ln+1)/2.0);
					for( ; t0 < t ; ++t0 )
						tmp[t0].rank=rank;
				}
			}

			// Writes each rank back to the original position of its value, so r lines up with
			// data.
			for(int i=0 ; i<n ;++i)
				r[tmp[i].pos]=tmp[i].rank;

		}

		internal class Item : IComparable<Ranking.Item>
		{
			internal int pos;
			internal double rank;
			internal double val;

			internal Item(int pos,double val)
			{
				this.pos=pos;
				this.val=val;
			}

			public int CompareTo(Item other)
			{
				return val.CompareTo(other.val);
			}
		}
	}

	public class FriedmanTest : Test
	{
		private	int m_n;
		private int m_k;
		private double m_sst;
		private double m_sse;
		private double m_t;


		/// <summary>
		/// Constructs a new Friedman-test
		/// </summary>
		/// <param name="ts">the time series</param>
		public FriedmanTest(TSData ts)
		{
			Process(ts,false);
		}

		/// <summary>
		/// Constructs a new Friedman-test
		/// </summary>
		/// <param name="ts">the time series</param>
		/// <param name="f">true for the F-Test</param>
		public FriedmanTest(TSData ts, bool f)
		{
			Process(ts,f);
		}
		public int N
		{
			get { return m_n; }
		}

		public int K
		{ 
			get { return m_k; } 
		}
		
		public double Sst
		{
			get { return m_sst; }
		}
		
		public double Sse
		{
			get { return m_sse; }
		}
		public double T
		{
			get { return m_t; }
		}
		private void Process(TSData ts, bool f)
		{
			FullYearIterator it=new FullYearIterator(ts);
			m_k=ts.Frequency;
			m_n=it.FullYearsCount;
			Matrix r=new Matrix(m_n,m_k);
			int c=0;
			while(it.MoveNext())
				Ranking.Sort(it.Current.Data,r.Row(c++));


			RC rc=new RC(r.InternalStorage());
			// Tied ranks are averaged, so each row's ranks still sum to k(k+1)/2. The overall mean
			// tm is therefore (k+1)/2 for complete rows.
			double tm=(rc.Sum() / (m_n*m_k));
			m_sst=0.0;
			RCIterator cit=r.Columns();

			// The do/while reads the first column before calling Next, so the matrix needs at
			// least one column.
			do
			{
				RC xc=cit.Current;
				double tmp2=xc.Sum() / m_n - tm;
				m_sst+=(tmp2*tmp2);

			}while(cit.Next());
			// Sst = n · Σ over columns of (column mean rank − tm)².
			m_sst*=m_n;


			// Centres the ranks in place. This must come after the column sums above, because r
			// itself is changed.
			r.Sub(tm);
			// Sse is the sum of squared centred ranks divided by n(k−1).
			m_sse=new RC(r.InternalStorage()).Ssq() / (m_n *  (m_k - 1));

			if(f)							// F-Test
			{
				F f1=new F();
				f1.DFNum=m_k-1;
				f1.DFDenom=(m_k-1)*(m_n - 1);
				m_dist=f1;
				m_type=TestType.Upper;
				m_t=m_sst / m_sse;
				// Maps the chi-square-type ratio T to an F value, (n−1)T / (n(k−1) − T), with k−1
				// and (k−1)(n−1) degrees of freedom.
				m_val=((m_n-1) * m_t ) / ( m_n * (m_k-1) - m_t);
			}
			else							// ..just a generalisation of the sign test
			{
				Chi2 dist=new Chi2();
				dist.DegreesofFreedom=m_k-1;
				m_dist=dist;
				m_type=TestType.Upper;
				m_val=m_sst / m_sse;
			}
		}

	}
}
