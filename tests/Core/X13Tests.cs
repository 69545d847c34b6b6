/*
 * Exercises the X13 pipeline on one fixed synthetic monthly series. The tests cover a full
 * adjustment, a run on a restricted span with no transform section, and X11 alone on monthly and
 * quarterly data. They also cover RegArima outlier detection and the low-level X11Kernel's
 * short-series check and annual-totals constraint. Seasonality measures how much calendar-month
 * pattern is left in a series. AssertCombine checks that two output tables add or multiply back to
 * a third.
 */
using System;
using System.Collections.Generic;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.LORSAVAN;
using CylaTec.SeasonalAdjustment.X11;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using Xunit;
using X13Monitor = CylaTec.SeasonalAdjustment.X13.Monitor;
using X13Spec = CylaTec.SeasonalAdjustment.X13.Specification;

namespace Tests.Core
{
    public class X13Tests
    {
        /// <summary>
        /// Ten years of monthly data from January 2000: linear trend + seasonality + noise, fixed seed.
        /// </summary>
        static double[] MonthlyValues()
        {
            // Seed 23 makes every call return identical values, and each call returns a new array,
            // so a test can alter it without affecting others.
            Random rnd = new Random(23);
            double[] x = new double[120];
            // Same model as the other tests: level 100, slope 0.3, period-12 sine of amplitude 8,
            // period-6 cosine of amplitude 3, noise in [-0.5, 0.5).
            for (int i = 0; i < x.Length; ++i)
                x[i] = 100 + 0.3 * i + 8 * Math.Sin(2 * Math.PI * i / 12) + 3 * Math.Cos(4 * Math.PI * i / 12)
                    + rnd.NextDouble() - 0.5;
            return x;
        }

        static TSData MonthlySeries()
        {
            return new TSData(new TSPeriod(12, 2000, 0), MonthlyValues());
        }

        /// <summary>
        /// Spread of the calendar-month means of the monthly changes: large for a seasonal series,
        /// near the noise level for an adjusted one.
        /// </summary>
        static double Seasonality(TSData s)
        {
            // m collects the month-on-month changes per calendar position and n counts them.
            double[] m = new double[12];
            int[] n = new int[12];
            for (int i = 1; i < s.Length; ++i)
            {
                // The calendar position of observation i; with a start at position 0, i = 1 gives
                // p = 1, the change from the first month to the second.
                int p = (s.Start.Position + i) % 12;
                m[p] += s[i] - s[i - 1];
                n[p]++;
            }
            double avg = 0;
            for (int p = 0; p < 12; ++p)
            {
                // Every position needs at least one change, so the series must span more than
                // twelve observations; all series here have 96 or 120.
                m[p] /= n[p];
                avg += m[p] / 12;
            }
            double v = 0;
            for (int p = 0; p < 12; ++p)
                v += (m[p] - avg) * (m[p] - avg);
            // Population standard deviation of the twelve mean changes; a pure 0.3-per-month trend
            // gives all m[p] = 0.3 and a result of 0.
            return Math.Sqrt(v / 12);
        }

        /// <summary>
        /// Only a's length is checked against expected; b is indexed at the same positions.
        /// </summary>
        static void AssertCombine(TSData a, TSData b, TSData expected, bool mul)
        {
            Assert.Equal(expected.Length, a.Length);
            for (int i = 0; i < expected.Length; ++i)
            {
                double c = mul ? a[i] * b[i] : a[i] + b[i];
                // Relative tolerance 1e-6 plus an absolute 1e-9, so values near zero don't fail on
                // rounding.
                Assert.True(Math.Abs(c - expected[i]) < 1e-6 * Math.Abs(expected[i]) + 1e-9,
                    "at " + i + ": " + c + " vs " + expected[i]);
            }
        }

        [Fact]
        public void X13AdjustmentRemovesSeasonalityAndComponentsRecombine()
        {
            TSData s = MonthlySeries();
            X13Spec spec = (X13Spec)X13Spec.RSA1.Clone();
            CylaTec.SeasonalAdjustment.X13.X13Results rslt = new X13Monitor().Process(s, "s", spec);
            Assert.NotNull(rslt);
            Assert.NotNull(rslt.X11Results);
            // The decomposition mode is read from the results, so recombination uses whichever
            // mode the specification picked.
            bool mul = rslt.Mode == DecompositionMode.Multiplicative;

            TSData sa = rslt.Series(SAComponentType.SA), sf = rslt.Series(SAComponentType.S);
            TSData t = rslt.Series(SAComponentType.T), irr = rslt.Series(SAComponentType.I);
            // The adjusted series must keep under a tenth of the original's seasonal spread.
            Assert.True(Seasonality(sa) < 0.1 * Seasonality(s), Seasonality(sa) + " vs " + Seasonality(s));
            // no outlier nor calendar effect in this series: SA and S give back the series, T and I give SA
            AssertCombine(sa, sf, s, mul);
            AssertCombine(t, irr, sa, mul);
        }

        [Fact]
        public void X13AdjustsOnlyTheSpanOfASpecificationWithoutTransformSection()
        {
            X13Spec spec = (X13Spec)X13Spec.RSA1.Clone();
            // With no transform section and a span of the last 96 of 120 months, the adjustment
            // starts 24 months in, in 2002 at position 0.
            spec.Transform = null;
            spec.Basic.Span = new CylaTec.TimeSeries.TSPeriodSelector();
            spec.Basic.Span.Last(96);
            CylaTec.SeasonalAdjustment.X13.X13Results rslt = new X13Monitor().Process(MonthlySeries(), "s", spec);
            Assert.NotNull(rslt);
            TSData sa = rslt.Series(SAComponentType.SA);
            Assert.Equal(96, sa.Length);
            Assert.Equal(new TSPeriod(12, 2002, 0), sa.Start);
        }

        [Fact]
        public void X11AloneGivesSeasonalFactorsThatAdjustTheSeries()
        {
            TSData s = MonthlySeries();
            X11Spec spec = new X11Spec();
            // Additive mode makes D11 + D10 and D12 + D13 the recombination checks below.
            spec.Mode = DecompositionMode.Additive;
            X11Results rslt = new X13Monitor().X11(s, spec);
            Assert.NotNull(rslt);
            TSData d10 = rslt.DTables["D10"], d11 = rslt.DTables["D11"], d12 = rslt.DTables["D12"], d13 = rslt.DTables["D13"];
            Assert.True(Seasonality(d11) < 0.1 * Seasonality(s), Seasonality(d11) + " vs " + Seasonality(s));
            // seasonal factors complete over the whole span (end points included) and follow the planted pattern
            for (int i = 0; i < s.Length; ++i)
            {
                double planted = 8 * Math.Sin(2 * Math.PI * i / 12) + 3 * Math.Cos(4 * Math.PI * i / 12);
                // The seasonal table must match the planted sine and cosine within 1.0 at every
                // point, the first and last years included.
                Assert.True(Math.Abs(d10[i] - planted) < 1.0, "at " + i + ": " + d10[i] + " vs " + planted);
            }
            AssertCombine(d11, d10, s, false);
            AssertCombine(d12, d13, d11, false);
        }

        [Fact]
        public void X11HandlesQuarterlySeries()
        {
            Random rnd = new Random(7);
            double[] x = new double[40];
            for (int i = 0; i < x.Length; ++i)
                x[i] = 50 + 0.5 * i + 6 * Math.Cos(2 * Math.PI * i / 4) + rnd.NextDouble() - 0.5;
            // Ten years of quarterly data starting at position 1 of 2001, to check that the tables
            // keep a start that is not the first quarter.
            TSData s = new TSData(new TSPeriod(4, 2001, 1), x);
            X11Spec spec = new X11Spec();
            spec.Mode = DecompositionMode.Multiplicative;
            X11Results rslt = new X13Monitor().X11(s, spec);
            Assert.NotNull(rslt);
            TSData d10 = rslt.DTables["D10"], d11 = rslt.DTables["D11"];
            Assert.Equal(s.Start, d10.Start);
            for (int i = 0; i < s.Length; ++i)
            {
                double trend = 50 + 0.5 * i;
                // In multiplicative mode the planted factor is 1 plus the cycle over the trend; at
                // i = 0 that is 1 + 6/50 = 1.12.
                double planted = 1 + 6 * Math.Cos(2 * Math.PI * i / 4) / trend;
                Assert.True(Math.Abs(d10[i] - planted) < 0.03, "at " + i + ": " + d10[i] + " vs " + planted);
            }
            AssertCombine(d11, d10, s, true);
        }

        [Fact]
        public void RegArimaFindsPlantedAdditiveOutlier()
        {
            double[] x = MonthlyValues();
            // Index 57 = 4·12 + 9, so the spike sits at position 9 of 2004, the period the search
            // below expects.
            x[57] += 25;
            TSData s = new TSData(new TSPeriod(12, 2000, 0), x);
            X13Spec spec = (X13Spec)X13Spec.RSA1.Clone();
            RegArimaPreProcessing pre = new X13Monitor().PreProcess(s, spec);
            Assert.NotNull(pre);
            // Only outlier variables are taken from the regression part of the estimated model.
            RegressionItemSelection<IOutlierVariable> outliers = pre.RegArima.X.Select<IOutlierVariable>();
            bool found = false;
            foreach (RegressionItemSelection<IOutlierVariable>.RegPos<IOutlierVariable> o in outliers.Elements())
            {
                IOutlierVariable v = o.Item.Variable;
                // The planted spike must be reported as an additive outlier at its own period, not
                // just anywhere.
                if (v.Type == OutlierType.AO && v.Position.Equals(new TSPeriod(12, 2004, 9)))
                    found = true;
            }
            Assert.True(found);
        }

        [Fact]
        public void X11RejectsSeriesShorterThanThreeYears()
        {
            // Thirty months, six short of three full years.
            double[] x = new double[30];
            Array.Copy(MonthlyValues(), x, x.Length);
            X11Kernel kernel = new X11Kernel();
            ExecutionParameters ep = new ExecutionParameters();
            kernel.Parameters = ep;
            kernel.PreAdjustmentStep.Data = new X11Series(new DateTime(2000, 1, 1), 12, x);
            // Run must throw X11Exception with a message naming the three-year minimum.
            X11Exception e = Assert.Throws<X11Exception>(() => kernel.Run());
            Assert.Contains("three years", e.Message);
        }

        [Fact]
        public void X11AnnualTotalsAdjustmentKeepsEveryYearsTotalOfASeriesStartingInJanuary()
        {
            double[] x = MonthlyValues();
            X11Kernel kernel = new X11Kernel();
            ExecutionParameters ep = new ExecutionParameters();
            // Additive mode with annual-totals adjustment; D11A is the table the annual-total
            // check reads.
            ep.Multiplicative = false;
            ep.AdjustAnnualTotals = true;
            kernel.Parameters = ep;
            kernel.PreAdjustmentStep.Data = new X11Series(new DateTime(2000, 1, 1), 12, x);
            kernel.Run();
            double[] a = kernel.DResults.Table("D11A").Data;
            Assert.Equal(x.Length, a.Length);
            // Because the data starts in January, each block of 12 indices is one calendar year,
            // and its total must match the original's within 1e-6 relative.
            for (int y = 0; y < 10; ++y)
            {
                double so = 0, sa = 0;
                for (int m = 0; m < 12; ++m) { so += x[12 * y + m]; sa += a[12 * y + m]; }
                Assert.True(Math.Abs(so - sa) < 1e-6 * so, "year " + y + ": " + sa + " vs " + so);
            }
        }
    }
}
