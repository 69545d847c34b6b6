/*
 * Adjusts a series so that its aggregates match a lower-frequency constraint series, with the
 * adjustment itself left to subclasses through Benchmark. Process checks the frequencies, returns
 * the series untouched when its aggregates already agree, and otherwise wraps Benchmark in one
 * shared normalizing factor; AggregationType and Epsilon steer the agreement test.
 */
using System;

using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Data;

namespace CylaTec.Benchmarking
{
	public abstract class AbstractTSBenchmarking
	{
		private TSAggregationType m_type = TSAggregationType.Sum;
		private double m_eps = 1e-9;

		protected AbstractTSBenchmarking()
		{

		}

		protected abstract TSData Benchmark(TSData s, TSData constraints);

		public TSData Process(TSData s, TSData constraints)
		{
			TSData sc = CheckFrequencies(s, constraints);
			if (sc != null) 
				return null;
			if (CheckConstraints(s, constraints)) 
				return s;

			AbsMeanNormalizer norm = new AbsMeanNormalizer();
			// When normalization succeeds, series and constraints are scaled by the same factor so
			// the constraints still hold, and the result is divided back to the original scale.
			if (norm.Process(s.Values.InternalStorage())) 
			{
				TSData n = new TSData(s.Start, norm.NormalizedData);
				TSData r = Benchmark(n, constraints*norm.Factor);
				if (r != null) 
					r.Values.Div(norm.Factor);
				return r;
			} 
			else 
			{
				return Benchmark(s, constraints);
			}
		}

		protected TSData CheckFrequencies(TSData s, TSData constraints)
		{
			int rf = constraints.Frequency;
			int sf = s.Frequency;
			if (sf == rf) 
				return constraints;
			if ((sf%rf) == 0) 
				return null;
			throw new TSException("Incompatible frequencies");
		}

		protected bool CheckConstraints(TSData s, TSData constraints)
		{
			// Aggregates s to the constraint frequency with m_type and passes Epsilon times the
			// standard deviation of the differences to IsZero as its tolerance.
			TSData df = constraints - s.ChangeFrequency(constraints.Frequency, m_type, true);
			DescriptiveStatistics st = new DescriptiveStatistics(df.Values);
			return st.IsZero(m_eps*st.Stdev);
		}

		public TSAggregationType AggregationType
		{
			[System.Diagnostics.DebuggerStepThrough()]
			get
			{
				return m_type;
			}
			[System.Diagnostics.DebuggerStepThrough()]
			set
			{
				if (value != TSAggregationType.Sum && value != TSAggregationType.Average) 
					throw new TSException("Unsupported benchmarking");
				m_type = value;
			}
		}

		public double Epsilon
		{
			[System.Diagnostics.DebuggerStepThrough()]
			get
			{
				return m_eps;
			}
			[System.Diagnostics.DebuggerStepThrough()]
			set
			{
				m_eps = value;
			}
		}

		protected double[] expand(TSDomain d, TSData agg)
		{
			int df = d.Frequency;
			int af = agg.Frequency;
			int conv = df/af;

			double[] dest = new double[d.Length];
			for (int i=0; i<dest.Length; ++i) 
				dest[i] = Double.NaN;

			// Each aggregate goes to the last high-frequency period it covers, with NaN elsewhere:
			// a monthly domain with quarterly aggregates starting at position 0 gives conv 3, so
			// values land at 2, 5, 8 and so on; the result is null if that first period is outside
			// the domain.
			TSPeriod p = new TSPeriod(df, agg.Start.Year, agg.Start.Position*conv+conv-1);
			int j = d.Search(p);
			if (j < 0) 
				return null;

			for (int i=0; i<agg.Length && j<dest.Length;) 
			{
				dest[j] = agg[i++];
				j += conv;
			}

			return dest;
		}
	}
}
