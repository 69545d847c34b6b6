using System;
using CylaTec;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Benchmarking.Ssf;
using CylaTec.Ssf;
using CylaTec.TimeSeries;
namespace CylaTec.Benchmarking.Cholette
{
	/// <summary>
	/// Benchmarks a series to low-frequency constraints by removing a smoothed, weighted
	/// discrepancy; Ro selects the random-walk form (1.0) or the autoregressive form (any other
	/// value).
	/// </summary>
	public class TSCholette : AbstractTSBenchmarking
	{
		public enum BiasCorrection
		{
			None,
			Additive,
			Multiplicative
		}

		private BiasCorrection bias_;
		private double lambda_;
		private double ro_;

		/// <summary>
		/// Rescales (multiplicative) or shifts (additive) s so that its total on the target's domain
		/// matches the target's total; with None the input comes back unchanged.
		/// </summary>
		private TSData correctBias(TSData s, TSData target)
		{
			if (bias_ == BiasCorrection.None) return s;
			TSData chgFreq = s.ChangeFrequency(1, AggregationType, true);
			chgFreq = chgFreq.FitToDomain(target.Domain);
			if (bias_ == BiasCorrection.Multiplicative) {
				// Multiplicative correction scales every value by the ratio of totals, e.g. target
				// sum 120 against series sum 100 gives a factor of 1.2.
				return s * (new TSDataBlock(target).Data.Sum() /
				            new TSDataBlock(chgFreq).Data.Sum());
			} else {
				// Additive correction shifts every value by the difference of totals spread over
				// its periods, e.g. 40 over 2 years of quarters adds 5 to each quarter.
				double diff = new TSDataBlock(target).Data.Sum() -
				              new TSDataBlock(chgFreq).Data.Sum();
				if (AggregationType != TSAggregationType.Sum)
					return s + diff / target.Length;
				int f1 = s.Frequency;
				int f2 = target.Frequency;
				return s + diff * f2 / (target.Length * f1);
			}
		}

		public double Ro
		{
			get { return ro_; }
			set { ro_ = value; }
		}

		/// <summary>
		/// Get/Set lambda (exponent applied to the weights)
		/// </summary>
		public double Lambda
		{
			get { return lambda_; }
			set { lambda_ = value; }
		}
		/// <summary>
		/// Set the method that forces the level of the data to agree with the
		/// target data during estimation process.
		/// </summary>
		public BiasCorrection Bias
		{
			set { bias_ = value; }
			get { return bias_; }
		}
		
		/// <summary>
		/// Autoregressive variant: the discrepancy between the aggregated series and the target is
		/// spread over the high-frequency periods by a disturbance smoother on SsfCholette.
		/// </summary>
		private TSData archolette(TSData s, TSData target)
		{
			int targetFreq = target.Frequency;
			int sfreq = s.Frequency;
			// Integer division, so the high frequency is expected to be a multiple of the target
			// frequency, e.g. 12 / 4 = 3.
			int freqRatio = sfreq / targetFreq;
			TSData c = s.ChangeFrequency(target.Frequency ,AggregationType,true) - target;
			// Averages are scaled back to sums so the discrepancy is on the same footing as a sum
			// constraint.
			if (AggregationType == TSAggregationType.Average) c*= freqRatio;
			double[] dc = expand(s.Domain,c);
			double[] w = ComputeWeights(s);
			SsfCholette ssf = new SsfCholette(freqRatio,ro_,w);
			DisturbanceSmoother dsm = new DisturbanceSmoother();
			dsm.Ssf = ssf;
			dsm.Process(new SsfData(dc,null));
			SmoothingResults res = dsm.CalcSmoothedStates();
			double[] cmp;
			// With weights, the smoothed state is rescaled by the weight of each period before it
			// is subtracted.
			if (w!= null)
			{
				cmp = new double[s.Length];
				for (int i = 0; i < cmp.Length; i++)
					cmp[i] = w[i] * res.A(i)[1];
			}
			else
				cmp = res.Component(1);
			return s - new TSData(s.Start,cmp,false);
		}

		/// <summary>
		/// Weights are the series raised to lambda, with direct paths for 1, -1 and 0.5; a zero
		/// value under lambda -1 gives an infinite weight.
		/// </summary>
		private double[] ComputeWeights(TSData s)
		{
			// Lambda 1 returns the series' own storage, so callers must not write into this array.
			if (lambda_ == 1.0) return s.Values.InternalStorage();
			double[] w = new double[s.Length];
			new TSDataBlock(s).Data.CopyTo(w,0);
			if (lambda_ == -1.0)
			{
				for (int i = 0; i < w.Length; i++) w[i] = 1 / w[i];
			}
			else if (lambda_ == 0.5)
			{
				for (int i = 0; i < w.Length; i++) w[i] = Math.Sqrt(w[i]);
			}
			else
			{
				// The absolute value keeps a fractional power of a negative value from becoming
				// NaN.
				for (int i = 0; i < w.Length; i++) w[i] = Math.Pow(Math.Abs(w[i]),lambda_);
			}
			return w;
		}

		/// <summary>
		/// Random-walk variant, used when Ro is exactly 1, built on SsfDenton with otherwise the
		/// same steps as the autoregressive path.
		/// </summary>
		private TSData rwcholette(TSData s, TSData target)
		{
			int targetFreq = target.Frequency;
			int sfreq = s.Frequency;
			int freqRatio = sfreq / targetFreq;
			TSData c = s.ChangeFrequency(target.Frequency ,AggregationType,true) - target;
			if (AggregationType == TSAggregationType.Average) c*= freqRatio;
			double[] dc = expand(s.Domain,c);
			double[] w = ComputeWeights(s);
			SsfDenton ssf = new SsfDenton(freqRatio,w);
			DisturbanceSmoother dsm = new DisturbanceSmoother();
			dsm.Ssf = ssf;
			dsm.Process(new SsfData(dc,null));
			SmoothingResults res = dsm.CalcSmoothedStates();
			double[] cmp;
			if (w != null)
			{
				cmp = new double[s.Length];
				for (int i = 0; i < cmp.Length; i++)
					cmp[i] = w[i] * res.A(i)[1];
			}
			else
				cmp = res.Component(1);
			return s - new TSData(s.Start,cmp,false);
		}
		protected override TSData Benchmark(TSData s, TSData constraints)
		{
			// Bias correction runs first, so both smoothing paths work on the level-adjusted
			// series.
			s = correctBias(s, constraints);
			//Estimate components
			if (ro_ == 1.0) return rwcholette(s,constraints);
			return archolette(s, constraints);
		}

		public TSCholette() : base() { ro_ = 0.9;}
	}
}
