using System;
using System.Collections.Generic;
using System.Reflection;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.TimeSeries.SimpleTS.Analysis;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;
using Xunit;
using TS = CylaTec.TimeSeries.SimpleTS.Series.TS;

namespace Tests.Core
{
    /// <summary>
    /// Runs the managed bridges over the native engine stand-ins (stubs/native).
    /// </summary>
    public class NativeEngineTests
    {
        /// <summary>
        /// Ten years of monthly data from 2000-01: rising trend, multiplicative seasonality, noise.
        /// </summary>
        static TSData MakeSeries(int years = 10, int startYear = 2000)
        {
            Random rnd = new Random(17);
            int n = 12 * years;
            double[] d = new double[n];
            for (int i = 0; i < n; ++i)
                d[i] = (100 + 0.8 * i) * (1 + 0.1 * Math.Sin(2 * Math.PI * i / 12)) * (1 + 0.01 * (rnd.NextDouble() - 0.5));
            return new TSData(12, startYear, 0, d);
        }

        /// <summary>
        /// SA must be the series divided by (multiplicative) or less (additive) the seasonal
        /// component, and the seasonal factors must follow the sine of the made series.
        /// </summary>
        static void CheckDecomposition(ISeasonalAdjustment rslts, TSData s)
        {
            Assert.NotNull(rslts);
            TSData y = rslts.Series(SAComponentType.Y), sa = rslts.Series(SAComponentType.CSA);
            TSData seas = rslts.Series(SAComponentType.CS), t = rslts.Series(SAComponentType.CT);
            TSData irr = rslts.Series(SAComponentType.CI);
            Assert.NotNull(sa); Assert.NotNull(seas); Assert.NotNull(t); Assert.NotNull(irr);
            Assert.Equal(s.Length, sa.Length);
            bool mul = rslts.Mode != DecompositionMode.Additive;
            for (int i = 0; i < s.Length; ++i)
            {
                double expected = mul ? s[i] / seas[i] : s[i] - seas[i];
                Assert.Equal(expected, sa[i], 6);
                Assert.Equal(s[i], mul ? t[i] * seas[i] * irr[i] : t[i] + seas[i] + irr[i], 6);
            }
            // March (sine peak) above April-September trough months, in factors or in levels
            double neutral = mul ? 1 : 0;
            Assert.True(seas[2] > neutral && seas[8] < neutral);
            Assert.True(Math.Abs(t[60] - (100 + 0.8 * 60)) < 2);
        }

        static string EngineError(string bridge)
        {
            Type type = typeof(CylaTec.SeasonalAdjustment.TramoSeats.Monitor).Assembly.GetType(bridge);
            object instance = type.GetField("Instance", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            return (string)type.GetField("ErrorMsg", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(instance);
        }

        [Fact]
        public void TramoSeatsProcessDecomposes()
        {
            TSData s = MakeSeries();
            var rslts = new CylaTec.SeasonalAdjustment.TramoSeats.Monitor().Process(s, "s",
                CylaTec.SeasonalAdjustment.TramoSeats.Specification.RSA5);
            CheckDecomposition(rslts, s);
            // automatic transformation of a positive series: logs, hence multiplicative
            Assert.Equal(DecompositionMode.Multiplicative, rslts.Mode);
            Assert.NotNull(rslts.Series(SAComponentType.SA));
            Assert.NotNull(rslts.Series(SAComponentType.T));
            var info = new CylaTec.Information.InformationSet();
            rslts.Fill(info);
            Assert.Equal(SAMethod.TramoSeats, info.Get<SAMethod>("method").Value);
        }

        [Fact]
        public void TramoPreprocessReadsTheModel()
        {
            TSData s = MakeSeries();
            var spec = CylaTec.SeasonalAdjustment.TramoSeats.Specification.CreateClone("TS[RSA0]");
            var rslts = new CylaTec.SeasonalAdjustment.TramoSeats.Monitor().Preprocess(s, spec);
            Assert.NotNull(rslts);
            var sc = rslts.RegArima.StochasticComponent;
            // the airline model with its default starting values
            Assert.Equal(1, sc.D);
            Assert.Equal(1, sc.BD);
            Assert.Equal(-0.2, sc.Theta[0].Value, 10);
            Assert.Equal(-0.2, sc.BTheta[0].Value, 10);
            Assert.False(rslts.RegArima.Y.Builder.IsLog);
        }

        [Fact]
        public void TramoPrespecifiedOutlierComesBackAtItsPeriod()
        {
            TSData s = MakeSeries();
            s[62] += 40;
            var spec = CylaTec.SeasonalAdjustment.TramoSeats.Specification.CreateClone("TS[RSA0]");
            if (spec.Regression == null)
                spec.Regression = new CylaTec.SeasonalAdjustment.TramoSeats.RegressionSpec();
            TSPeriod p = new TSPeriod(12, 2005, 2);
            spec.Regression.Add(new CylaTec.TimeSeries.SimpleTS.Regression.OutlierDefinition(p,
                CylaTec.TimeSeries.SimpleTS.Regression.OutlierType.AO));
            var rslts = new CylaTec.SeasonalAdjustment.TramoSeats.Monitor().Preprocess(s, spec);
            Assert.NotNull(rslts);
            var outliers = rslts.RegArima.X.SelectOutlier(true);
            Assert.Equal(1, outliers.ItemsCount);
            Assert.Equal(p, outliers[0].Item.Variable.Position);
            var coeffs = rslts.RegArima.Estimation.Coefficients;
            Assert.True(coeffs[coeffs.Length - 1] > 20);
        }

        [Fact]
        public void TramoMissingValueIsEstimatedAtItsPeriod()
        {
            TSData s = MakeSeries();
            double before = s[29], after = s[31];
            s[30] = double.NaN;
            var rslts = new CylaTec.SeasonalAdjustment.TramoSeats.Monitor().Preprocess(s,
                CylaTec.SeasonalAdjustment.TramoSeats.Specification.CreateClone("TS[RSA0]"));
            Assert.NotNull(rslts);
            var missings = rslts.RegArima.Estimation.Missings;
            Assert.Equal(1, missings.Count);
            Assert.Equal(s.Start + 30, missings[0].Position);
            Assert.Equal((before + after) / 2, missings[0].Value, 6);
        }

        [Theory]
        [InlineData("TS[RSA5]", DayOfWeekType.TradingDays, 7)]
        [InlineData("TS[RSA2]", DayOfWeekType.WorkingDays, 2)]
        public void PretestTradingDaysWithHolidaysKeepTheLeapYear(string name, DayOfWeekType dy, int dim)
        {
            var spec = CylaTec.SeasonalAdjustment.TramoSeats.Specification.CreateClone(name);
            var cal = new NationalCalendar();
            cal.Add(new SpecialDayEvent(
                new FixedDay(1, Month.May)));
            spec.Context = new CylaTec.TimeSeries.SimpleTS.Regression.TSContext();
            spec.Context.Calendars.Set("hol", new NationalCalendarProvider(cal));
            spec.Regression.Calendar.Holidays = "hol";
            var rslts = new CylaTec.SeasonalAdjustment.TramoSeats.Monitor().Preprocess(MakeSeries(), spec);
            Assert.NotNull(rslts);
            var td = rslts.RegArima.X.Select<CylaTec.TimeSeries.SimpleTS.Regression.GregorianCalendarVariables>();
            Assert.Equal(1, td.ItemsCount);
            var v = td[0].Item.Variable;
            Assert.Equal(dy, v.DayOfWeek);
            Assert.Equal(LengthOfPeriodType.LeapYear, v.LengthOfPeriod);
            Assert.Equal(dim, v.Dim);
        }

        [Fact]
        public void X12ProcessDecomposes()
        {
            TSData s = MakeSeries();
            var rslts = new CylaTec.SeasonalAdjustment.X12.Monitor().Process(s, "s",
                CylaTec.SeasonalAdjustment.X12.Specification.Create("RSA5"));
            CheckDecomposition(rslts, s);
            TSData sa = rslts.Series(SAComponentType.SA), d10 = rslts.Series(SAComponentType.S);
            for (int i = 0; i < s.Length; ++i)
                Assert.Equal(rslts.Mode != DecompositionMode.Additive ? s[i] / d10[i] : s[i] - d10[i], sa[i], 6);
        }

        [Fact]
        public void X12AutoModelOptionsReachTheEngineAsSet()
        {
            var spec = CylaTec.SeasonalAdjustment.X12.Specification.CreateClone("RSA5");
            spec.AutoModel.ArmaLimit = 2;
            Assert.False(spec.AutoModel.IsDefault);
            Assert.True(spec.AutoModel.IsEnabled);
            object cspec = spec.GetType().GetMethod("Convert", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(spec, new object[] { MakeSeries().Domain });
            object amdl = cspec.GetType().GetField("AutoModel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(cspec);
            Func<string, object> field = name => amdl.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(amdl);
            Assert.Equal(true, field("lmixmd"));
            Assert.Equal(2.0, field("tsig"));
            Assert.Equal(CylaTec.SeasonalAdjustment.LORSAVAN.AutoModelSpec.DEF_CANCEL, field("cancel"));
        }

        [Fact]
        public void SAManagerProcessesBothMethods()
        {
            TSData s = MakeSeries();
            TS ts = TSFactory.Instance.CreateTS(new TSMoniker(null, "native-sa", "native-sa"), null, s);
            var ts5 = new SAItem(CylaTec.SeasonalAdjustment.TramoSeats.Specification.RSA5, ts);
            var x5 = new SAItem(CylaTec.SeasonalAdjustment.X12.Specification.Create("RSA5"), ts);
            ISeasonalAdjustment r1 = SAManager.Instance.Process(ts5);
            ISeasonalAdjustment r2 = SAManager.Instance.Process(x5);
            Assert.IsType<CylaTec.SeasonalAdjustment.TramoSeats.TramoSeatsResults>(r1);
            Assert.IsType<CylaTec.SeasonalAdjustment.X12.X12Results>(r2);
            CheckDecomposition(r1, s);
            CheckDecomposition(r2, s);
        }

        [Fact]
        public void TramoRetropolationExtendsBackwards()
        {
            // indicator from 2000, series (twice the indicator) only from 2004
            TSData ind = MakeSeries(12, 2000);
            Random rnd = new Random(3);
            TSData full = ind * 2;
            TSData data = full.FitToDomain(new TSDomain(new TSPeriod(12, 2004, 0), 96));
            for (int i = 0; i < data.Length; ++i) data[i] += rnd.NextDouble() - 0.5;
            var retro = new TramoRetropolation();
            retro.Specification = CylaTec.SeasonalAdjustment.TramoSeats.Specification.CreateClone("TS[RSA0]");
            Assert.True(retro.Retropolate(data, new List<TSData> { ind }));
            TSData r = retro.RetropolatedSeries;
            Assert.Equal(ind.Start, r.Start);
            Assert.Equal(data[0], r[48]);
            // backcasts follow the indicator
            for (int i = 0; i < 48; ++i)
                Assert.True(Math.Abs(r[i] - full[i]) < 0.05 * full[i], "backcast " + i + ": " + r[i] + " vs " + full[i]);
            // the regression coefficient of the indicator comes from least squares
            var coeffs = retro.Results.RegArima.Estimation.Coefficients;
            Assert.Equal(2, coeffs[coeffs.Length - 1], 1);
        }

        [Fact]
        public void TooShortSpanSetsTheEngineError()
        {
            TSData s = MakeSeries();
            var spec = CylaTec.SeasonalAdjustment.TramoSeats.Specification.CreateClone("TS[RSA0]");
            if (spec.Transform == null)
                spec.Transform = new CylaTec.SeasonalAdjustment.TramoSeats.TransformSpec();
            spec.Transform.Span = new TSPeriodSelector();
            spec.Transform.Span.Last(24);
            Assert.Null(new CylaTec.SeasonalAdjustment.TramoSeats.Monitor().Process(s, "s", spec));
            Assert.Contains("too short", EngineError("CylaTec.SeasonalAdjustment.TramoSeats.C2Net.Monitor"));

            var xspec = CylaTec.SeasonalAdjustment.X12.Specification.CreateClone("RSA5");
            xspec.Basic.Span = new TSPeriodSelector();
            xspec.Basic.Span.Last(24);
            Assert.Null(new CylaTec.SeasonalAdjustment.X12.Monitor().Process(s, "s", xspec));
            Assert.Contains("too short", EngineError("CylaTec.SeasonalAdjustment.X12.C2Net.Monitor"));
        }
    }
}
