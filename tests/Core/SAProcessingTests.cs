/*
 * Runs the seasonal-adjustment processing layer on synthetic monthly series. Items built with an
 * X13 specification are processed one at a time and through the batch processor. The TramoSeats
 * output-code table is checked for unique names, and the spectral diagnostic runs on monthly and
 * quarterly data. The Seats decomposition of an airline model is compared between its
 * Wiener-Kolmogorov and Kalman estimates. MonthlySeries, Airline and X13Item build the shared
 * inputs, while FeedBack and Output record what the batch processor reports so the tests can count
 * bundles, items and output calls.
 */
using System;
using System.Collections.Generic;
using CylaTec.SArima;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.TramoSeats.Impl;
using CylaTec.UCArima;
using CylaTec.UCArima.Estimation;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;
using Xunit;
using X13Spec = CylaTec.SeasonalAdjustment.X13.Specification;

namespace Tests.Core
{
    public class SAProcessingTests
    {
        /// <summary>
        /// Ten years of monthly data: trend + seasonality + noise, fixed seed.
        /// </summary>
        static TSData MonthlySeries(int seed)
        {
            // The fixed seed gives the same noise on every call, so each seed always yields the
            // same series.
            Random rnd = new Random(seed);
            double[] x = new double[120];
            // Each value is level 100, slope 0.3 per month, a period-12 sine of amplitude 8, a
            // period-6 cosine of amplitude 3 and noise in [-0.5, 0.5); for i = 3 this is 100 + 0.9
            // + 8 - 3 = 105.9 plus noise.
            for (int i = 0; i < x.Length; ++i)
                x[i] = 100 + 0.3 * i + 8 * Math.Sin(2 * Math.PI * i / 12) + 3 * Math.Cos(4 * Math.PI * i / 12) + rnd.NextDouble() - 0.5;
            // Frequency 12 from position 0 of 2000, so the 120 values cover exactly ten years.
            return new TSData(new TSPeriod(12, 2000, 0), x);
        }

        /// <summary>
        /// Airline model (0 1 1)(0 1 1) with both moving-average coefficients at -0.6.
        /// </summary>
        internal static SArimaModel Airline()
        {
            // Airline() sets the orders and SetTheta/SetBTheta then fix the regular and seasonal
            // lag-1 moving-average coefficients; both decomposition tests use this model.
            SArimaSpecification spec = new SArimaSpecification(12);
            spec.Airline();
            SArimaModel airline = new SArimaModel(spec);
            airline.SetTheta(1, -0.6);
            airline.SetBTheta(1, -0.6);
            return airline;
        }

        /// <summary>
        /// The moniker carries only the name, which is what Output.Process records and the batch
        /// test compares in order.
        /// </summary>
        static SAItem X13Item(string name, int seed)
        {
            TS ts = TSFactory.Instance.CreateTS(new TSMoniker(null, null, name), null, MonthlySeries(seed));
            return new SAItem(X13Spec.CreateClone(X13Spec.N_RSA1), ts);
        }

        /// <summary>
        /// Counts the batch processor's messages: one action string per bundle and one "item:msg"
        /// string per series.
        /// </summary>
        class FeedBack : ISABatchFeedBack
        {
            public readonly List<string> Actions = new List<string>();
            public readonly List<string> Items = new List<string>();
            public void ShowAction(string action) { Actions.Add(action); }
            public void ShowItem(string item, string msg) { Items.Add(item + ":" + msg); }
        }

        /// <summary>
        /// Fails the batch if any result lacks an SA series, and records the series names in the
        /// order they arrive; Start and End are counted to check they bracket the whole batch.
        /// </summary>
        class Output : ISAOutputInstance
        {
            public readonly List<string> Processed = new List<string>();
            public int Started, Ended;
            public string Name { get { return "test"; } }
            public bool IsAvailable { get { return true; } }
            public void Process(TS series, ISASpecification method, ISeasonalAdjustment results)
            {
                Assert.NotNull(results.Series(SAComponentType.SA));
                Processed.Add(series.Moniker.Name);
            }
            public void Start(TSMoniker moniker) { ++Started; }
            public void End(TSMoniker moniker) { ++Ended; }
            public void Dispose() { }
        }

        /// <summary>
        /// Create hands back the same Output every time, so the test can inspect it after the batch
        /// has finished with it.
        /// </summary>
        class OutputFactory : ISAOutputFactory
        {
            public readonly Output Instance = new Output();
            public string Name { get { return "test"; } }
            public string Description { get { return "test"; } }
            public bool IsAvailable { get { return true; } }
            public bool IsEnabled { get; set; }
            public object Properties { get; set; }
            public ISAOutputInstance Create(object properties) { return Instance; }
            public void Dispose() { }
        }

        [Fact]
        public void ProcessingOfTwoX13ItemsGivesResultsForBoth()
        {
            // Items are added to the processing and then processed one by one, so IsProcessed is
            // only checked after every item has results.
            SAProcessing processing = new SAProcessing();
            processing.Add(X13Item("a", 1));
            processing.Add(X13Item("b", 2));
            Assert.Equal(2, processing.Count);

            foreach (SAItem item in processing.Items())
            {
                ISeasonalAdjustment rslts = item.Process();
                Assert.NotNull(rslts);
                Assert.Equal(SAItemStatus.Valid, item.Status);
                Assert.True(SAManager.Instance.IsValid(item));
                TSData y = item.TSData;
                TSData sa = rslts.Series(SAComponentType.SA);
                Assert.NotNull(sa);
                // The SA series must cover exactly the input's domain.
                Assert.Equal(y.Domain, sa.Domain);
                // The seasonally adjusted series is much smoother month to month than the raw one.
                Assert.True(Ssq(sa.Delta(1)) < 0.25 * Ssq(y.Delta(1)));
            }
            // Holds only because each item was processed in the loop above.
            Assert.True(processing.IsProcessed);
        }

        [Fact]
        public void BatchProcessorProcessesEveryItemInBundlesAndFeedsTheOutputs()
        {
            List<SAItem> items = new List<SAItem>();
            for (int i = 0; i < 3; ++i)
                items.Add(X13Item("batch" + i, 10 + i));
            // A bundle size of 2 splits the three items into bundles of 2 and 1.
            SABatchInformation info = new SABatchInformation(2);
            info.Items = items;
            info.Moniker = new TSMoniker();
            FeedBack feedback = new FeedBack();
            OutputFactory factory = new OutputFactory { IsEnabled = true };
            // The factory is registered on the shared SAManager singleton, so the finally block
            // removes it even if Process throws; otherwise later tests would feed this output.
            SAManager.Instance.Output.Add(factory);
            try
            {
                Assert.True(new SABatchProcessor(info, feedback).Process());
            }
            finally
            {
                SAManager.Instance.Output.Remove(factory);
            }
            // 3 items in bundles of 2: two bundles.
            Assert.Equal(2, feedback.Actions.Count);
            // One feedback line per item, whatever the bundling.
            Assert.Equal(3, feedback.Items.Count);
            foreach (SAItem item in items)
            {
                Assert.Equal(SAItemStatus.Valid, item.Status);
                // Flushed bundles leave no cached results.
                Assert.False(SAManager.Instance.IsComputed(item));
            }
            // The outputs receive the items in their original order across bundles.
            Assert.Equal(new[] { "batch0", "batch1", "batch2" }, factory.Instance.Processed.ToArray());
            // Start and End run once for the whole batch, not once per bundle.
            Assert.Equal(1, factory.Instance.Started);
            Assert.Equal(1, factory.Instance.Ended);
        }

        [Fact]
        public void TramoSeatsOutputCodesHaveDistinctNames()
        {
            SASeriesInfo[] codes = CylaTec.SeasonalAdjustment.TramoSeats.TramoSeatsDictionary.CODES;
            HashSet<string> names = new HashSet<string>();
            // HashSet.Add returns false on a repeated name, and that name becomes the failure
            // message.
            foreach (SASeriesInfo info in codes)
                Assert.True(names.Add(info.Name), info.Name);
            // The component/information pair's ToString gives the display label.
            SASeriesInfo fy = SASeriesInfo.GetInfo(SAComponentType.Y, ComponentInformation.Forecast);
            Assert.Equal("Original series (forecasts)", fy.ToString());
        }

        [Fact]
        public void SpectralDiagnosticFindsSeasonalPeaksAndLooksForTradingDayPeaksOnlyInMonthlySeries()
        {
            SpectralDiagnostic sd = new SpectralDiagnostic();
            // The test runs on first differences of the monthly series, which still carry the
            // period-12 and period-6 cycles.
            Assert.True(sd.Test(MonthlySeries(3).Delta(1)));
            Assert.True(sd.HasSeasonalPeaks);

            Random rnd = new Random(5);
            double[] q = new double[60];
            for (int i = 0; i < q.Length; ++i)
                q[i] = 50 + 0.5 * i + 6 * Math.Sin(2 * Math.PI * i / 4) + rnd.NextDouble() - 0.5;
            // ARLength is changed before the quarterly run; the same diagnostic object is reused
            // and its flags reflect only the last Test call.
            sd.ARLength = 12;
            Assert.True(sd.Test(new TSData(new TSPeriod(4, 2000, 0), q).Delta(1)));
            Assert.True(sd.HasSeasonalPeaks);
            // A frequency-4 series has no trading-day peaks to report even when seasonal peaks are
            // found.
            Assert.False(sd.HasTradingDayPeaks);

            // A missing value makes the spectrum unavailable, and the flags are cleared.
            q[10] = double.NaN;
            // Undifferenced data with one NaN at index 10: Test returns false and resets the
            // seasonal flag set by the previous call.
            Assert.False(sd.Test(new TSData(new TSPeriod(4, 2000, 0), q)));
            Assert.False(sd.HasSeasonalPeaks);
        }

        [Fact]
        public void SeatsSplitsTheAirlineRootsAndKalmanEstimatesMatchWienerKolmogorov()
        {
            TSData s = MonthlySeries(4);
            // Both decomposition runs start from the same airline model and seed-4 series.
            SArimaModel airline = Airline();

            // Trend gets (1-B)^2, the seasonal component 1+B+...+B^11.
            UCModel ucm = new Seats().Decompose(s, airline, new SeatsSpecification());
            Assert.Equal(2, ucm.Component(0).NonStationaryAR.Degree);
            Assert.Equal(11, ucm.Component(1).NonStationaryAR.Degree);

            // The default specification estimates by Wiener-Kolmogorov; the second specification
            // only switches the method to Kalman, so any difference comes from the estimation
            // method.
            UCArimaDecomposition wk = new Seats().Process(s, airline, false, new SeatsSpecification());
            SeatsSpecification kspec = new SeatsSpecification();
            kspec.Method = ComponentsEstimationMethod.Kalman;
            UCArimaDecomposition kf = new Seats().Process(s, airline, false, kspec);
            // Both in-sample values and forecasts of the adjusted series must agree within 1e-3 at
            // every point.
            foreach (ComponentInformation info in new[] { ComponentInformation.Value, ComponentInformation.Forecast })
            {
                TSData a = wk.Series(ComponentType.SeasonallyAdjusted, info);
                TSData b = kf.Series(ComponentType.SeasonallyAdjusted, info);
                Assert.Equal(a.Domain, b.Domain);
                for (int i = 0; i < a.Length; ++i)
                    Assert.True(Math.Abs(a[i] - b[i]) < 1e-3);
            }
            // The Kalman standard errors must be strictly positive and below 1 at every point.
            TSData e = kf.Series(ComponentType.SeasonallyAdjusted, ComponentInformation.Stdev);
            for (int i = 0; i < e.Length; ++i)
                Assert.True(e[i] > 0 && e[i] < 1);
        }

        [Fact]
        public void BurmanEstimatesFollowANewHorizonAndMeanOption()
        {
            TSData s = MonthlySeries(6);
            SArimaModel airline = Airline();
            // The estimator gets the Seats decomposition and the raw values, and a first estimate
            // is computed with a 12-step horizon.
            BurmanEstimates be = new BurmanEstimates();
            be.UCModel = new Seats().Decompose(s, airline, new SeatsSpecification());
            be.Data = s.Values.InternalStorage();
            be.ForecastsCount = 12;
            be.Estimates(1, true);
            // Raising the horizon to 24 after a first estimate must change the next forecasts'
            // length, so settings take effect after estimates already exist.
            be.ForecastsCount = 24;
            Assert.Equal(24, be.Forecasts(1, false).Length);
            // Turning on mean correction after estimation must still give a positive first
            // standard error.
            be.MeanCorrection = true;
            Assert.True(be.StdevEstimates(1)[0] > 0);
        }

        /// <summary>
        /// Sums the squares of the non-NaN values; for {3, NaN, 4} the result is 9 + 16 = 25.
        /// </summary>
        static double Ssq(TSData s)
        {
            double ssq = 0;
            for (int i = 0; i < s.Length; ++i)
                if (!double.IsNaN(s[i]))
                    ssq += s[i] * s[i];
            return ssq;
        }
    }
}
