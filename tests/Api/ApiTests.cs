/*
 * Tests that drive the seasonal adjustment and time-series library only through its COM
 * interfaces, as an outside caller would. Every test starts from the same synthetic monthly series
 * built by Monthly, with a fixed random seed so each run gets identical values. Small helpers
 * build periods, selections, the TRAMO-SEATS preset and yearly sums. The tests then check results
 * against what the input guarantees: sums, logs, differences, decompositions, benchmarked and
 * disaggregated totals, and calendar day counts.
 */
using System;
using System.IO;
using CylaTec.SeasonalAdjustment;
using CylaTec.TimeSeries;
using DayOfWeekType = CylaTec.TimeSeries.SimpleTS.Calendars.DayOfWeekType;
using LengthOfPeriodType = CylaTec.TimeSeries.SimpleTS.Calendars.LengthOfPeriodType;
using FixedDay = CylaTec.TimeSeries.SimpleTS.Calendars.FixedDay;
using CylaTec.TimeSeries.SimpleTS.Data;
using OutlierType = CylaTec.TimeSeries.SimpleTS.Regression.OutlierType;
using TSSCom;
using Xunit;
using TR = TSSCom.TramoSeats;
using X12 = TSSCom.X12;

namespace Tests.Api
{
    /// <summary>
    /// The library API (TSSCom, TSSComUtils) used as a plain .NET caller uses it: through its
    /// COM-visible interfaces.
    /// </summary>
    public class ApiTests
    {
        /// <summary>
        /// Frequency is set before Set, which then picks the year and the period within that
        /// frequency. Period(12, 2004, 6) is June 2004, and Period(12, 2000, 1) is January 2000, as
        /// the FirstPeriod check of 1 relies on.
        /// </summary>
        static ITSPeriod Period(int freq, int year, int period)
        {
            ITSPeriod p = new TSSCom.TSPeriod();
            p.Frequency = freq;
            p.Set(year, period);
            return p;
        }

        /// <summary>
        /// Monthly series from January 2000: rising trend, multiplicative seasonality, noise.
        /// </summary>
        static ITSData Monthly(int n = 96, int year = 2000)
        {
            ITSData s = new TSSCom.TSData();
            s.Start = Period(12, year, 1);
            s.Length = n;
            Random rnd = new Random(3);
            for (int i = 0; i < n; ++i)
                s[i] = (100 + 0.5 * i) * (1 + 0.08 * Math.Sin(2 * Math.PI * i / 12)) * (1 + 0.01 * (rnd.NextDouble() - 0.5));
            return s;
        }

        static TR.ISpecification TramoSpec()
        {
            // Every call returns a new specification set to the TRSA5 preset, so changes made by
            // one step of a test cannot leak into the next.
            TR.ISpecification spec = new TR.Specification();
            spec.SetDefault(TR.TRSA.TRSA5);
            return spec;
        }

        [Fact]
        public void SeriesAreBuiltAndTransformed()
        {
            ITSData s = Monthly();
            Assert.Equal(12, s.Frequency);
            Assert.Equal(2000, s.FirstYear);
            Assert.Equal(1, s.FirstPeriod);

            ITSData sum = s.AddTS(s.Multiply(2));
            ITSData ln = s.Ln();
            ITSData d = s.Delta(1, 1);
            Assert.Equal(96, sum.Length);
            // sum is s + 2s, so every value is three times the original.
            Assert.Equal(3 * s[5], sum[5], 9);
            Assert.Equal(Math.Log(s[7]), ln[7], 9);
            // Delta(1, 1) differences adjacent months, so the result starts one month later and
            // has 95 values. Its index 9 therefore holds s[10] − s[9].
            Assert.Equal(s[10] - s[9], d[9], 9);
            Assert.Equal(95, d.Length);

            ITSData q = s.ChangeFrequency(4, TSAggregationType.Sum, true);
            Assert.Equal(4, q.Frequency);
            Assert.Equal(32, q.Length);
            // Summing three months per quarter turns 96 months into 32 quarters. Quarter index 1
            // (April–June 2000) adds months 3, 4 and 5.
            Assert.Equal(s[3] + s[4] + s[5], q[1], 9);

            ITSPeriodSelection sel = new TSSCom.PeriodSelection();
            sel.Last(12);
            ITSData last = s.Select(sel);
            Assert.Equal(12, last.Length);
            Assert.Equal(2007, last.FirstYear);
            // Last(12) of January 2000–December 2007 starts at index 84, January 2007. The exact
            // comparison with no precision argument expects the selected value unchanged.
            Assert.Equal(s[84], last[0]);
            // the log transformation object gives the same values and converts back with exp
            ITSDataTransformation log = new TSSCom.LogTransformation();
            ITSData back = log.Converse.Transform(log.Transform(s));
            Assert.Equal(s[20], back[20], 9);
            // a caller-made series and collection take metadata
            ITS t = new TSSCom.TS();
            t.TSData = s;
            t.MetaData.Set("owner", "me");
            ITSCollection c = new TSSCom.TSCollection();
            c.MetaData.Set("owner", "us");
            c.Add(t);
            // Each metadata value is read back from the object it was set on, so the series and
            // the collection holding it keep separate metadata.
            Assert.Equal("me", c[0].MetaData.Item("owner"));
            Assert.Equal("us", c.MetaData.Item("owner"));
        }

        [Fact]
        public void TramoSeatsDecomposesTheSeries()
        {
            ITSData s = Monthly();
            TR.IMonitor monitor = new TR.Monitor();
            TR.ITramoSeatsResults rslt = monitor.Process(s, TramoSpec());
            Assert.NotNull(rslt);
            IDecomposition dec = rslt.Decomposition;
            Assert.Equal(DecompositionMode.Multiplicative, dec.Mode);
            ITSData sa = dec.Series(ComponentType.SeasonallyAdjusted, ComponentInformation.Value);
            ITSData seas = dec.Series(ComponentType.Seasonal, ComponentInformation.Value);
            Assert.Equal(s.Length, sa.Length);
            for (int i = 0; i < s.Length; ++i)
                Assert.Equal(s[i], sa[i] * seas[i], 6);
            // March (sine peak) above, September below
            Assert.True(seas[2] > 1 && seas[8] < 1);
            Assert.NotNull(rslt.TramoResults);
            Assert.NotNull(rslt.SeatsResults);

            IRegSArimaEstimation pre = monitor.PreProcess(s, TramoSpec());
            // Preprocessing uses all 96 observations.
            Assert.Equal(96, pre.Likelihood.NObservations);
            TR.ISpecification upd = monitor.Update(TramoSpec(), pre.RegSArima);
            Assert.NotNull(upd);
            Assert.NotNull(upd.Arima);

            // The domain of the last 12 months (2007) is passed to NewSpecification together with
            // the FreeParameters policy.
            ITSDomain frozen = s.Select(Last(12)).Domain;
            TR.ISpecification next = monitor.NewSpecification(TramoSpec(), upd, frozen, EstimationPolicyType.FreeParameters);
            Assert.NotNull(next);
        }

        static ITSPeriodSelection Last(int n)
        {
            ITSPeriodSelection sel = new TSSCom.PeriodSelection();
            sel.Last(n);
            return sel;
        }

        [Fact]
        public void CheckLastMeasuresTheNewestObservationAndLeavesThePresetAlone()
        {
            ITSData s = Monthly();
            TR.ICheckLast check = new TR.CheckLast();
            double plain = check.Test(s);
            Assert.False(double.IsNaN(plain));
            // Raising the newest value by half should lift the statistic's magnitude by more than
            // 3 above the unchanged series.
            s[s.Length - 1] = s[s.Length - 1] * 1.5;
            Assert.True(Math.Abs(check.Test(s)) > Math.Abs(plain) + 3);
            // the shared RSA5 preset keeps its own forecast setting
            Assert.Null(CylaTec.SeasonalAdjustment.TramoSeats.Specification.RSA5.Forecast);
        }

        [Fact]
        public void X12DecomposesTheSeriesWithX11Tables()
        {
            ITSData s = Monthly();
            X12.ISpecification spec = new X12.Specification();
            spec.SetDefault(X12.XRSA.XRSA5c);
            X12.IMonitor monitor = new X12.Monitor();
            X12.IX12Results rslt = monitor.Process(s, spec);
            Assert.NotNull(rslt);
            ITSData sa = rslt.Decomposition.Series(ComponentType.SeasonallyAdjusted, ComponentInformation.Value);
            Assert.Equal(s.Length, sa.Length);
            X12.IX11Results x11 = rslt.X11Results;
            Assert.Contains("D11", x11.DLabels);
            ITSData d11 = x11.DTable("D11");
            for (int i = 0; i < s.Length; ++i)
                Assert.Equal(sa[i], d11[i], 6);
            Assert.NotNull(x11.DTable("D10"));
            Assert.Null(x11.DTable("nothing"));
            Assert.NotNull(rslt.Preprocessing);
            // a span set in the specification limits the run: the results start at its start
            ITSPeriodSelection from = new TSSCom.PeriodSelection();
            from.From(new DateTime(2002, 1, 1));
            spec.Basic.Span = from;
            ITSData span = monitor.Process(s, spec).Decomposition.Series(ComponentType.SeasonallyAdjusted, ComponentInformation.Value);
            Assert.Equal(2002, span.FirstYear);
            // A span starting in January 2002 drops the 24 months of 2000 and 2001, leaving 72
            // results from 2002 on.
            Assert.Equal(s.Length - 24, span.Length);
        }

        [Fact]
        public void PreprocessingGivesResidualTestsLikelihoodForecastsAndRegressionItems()
        {
            ITSData s = Monthly();
            TR.IMonitor monitor = new TR.Monitor();
            IRegSArimaEstimation pre = monitor.PreProcess(s, TramoSpec());
            Assert.NotNull(pre);
            IResiduals res = pre.Residuals;
            Assert.True(res.Values.Length > 50);
            Assert.True(res.StandardError > 0);
            Assert.False(double.IsNaN(res.LjungBox));
            ILikelihoodStatistics ll = pre.Likelihood;
            Assert.True(ll.NEffectiveObservations <= ll.NObservations);
            // AIC is checked as −2 × adjusted log-likelihood + 2 × the number of estimated
            // parameters.
            Assert.Equal(-2 * ll.AdjustedLogLiklihood + 2 * (ll.NEstimatedParameters), ll.AIC, 6);
            IRegForecasts f = pre.Forecasts(12);
            Assert.Equal(12, f.Count);
            ITSData fs = f.Forecasts(false);
            Assert.Equal(12, fs.Length);
            // The series ends in December 2007, so 12 forecasts begin in 2008. With a trend of 100
            // + 0.5·i they should exceed 100.
            Assert.Equal(2008, fs.FirstYear);
            Assert.True(fs[0] > 100 && f.ForecastStdev(0, false) > 0);

            // the model handed back can be built on: a prespecified outlier is added to its
            // deterministic component, and Update writes it into the specification
            IRegSArimaModel model = pre.RegSArima;
            // The estimated model may have no deterministic component; an empty one is then
            // created so the outlier can still be added.
            IDeterministicComponent x = model.X ?? new TSSCom.DeterministicComponent();
            int n = x.ItemsCount;
            IOutlier ao = new TSSCom.Outlier();
            ao.Set(OutlierType.AO, Period(12, 2004, 6));
            ao.IsPreSpecified = true;
            x.Add(ao);
            Assert.Equal(n + 1, x.ItemsCount);
            // Exactly one outlier-type variable after adding means the model held no outliers
            // before.
            Assert.Single(x.Variables(RegressionVariableType.Outlier));
            model.X = x;
            TR.ISpecification upd = monitor.Update(TramoSpec(), model);
            // Update turns the model's prespecified additive outlier into exactly one prespecified
            // outlier of the specification, keeping its type and June 2004 position.
            Assert.Equal(1, upd.Regression.PreSpecifiedOutliersCount);
            IOutlierDefinition def = upd.Regression.PreSpecifiedOutlier(0);
            Assert.Equal(OutlierType.AO, def.Type);
            Assert.Equal(2004, def.Position.Year);
            Assert.Equal(6, def.Position.Period);
        }

        static ITSData Yearly(ITSData s)
        {
            // Summing each 12 months gives one value per year, so 96 months become 8 yearly
            // values.
            return s.ChangeFrequency(1, TSAggregationType.Sum, true);
        }

        [Fact]
        public void BenchmarkingMatchesTheYearlyTotals()
        {
            ITSData s = Monthly();
            // The targets are 10% above the series' own yearly sums, so the benchmarked series
            // must change to meet them.
            ITSData target = Yearly(s).Multiply(1.1);

            ITSDenton denton = new TSSCom.TSDenton();
            denton.AggregationType = TSAggregationType.Sum;
            ITSData bd = denton.Process(s, target);
            ITSCholette cholette = new TSSCom.TSCholette();
            cholette.AggregationType = TSAggregationType.Sum;
            cholette.Bias = BenchmarkingBiasCorrection.Multiplicative;
            Assert.Equal(BenchmarkingBiasCorrection.Multiplicative, cholette.Bias);
            cholette.Ro = 1;
            ITSData bc = cholette.Process(s, target);
            // Denton and Cholette (multiplicative bias, Ro = 1) must both make each year's monthly
            // sum equal its target to 6 decimals.
            foreach (ITSData b in new[] { bd, bc })
            {
                ITSData y = Yearly(b);
                for (int i = 0; i < y.Length; ++i)
                    Assert.Equal(target[i], y[i], 6);
            }
        }

        [Fact]
        public void TemporalDisaggregationSplitsYearlyDataIntoMonths()
        {
            ITSData y = Yearly(Monthly());
            IDeterministicComponent x = new TSSCom.DeterministicComponent();
            ITSVariable indicator = new TSSCom.TSVariable();
            // The monthly series itself is the indicator, added as a Series-type variable of the
            // deterministic component used by Chow-Lin and Fernandez.
            indicator.Set(Monthly(), ComponentType.Series);
            x.Add(indicator);

            IChowLin chowlin = new TSSCom.ChowLin();
            chowlin.AggregationType = TSAggregationType.Sum;
            Assert.True(chowlin.Process(y, x));
            IFernandez fernandez = new TSSCom.Fernandez();
            fernandez.AggregationType = TSAggregationType.Sum;
            Assert.True(fernandez.Process(y, x));
            ILitterman litterman = new TSSCom.Litterman();
            litterman.AggregationType = TSAggregationType.Sum;
            Assert.True(litterman.Process(y, 12, 0));
            foreach (ITSData m in new[] { chowlin.DisaggregatedSeries, fernandez.DisaggregatedSeries, litterman.DisaggregatedSeries })
            {
                Assert.Equal(12, m.Frequency);
                ITSData back = Yearly(m);
                for (int i = 0; i < y.Length; ++i)
                    Assert.Equal(y[i], back[i], 4);
            }

            ITSExpander expander = new TSSCom.TSExpander();
            expander.AggregationType = TSAggregationType.Sum;
            ITSData e = expander.Expand(y, 12, 0);
            // Expanding 8 yearly values to frequency 12 gives 96 months. Only year index 2 is
            // summed back and compared.
            Assert.Equal(12 * y.Length, e.Length);
            ITSData eb = Yearly(e);
            Assert.Equal(y[2], eb[2], 4);
        }

        [Fact]
        public void HodrickPrescottAndRetropolation()
        {
            ITSData s = Monthly();
            IHodrickPrescott hp = new TSSCom.HodrickPrescott();
            Assert.True(hp.Process(s));
            ITSData trend = hp.Trend, cycle = hp.Cycle;
            Assert.NotNull(trend);
            Assert.NotNull(cycle);

            // a series that starts in 2004, an indicator over the whole span
            ITSData full = Monthly();
            ITSPeriodSelection from = new TSSCom.PeriodSelection();
            from.From(new DateTime(2004, 1, 1));
            // late keeps the months from January 2004 on, 48 of the 96.
            ITSData late = full.Select(from);
            ITramoRetropolation retro = new TSSCom.TramoRetropolation();
            retro.Model = RetropolationModel.Airline;
            retro.AddIndicator(full);
            Assert.True(retro.Process(late));
            ITSData back = retro.RetropolatedSeries;
            Assert.Equal(2000, back.FirstYear);
            // Retropolation with the full indicator extends the series back to January 2000, so it
            // regains all 96 months.
            Assert.Equal(full.Length, back.Length);
            Assert.NotNull(retro.Estimation);
        }

        [Fact]
        public void TradingDaysOfANationalCalendarCountHolidaysAsSundays()
        {
            INationalCalendar cal = new TSSCom.NationalCalendar();
            ISpecialDay christmas = new TSSCom.SpecialDay();
            christmas.Day = FixedDay.Christmas;
            cal.Add(christmas);
            // With the long-term mean correction turned off, the assertions below can compare
            // differences of whole days.
            cal.LongTermMeanCorrection = false;

            // 24 months from January 2000, so index 11 is December 2000 and index 23 is December
            // 2001.
            ITSDomain dom = Monthly(24).Domain;
            IGregorianCalendarFactory factory = new GregorianCalendarFactory();
            ITSDataDictionary withHolidays = factory.CreateCalendar(cal, dom, DayOfWeekType.TradingDays, LengthOfPeriodType.None);
            // a composite calendar with the national one as its only member gives the same variables
            ICompositeCalendar composite = new TSSCom.CompositeCalendar();
            composite.Add(cal, 1);
            // The composite variables are built here, before cal.Clear() empties the calendar that
            // the composite was given. This order lets the comparison at index 11 use the calendar
            // with Christmas.
            ITSDataDictionary viaComposite = factory.CreateCalendar(composite, dom, DayOfWeekType.TradingDays, LengthOfPeriodType.None);
            cal.Clear();
            ITSDataDictionary plain = factory.CreateCalendar(cal, dom, DayOfWeekType.TradingDays, LengthOfPeriodType.None);
            // Six trading-day variables are expected.
            Assert.Equal(6, withHolidays.Count);
            // 25 December 2000 is a Monday: in December 2000 only, one Monday becomes a Sunday
            // (the variables are the number of Mondays less the number of Sundays)
            ITSData mon = withHolidays.Item(DayOfWeek.Monday.ToString()), mon0 = plain.Item(DayOfWeek.Monday.ToString());
            // Christmas on a Monday removes one Monday and adds one Sunday. Mondays minus Sundays
            // therefore drops by 2 in December 2000 and by nothing in November.
            Assert.Equal(mon0[11] - 2, mon[11], 9);
            Assert.Equal(mon0[10], mon[10], 9);
            Assert.Equal(mon[11], viaComposite.Item(DayOfWeek.Monday.ToString())[11], 9);
            // in 2001 it is a Tuesday: the Tuesday variable loses two, the others one
            ITSData tue = withHolidays.Item(DayOfWeek.Tuesday.ToString()), tue0 = plain.Item(DayOfWeek.Tuesday.ToString());
            Assert.Equal(tue0[23] - 2, tue[23], 9);
            // Christmas 2001 on a Tuesday: the Tuesday variable drops by 2. Every other day
            // variable, such as Monday, drops by 1 because only the Sunday count rises.
            Assert.Equal(mon0[23] - 1, mon[23], 9);
        }

        [Fact]
        public void ProcessingAnEmptySeriesGivesNull()
        {
            ITSData empty = new TSSCom.TSData();
            empty.Start = Period(12, 2000, 1);
            // The series has a start but no length set, so it holds no observations. Both monitors
            // must return null for it rather than results.
            Assert.Null(((TR.IMonitor)new TR.Monitor()).Process(empty, TramoSpec()));
            X12.ISpecification spec = new X12.Specification();
            spec.SetDefault(X12.XRSA.XRSA5c);
            Assert.Null(((X12.IMonitor)new X12.Monitor()).Process(empty, spec));
        }
    }
}
