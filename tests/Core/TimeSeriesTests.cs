/*
 * Exercises the core time-series library through xUnit facts. Most of them start from
 * MonthlySeries, a reproducible ten-year monthly series, and check exact properties such as sums,
 * domains, positions and counts rather than stored reference outputs. SsqDelta2 gives the
 * roughness measure that the trend-filter check compares against. The three outlier facts follow
 * one order: add the outlier kind, set the model, prepare with the domain, optionally exclude
 * positions, then process. EventPumpTests attaches listeners to the shared factory instance and
 * detaches them in a finally block, so later tests never receive its notifications.
 */
using System;
using System.Collections.Generic;
using CylaTec;
using CylaTec.Arima.Estimation;
using CylaTec.Data;
using CylaTec.SArima;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Analysis;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Regression.Outliers;
using CylaTec.TimeSeries.SimpleTS.Series;
using Xunit;

namespace Tests.Core
{
    public class TimeSeriesTests
    {
        /// <summary>
        /// Ten years of monthly data: linear trend + seasonality + noise, fixed seed.
        /// </summary>
        static TSData MonthlySeries()
        {
            // The fixed seed makes the noise, drawn in [-0.5, 0.5), identical on every run, so the
            // thresholds below stay reproducible.
            Random rnd = new Random(17);
            double[] x = new double[120];
            // At i = 3, for example, the value is 100 + 1.5 + 5 * sin(pi / 2) = 106.5 plus the
            // noise.
            for (int i = 0; i < x.Length; ++i)
                x[i] = 100 + 0.5 * i + 5 * Math.Sin(2 * Math.PI * i / 12) + rnd.NextDouble() - 0.5;
            // Position is zero-based, as the 1969-11 comment below shows for position 10, so the
            // series runs from January 2000 to December 2009.
            return new TSData(new TSPeriod(12, 2000, 0), x);
        }

        /// <summary>
        /// Sum of squared second differences, from the third value on. A straight line scores 0,
        /// and so does a series shorter than three values.
        /// </summary>
        static double SsqDelta2(TSData s)
        {
            double ssq = 0;
            for (int i = 2; i < s.Length; ++i)
            {
                double d = s[i] - 2 * s[i - 1] + s[i - 2];
                ssq += d * d;
            }
            return ssq;
        }

        [Fact]
        public void HodrickPrescottGivesSmoothTrendAndCycleThatAddUpToTheSeries()
        {
            TSData s = MonthlySeries();
            HodrickPrescott hp = new HodrickPrescott();
            Assert.True(hp.Process(s));

            TSData sum = hp.Trend + hp.Cycle;
            Assert.Equal(s.Domain, hp.Trend.Domain);
            for (int i = 0; i < s.Length; ++i)
                Assert.Equal(s[i], sum[i], 6);
            // The trend must keep less than a thousandth of the raw series' roughness, because the
            // seasonal wave and the noise carry almost all of the second differences.
            Assert.True(SsqDelta2(hp.Trend) < 1e-3 * SsqDelta2(s));
        }

        [Fact]
        public void NationalCalendarChangesTradingDaysOnlyInTheMonthOfItsHoliday()
        {
            NationalCalendar calendar = new NationalCalendar();
            // A holiday fixed on 13 July each year, so the ten-year domain holds ten affected
            // months.
            calendar.Add(new SpecialDayEvent(new FixedDay(13, Month.July)));
            NationalCalendarProvider national = new NationalCalendarProvider(calendar);

            TSDomain domain = new TSDomain(12, 2000, 0, 120);
            // Six columns are allocated for the trading-day variables of each calendar.
            List<RC> def = new List<RC>(), nat = new List<RC>();
            for (int i = 0; i < 6; ++i)
            {
                def.Add(new RC(domain.Length));
                nat.Add(new RC(domain.Length));
            }
            GregorianCalendarVariables.Default(DayOfWeekType.TradingDays, LengthOfPeriodType.None).Data(domain, def, 0);
            new GregorianCalendarVariables(national, DayOfWeekType.TradingDays, LengthOfPeriodType.None).Data(domain, nat, 0);

            for (int j = 0; j < domain.Length; ++j)
            {
                bool changed = false;
                // A month counts as changed when any of the six columns differs by more than
                // 1e-12.
                for (int i = 0; i < 6; ++i)
                    if (Math.Abs(def[i][j] - nat[i][j]) > 1e-12)
                        changed = true;
                // Each July must change, and no other month may.
                Assert.Equal(domain[j].Position == (int)Month.July, changed);
            }
        }

        [Fact]
        public void SeriesArithmeticWorksOnCommonPeriodsAndChangeFrequencyKeepsFullPeriods()
        {
            // 1969-11 .. 1970-04 and 1970-01 .. 1970-06: the sum covers 1970-01 .. 1970-04
            TSData a = new TSData(new TSPeriod(12, 1969, 10), new double[] { 1, 2, 3, 4, 5, 6 });
            TSData b = new TSData(new TSPeriod(12, 1970, 0), new double[] { 10, 20, 30, 40, 50, 60 });
            TSData c = a + b;
            // Only the four months shared by both domains remain.
            Assert.Equal(new TSDomain(12, 1970, 0, 4), c.Domain);
            // Each value pairs a from November on with b from January on: 3 + 10, 4 + 20, 5 + 30,
            // 6 + 40.
            Assert.Equal(new double[] { 13, 24, 35, 46 }, c.Values.InternalStorage());

            // monthly 1969-11 .. 1970-07 to quarterly: only 1970-Q1 and 1970-Q2 are complete
            double[] m = new double[9];
            for (int i = 0; i < m.Length; ++i)
                m[i] = i + 1;
            // With the last argument true, only complete quarters are kept. November and December
            // 1969 (values 1 and 2) and July 1970 (value 9) are dropped.
            TSData q = new TSData(new TSPeriod(12, 1969, 10), m).ChangeFrequency(4, TSAggregationType.Sum, true);
            Assert.Equal(new TSDomain(4, 1970, 0, 2), q.Domain);
            Assert.Equal(new double[] { 3 + 4 + 5, 6 + 7 + 8 }, q.Values.InternalStorage());

            TSPeriodSelector all = new TSPeriodSelector();
            all.All();
            // A selector set to All must return the series unchanged.
            Assert.Equal(q, q.Select(all));
            TSPeriodSelector cut = new TSPeriodSelector();
            cut.Excluding(1, 2);
            // This cut leaves none of the two quarters.
            Assert.Equal(0, q.Select(cut).Length);
        }

        [Fact]
        public void PeriodIsBeforeOrAfterADayOnlyWhenTheDayLiesOutsideIt()
        {
            // Frequency 4 at position 1 is the second quarter, April to June 2000.
            TSPeriod q2 = new TSPeriod(4, 2000, 1);
            Assert.False(q2.IsBefore(q2.LastDay));
            Assert.False(q2.IsAfter(q2.FirstDay));
            // The day after the last day is 1 July, which lies outside the quarter.
            Assert.True(q2.IsBefore(q2.LastDay + 1));
            // 30 March precedes the quarter, so the quarter is after it.
            Assert.True(q2.IsAfter(new Day(2000, Month.March, 30)));
        }

        [Fact]
        public void BaseInformationOfACollectionCarriesTheMetaDataOfItsSeriesToo()
        {
            MetaData md = new MetaData();
            md.Set("unit", "EUR");
            // The same metadata object is given both to the series and to its collection.
            TS s = TSFactory.Instance.CreateTS(new TSMoniker(), md, MonthlySeries());
            TSCollection c = TSFactory.Instance.CreateTSCollection(new TSMoniker(), md, new List<TS> { s });
            TSCollectionInformation info = new TSCollectionInformation(c, TSInformationType.BaseInformation);
            Assert.Equal("EUR", info.MetaData.Get("unit"));
            // BaseInformation must copy each item's metadata too, not only the collection's.
            Assert.True(info.Items[0].HasMetaData);
            Assert.Equal("EUR", info.Items[0].MetaData.Get("unit"));
        }

        [Fact]
        public void EasterRelatedDaysFallOnTheirDatesAndOnlyInsideTheInterval()
        {
            // Easter 2024 is on 31 March; Ash Wednesday is 46 days earlier
            Assert.Equal(new Day(new DateTime(2024, 2, 14)), EasterRelatedDay.AshWednesday.CalcDay(2024));
            // The interval from 1 January 2000 to 1 January 2003 contains the Easters of 2000,
            // 2001 and 2002.
            IDayInfoIterator it = EasterRelatedDay.Easter.Iterator(12, new Day(new DateTime(2000, 1, 1)), new Day(new DateTime(2003, 1, 1)));
            int n = 0;
            while (it.MoveNext())
                ++n;
            Assert.Equal(3, n);
        }

        [Fact]
        public void LogThenExpGivesBackTheSeriesAndCancelsTheLogJacobian()
        {
            TSData s = MonthlySeries(), y = new TSData(s);
            // The Jacobian covers every observation, from 0 to the series length.
            LogJacobian lj = new LogJacobian(0, s.Length);
            Assert.True(new LogTransformation().Transform(y, lj));
            Assert.True(new ExpTransformation().Transform(y, lj));
            // Log and exp add opposite terms, so after both the total must be 0 to nine decimals.
            Assert.Equal(0, lj.Value, 9);
            for (int i = 0; i < s.Length; ++i)
                Assert.Equal(s[i], y[i], 9);
        }

        [Fact]
        public void TableOfHalfYearlyAndQuarterlySeriesIsQuarterlyAndFollowsItsSelector()
        {
            TSTable table = new TSTable();
            // Half-yearly values cover 2000-H1 to 2001-H2; the quarterly series covers 2000-Q1 to
            // 2001-Q4.
            table.Insert(-1, new TSData(new TSPeriod(2, 2000, 0), new double[] { 1, 2, 3, 4 }));
            table.Insert(-1, new TSData(new TSPeriod(4, 2000, 0), new double[] { 10, 20, 30, 40, 50, 60, 70, 80 }));
            // The table takes the higher frequency, quarterly, over the eight quarters the two
            // series span.
            Assert.Equal(new TSDomain(4, 2000, 0, 8), table.Domain);

            TSPeriodSelector last = new TSPeriodSelector();
            last.Last(4);
            table.Selector = last;
            // Last(4) keeps the four quarters of 2001.
            Assert.Equal(new TSDomain(4, 2001, 0, 4), table.Domain);
            // Row 0 is 2001-Q1; the quarterly series, in column 1, has its fifth value there, 50.
            Assert.Equal(50, table.Data(0, 1));
            // 2001-Q2 falls in 2001-H1, the third half-yearly value, 3.
            Assert.Equal(3, table.Data(1, 0));
        }

        [Fact]
        public void QuantileTransformationTakesItsQuantileAmongTheObservedValuesOnly()
        {
            TSData s = new TSData(new TSPeriod(4, 2000, 0), new double[] { 1, 2, 3, 4, double.NaN, double.NaN });
            DiscreteTSData d = new QuantileTSTransformation(0.5, false).Transform(s);
            // The median of the observed values 1, 2, 3, 4 lies between 2 and 3, so only 3 and 4
            // map to 1. The NaN periods map to 0.
            Assert.Equal(new int[] { 0, 0, 1, 1, 0, 0 }, d.Data);
        }

        [Fact]
        public void RampStartingAfterTheDataBlockIsMinusOneEverywhere()
        {
            Ramp ramp = new Ramp(new Day(new DateTime(2005, 1, 1)), new Day(new DateTime(2005, 6, 1)));
            double[] d = new double[12];
            ramp.Data(new TSPeriod(12, 2000, 0), new RC(d));
            // All of 2000 lies before the ramp's start in January 2005, so every month takes the
            // ramp's lower value, -1.
            Assert.Equal(new double[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 }, d);
        }

        [Fact]
        public void ExactOutlierDetectorGivesFiniteTStatsOnAModelWithoutRegressors()
        {
            TSData s = MonthlySeries();
            double[] y = new double[s.Length];
            for (int i = 0; i < y.Length; ++i)
                y[i] = s[i];
            // Position 57 is October 2004; the jump of 25 stands far above the noise.
            y[57] += 25;
            SArimaModel airline = SAProcessingTests.Airline();
            ExactSingleOutlierDetector sod = new ExactSingleOutlierDetector(null);
            sod.AddOutliersKind(new AdditiveOutlierFactory());
            sod.SetModel(new RegArimaModel<SArimaModel>(airline, y));
            sod.Prepare(s.Domain, null);
            Assert.True(sod.Process());
            Assert.Equal(57, sod.MaxPosition);
            // The t-statistic must be finite and at least 3 in absolute value.
            Assert.InRange(Math.Abs(sod.MaxTStat), 3, 1e6);
        }

        [Fact]
        public void OutlierDetectorWithEveryPositionExcludedGivesAZeroMaxTStat()
        {
            TSData s = MonthlySeries();
            ExactSingleOutlierDetector sod = new ExactSingleOutlierDetector(null);
            sod.AddOutliersKind(new AdditiveOutlierFactory());
            // The values are cloned, so the model does not share storage with s.
            sod.SetModel(new RegArimaModel<SArimaModel>(SAProcessingTests.Airline(), (double[])s.Values.InternalStorage().Clone()));
            sod.Prepare(s.Domain, null);
            int[] all = new int[s.Length];
            for (int i = 0; i < all.Length; ++i)
                all[i] = i;
            // With every position excluded no candidate is scored, so the maximum stays at 0 and
            // no outlier is chosen.
            sod.Exclude(all);
            Assert.True(sod.Process());
            Assert.Equal(0, sod.MaxTStat);
            Assert.Null(sod.MaxOutlier);
        }

        [Fact]
        public void OutlierDetectorScoresOnlyTheOutliersDomain()
        {
            TSData s = MonthlySeries();
            double[] y = (double[])s.Values.InternalStorage().Clone();
            y[57] += 25;
            ExactSingleOutlierDetector sod = new ExactSingleOutlierDetector(null);
            sod.AddOutliersKind(new AdditiveOutlierFactory());
            sod.SetModel(new RegArimaModel<SArimaModel>(SAProcessingTests.Airline(), y));
            // The outliers domain covers only the first 24 months, so the jump at 57 cannot be
            // chosen and the best position must fall in 0 to 23.
            sod.Prepare(s.Domain, new TSDomain(12, 2000, 0, 24));
            Assert.True(sod.Process());
            Assert.InRange(sod.MaxPosition, 0, 23);
        }
    }

    /// <summary>
    /// In the desktop program's collection: the program closes the factory (and its event pump) when it exits.
    /// </summary>
    [Collection("Desktop")]
    public class EventPumpTests
    {
        /// <summary>
        /// The factory's event pump goes on after a listener throws: the failing notification is not handed out
        /// again and the next one reaches the listeners.
        /// </summary>
        [Fact]
        public void EventPumpGoesOnAfterAListenerThrows()
        {
            TSCollection first = TSFactory.Instance.CreateTSCollection(), second = TSFactory.Instance.CreateTSCollection();
            List<TSCollection> seen = new List<TSCollection>();
            // The listener runs on the pump's thread while the test reads the list, hence the
            // lock. Notifications for other collections are ignored.
            TSCollectionUpdate record = (c, type, sender) => { if (c == first || c == second) lock (seen) seen.Add(c); };
            // Throws for the first collection only, after record has already seen it.
            TSCollectionUpdate fail = (c, type, sender) => { if (c == first) throw new InvalidOperationException(); };
            TSFactory.Instance.TSCollectionChanged += record;
            TSFactory.Instance.TSCollectionChanged += fail;
            try
            {
                // from a thread of its own: on the factory's thread the listeners are called inline
                System.Threading.Thread t = new System.Threading.Thread(() =>
                {
                    TSFactory.Instance.Notify(first, TSInformationType.Data, this);
                    TSFactory.Instance.Notify(second, TSInformationType.Data, this);
                });
                t.Start();
                t.Join();
                // Waits at most ten seconds for the second notification to arrive.
                DateTime deadline = DateTime.Now.AddSeconds(10);
                while (DateTime.Now < deadline && !seen.Contains(second))
                    System.Threading.Thread.Sleep(20);
                lock (seen)
                    Assert.Equal(new[] { first, second }, seen);
            }
            finally
            {
                // Both listeners are removed even when an assertion fails, because the factory is
                // shared across the test run.
                TSFactory.Instance.TSCollectionChanged -= fail;
                TSFactory.Instance.TSCollectionChanged -= record;
            }
        }
    }
}
