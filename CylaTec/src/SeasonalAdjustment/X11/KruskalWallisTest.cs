using System.Collections;

namespace CylaTec.SeasonalAdjustment.X11
{
	/// <summary>
	/// Element used in Kruskal-Wallis test.
	/// </summary>
	internal class KWElement
	{
		public ArrayList m_list;
		public KWElement() 
		{
			m_list = new ArrayList(10);
		}
	}

	/// <summary>
	/// Contains the Kruskal-Wallis test results.
	/// </summary>
	public class KruskalWallisResult
	{
		internal double m_kw;
		internal double m_p;
		internal int m_df;

		/// <summary>
		/// Gets the Kruskal-Wallis statistic.
		/// </summary>
		public double KW 
		{
			get { return m_kw; }
		}

		/// <summary>
		/// Gets the probability of this result.
		/// </summary>
		public double Probability 
		{
			get { return m_p; }
		}

		/// <summary>
		/// The degrees of freedom for this result.
		/// </summary>
		public int DF 
		{
			get { return m_df; }
		}
	}


	/// <summary>
	/// Kruskal-Wallis null hypothesis test.
	/// </summary>
	public class KruskalWallisTest
	{
		/// <summary>
		/// Computes the Kruskal-Wallis test for a series.
		/// </summary>
		/// <param name="xs">The series to compute.</param>
		/// <returns>The test statistic and probability of this result.</returns>
		static public KruskalWallisResult Compute(X11Series xs) 
		{
			int n = xs.Count;
			// Keys are the observed values, kept sorted, so list order gives rank order.
			SortedList hash = new SortedList(n);

			// Ranking pass.
			BlockIterator grps = xs.SeriesByPeriod(false);
			int group = 0;
			while(grps.Next()) 
			{
				IDataBlock db = grps.Current;
				for(int i=0; i<db.Count; i++) 
				{
					// Equal values share one element that records the group of each occurrence.
					KWElement hel = (KWElement)hash[db[i]];
					if(hel != null) 
					{
						hel.m_list.Add(group);
					}
					else 
					{
						KWElement newhel = new KWElement();
						newhel.m_list.Add(group);
						hash[db[i]] = newhel;
					}
				}
				group++;
			}

			// Determination pass.
			double[] sums = new double[xs.Frequency];
			int[] sz = new int[xs.Frequency];
			int rnk = 1;
			for(int i=0; i<hash.Count; i++) 
			{
				KWElement worker = (KWElement)hash.GetByIndex(i);
				int times = worker.m_list.Count;
				
				// A unique value takes the next rank.
				if(times == 1) 
				{
					int curgrp = (int)worker.m_list[0];
					sums[curgrp]+=rnk++;
					sz[curgrp]++;
				}
				else 
				{
					// average the ranks and shove then in the array, iHKWWITHTIES number of times
					double sumranks = 0;
					for(int j=0; j<times; j++) 
					{
						sumranks += (rnk+j);
					}
					
					// Tied values all get the mean of the ranks they span, e.g. three ties at rank
					// 4 each get 5.
					sumranks /= times;
					for(int j=0; j<times; j++)
					{
						int curgrp = (int)worker.m_list[j];
						sums[curgrp]+= sumranks;
						sz[curgrp]++;
					}
					rnk += times;
				}
			}

			// KW computation.
			double KW = 0;
			// A period with no observations makes sz zero and the quotient NaN or infinite.
			for(int i=0; i<xs.Frequency; i++) 
			{
				KW+=(sums[i]*sums[i])/sz[i];
			}
			// H = 12/(N(N+1)) * sum(R_i^2/n_i) - 3(N+1), with no correction for ties.
			KW*=(12.0/(xs.Count*(xs.Count+1)));
			KW -= (xs.Count+1)*3;

			KruskalWallisResult ret = new KruskalWallisResult();
			ret.m_kw = KW;
			ret.m_df = xs.Frequency - 1;

			CylaTec.DStats.Chi2 c2 = new CylaTec.DStats.Chi2();
			c2.DegreesofFreedom = ret.DF;
			// Upper tail of chi-square with Frequency-1 degrees of freedom.
			ret.m_p = c2.Probability(KW, CylaTec.DStats.ProbabilityType.Upper);

			return ret;
		}
	}
}
