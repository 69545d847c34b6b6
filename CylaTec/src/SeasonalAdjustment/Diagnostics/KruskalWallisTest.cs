/*
 * Computes the Kruskal-Wallis statistic for equal value distributions across the periods of the
 * year. Finite observations are tagged with their period and sorted by value, with ties given the
 * average rank. The rank sums per period give an H statistic, tested in the upper tail of a
 * chi-square with freq - 1 degrees of freedom.
 */
using System;
using System.Collections.Generic;
using CylaTec.Data;
using CylaTec.Stats;
using CylaTec.DStats;
using CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.SeasonalAdjustment.Diagnostics
{
	internal class KWItemComparer : IComparer<KWItem>
	{
		public int Compare(KWItem x, KWItem y)
		{
			return x.val.CompareTo(y.val);
		}
	}
	public class KruskalWallisTest : Test
	{
		#region constructor
		public KruskalWallisTest(TSData tsdata)
		{
			int freq = tsdata.Frequency;
			// With frequency 1 or less nothing is set, so the test has no distribution or value.
			if (freq <= 1)
				return;
			int start = tsdata.Domain.Start.Position;
			double [] values = tsdata.Values.InternalStorage();

			KWItem [] kw = new KWItem[values.Length];
			int npos = 0;   // number of valid observations
			int [] periodsSize = new int[freq];
			int count = 0;
			int i;
			for (i = 0; i < kw.Length; i++)
			{
				double val = values[i];
				if (DescriptiveStatistics.IsFinite(val))
				{
					// The period index counts from the domain start, e.g. start 5, freq 12, i = 0
					// gives period 5.
					int pos = (start + i) % freq;
					kw[count].val = val;
					kw[count++].pos = pos;
					periodsSize[pos]++;
				}
			}
			npos = count;
			Array.Sort(kw, 0, npos, new KWItemComparer());

			double [] minRank = new double[freq];
			int curStart, curEnd, dif, k;
			double middleRank;
			for (i = 0, curEnd = 0; i < npos; i = curEnd)
			{
				for (curStart = i, curEnd = i + 1; curEnd < npos && kw[curStart].val == kw[curEnd].val; curEnd++)
					;
				dif = curEnd - curStart;
				if (dif == 1)
					minRank[kw[i].pos] += i + 1;
				else
				{
					// A tied block gets the mean of ranks curStart+1 to curEnd; three ties
					// starting at curStart 3 all get 3 + 2 = 5.
					middleRank = curStart + 0.5 * (dif + 1);
					for (k = curStart; k < curEnd; k++)
						minRank[kw[k].pos] += middleRank;
				}
			}
			double kruskalWallis = 0;
			for (i = 0; i < freq; i++)
				kruskalWallis += minRank[i] * minRank[i] / periodsSize[i];

			// H = 12/(N(N+1)) * sum(R_p^2/n_p) - 3(N+1), with N the count of finite observations.
			kruskalWallis = 12 * kruskalWallis/(npos*(npos+1)) - 3*(npos + 1);
			Chi2 c = new Chi2();
			c.DegreesofFreedom = freq - 1;
			m_dist = c;
			m_type = TestType.Upper;
			m_val = kruskalWallis;
		}
		#endregion
	}
}
