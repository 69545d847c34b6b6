/*
 * Tests for benchmarking, temporal disaggregation, filters, discrete-choice models and the Kalman
 * smoother, all run on made-up series from fixed seeds so every run sees the same numbers. A
 * quarterly series is built first. Annual targets are then derived from it by summing each year
 * and raising it by two to six percent. Most tests re-aggregate the result and compare it with
 * those targets. The helper methods hold no state, so the facts can run in any order.
 */
using System;
using CylaTec.Arima;
using CylaTec.Benchmarking;
using CylaTec.Benchmarking.Cholette;
using CylaTec.Benchmarking.Denton;
using CylaTec.Benchmarking.TemporalDisaggregation;
using CylaTec.Data;
using CylaTec.Eco.Cycle;
using CylaTec.Eco.Probit;
using CylaTec.Maths.LinearFilters;
using CylaTec.Maths.Matrices;
using CylaTec.Maths.Polynomials;
using CylaTec.Ssf.Impl;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.UCArima;
using CylaTec.UCArima.Estimation;
using Xunit;

namespace Tests.Core
{
    /// <summary>
    /// Each fact builds its own inputs from the static helpers below; only the seeds tie a test to
    /// its data.
    /// </summary>
    public class BenchmarkingTests
    {
        /// <summary>
        /// Ten years of quarterly data: trend + seasonality + noise, fixed seed.
        /// </summary>
        static TSData QuarterlySeries(int seed)
        {
            // A fixed seed makes the noise, and so every expected bound, reproducible.
            Random rnd = new Random(seed);
            // Forty values give ten years of four quarters; for i = 1 the value is 100 + 0.8 +
            // 6·sin(π/2) = 106.8, plus noise in [-1, 1).
            double[] x = new double[40];
            for (int i = 0; i < x.Length; ++i)
                x[i] = 100 + 0.8 * i + 6 * Math.Sin(2 * Math.PI * i / 4) + 2 * (rnd.NextDouble() - 0.5);
            // The series starts at frequency 4, year 2000, position 0; the TSDomain(4, 2000, 0,
            // 40) used further down covers the same forty quarters.
            return new TSData(new TSPeriod(4, 2000, 0), x);
        }

        /// <summary>
        /// Annual totals of the series, moved by a few percent, as benchmarks.
        /// </summary>
        static TSData AnnualTargets(TSData q, int seed)
        {
            Random rnd = new Random(seed);
            // Summing to frequency 1 turns the forty quarters into ten annual totals.
            TSData y = q.ChangeFrequency(1, TSAggregationType.Sum, true);
            double[] t = new double[y.Length];
            for (int i = 0; i < t.Length; ++i)
                t[i] = y[i] * (1.02 + 0.04 * rnd.NextDouble());
            return new TSData(y.Start, t);
        }

        static void AssertAggregatesTo(TSData target, TSData result, int decimals)
        {
            Assert.NotNull(result);
            // The result is summed back to the target's frequency, so a correct benchmark
            // reproduces each target to the given number of decimals.
            TSData agg = result.ChangeFrequency(target.Frequency, TSAggregationType.Sum, true);
            Assert.Equal(target.Length, agg.Length);
            for (int i = 0; i < target.Length; ++i)
                Assert.Equal(target[i], agg[i], decimals);
        }

        /// <summary>
        /// Standard errors of a disaggregated series are positive and of the size of the
        /// residuals: below the series' own standard deviation and not far below the residual
        /// standard error.
        /// </summary>
        static void AssertStdeOfResidualSize(TSData series, TSData stde, double ser)
        {
            // The upper bound is the spread of the disaggregated series itself; the lower bound, a
            // tenth of the residual standard error, keeps standard errors from being near zero.
            double sd = new DescriptiveStatistics(series.Values).Stdev;
            Assert.Equal(series.Length, stde.Length);
            for (int i = 0; i < stde.Length; ++i)
                Assert.InRange(stde[i], 0.1 * ser, sd);
        }

        [Fact]
        public void DentonResultSumsToAnnualTargets()
        {
            TSData s = QuarterlySeries(1);
            TSData target = AnnualTargets(s, 2);
            // The default TSDenton is taken to be multiplicative, since the next fact turns
            // IsMultiplicative off to test the additive form.
            TSData r = new TSDenton().Process(s, target);
            AssertAggregatesTo(target, r, 6);
            // the movement of the series is kept: the benchmarked series stays close to it
            for (int i = 0; i < s.Length; ++i)
                Assert.InRange(r[i] / s[i], 1.0, 1.07);
        }

        [Fact]
        public void AdditiveDentonResultSumsToAnnualTargets()
        {
            TSData s = QuarterlySeries(3);
            TSData target = AnnualTargets(s, 4);
            TSDenton denton = new TSDenton();
            denton.IsMultiplicative = false;
            AssertAggregatesTo(target, denton.Process(s, target), 6);
        }

        [Fact]
        public void CholetteResultSumsToAnnualTargets()
        {
            TSData s = QuarterlySeries(5);
            TSData target = AnnualTargets(s, 6);
            TSData r = new TSCholette().Process(s, target);
            AssertAggregatesTo(target, r, 6);
            // with the additive bias correction the path is the series shifted by a few percent
            TSCholette additive = new TSCholette();
            // Ro 0.8 together with the additive bias correction is the setup whose path must stay
            // within 0–7% above the series.
            additive.Ro = 0.8;
            additive.Bias = TSCholette.BiasCorrection.Additive;
            r = additive.Process(s, target);
            AssertAggregatesTo(target, r, 6);
            for (int i = 0; i < s.Length; ++i)
                Assert.InRange(r[i] / s[i], 1.0, 1.07);
        }

        [Fact]
        public void CholetteWithRandomWalkResultSumsToAnnualTargets()
        {
            TSData s = QuarterlySeries(7);
            TSData target = AnnualTargets(s, 8);
            TSCholette cholette = new TSCholette();
            // With Ro at 1.0 the test name calls the model a random walk; only the aggregation
            // constraint is checked.
            cholette.Ro = 1.0;
            AssertAggregatesTo(target, cholette.Process(s, target), 6);
        }

        [Fact]
        public void DentonBenchmarksAMonthlySeriesToQuarterlyTargets()
        {
            // Sixty months give five years with a 12-month seasonal cycle and no noise.
            double[] x = new double[60];
            for (int i = 0; i < x.Length; ++i)
                x[i] = 100 + 0.5 * i + 6 * Math.Sin(2 * Math.PI * i / 12);
            TSData s = new TSData(new TSPeriod(12, 2000, 0), x);
            // The quarterly sums scaled by 1.05 serve as targets, so the monthly result must be
            // lifted by about five percent.
            TSData target = s.ChangeFrequency(4, TSAggregationType.Sum, true) * 1.05;
            AssertAggregatesTo(target, new TSDenton().Process(s, target), 6);
        }

        [Fact]
        public void ChowLinDisaggregationAggregatesBackToAnnualSeries()
        {
            TSData x = QuarterlySeries(9);
            TSData y = AnnualTargets(x, 10);
            DeterministicComponent regs = new DeterministicComponent();
            // The quarterly series is the only regressor; the annual targets are the series to
            // disaggregate.
            regs.Add(new TSVariable(x, ComponentType.Undefined));
            ChowLin cl = new ChowLin();
            cl.Const = true;
            Assert.True(cl.Process(y, regs));
            AssertAggregatesTo(y, cl.DisaggregatedSeries, 4);
            // Ro is the estimated autoregressive coefficient of the residuals and must lie in [-1,
            // 1].
            Assert.InRange(cl.Ro, -1.0, 1.0);
            AssertStdeOfResidualSize(cl.DisaggregatedSeries, cl.DisaggregatedSeriesStde, cl.Likelihood.Ser);
            // The same targets given as averages give the same series and coefficients.
            ChowLin avg = new ChowLin();
            avg.AggregationType = TSAggregationType.Average;
            // When the targets are annual sums of four quarters, a quarter of each is the annual
            // average; with the Average type the same quarterly path and coefficients are
            // expected.
            Assert.True(avg.Process(y * 0.25, regs));
            Assert.Equal(cl.DisaggregatedSeries[5], avg.DisaggregatedSeries[5], 6);
            for (int i = 0; i < cl.Likelihood.B.Length; ++i)
                Assert.Equal(cl.Likelihood.B[i], avg.Likelihood.B[i], 6);
        }

        [Fact]
        public void ChowLinInterpolationGivesTheAnnualValuesInTheLastQuarters()
        {
            TSData x = QuarterlySeries(9);
            // Each target is the last quarter of a year times 1.03, so interpolation must put it
            // exactly there.
            TSData y = x.ChangeFrequency(1, TSAggregationType.Last, true) * 1.03;
            DeterministicComponent regs = new DeterministicComponent();
            regs.Add(new TSVariable(x, ComponentType.Undefined));
            ChowLin cl = new ChowLin();
            cl.AggregationType = TSAggregationType.Last;
            Assert.True(cl.Process(y, regs));
            // Year i ends at quarter 4·i + 3; for i = 2 that is index 11.
            for (int i = 0; i < y.Length; ++i)
                Assert.Equal(y[i], cl.DisaggregatedSeries[4 * i + 3], 6);
        }

        [Fact]
        public void FernandezDisaggregationAggregatesBackToAnnualSeries()
        {
            TSData y = AnnualTargets(QuarterlySeries(11), 12);
            Fernandez f = new Fernandez();
            Assert.True(f.Process(y, 4, 0));
            AssertAggregatesTo(y, f.DisaggregatedSeries, 4);
            // Ten annual targets at a ratio of four give forty quarters.
            Assert.Equal(40, f.DisaggregatedSeries.Length);
            AssertStdeOfResidualSize(f.DisaggregatedSeries, f.DisaggregatedSeriesStde, f.Likelihood.Ser);
        }

        [Fact]
        public void LittermanDisaggregationAggregatesBackToAnnualSeries()
        {
            TSData y = AnnualTargets(QuarterlySeries(13), 14);
            Litterman l = new Litterman();
            Assert.True(l.Process(y, 4, 0));
            AssertAggregatesTo(y, l.DisaggregatedSeries, 4);
            AssertStdeOfResidualSize(l.DisaggregatedSeries, l.DisaggregatedSeriesStde, l.Likelihood.Ser);
        }

        [Fact]
        public void ExpanderGivesQuarterlySeriesThatAggregatesToAnnualSeries()
        {
            TSData y = AnnualTargets(QuarterlySeries(15), 16);
            TSExpander e = new TSExpander();
            e.Model = Model.I2;
            // The domain asks for forty quarters from 2000, matching the span of the annual
            // targets.
            TSData q = e.Expand(y, new TSDomain(4, 2000, 0, 40));
            AssertAggregatesTo(y, q, 4);
        }

        [Fact]
        public void DisturbanceSmootherAndStateSmootherGiveTheSameDisaggregation()
        {
            TSData y = AnnualTargets(QuarterlySeries(21), 22);
            // Fernandez asks for variances (state smoother), the expander does not (disturbance smoother)
            Fernandez f = new Fernandez();
            Assert.True(f.Process(y, 4, 0));
            TSExpander e = new TSExpander();
            // The existing comment above names the smoother each path uses; this Model.I1
            // expansion must match the Fernandez series value by value.
            e.Model = Model.I1;
            TSData q = e.Expand(y, new TSDomain(4, 2000, 0, 40));
            for (int i = 0; i < q.Length; ++i)
                Assert.Equal(f.DisaggregatedSeries[i], q[i], 6);
        }

        [Fact]
        public void AugmentedAndDiffuseFiltersGiveTheSameDiffuseLikelihood()
        {
            TSData y = AnnualTargets(QuarterlySeries(23), 24);
            double[] ll = new double[2];
            TSData[] yq = new TSData[2];
            // The same random-walk disaggregation is run once with each filter option;
            // log-likelihoods and smoothed series must agree.
            SsfOption[] options = new SsfOption[] { SsfOption.DKF, SsfOption.AKF_Diffuse };
            for (int k = 0; k < 2; ++k)
            {
                DisaggregationModel model = new DisaggregationModel(4);
                model.Y = y;
                TSDisaggregation<RW> td = new TSDisaggregation<RW>();
                td.Ssf = new RW();
                td.SsfOption = options[k];
                Assert.True(td.Process(model, new TSDomain(4, 2000, 0, 40)));
                ll[k] = td.Likelihood.LogLikelihood;
                yq[k] = td.SmoothedSeries;
            }
            Assert.Equal(ll[0], ll[1], 6);
            for (int i = 0; i < yq[0].Length; ++i)
                Assert.Equal(yq[0][i], yq[1][i], 6);
        }

        [Fact]
        public void HodrickPrescottSignalAndNoiseAddUpToTheSeries()
        {
            TSData s = QuarterlySeries(17);
            // The raw values array is handed to the filter, which needs a plain double[].
            double[] x = s.Values.InternalStorage();
            HodrickPrescott hp = new HodrickPrescott();
            Assert.True(hp.Process(x));
            double ssx = 0, sss = 0;
            for (int i = 0; i < x.Length; ++i)
            {
                Assert.Equal(x[i], hp.Signal[i] + hp.Noise[i], 6);
                if (i >= 2)
                {
                    // Squared second differences measure roughness; the signal's total must be
                    // under 1% of the series' total.
                    double dx = x[i] - 2 * x[i - 1] + x[i - 2];
                    double ds = hp.Signal[i] - 2 * hp.Signal[i - 1] + hp.Signal[i - 2];
                    ssx += dx * dx;
                    sss += ds * ds;
                }
            }
            // the signal is far smoother than the series
            Assert.True(sss < 0.01 * ssx);
        }

        static void MadeBinaryData(out int[] y, out Matrix X)
        {
            Random rnd = new Random(19);
            // Four hundred draws of x in [-1, 1) with an intercept column make a two-column design
            // matrix.
            int n = 400;
            y = new int[n];
            X = new Matrix(n, 2);
            for (int i = 0; i < n; ++i)
            {
                double x = 2 * rnd.NextDouble() - 1;
                X[i, 0] = 1;
                X[i, 1] = x;
                // latent index -0.5 + 2 x plus a logistic-like noise
                double u = rnd.NextDouble();
                // log(u / (1 − u)) of a uniform u is a logistic draw, so the data follow a logit
                // model with intercept −0.5 and slope 2.
                double e = Math.Log(u / (1 - u));
                y[i] = -0.5 + 2 * x + e > 0 ? 1 : 0;
            }
        }

        [Fact]
        public void ProbitAndLogitEstimatesHaveTheSignsOfTheMadeModel()
        {
            int[] y;
            Matrix X;
            MadeBinaryData(out y, out X);
            foreach (ICumulativeDistributionFunction fn in new ICumulativeDistributionFunction[] { new Probit(), new Logit() })
            {
                // Both link functions must recover a negative intercept and a positive slope from
                // the same data.
                DiscreteModelEvaluation eval = new DiscreteModel(fn).Process(y, X);
                Assert.NotNull(eval);
                Assert.True(eval.Parameters[0] < 0);
                Assert.True(eval.Parameters[1] > 0);
            }
        }

        [Fact]
        public void DisaggregationDataTakesTheFrequencyOfTheGivenDomain()
        {
            TSData y = AnnualTargets(QuarterlySeries(27), 28);
            DisaggregationModel model = new DisaggregationModel(4);
            model.Y = y;
            // A monthly domain of 120 periods turns the ratio into 12 even though the model was
            // built with 4.
            DisaggregationData data = model.Data(new TSDomain(12, 2000, 0, 120), false);
            Assert.Equal(12, data.FRatio);
            // Each annual value lands in the last month of its year: index 11 for the first year,
            // 23 for the second.
            Assert.Equal(y[0], data.hY[11]);
            Assert.Equal(y[1], data.hY[23]);
        }

        [Fact]
        public void LogDisaggregationDataLeavesTheTargetsUnchanged()
        {
            TSData y = AnnualTargets(QuarterlySeries(25), 26);
            DisaggregationModel model = new DisaggregationModel(4);
            model.Y = y;
            model.DisaggregationType = DisaggregationType.Log;
            double[] hy1 = model.Data(null, false).hY;
            double[] hy2 = model.Data(null, false).hY;
            // In the log form the first target becomes 4·log(y₀) − 4·log(4), i.e. 4·log(y₀/4),
            // placed at the last quarter of the first year; for y₀ near 440 that is about 18.8.
            Assert.Equal(4 * Math.Log(y[0]) - 4 * Math.Log(4), hy1[3], 10);
            for (int i = 0; i < hy1.Length; ++i)
                Assert.Equal(hy1[i], hy2[i]);
            // Building the data twice gives identical values and leaves model.Y as it was, so the
            // log transform works on a copy.
            Assert.Equal(y[0], model.Y[0]);
        }

        [Fact]
        public void KalmanSmootherStandardErrorsAreScaledBySer()
        {
            // the two-component model of the Hodrick-Prescott filter, with noise variance 10
            UCModel ucm = new UCModel();
            Polynomial d = UnitRoots.D(1);
            // The first component is built from the square of UnitRoots.D(1) with innovation
            // variance 1.
            ucm.AddComponent(new ArimaModel(null, BFilter.Promote(d * d), null, 1.0));
            ArimaModel noise = new ArimaModel();
            noise.SetInnovationVariance(10);
            ucm.AddComponent(noise);
            double[] x = QuarterlySeries(27).Values.InternalStorage();
            KalmanSmootherEstimates ks1 = new KalmanSmootherEstimates();
            ks1.UCModel = ucm;
            ks1.Data = x;
            // The stdev estimates of component 0 with the default Ser serve as the baseline.
            double[] e1 = ks1.StdevEstimates(0);
            // Ser set before the inputs, then changed after a first read
            KalmanSmootherEstimates ks2 = new KalmanSmootherEstimates();
            // Ser is set before UCModel and Data and changed again after a first read; both
            // results must scale linearly, to 2 and 3 times the baseline.
            ks2.Ser = 2;
            ks2.UCModel = ucm;
            ks2.Data = x;
            double[] e2 = ks2.StdevEstimates(0);
            ks2.Ser = 3;
            double[] e3 = ks2.StdevEstimates(0);
            for (int i = 0; i < e1.Length; ++i)
            {
                Assert.True(e1[i] > 0);
                Assert.Equal(2 * e1[i], e2[i], 8);
                Assert.Equal(3 * e1[i], e3[i], 8);
            }
        }
    }
}
