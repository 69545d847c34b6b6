using System;
using CylaTec.Arima.Estimation;
using CylaTec.Data;
using CylaTec.Eco.Regression;
using CylaTec.Maths.Lapack;
using CylaTec.Maths.Matrices;
using CylaTec.SArima;
using CylaTec.SArima.Estimation;
using CylaTec.Stats;
using CylaTec.TimeSeries.SimpleTS.Regression;
using Xunit;

namespace Tests.Core
{
    public class LinalgStatsTests
    {
        // ten years of monthly data: y = 10 + 0.05 t + 2 sin(2 pi t / 12) + noise
        private static void MakeRegression(int n, out Matrix x, out double[] y, double[] b, double noise)
        {
            Random rnd = new Random(7);
            x = new Matrix(n, 3);
            y = new double[n];
            for (int t = 0; t < n; ++t)
            {
                x[t, 0] = 1;
                x[t, 1] = t;
                x[t, 2] = Math.Sin(2 * Math.PI * t / 12);
                y[t] = b[0] + b[1] * t + b[2] * x[t, 2] + noise * (rnd.NextDouble() - 0.5);
            }
        }

        [Fact]
        public void HouseholderLeastSquaresRecoversCoefficients()
        {
            double[] b = { 10, 0.05, 2 };
            Matrix x;
            double[] y;
            MakeRegression(120, out x, out y, b, 0.1);
            Householder qr = new Householder(true);
            qr.Decompose(x);
            Assert.Equal(3, qr.Rank);
            Assert.Null(qr.Unused);
            double[] bhat = new double[3];
            double[] e = new double[117];
            qr.LeastSquares(new RC(y), new RC(bhat), new RC(e));
            for (int i = 0; i < 3; ++i)
                Assert.Equal(b[i], bhat[i], 1);
            // the residuals of the QR give the residual sum of squares of the fit
            double ssq = 0;
            for (int t = 0; t < 120; ++t)
            {
                double r = y[t] - bhat[0] - bhat[1] * x[t, 1] - bhat[2] * x[t, 2];
                ssq += r * r;
            }
            Assert.Equal(ssq, new RC(e).Ssq(), 10);
            // exact data: exact solution, and R'R = X'X
            MakeRegression(120, out x, out y, b, 0);
            double[] bx = qr.Solve(y);
            for (int i = 0; i < 3; ++i)
                Assert.Equal(b[i], bx[i], 10);
            Matrix r2 = qr.R.Transpose() * qr.R;
            Matrix xx = x.Transpose() * x;
            for (int i = 0; i < 3; ++i)
                for (int j = 0; j < 3; ++j)
                    Assert.True(Math.Abs(r2[i, j] - xx[i, j]) <= 1e-10 * (1 + Math.Abs(xx[i, j])));
        }

        [Fact]
        public void OlsDropsCollinearRegressor()
        {
            double[] b = { 10, 0.05, 2 };
            Matrix x;
            double[] y;
            MakeRegression(120, out x, out y, b, 0);
            RegModel model = new RegModel();
            model.Y = y;
            double[] c0 = new double[120], c1 = new double[120], c2 = new double[120], c3 = new double[120];
            for (int t = 0; t < 120; ++t)
            {
                c0[t] = 1;
                c1[t] = t;
                c2[t] = 3 - 2 * t; // collinear with the two first columns
                c3[t] = x[t, 2];
            }
            model.AddX(c0);
            model.AddX(c1);
            model.AddX(c2);
            model.AddX(c3);
            Ols ols = new Ols();
            Assert.True(ols.Process(model));
            double[] bhat = ols.Likelihood.B;
            Assert.Equal(4, bhat.Length);
            Assert.Equal(10, bhat[0], 8);
            Assert.Equal(0.05, bhat[1], 8);
            Assert.Equal(0, bhat[2]);
            Assert.Equal(2, bhat[3], 8);
        }

        [Fact]
        public void LjungBoxSeparatesWhiteNoiseFromAutoregressive()
        {
            Random rnd = new Random(11);
            int n = 240;
            double[] wn = new double[n], ar = new double[n];
            double prev = 0;
            for (int t = 0; t < n; ++t)
            {
                // sum of uniforms: roughly gaussian noise
                double e = 0;
                for (int k = 0; k < 12; ++k)
                    e += rnd.NextDouble();
                e -= 6;
                wn[t] = e;
                prev = 0.6 * prev + e;
                ar[t] = prev;
            }
            LjungBoxTest lbwn = new LjungBoxTest() { K = 24, WhiteNoise = new WhiteNoiseStatistics(wn) };
            LjungBoxTest lbar = new LjungBoxTest() { K = 24, WhiteNoise = new WhiteNoiseStatistics(ar) };
            Assert.True(lbwn.IsValid);
            Assert.True(lbwn.PValue > 0.05);
            Assert.True(lbar.PValue < 1e-6);

            // Q = n(n+2) sum r(k)^2/(n-k), compared with a chi2(K)
            double[] r = lbar.WhiteNoise.Autocorrelations.AC;
            double q = 0;
            for (int k = 1; k <= 24; ++k)
                q += r[k - 1] * r[k - 1] / (n - k);
            q *= n * (n + 2.0);
            Assert.Equal(q, lbar.Value, 8);
            Assert.Equal(LjungBoxTest.CalcPValue(0, 24, lbwn.Value), lbwn.PValue, 12);
        }

        [Fact]
        public void PeriodogramOfAnEvenLengthSeriesHasItsOrdinateAtPi()
        {
            // two years of a monthly series alternating around its mean: all its power is at pi
            double[] x = new double[24];
            for (int t = 0; t < x.Length; ++t)
                x[t] = t % 2 == 0 ? 11 : 9;
            double[] p = new Periodogram(new Values(x)).S;
            Assert.Equal(13, p.Length);
            Assert.Equal(24, p[12], 8);
            Assert.Equal(0, p[11], 8);
        }

        [Fact]
        public void AutoCorrelationsCorrectedForTheMeanIgnoreALevelShiftWithMissingValues()
        {
            double[] x = { 1, 3, double.NaN, 2, 4, 1, 3, 5, 2 }, y = new double[x.Length];
            for (int i = 0; i < x.Length; ++i)
                y[i] = x[i] + 100;
            AutoCorrelations acx = new AutoCorrelations(x) { IsCorrectedForMean = true };
            AutoCorrelations acy = new AutoCorrelations(y) { IsCorrectedForMean = true };
            Assert.Equal(acx.AutoCorrelation(1), acy.AutoCorrelation(1), 9);
        }

        [Fact]
        public void ArmaEstimationByLevenbergMarquardt()
        {
            // ARMA(1,1): x(t) = 0.6 x(t-1) + e(t) + 0.4 e(t-1)
            Random rnd = new Random(3);
            int n = 360;
            double[] x = new double[n];
            double xprev = 0, eprev = 0;
            for (int t = 0; t < n; ++t)
            {
                double e = 0;
                for (int k = 0; k < 12; ++k)
                    e += rnd.NextDouble();
                e -= 6;
                x[t] = 0.6 * xprev + e + 0.4 * eprev;
                xprev = x[t];
                eprev = e;
            }
            SArimaSpecification spec = new SArimaSpecification(12);
            spec.P = 1;
            spec.Q = 1;
            RegArimaModel<SArimaModel> regarima = new RegArimaModel<SArimaModel>(new SArimaModel(spec), x);
            GlsSArimaMonitor monitor = new GlsSArimaMonitor();
            RegArimaEstimation<SArimaModel> rslt = monitor.Process(regarima);
            Assert.NotNull(rslt);
            double phi = rslt.Model.Arima.Phi(1), theta = rslt.Model.Arima.Theta(1);
            Assert.InRange(Math.Abs(phi), 0.45, 0.75);
            Assert.InRange(Math.Abs(theta), 0.25, 0.55);
            // from a far starting point (signs reversed), the minimizer reaches the same optimum
            SArimaModel far = new SArimaModel(spec, new double[] { -phi, -theta }, 1);
            RegArimaEstimation<SArimaModel> rslt2 = monitor.Optimize(new RegArimaModel<SArimaModel>(far, x), far);
            Assert.Equal(phi, rslt2.Model.Arima.Phi(1), 3);
            Assert.Equal(theta, rslt2.Model.Arima.Theta(1), 3);
            Assert.Equal(rslt.Likelihood.LogLikelihood, rslt2.Likelihood.LogLikelihood, 6);
        }

        [Fact]
        public void AdjustSpecificationDropsOnlyTrailingZeroCoefficients()
        {
            // AR(2) with phi(1) = 0, MA(1), and a seasonal MA set to zero (as the Seats approximation does)
            SArimaSpecification spec = new SArimaSpecification(12);
            spec.P = 2;
            spec.Q = 1;
            spec.BQ = 1;
            SArimaModel m = new SArimaModel(spec, new double[] { 0, 0.4, -0.5, 0 });
            Assert.True(m.AdjustSpecification());
            Assert.Equal(2, m.Specification.P);
            Assert.Equal(1, m.Specification.Q);
            Assert.Equal(0, m.Specification.BQ);
            Assert.Equal(0.4, m.Phi(2));
            Assert.Equal(-0.5, m.Theta(1));
        }

        [Fact]
        public void ConjugateTriangularSolveSolvesTheTransposedSystem()
        {
            // upper A = [2 1 3; 0 4 5; 0 0 6] (column-major); A' (1, 2, 3) = (2, 9, 31)
            double[] a = { 2, 0, 0, 1, 4, 0, 3, 5, 6 };
            double[] x = { 2, 9, 31 };
            Dtrsv.fn(UPLO.Upper, OP.Conjugate, DIAG.Undefined, 3, a, 0, 3, x, 0, 1);
            for (int i = 0; i < 3; ++i)
                Assert.Equal(i + 1, x[i], 10);
        }

        [Fact]
        public void IterativeGlsLeastSquaresMatchesGlsLeastSquares()
        {
            // short MA(1) series, where the least squares and ML estimates differ
            Random rnd = new Random(5);
            int n = 40;
            double[] x = new double[n];
            double eprev = 0;
            for (int t = 0; t < n; ++t)
            {
                double e = rnd.NextDouble() - 0.5;
                x[t] = e - 0.6 * eprev;
                eprev = e;
            }
            SArimaSpecification spec = new SArimaSpecification(12);
            spec.Q = 1;
            IRegArimaProcessor<SArimaModel>[] monitors = {
                new GlsSArimaMonitor { UseML = false }, new IGlsSArimaMonitor { UseML = false }, new IGlsSArimaMonitor() };
            double[] theta = new double[3];
            for (int k = 0; k < 3; ++k)
            {
                RegArimaModel<SArimaModel> regarima = new RegArimaModel<SArimaModel>(new SArimaModel(spec), x);
                theta[k] = monitors[k].Process(regarima).Model.Arima.Theta(1);
            }
            Assert.Equal(theta[0], theta[1], 3);
            Assert.NotEqual(theta[1], theta[2], 3);
        }

        [Fact]
        public void AnnualAirlineHasNoSeasonalPart()
        {
            SArimaStochasticComponent[] cmps = { new SArimaStochasticComponent(), new SArimaStochasticComponent() };
            cmps[0].Airline(1);
            cmps[1].AirlineWithMean(1);
            foreach (SArimaStochasticComponent c in cmps)
            {
                SArimaSpecification spec = c.Arima.Specification;
                Assert.Equal(1, spec.D);
                Assert.Equal(1, spec.Q);
                Assert.Equal(0, spec.BD);
                Assert.Equal(0, spec.BQ);
            }
        }
    }
}
