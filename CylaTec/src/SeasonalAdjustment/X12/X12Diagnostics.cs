/*
 * Collects X-11 diagnostics from an X12Results. The constructor reads the needed A, D and E tables
 * and removes the deterministic trend and irregular effects from the trend and final irregular. It
 * also stores the M statistics, Q and Q-M2 in one array, together with the Henderson and seasonal
 * filter lengths. The variance properties are computed lazily: each calls checkVar, which detrends
 * the series and the trend by a linear regression on time. checkVar then expresses the trend,
 * seasonal, irregular, P and trading-day parts as percentages of the detrended series' variance.
 * In multiplicative mode logs are taken first, so these shares are measured on the log scale.
 */
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Eco.Regression;
using CylaTec.Data;

namespace CylaTec.SeasonalAdjustment.X12
{
    /// <summary>
    /// X-11 diagnostics: M statistics, Q and Q-M2, filter lengths, and each component's share of
    /// the variance of the detrended series.
    /// </summary>
    public class X12Diagnostics
    {
        /// <summary>
        /// Everything that needs only the tables is done here, while the variance shares wait until
        /// a Var property is first read.
        /// </summary>
        public X12Diagnostics(X12Results x12, bool ecorr)
        {
            // With ecorr set, the extreme-corrected series and irregular are used in place of A1
            // and D13.
            if (ecorr == true)
                x12.X11Results.ETables.TryGetValue("E1", out Y);
            else
                x12.X11Results.ATables.TryGetValue("A1", out Y);
            x12.X11Results.DTables.TryGetValue("D1", out Yc);
            // T is the D12 trend. It is reduced by Ptrend below, so checkVar works on the trend
            // without its deterministic part.
            x12.X11Results.DTables.TryGetValue("D12", out T);
            x12.X11Results.DTables.TryGetValue("D18", out TD);
            if (ecorr == true)
                x12.X11Results.ETables.TryGetValue("E3", out I);
            else
                x12.X11Results.DTables.TryGetValue("D13", out I);
            x12.X11Results.DTables.TryGetValue("D13", out Ifinal);
            x12.X11Results.DTables.TryGetValue("D11", out SA);
            x12.X11Results.ATables.TryGetValue("A8", out P);
            x12.X11Results.DTables.TryGetValue("D10", out S);
            x12.X11Results.DTables.TryGetValue("D8", out SI);

            

            // The deterministic trend and irregular effects are removed from T and Ifinal, by
            // division or subtraction depending on the mode.
            Mul = !(x12.Decomposition.Mode == DecompositionMode.Additive);
            // Ptrend is kept as a field because checkVar divides P by it again.
            Ptrend = x12.Series(SAComponentType.DETT);
            if (Ptrend != null)
            {
                if (Mul)
                    T /= Ptrend;
                else
                    T -= Ptrend;
            }
            // Pi is needed only here, so it stays local.
            TSData Pi = x12.Series(SAComponentType.DETI);
            if (Pi != null)
            {
                if (Mul)
                    Ifinal /= Pi;
                else
                    Ifinal -= Pi;
            }
            int i, n = x12.MStatisticsCount;
            // The array holds n M statistics followed by Q and then Qm2, so both properties read
            // from the end.
            mstats = new double[n + 2];
            for (i = 0; i < n; ++i)
                mstats[i] = x12.MStatistic(i+1);
            // For example, with n = 11 the M statistics fill indexes 0 to 10, Q goes to 11 and Qm2
            // to 12, giving a length of 13.
            mstats[n++] = x12.Q;
            mstats[n ] = x12.Qm2;

            hfilter = x12.X11Results.HendersonFilter;
            xfilter = x12.X11Results.SeasonalFilter;
        }

        public double MStatistic(int i)
        {
            // Indexes run from 1. Out-of-range indexes and missing statistics give 0 rather than
            // an exception.
            if (mstats == null || i < 1 || i > mstats.Length-2) return 0;
            // The index is shifted by one, so MStatistic(1) returns mstats[0].
            return mstats[i-1];
        }
        public int MStatisticsCount
        {
            get 
            {
                // The two trailing slots hold Q and Qm2, so they are not counted.
                if (mstats != null) return mstats.Length - 2; else return 0;
            }
        }
        public double Q
        {
            get 
            {
                if (mstats == null) return 0;
                return mstats[mstats.Length - 2];
            }
        }
        public double Qm2
        {
            get 
            {
                if (mstats == null) return 0; 
                return mstats[mstats.Length - 1];
            }
        }
        public int HendersonFilter { get { return hfilter; } }
        public int SeasonalFilter { get { return xfilter; } }
        #region Variance charts
        public double VarTot
        {
            get
            {
                checkVar();
                // Adds the five shares. varP and varTD stay zero when P or TD is null, and nothing
                // forces the total to equal 100.
                return varT + varS + varI + varP + varTD;
            }
        }
        public double VarT
        {
            get
            {
                checkVar();
                return varT;
            }
        }
        public double VarS
        {
            get
            {
                checkVar();
                return varS;
            }
        }
        public double VarI
        {
            get
            {
                checkVar();
                return varI;
            }
        }
        public double VarP
        {
            get
            {
                checkVar();
                return varP;
            }
        }
        public double VarTD
        {
            get
            {
                checkVar();
                return varTD;
            }
        }
        private void checkVar()
        {
            // varI == 0 marks the shares as not yet computed. If a regression fails they stay at
            // zero, and the calculation is retried on every access.
            if (varI != 0)
                return;
            if (P != null && Ptrend != null)
            {
                stP = P / Ptrend;
            }
            else if (P != null) stP = new TSData(P);
            stT = new TSData(T);
            stY = new TSData(Y);
            // The time regressor is the position 0, 1, 2, ... up to the trend's length minus one.
            double[] t = new double[T.Length];
            for (int idx = 0; idx < t.Length; ++idx) t[idx] = (double)idx;
            // In multiplicative mode the log trend is regressed on time, and the fitted line is
            // removed from both the log trend and the log series.
            if (Mul)
            {
                Ols rg = new Ols();
                RegModel rm = new RegModel();
                stT.Values.Log();
                rm.Y = stT.Values.InternalStorage();
                rm.AddConstant();
                rm.AddX(t);
                if (!rg.Process(rm))
                    return;
                CylaTec.Eco.Likelihood.ConcentratedLikelihood lstats = rg.Likelihood;
                double[] b = lstats.B;
                // The fitted line is b[0] + b[1]·idx as a series aligned with the trend. For
                // example, b[0] = 4.6 and b[1] = 0.01 give 4.7 at idx 10.
                TSData d = new TSData(stT.Start, t, false) * b[1] + b[0];
                stT -= d;
                stY.Values.Log();
                // The log series has the same fitted line removed as the log trend, so both are
                // detrended on a common basis.
                stY -= d;
            }
            else
            {
                Ols rg = new Ols();
                RegModel rm = new RegModel();
                rm.Y = T.Values.InternalStorage();
                rm.AddConstant();
                rm.AddX(t);
                if (!rg.Process(rm))
                    return;
                CylaTec.Eco.Likelihood.ConcentratedLikelihood lstats = rg.Likelihood;
                double[] b = lstats.B;
                TSData d = new TSData(T.Start, t, false) * b[1] + b[0];
                stT = T - d;
                stY = Y - d;
            }
            
            DescriptiveStatistics stats = new DescriptiveStatistics(stY.Values);
            // svar, the variance of the detrended series, is the common denominator. If it is
            // zero, every share becomes infinite or NaN.
            double svar = stats.Var;
            stats = new DescriptiveStatistics(stT.Values);

            varT = stats.Var / svar * 100;
            if (Mul)
                stats = new DescriptiveStatistics(S.Log().Values);
            else
                stats = new DescriptiveStatistics(S.Values);
            // For example, SumSquare / Length = 2 with svar = 8 gives a seasonal share of 25.
            varS = stats.SumSquare / stats.Data.Length / svar * 100;

            
            if (Mul)
                stats = new DescriptiveStatistics(I.Log().Values);
            else
                stats = new DescriptiveStatistics(I.Values);
            varI = stats.SumSquare / stats.Data.Length / svar * 100;
            if (P != null)
            {
                if (Mul)
                    stats = new DescriptiveStatistics(P.Log().Values);
                else
                    stats = new DescriptiveStatistics(P.Values);
                // P is measured with Var, like the trend, and not with SumSquare.
                varP = stats.Var / svar * 100;
            }
            if (TD != null)
            {
                if (Mul)
                    stats = new DescriptiveStatistics(TD.Log().Values);
                else
                    stats = new DescriptiveStatistics(TD.Values);
                varTD = stats.SumSquare / stats.Data.Length / svar * 100;
            }
        }

        #endregion

        TSData Y;
        TSData Yc;
        TSData T;
        TSData S;
        TSData SA;
        TSData I;
        TSData P;
        TSData TD;
        TSData Ifinal;
        TSData SI;
        TSData Snorm;
        double m1, m2, m3, m4, m5, m6, m7, m8, m9, m10,m11;
        double q, q12;
        TSData stY,stT,stP;
        TSData Ptrend;
        double[] mstats;
        bool Mul;
        int hfilter, xfilter;
        double varT, varS, varI, varP, varTD;
    }
}
