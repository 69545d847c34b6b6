/*
 * Exercises each workbench tool the way a user does, by putting series into a view's input
 * collection and reading its result collections and text back. WinForms views must live on an STA
 * thread, so every test body runs on a new one, and that thread is registered as the series
 * factory's owner. The views' collections, settings object and private calc method are reached by
 * reflection through field names. Replacing an input collection's contents triggers a computation,
 * as a drop does; Set changes a setting and calls calc again. Views are disposed when each body
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;
using NPrileRix;
using TSTools;
using Xunit;
using TSSpec = CylaTec.SeasonalAdjustment.TramoSeats.Specification;

namespace Tests.TSTools
{
    /// <summary>
    /// Each workbench tool as its menu command opens it (a new view): series are put into its input
    /// as a drop does, and its outputs are read back.
    /// </summary>
    public class TSToolsTests
    {
        static void OnSta(Action body)
        {
            // Captures any exception from the worker thread, because an exception thrown there
            // would not fail the test on its own.
            Exception error = null;
            Thread t = new Thread(() =>
            {
                // The factory raises its events inline only on its owner thread, as on the
                // program's UI thread; this thread takes that place.
                TSFactory.Instance.ThreadID = Thread.CurrentThread.ManagedThreadId;
                try { body(); }
                catch (Exception e) { error = e; }
            });
            // Windows Forms controls need a single-threaded apartment, which must be set before
            // Start.
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            // Join makes the test wait for the body to finish before checking for a captured
            // error.
            t.Join();
            if (error != null)
                throw new Exception("UI thread failed", error);
        }

        /// <summary>
        /// Runs the body with a new view on an STA thread; the view is disposed afterwards so that
        /// it stops listening to the factory's events.
        /// </summary>
        static void With<T>(Func<T> make, Action<T> body) where T : Control
        {
            OnSta(() =>
            {
                // The view is created on the STA thread, so that thread owns its window handle.
                T view = make();
                try { body(view); }
                finally { view.Dispose(); }
            });
        }

        /// <summary>
        /// GetField with these flags finds only private fields declared on the view's own type, not
        /// ones declared in base classes.
        /// </summary>
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, Private).GetValue(o);
        }

        static TSCollection Coll(object view, string name)
        {
            return Field<ATSCollectionView>(view, name).TSCollection;
        }

        /// <summary>
        /// Sets a property of the view's settings and reruns it, as an edit in its property grid does.
        /// </summary>
        static void Set(object view, string property, object value)
        {
            // The view's settings object. Its property names are the ones the property grid shows.
            object props = Field<object>(view, "m_props");
            props.GetType().GetProperty(property).SetValue(props, value, null);
            // Calls calc with no arguments to recompute with the new setting, as an edit in the
            // grid does.
            view.GetType().GetMethod("calc", Private).Invoke(view, null);
        }

        static void Drop(object view, string name, params TS[] ts)
        {
            // Replace stands in for a drop. It sets the collection's contents, which triggers the
            // view's computation.
            Coll(view, name).Replace(ts);
        }

        static TS Series(string name, TSData data)
        {
            // Only a name is given. Find and the tools' result names rely on it.
            return TSFactory.Instance.CreateTS(new TSMoniker(null, null, name), null, data);
        }

        /// <summary>
        /// Trend, seasonality and noise (fixed seed), freq periods a year from 2000.
        /// </summary>
        static TSData Seasonal(int freq, int years, int seed, double level = 100)
        {
            Random rnd = new Random(seed);
            double[] x = new double[freq * years];
            for (int i = 0; i < x.Length; ++i)
                x[i] = level + 0.5 * i + 0.08 * level * Math.Sin(2 * Math.PI * i / freq) + rnd.NextDouble() - 0.5;
            return new TSData(new TSPeriod(freq, 2000, 0), x);
        }

        static TS Find(TSCollection c, string name)
        {
            // Returns the first series whose name contains the fragment. First throws if there is
            // none, which fails the test.
            return c.Elements().First(s => s.Moniker.Name.Contains(name));
        }

        static void YearlyEqual(TSData expected, TSData actual, TSAggregationType type, double eps)
        {
            // Both series are aggregated to yearly values in the same way before comparing.
            TSData e = expected.ChangeFrequency(1, type, true), a = actual.ChangeFrequency(1, type, true);
            Assert.Equal(e.Length, a.Length);
            for (int i = 0; i < e.Length; ++i)
                Assert.True(Math.Abs(e[i] - a[i]) < eps * Math.Abs(e[i]), "year " + i + ": " + e[i] + " vs " + a[i]);
        }

        [Fact]
        public void DentonBenchmarksTheAdjustedSeriesToTheYearlyTotals()
        {
            With(() => new DentonView(), view =>
            {
                Drop(view, "tsInput", Series("x", Seasonal(4, 8, 1)));
                // The method is switched to TramoSeats after the drop, so the view computes again
                // with that method.
                Set(view, "SeasonalAdjustmentMethod", global::TSTools.SAMethod.TramoSeats);
                TSCollection input = Coll(view, "tsInput");
                // The input collection grows from one series to four results, and the original
                // stays at index 0.
                Assert.Equal(4, input.Count);
                YearlyEqual(input[0].TSData, Find(input, "(benchmarked)").TSData, TSAggregationType.Sum, 1e-6);
                // tsDel receives a single series.
                Assert.Equal(1, Coll(view, "tsDel").Count);
            });
        }

        [Fact]
        public void CholetteBenchmarksTheAdjustedSeriesToTheYearlyAverages()
        {
            With(() => new CholetteView(), view =>
            {
                Drop(view, "tsInput", Series("x", Seasonal(4, 8, 2)));
                Set(view, "SeasonalAdjustmentMethod", global::TSTools.SAMethod.TramoSeats);
                TSCollection input = Coll(view, "tsInput");
                // Cholette leaves three series in the input collection, and its benchmark checks
                // yearly averages rather than sums.
                Assert.Equal(3, input.Count);
                YearlyEqual(input[0].TSData, Find(input, "(benchmarked)").TSData, TSAggregationType.Average, 1e-6);
                Assert.Equal(1, Coll(view, "tsDel").Count);
            });
        }

        [Fact]
        public void HodrickPrescottSplitsTheSeriesIntoTrendAndCycle()
        {
            With(() => new HPView(), view =>
            {
                TSData data = Seasonal(4, 10, 3);
                Drop(view, "tsInput", Series("x", data));
                TSData trend = Find(Coll(view, "tsInput"), "Trend").TSData;
                TSData cycle = Coll(view, "tsCycle")[0].TSData;
                for (int i = 0; i < data.Length; ++i)
                    Assert.Equal(data[i], trend[i] + cycle[i], 6);
                // smoother than the series: smaller second differences
                Assert.True(Math.Abs(trend[5] - 2 * trend[4] + trend[3]) < Math.Abs(data[5] - 2 * data[4] + data[3]));
            });
        }

        [Fact]
        public void TSExpanderSpreadsYearlyValuesOverQuarters()
        {
            With(() => new TSExpanderView(), view =>
            {
                // Ten yearly averages of a quarterly series give the input.
                TSData yearly = Seasonal(4, 10, 4).ChangeFrequency(1, TSAggregationType.Average, true);
                Drop(view, "tsInput", Series("y", yearly));
                Set(view, "Model", CylaTec.Benchmarking.TemporalDisaggregation.Model.I1);
                TSCollection input = Coll(view, "tsInput");
                Assert.Equal(2, input.Count);
                TSData expanded = Find(input, "Expanded").TSData;
                Assert.Equal(4, expanded.Frequency);
                // Ten years times four quarters gives 40 quarterly values.
                Assert.Equal(40, expanded.Length);
                TSData back = expanded.ChangeFrequency(1, TSAggregationType.Average, true);
                for (int i = 0; i < yearly.Length; ++i)
                    Assert.Equal(yearly[i], back[i], 4);
            });
        }

        [Fact]
        public void ChangeFrequencyAggregatesToTheChosenFrequency()
        {
            With(() => new ChangeFreqView(), view =>
            {
                // Thirty months starting at position 2 of 2000 (March, with January at 0), holding
                // the values 0 to 29. They reach August 2002.
                TSData monthly = new TSData(new TSPeriod(12, 2000, 2), Enumerable.Range(0, 30).Select(i => (double)i).ToArray());
                Drop(view, "tsInput", Series("m", monthly));
                TSData yearly = Coll(view, "tsResult")[0].TSData;
                // complete years only: 2001 holds months 10..21
                Assert.Equal(1, yearly.Length);
                // January 2001 is index 10, so the only complete year is indices 10 to 21, whose
                // values sum to 186.
                Assert.Equal(Enumerable.Range(10, 12).Sum(), yearly[0], 9);
                Set(view, "Frequency", AFreq.Quarter);
                Set(view, "AggregationType", Aggregation.Last);
                TSData quarterly = Coll(view, "tsResult")[0].TSData;
                Assert.Equal(4, quarterly.Frequency);
                // March 2000 is the only month of its quarter present, so the first complete
                // quarter is April to June. Its last value is index 3, which is 3.
                Assert.Equal(3.0, quarterly[0]);
            });
        }

        [Fact]
        public void MultivariateDentonMakesTheAdjustedComponentsAddUpToTheAdjustedAggregate()
        {
            With(() => new SABenchmarkingView(), view =>
            {
                // Three quarterly series at levels 100, 300 and 50.
                TS a = Series("a", Seasonal(4, 8, 5, 100)), b = Series("b", Seasonal(4, 8, 6, 300)), c = Series("c", Seasonal(4, 8, 7, 50));
                Drop(view, "tsInput", a, b, c);
                TSCollection res = Coll(view, "tsResults");
                // Four results: the adjusted aggregate plus one adjusted series per input, found
                // by names such as "a (".
                Assert.Equal(4, res.Count);
                TSData agg = Find(res, "Aggregate").TSData;
                TSData sum = Find(res, "a (").TSData + Find(res, "b (").TSData + Find(res, "c (").TSData;
                for (int i = 0; i < agg.Length; ++i)
                    Assert.Equal(agg[i], sum[i], 6);
                YearlyEqual(a.TSData + b.TSData + c.TSData, agg, TSAggregationType.Sum, 1e-6);
                YearlyEqual(a.TSData, Find(res, "a (").TSData, TSAggregationType.Sum, 1e-6);
                YearlyEqual(c.TSData, Find(res, "c (").TSData, TSAggregationType.Sum, 1e-6);
                // tsDel receives one series per input.
                Assert.Equal(3, Coll(view, "tsDel").Count);
            });
        }

        /// <summary>
        /// A yearly aggregate (sums of a quarterly series) with a related quarterly indicator: the
        /// disaggregated quarters add up to the yearly values.
        /// </summary>
        static void Disaggregates(UserControl view)
        {
            // Twelve years of quarterly data. The indicator is an exact linear function of it, 0.5
            // * q + 3, and the aggregate is its yearly sums.
            TSData q = Seasonal(4, 12, 8);
            TSData indicator = q * 0.5 + 3;
            Drop(view, "tsInput", Series("y", q.ChangeFrequency(1, TSAggregationType.Sum, true)));
            Drop(view, "tsRegs", Series("i", indicator));
            TSCollection res = Coll(view, "tsResults");
            Assert.True(res.Count >= 3);
            // The first result is the disaggregated quarterly series.
            TSData dis = res[0].TSData;
            Assert.Equal(4, dis.Frequency);
            YearlyEqual(q, dis, TSAggregationType.Sum, 1e-6);
            // the bounds are 1.9 standard errors, of the size of the residuals: within the series' spread
            TSData half = Find(res, "UBound").TSData - dis;
            double sd = new CylaTec.Data.DescriptiveStatistics(q.Values).Stdev;
            for (int i = 0; i < half.Length; ++i)
                Assert.InRange(half[i], 0, sd);
            // The results text box is filled after the run.
            Assert.NotEqual("", Field<Control>(view, "rsltsTB").Text);
        }

        [Fact]
        public void ChowLinDisaggregatesWithAnIndicator()
        {
            With(() => new ChowLinView(), Disaggregates);
        }

        [Fact]
        public void FernandezDisaggregatesWithAnIndicator()
        {
            With(() => new FernandezView(), Disaggregates);
        }

        [Fact]
        public void LittermanDisaggregatesWithAnIndicator()
        {
            // A constant is not identified beside the model's random-walk part.
            With(() => new LittermanView(), view =>
            {
                // The constant is turned off before any series are dropped, so the first
                // computation already runs without it.
                Set(view, "Const", false);
                Disaggregates(view);
            });
        }

        [Fact]
        public void SAAggregateComparesDirectAndIndirectAdjustment()
        {
            With(() => new SAAggregateView(), view =>
            {
                // Two monthly series over eight years, at levels 100 and 200.
                TS a = Series("a", Seasonal(12, 8, 9, 100)), b = Series("b", Seasonal(12, 8, 10, 200));
                Drop(view, "tsInput", a, b);
                TSCollection res = Coll(view, "tsResults");
                Assert.Equal(3, res.Count);
                TSData agg = Find(res, "Aggregate").TSData;
                // The direct aggregate is the plain sum of the inputs at each period.
                Assert.Equal(a.TSData[5] + b.TSData[5], agg[5], 9);
                // The indirect series is rebuilt by adjusting each input separately with the RSA5
                // TramoSeats spec and adding the results.
                TSSpec spec = new TSSpec(TSSpec.RSA5);
                TSData indirect = SAManager.Instance.Process(a.TSData, null, spec).Series(SAComponentType.SA)
                    + SAManager.Instance.Process(b.TSData, null, spec).Series(SAComponentType.SA);
                TSData shown = Find(res, "Indirect").TSData;
                for (int i = 0; i < indirect.Length; ++i)
                    Assert.Equal(indirect[i], shown[i], 6);
                Assert.Equal(1, Coll(view, "tsDel").Count);
            });
        }

        [Fact]
        public void LogitAndProbitFitProbabilitiesThatRiseWithTheRegressor()
        {
            With(() => new ProbitView(), view =>
            {
                Random rnd = new Random(11);
                // Eighty draws of x in [-2, 2). y is 1 when x plus noise in [-1, 1) is positive.
                // For x below -1, y is always 0, and for x above 1, y is always 1.
                double[] x = new double[80], y = new double[80];
                for (int i = 0; i < x.Length; ++i)
                {
                    x[i] = rnd.NextDouble() * 4 - 2;
                    y[i] = x[i] + rnd.NextDouble() * 2 - 1 > 0 ? 1 : 0;
                }
                // The monthly dates only place the values. The model pairs y and x period by
                // period.
                Drop(view, "tsInput", Series("y", new TSData(new TSPeriod(12, 2000, 0), y)));
                Drop(view, "tsRegs", Series("x", new TSData(new TSPeriod(12, 2000, 0), x)));
                foreach (ProbitView.DiscreteModelType model in new[] { ProbitView.DiscreteModelType.Logit, ProbitView.DiscreteModelType.Probit })
                {
                    // Each model is applied through Set, which recomputes on the same inputs.
                    Set(view, "Model", model);
                    TSData p = Find(Coll(view, "tsResults"), "Probabilities").TSData;
                    // The observations with the smallest and largest x should get probabilities
                    // near 0 and near 1.
                    int lo = Array.IndexOf(x, x.Min()), hi = Array.IndexOf(x, x.Max());
                    Assert.True(p[lo] < 0.2 && p[hi] > 0.8, model + ": " + p[lo] + " " + p[hi]);
                    // The results text names the model that was fitted.
                    Assert.Contains(model.ToString(), Field<Control>(view, "rsltsTB").Text);
                }
            });
        }

        [Fact]
        public void TramoRetropolationCarriesTheSeriesBackToTheIndicatorStart()
        {
            With(() => new TramoRetropolationView(), view =>
            {
                // Twelve years of monthly indicator from January 2000. The series is 2 * indicator
                // + 5 cut to 96 months from January 2004.
                TSData indicator = Seasonal(12, 12, 12);
                TSData data = (indicator * 2 + 5).FitToDomain(new TSDomain(new TSPeriod(12, 2004, 0), 96));
                Drop(view, "tsInput", Series("x", data));
                Drop(view, "tsRegs", Series("i", indicator));
                TSData full = Find(Coll(view, "tsResults"), "retropolated").TSData;
                Assert.Equal(indicator.Start, full.Start);
                // January 2004 is 48 months after January 2000, so the series' 11th value sits at
                // index 58 of the result and is kept as it was.
                Assert.Equal(data[10], full[48 + 10], 9);
                // The first value, from before the series begins, is filled rather than left
                // missing.
                Assert.False(Double.IsNaN(full[0]));
            });
        }

        /// <summary>
        /// The main window's menu commands each open their own document: the containers numbered
        /// per kind, the tools with their view.
        /// </summary>
        [Fact]
        public void MenuCommandsOpenTheirDocuments()
        {
            OnSta(() =>
            {
                // The form is disposed at the end of the body, on the same STA thread that created
                // it.
                using (global::TSTools.TSTools form = new global::TSTools.TSTools())
                {
                    var docs = Field<Nevron.UI.WinForm.Docking.NDockManager>(form, "nDockManager1").DocumentManager;
                    // PerformClick is private, so it is reached by reflection on NCommand.
                    MethodInfo click = typeof(Nevron.UI.WinForm.Controls.NCommand).GetMethod("PerformClick", Private);
                    // Keys are field names on the form, and values are the expected client types.
                    // The test relies on entries coming back in insertion order.
                    var commands = new Dictionary<string, Type>
                    {
                        { "nList", typeof(TSList) }, { "nTable", typeof(TSGrid.TSGridView) }, { "nChart", typeof(TSChart) },
                        // "nList " (trimmed) clicks List a second time
                        { "nGrowth", typeof(TSGrowthChart) }, { "nList ", typeof(TSList) }, { "nChgFreq", typeof(ChangeFreqView) },
                        { "nHP", typeof(HPView) }, { "nDenton", typeof(DentonView) }, { "nCholette", typeof(CholetteView) },
                        { "nsaDenton", typeof(SABenchmarkingView) }, { "nExpander", typeof(TSExpanderView) }, { "nChowLin", typeof(ChowLinView) },
                        { "nFernandez", typeof(FernandezView) }, { "nLitterman", typeof(LittermanView) }, { "diSA", typeof(SAAggregateView) },
                        { "probitCommand", typeof(ProbitView) }, { "tramoRetroCmd", typeof(TramoRetropolationView) }
                    };
                    foreach (var c in commands)
                    {
                        // Trim maps "nList " back to the nList field, so List is clicked a second
                        // time.
                        click.Invoke(Field<object>(form, c.Key.Trim()), null);
                        // Each click appends a document whose client is the expected view.
                        Assert.IsType(c.Value, docs.Documents.Last().Client);
                    }
                    // One document per entry, 17 in all.
                    Assert.Equal(commands.Count, docs.Documents.Length);
                    // Containers are numbered per kind: the second List click gives "List-2".
                    // Change frequency carries no number.
                    Assert.Equal(new[] { "List-1", "Table-1", "Chart-1", "Growth chart-1", "List-2", "Change frequency" },
                        docs.Documents.Take(6).Select(d => d.Text).ToArray());
                }
            });
        }

        /// <summary>
        /// A tool run with no series: nothing is computed, nothing thrown, the outputs stay empty.
        /// </summary>
        [Fact]
        public void ToolsWithoutSeriesDoNothing()
        {
            OnSta(() =>
            {
                var views = new Dictionary<UserControl, string>
                {
                    { new DentonView(), "tsDel" }, { new CholetteView(), "tsDel" }, { new HPView(), "tsCycle" },
                    { new ChangeFreqView(), "tsResult" }, { new SABenchmarkingView(), "tsResults" }, { new ChowLinView(), "tsResults" },
                    { new FernandezView(), "tsResults" }, { new LittermanView(), "tsResults" }, { new SAAggregateView(), "tsResults" },
                    { new ProbitView(), "tsResults" }, { new TramoRetropolationView(), "tsResults" }
                };
                // TSExpanderView writes its result into tsInput, so an empty input must stay
                // empty.
                views.Add(new TSExpanderView(), "tsInput");
                try
                {
                    foreach (var v in views)
                    {
                        // Calls calc directly with nothing dropped. It must not throw, and the
                        // checked output must stay empty.
                        v.Key.GetType().GetMethod("calc", Private).Invoke(v.Key, null);
                        Assert.Equal(0, Coll(v.Key, v.Value).Count);
                    }
                }
                finally
                {
                    // Every view is disposed in finally, even after a failed check.
                    foreach (var v in views)
                        v.Key.Dispose();
                }
            });
        }
    }
}
