/*
 * Benchmarks a series to lower-frequency aggregation constraints with a Denton state-space model.
 * A flag chooses the multiplicative or additive variant and defaults to multiplicative. Both
 * variants derive the ratio of frequencies, turn average constraints into sums and expand them
 * onto the series domain. They then run a disturbance smoother over an SsfDenton model and read
 * component 1 of each smoothed state, multiplying it into the series or adding it.
 */
using CylaTec;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Ssf;
using CylaTec.Benchmarking.Ssf;

namespace CylaTec.Benchmarking.Denton
{
    public class TSDenton : AbstractTSBenchmarking
    {
        private bool m_mul = true;

        public TSDenton()
        {
        }

        protected override TSData Benchmark(TSData series, TSData aggregationConstaints)
        {
            if (m_mul)
                return mdenton(series, aggregationConstaints);
            return adenton(series, aggregationConstaints);
        }

        private TSData mdenton(TSData series, TSData aggregationConstaints)
        {
            int nca = aggregationConstaints.Frequency;
            int ns = series.Frequency;
            // Number of series periods per constraint period: a monthly series (12) with annual
            // constraints (1) gives 12, and integer division truncates any remainder.
            int modc = ns / nca;
            TSData ac = aggregationConstaints;
            // Average constraints are scaled to sums, so an annual average of 100 over 12 months
            // becomes 1200.
            if (this.AggregationType == TSAggregationType.Average)
                ac *= modc;
            double[] expC = this.expand(series.Domain, ac);

            SsfDenton ssf = new SsfDenton(modc, series.Values.InternalStorage());
            DisturbanceSmoother sm = new DisturbanceSmoother();
            sm.Ssf = ssf;
            sm.Process(new SsfData(expC, null));
            SmoothingResults sr = sm.CalcSmoothedStates();
            double[] exp = new double[series.Length];
            for (int t = 0; t < exp.Length; t++)
                exp[t] = series[t] * sr.A(t)[1];
            return new TSData(series.Start, exp);
        }

        private TSData adenton(TSData series, TSData aggregationConstaints)
        {
            int nca = aggregationConstaints.Frequency;
            int ns = series.Frequency;
            int modc = ns / nca;
            
            // The additive variant smooths the gap between the constraints and the series
            // aggregated to their frequency, not the constraints themselves.
            TSData ac = aggregationConstaints - series.ChangeFrequency(nca, AggregationType, true);
            if (this.AggregationType == TSAggregationType.Average)
                ac.Values.Mul(modc);
            double[] expC = this.expand(series.Domain, ac);

            // Unlike the multiplicative model, no series values are passed here, because only the
            // gap is being distributed.
            SsfDenton ssf = new SsfDenton(modc, null);
            DisturbanceSmoother sm = new DisturbanceSmoother();
            sm.Ssf = ssf;
            sm.Process(new SsfData(expC, null));
            SmoothingResults sr = sm.CalcSmoothedStates();
            double[] exp = new double[series.Length];
            for (int t = 0; t < exp.Length; t++)
                exp[t] = series[t] + sr.A(t)[1];
            return new TSData(series.Start, exp);
        }

        public bool IsMultiplicative
        {
            get { return m_mul; }
            set { m_mul = value; }
        }
    }
}
