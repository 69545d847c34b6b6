/*
 * Builds F tests for seasonality from analysis-of-variance decompositions of a series.
 * StableSeasonality splits the total sum of squares into a between-period part and a residual.
 * EvolutiveSeasonality runs a two-way analysis on complete years and tests whether the yearly
 * level varies. Both pass their sums of squares and degrees of freedom to the internal
 * constructor, which forms the F ratio with an upper-tail F distribution.
 */
using System;
using CylaTec.Data;
using CylaTec.Stats;
using CylaTec.DStats;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.SeasonalAdjustment.Diagnostics
{
	public class SeasonalityTest : Test
	{
		#region data

		double m_ssr;
		double m_ssm;
		int m_dfm;
		int m_dfr;
		#endregion

		#region Factory
		public static SeasonalityTest StableSeasonality(TSData ts)
		{
			// FMain: load time series into array fgraph
			DescriptiveStatistics stats = new DescriptiveStatistics(ts.Values);
			double [] values = ts.Values.InternalStorage();

			// FAnoval: compute total sum and deviations from total mean (FStabsea)
			double tot_mean = 0;
			int i;
			for (i = 0; i < values.Length; i++)
				tot_mean += values[i];
			tot_mean /= values.Length;
			double ssq = 0;
			double dtemp;
			for (i = 0; i < values.Length; i++)
			{
				dtemp = values[i] - tot_mean;
				ssq += dtemp * dtemp;
			}
			// FAnova -FStabSea
			PeriodIterator pi = new PeriodIterator(ts);
			// ssm sums n_p * (mean_p - total mean)^2 over the periods; the residual is the rest of
			// the total sum of squares.
			double ssm = 0;
			while (pi.MoveNext())
			{
				RC data = pi.Current.Data;
				double mean = data.Sum() / data.Length;
				dtemp = mean - tot_mean;
				ssm += dtemp * dtemp * data.Length;
			}
			double ssr = ssq - ssm;
			int freq = ts.Frequency;
			// Degrees of freedom are freq - 1 between periods and n - freq residual, so 10
			// quarterly values give 3 and 6.
			SeasonalityTest test = new SeasonalityTest(ssm, freq - 1, ssr, values.Length - freq);
			return test;
		}

		public static SeasonalityTest EvolutiveSeasonality(TSData ts, bool mul)
		{
			// FMain: load time series into array fgraph
			DescriptiveStatistics stats = new DescriptiveStatistics(ts.Values);
			// Multiplicative series are analysed as |x - 1| and additive ones as |x|.
			double temp = (mul) ? 1 : 0;
			PeriodIteratorOnFullYears piter = new PeriodIteratorOnFullYears(ts);
			int freq = ts.Frequency;
			double[] pmeans = new double[freq];
			// Returns null when no full year is available.
			if (!piter.MoveNext())
				return null;	// series not long enough

			// freqyears is the length of one period's data over full years, that is, the number of
			// complete years.
			int freqyears = piter.Current.Data.Length;
			double[] ymeans = new double[freqyears];
			double grandMean = 0;
			double[] fgraph = new double[freqyears * freq];
			// pos is the offset of the first full-year observation. fgraph then holds
			// freqyears*freq values year by year, so index k*freq + l is period l of year k.
			int pos = piter.Current.Start - ts.Domain[0];
			double[] values = ts.Values.InternalStorage();
			int index;
			for (index = 0; index < fgraph.Length; index++)
			{
				fgraph[index] = Math.Abs(values[pos++] - temp);
			}
			int klr = 0;
			// Compute Period and general means
			// Computation of the total sum of squares
			// (denoted TSS)
			int k, l;
			for (k = 0; k < freqyears; k++)
			{
				for (l = 0; l < freq; l++)
				{
					pmeans[l] += fgraph[klr];
					ymeans[k] += fgraph[klr];
					klr++;
				}
				grandMean += ymeans[k];
			}
			// grand mean
			grandMean /= freq * freqyears;
			// All the period means
			for (index = 0; index < freq; index++)
			{
				pmeans[index] /= freqyears;
			}
			// All the year means
			for (index = 0; index < freqyears; index++)
			{
				ymeans[index] /= freq;
			}
			double tssqr1;
			double tssqr2;
			double gmssqr;
			double gmytssqr;
			tssqr1 = tssqr2 = gmytssqr = 0;
			klr = 0;
			for (k = 0; k < freqyears; k++)
			{
				for (l = 0; l < freq; l++)
				{
					tssqr1 += (fgraph[klr] - grandMean) * (fgraph[klr] - grandMean);
					klr++;
				}
			}
			for (index = 0; index < freqyears; index++)
			{
				gmytssqr += (ymeans[index] - grandMean) * (ymeans[index] - grandMean);
			}
			// The between-year sum of squares is freq times the squared deviations of the yearly
			// means.
			gmytssqr *= freq;
			for (index = 0; index < freq; index++)
			{
				tssqr2 += (pmeans[index] - grandMean) * (pmeans[index] - grandMean);
			}
			tssqr2 = tssqr2 * freqyears;
			// The residual is total minus between-period minus between-year sums, with
			// (years-1)(freq-1) degrees of freedom. The tested effect here is the year, not the
			// period.
			gmssqr = tssqr1 - tssqr2 - gmytssqr;
			SeasonalityTest test = new SeasonalityTest(gmytssqr, freqyears - 1, gmssqr, (freqyears - 1) * (freq - 1));
			return test;
		}
		#endregion

		internal SeasonalityTest(double SSM, int dfm, double SSR, int dfr)
		{
			m_ssm = SSM;
			m_ssr = SSR;
			m_dfm = dfm;
			m_dfr = dfr;
			F f = new F();
			f.DFNum = m_dfm;
			f.DFDenom = m_dfr;
			m_dist = f;
			// F = (SSM/dfm) / (SSR/dfr), written as a product; SSM 30, dfm 3, SSR 12, dfr 6 give
			// 10 * 0.5 = 5.
			m_val = m_ssm / m_dfm * (m_dfr / m_ssr);
			m_type = TestType.Upper;
		}

		#region Properties
		public double SSM
		{
			get { return m_ssm; }
		}
		public double SSR
		{
			get { return m_ssr; }
		}
		public double SSQ
		{
			get { return m_ssr + m_ssm; }
		}
		public int DFInterPeriod
		{
			get { return m_dfm; }
		}
		public int DFResidual
		{
			get { return m_dfr; }
		}
		public int DFTot
		{
			get { return m_dfm + m_dfr; }
		}
		#endregion
	}

}
