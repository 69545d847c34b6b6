/*
 * Converts the results of a TRAMO run into a regression-with-SARIMA model and serves forecasts and
 * backcasts from it. Load is the entry point. It builds a RegressionModel from three parts: the
 * series with an interpolator and an optional log transform, a seasonal ARIMA component carrying
 * the estimated orders and coefficients, and a deterministic part whose variables are paired with
 * a parallel list of coefficients. The finished model is stored in the inherited RegArima
 * property. Forecasts and Backcasts read RegArima, so Load must run before them.
 */
using System;
using System.Collections.Generic;
using CylaTec.SeasonalAdjustment.TramoSeats.C2Net;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Eco.Regression;

using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.SeasonalAdjustment.TramoSeats;
using CylaTec.SArima;

namespace CylaTec.SeasonalAdjustment.TramoSeats
{
	public class TramoResults : RegArimaPreProcessing
    {
        /// <summary>
        /// Re-estimates the loaded model and returns nf forecasts placed just after the last
        /// original observation; returns null if any step throws.
        /// </summary>
        public RegForecast Forecasts(int nf)
        {
            try
            {
                // The estimation object both fits the model and produces the forecasts, so the
                // same instance is used for both calls.
                DefaultRegArimaEstimation<SArimaModel> estim =
                    new DefaultRegArimaEstimation<SArimaModel>();
                estim.Estimate<SArimaStochasticComponent>(this.RegArima,
                    this.RegArima.StochasticComponent.Arima.ParametersCount, null);
                RegArimaForecast<SArimaModel> f = estim.CalcForecast(nf);
                // The Y builder carries the interpolator and, when present, the log transformation
                // set in LoadY; the end period anchors the forecasts in time.
                f.Set(this.RegArima.Y.Builder, this.RegArima.Y.OriginalData.End);
                return f;
            }
            catch
            {
            }
            // Reached only when an exception was swallowed, for example when RegArima has not been
            // loaded, so callers must test the result for null.
            return null;
        }
        /// <summary>
        /// Mirror of Forecasts that returns nb backcasts placed just before the first original
        /// observation, or null on any exception.
        /// </summary>
        public RegForecast Backcasts(int nb)
        {
            try
            {
                DefaultRegArimaEstimation<SArimaModel> estim =
                    new DefaultRegArimaEstimation<SArimaModel>();
                estim.Estimate<SArimaStochasticComponent>(this.RegArima,
                    this.RegArima.StochasticComponent.Arima.ParametersCount, null);
                RegArimaForecast<SArimaModel> f = estim.CalcBackcast(nb);
                // Start minus nb puts the first backcast nb periods before the first observation,
                // so the backcast block ends right before the data begins; with nb = 12 it covers
                // the 12 periods preceding the start.
                f.Set(this.RegArima.Y.Builder, this.RegArima.Y.OriginalData.Start-nb);
                return f;
            }
            catch
            {
            }
            return null;
        }
        /// <summary>
        /// Fills this object from the raw results; LoadRegArima must complete here before Forecasts
        /// or Backcasts can be used.
        /// </summary>
        internal void Load(TSData series, Specification spec, double sbase, Results rslts)
        {
            this.Load(rslts.Residuals);
            this.LoadRegArima(series, spec, rslts);
            this.LoadSeries(series, spec, sbase, rslts);
        }
        /// <summary>
        /// Assembles the model in a fixed order: Y first, then the stochastic part, then LoadX,
        /// which also attaches the estimation to the model. The model is published to RegArima only
        /// once every part has been set.
        /// </summary>
        private void LoadRegArima(TSData series, Specification spec, Results rslts)
        {
            RegressionModel<SArimaStochasticComponent> regarima = new RegressionModel<SArimaStochasticComponent>();
            regarima.Y = this.LoadY(series, spec, rslts);
            // The series frequency becomes the seasonal period S of the ARIMA component.
            regarima.StochasticComponent = this.LoadStochasticComponent(rslts.TramoArima, series.Frequency);
            this.LoadX(series, spec, rslts, regarima);
            this.RegArima = regarima;
        }
        private void LoadSeries(TSData series, Specification spec, double sbase, Results rslts)
        {
        }
        /// <summary>
        /// Wraps the input series; the log transformation is attached only when the results report
        /// a log-transformed fit.
        /// </summary>
        private Series LoadY(TSData series, Specification spec, Results rslts)
        {
            Series y = new Series(series);
            y.Builder.Interpolator = new AverageInterpolator();
            if (rslts.IsLogTransformed)
            {
                y.Builder.Log = new LogTransformation();
            }
            return y;
        }
        /// <summary>
        /// Rebuilds the deterministic part and its estimates. Coefficients come from two sources.
        /// The mean, the trading-day terms without holidays, Easter and detected outliers take
        /// their own result blocks. Every other regressor takes rslts.Regression.RegCoeff through a
        /// running index. The resulting coefficient list runs parallel to the variables added to
        /// det.
        /// </summary>
        private void LoadX(TSData series, Specification spec, Results rslts, RegressionModel<SArimaStochasticComponent> regarima)
        {
            DeterministicComponent det = new DeterministicComponent();
            // Holds coefficients in the same order as the variables added to det; the mean, when
            // present, is placed first and has no variable of its own in det.
            List<CoefficientEstimation> coeff = new List<CoefficientEstimation>();
            if (rslts.TramoArima.HasMean)
            {
                coeff.Add(this.ConvertCoeff(rslts.TramoArima.Mean));
            }
            // TDCount is the number of trading-day coefficients reported in the calendar block.
            int ntd = rslts.Calendar.TDCount;
            // This branch covers the calendar case with no holidays and no user calendar
            // variables; the holiday case is rebuilt later from the regression block, and user
            // calendar variables are rebuilt separately.
            if (ntd != 0 && spec.Regression.Calendar.Holidays == null && spec.Regression.Calendar.UserVariables == null)
            {
                // The count decides the regressor type. 7 gives leap year with trading days (6 +
                // 1), 2 gives leap year with working days (1 + 1), 6 gives trading days alone and
                // 1 gives working days alone.
                LengthOfPeriodType lpcal = (ntd == 2 || ntd == 7) ? LengthOfPeriodType.LeapYear : LengthOfPeriodType.None;
                DayOfWeekType dycal = (ntd >= 6) ? DayOfWeekType.TradingDays : DayOfWeekType.WorkingDays;
                // Falls back to the default calendar provider when the specification supplies
                // none.
                ICalendarProvider pcal = spec.Regression.Calendar.Provider(spec.Context);
                if (pcal == null)
                {
                    pcal = new DefaultCalendarProvider();
                }
                GregorianCalendarVariables gvar = new GregorianCalendarVariables(pcal, dycal, lpcal);
                det.Add(gvar);

                // Each of the ntd calendar coefficients is taken from the calendar block in index
                // order, matching the single Gregorian variable group just added.
                for (int jtd = 0; jtd < ntd; ++jtd)
                {
                    coeff.Add(ConvertCoeff(rslts.Calendar.TD(jtd)));
                } 
            }

            // Easter is added whenever the results report it, using the duration from the
            // specification and its own coefficient from the calendar block.
            if (rslts.Calendar.HasEaster)
            {
                EasterVariable easter = new EasterVariable();
                easter.Duration = spec.Regression.Calendar.EasterDuration;
                det.Add(easter);
                coeff.Add(this.ConvertCoeff(rslts.Calendar.Easter));
            }
            if (rslts.Outliers.Count > 0)
            {
                // The detected outliers are flagged as prespecified when the specification has no
                // outlier settings or does not use them.
                bool prespecified = spec.Outlier == null || !spec.Outlier.IsUsed;
                foreach (var out0 in rslts.Outliers.List)
                {
                    // Outlier positions are offsets from the first period of the series.
                    TSPeriod ps = series.Start+out0.Position;
                    IOutlierVariable v = null;
                    // Types other than AO, LS and TC create no variable, so they add no
                    // coefficient either.
                    if (out0.Type == C2Net.OutlierType.AO)
                    {
                        v = new AdditiveOutlier(ps);
                    }
                    else if (out0.Type == C2Net.OutlierType.LS)
                    {
                        v = new LevelShift(ps);
                    }
                    else if (out0.Type == C2Net.OutlierType.TC)
                    {
                        // Uses the specification's TC decay parameter when outlier settings exist;
                        // otherwise the TransitoryChange constructor picks its own.
                        if (spec.Outlier != null)
                        {
                            v = new TransitoryChange(ps, spec.Outlier.DeltaTC);
                        }
                        else
                        {
                            v = new TransitoryChange(ps);
                        }
                    }
                    if (v != null)
                    {
                        v.IsPrespecified = prespecified;
                        det.Add(v);
                        coeff.Add(new CoefficientEstimation(this.ConvertCoeff(out0.Coefficient)));
                    }
                }
            }
            // Running index into rslts.Regression.RegCoeff. Each block below takes coefficients in
            // the order they appear: prespecified outliers, interventions, holiday trading days,
            // user calendar variables, user variables, ramps. Reordering the blocks or changing a
            // skip condition shifts every later coefficient.
            int jcoef = 0;
            {
                {
                    // The series domain is used below to decide whether each specified regressor
                    // lies within the data and is kept.
                    TSDomain odom = series.Domain;
                    // Prespecified outliers are rebuilt only when outlier settings are present and
                    // in use, which also guarantees spec.Outlier is non-null when DeltaTC is read
                    // below.
                    if(spec.Regression != null && spec.Regression.PreSpecifiedOutliersCount > 0 &&
                       spec.Outlier != null && spec.Outlier.IsUsed )
                    {
                        foreach (OutlierDefinition def0 in spec.Regression.PreSpecifiedOutliers)
                        {
                            int lag = -1 ;
                            foreach (IOutlierFactory fpre in OutliersFactory.Default.Factories)
                            {
                                if (fpre.Type == def0.Type)
                                {
                                    // The position is first looked up in the domain where this
                                    // outlier type can be defined; a negative result ends the
                                    // search and leaves lag negative, so the outlier is skipped.
                                    lag = fpre.DefinitionDomain(odom).Search(def0.Position);
                                    if (lag < 0)
                                        break;
                                    // If the definition domain accepts it, lag becomes the
                                    // position's index within the series domain.
                                    lag =odom.Search(def0.Position) ;
                                    break;
                                }
                            }
                        
                            // lag stays -1 when no factory matches the type, so such outliers add
                            // neither a variable nor a coefficient.
                            if( lag >= 0 ) // "lag" here is an heuristic to know if the factory works.
                            {
                                IOutlierVariable vpre = null;
                                if( def0.Type == TimeSeries.SimpleTS.Regression.OutlierType.AO )
                                {
                                    vpre = new AdditiveOutlier(def0.Position);
                                }
                                else if( def0.Type == TimeSeries.SimpleTS.Regression.OutlierType.LS )
                                {
                                    vpre = new LevelShift(def0.Position);
                                }
                                else if( def0.Type == TimeSeries.SimpleTS.Regression.OutlierType.TC )
                                {
                                    vpre = new TransitoryChange(def0.Position, spec.Outlier.DeltaTC);
                                }
                                if( vpre != null )
                                {
                                    vpre.IsPrespecified = true;
                                    det.Add(vpre);
                                    // The post-increment consumes exactly one regression
                                    // coefficient per kept outlier.
                                    coeff.Add(new CoefficientEstimation(this.ConvertCoeff(rslts.Regression.RegCoeff(jcoef++))));
                                }
                            }
                        }
                    }
                    {
                        {
                            {
                                if(spec.Regression != null)
                                {
                                    int nix = spec.Regression.InterventionVariablesCount;
                                    if(nix > 0)
                                    {
                                        InterventionVariable[] ix = spec.Regression.InterventionVariables;
                                        for(int jix = 0 ; jix < nix ; ++jix)
                                        {
                                            // An intervention variable that is not significant on
                                            // the series domain is dropped and consumes no
                                            // coefficient.
                                            if(ix[jix].IsSignificant(odom))
                                            {
                                                det.Add(ix[jix]);
                                                coeff.Add(this.ConvertCoeff(rslts.Regression.RegCoeff(jcoef++)));
                                            }
                                        }
                                    }
                                }
                                {
                                    {
                                        {
                                            {
                                                {
                                                    {
                                                        // This is the holiday counterpart of the trading-day
                                                        // block above; here the coefficients come from the
                                                        // regression block rather than the calendar block.
                                                        if(spec.Regression != null && spec.Regression.Calendar != null && spec.Regression.Calendar.TradingDaysOption != TradingDaysOption.None && spec.Regression.Calendar.Holidays != null)
                                                        {
                                                            int ntd0 = 0;
                                                            // A pretest option (negative) is read as its plain option.
                                                            TradingDaysOption td = (TradingDaysOption)Math.Abs((int)spec.Regression.Calendar.TradingDaysOption);
                                                            LengthOfPeriodType lp = LengthOfPeriodType.None;
                                                            // ntd0 counts the coefficients this group takes. Td2
                                                            // gives 1 leap-year + 1 working-day = 2, Td7 gives 1
                                                            // + 6 = 7, Td1 gives 1, and any other option gives
                                                            // 6.
                                                            if(td == TradingDaysOption.Td2 || td == TradingDaysOption.Td7)
                                                            {
                                                                lp = LengthOfPeriodType.LeapYear;
                                                                ntd0++;
                                                            }
                                                            DayOfWeekType dy;
                                                            if(td == TradingDaysOption.Td1 || td == TradingDaysOption.Td2)
                                                            {
                                                                dy = DayOfWeekType.WorkingDays;
                                                                ntd0++;
                                                            }
                                                            else
                                                            {
                                                                dy = DayOfWeekType.TradingDays;
                                                                ntd0 += 6;
                                                            }
                                                            ICalendarProvider provider = spec.Regression.Calendar.Provider(spec.Context);
                                                            GregorianCalendarVariables vartd = new GregorianCalendarVariables(provider, dy, lp);
                                                            det.Add(vartd);
                                                            // Consumes one regression coefficient for each of
                                                            // the ntd0 calendar terms.
                                                            for(int jtd = 0 ; jtd < ntd0 ; ++jtd)
                                                            {
                                                                coeff.Add(this.ConvertCoeff(rslts.Regression.RegCoeff(jcoef++)));
                                                            }
                                                        }
                                                        {
                                                            {
                                                                {
                                                                    {
                                                                        {
                                                                            // Each named user calendar variable is looked up in
                                                                            // the active context; names that resolve to nothing,
                                                                            // or variables not significant on the series, are
                                                                            // skipped and take no coefficient.
                                                                            if(spec.Regression != null && spec.Regression.Calendar != null && spec.Regression.Calendar.UserVariables != null)
                                                                            {
                                                                                string[] uvars = spec.Regression.Calendar.UserVariables;
                                                                                List<AbstractSingleTSVariable> varis = new List<AbstractSingleTSVariable>();
                                                                                for(int jvar = 0 ; jvar < uvars.Length ; ++jvar)
                                                                                {
                                                                                    ITSVariableProvider p = TSContext.ActiveContext.Variables[uvars[jvar]];
                                                                                    if(p != null)
                                                                                    {
                                                                                        TSVariable v = new TSVariable(p.Make(), ComponentType.CalendarEffect);
                                                                                        v.SetDescription(uvars[jvar]);
                                                                                        if(v.IsSignificant(series.Domain))
                                                                                        {
                                                                                            varis.Add(v);
                                                                                            coeff.Add(this.ConvertCoeff(rslts.Regression.RegCoeff(jcoef++)));
                                                                                        }
                                                                                    }
                                                                                }
                                                                                // The kept user calendar variables enter det as one
                                                                                // grouped entry, and only when at least one
                                                                                // survived.
                                                                                if(varis.Count > 0)
                                                                                {
                                                                                    det.Add(new UserDefinedCalendarVariables(varis));
                                                                                }
                                                                            }
                                                                            {
                                                                                {
                                                                                    {
                                                                                        {
                                                                                            {
                                                                                                {
                                                                                                    {
                                                                                                        {
                                                                                                            if(spec.Regression != null)
                                                                                                            {
                                                                                                                int nu = spec.Regression.UserDefinedVariablesCount;
                                                                                                                if(nu != 0)
                                                                                                                {
                                                                                                                    TSVariableDescriptor[] udv = spec.Regression.UserDefinedVariables;
                                                                                                                    for(int ju = 0 ; ju < nu ; ++ju)
                                                                                                                    {
                                                                                                                        // Each user-defined variable is built from the
                                                                                                                        // specification context's variable set.
                                                                                                                        ITSVariable v = udv[ju].ToTSVariable(spec.Context.Variables);
                                                                                                                        if(v.IsSignificant(odom))
                                                                                                                        {
                                                                                                                            det.Add(v);
                                                                                                                            // A multi-dimensional variable takes one coefficient
                                                                                                                            // per dimension; a variable with Dim 3 consumes
                                                                                                                            // three consecutive regression coefficients.
                                                                                                                            for(int jud = 0 ; jud < v.Dim ; ++jud)
                                                                                                                            {
                                                                                                                                coeff.Add(this.ConvertCoeff(rslts.Regression.RegCoeff(jcoef++)));
                                                                                                                            }
                                                                                                                        }
                                                                                                                    }
                                                                                                                }
                                                                                                                // Ramps that are not significant on the series
                                                                                                                // domain are skipped without consuming a
                                                                                                                // coefficient.
                                                                                                                int nram = spec.Regression.RampsCount;
                                                                                                                if(nram != 0)
                                                                                                                {
                                                                                                                    for(int jram = 0 ; jram < nram ; ++jram)
                                                                                                                    {
                                                                                                                        Ramp ram = spec.Regression.Ramp(jram);
                                                                                                                        if(ram.IsSignificant(odom))
                                                                                                                        {
                                                                                                                            det.Add(ram);
                                                                                                                            coeff.Add(this.ConvertCoeff(rslts.Regression.RegCoeff(jcoef++)));
                                                                                                                        }
                                                                                                                    }
                                                                                                                }
                                                                                                            }
                                                                                                            // X is set before the estimation is built because
                                                                                                            // the degrees of freedom below use
                                                                                                            // det.VariablesCount.
                                                                                                            regarima.X = det;

                                                                                                            // Both arrays stay null when no coefficients were
                                                                                                            // collected.
                                                                                                            double[] valueCoeff = null;
                                                                                                            double[] tstatCoeff = null;
                                                                                                            {
                                                                                                                CylaTec.Maths.Matrices.Matrix covCoeff = null;
                                                                                                                {
                                                                                                                    int ncoeff = coeff.Count;
                                                                                                                    {
                                                                                                                        if(ncoeff > 0)
                                                                                                                        {
                                                                                                                            valueCoeff = new double[ncoeff];
                                                                                                                            tstatCoeff = new double[ncoeff];
                                                                                                                            for(int jcoef2 = 0 ; jcoef2 < ncoeff ; ++jcoef2)
                                                                                                                            {
                                                                                                                                valueCoeff[jcoef2] = coeff[jcoef2].Value;
                                                                                                                                tstatCoeff[jcoef2] = coeff[jcoef2].TStat;
                                                                                                                            }
                                                                                                                        }
                                                                                                                        {
                                                                                                                            // Example: 120 observations, 5 variables in det, 2
                                                                                                                            // missing values and orders P = 1, Q = 1, BP = 0, BQ
                                                                                                                            // = 1 give 120 - 5 - 2 - 3 = 110 degrees of freedom.
                                                                                                                            int fdom = series.Length - det.VariablesCount - rslts.Regression.MissingsCount;
                                                                                                                            fdom -= (rslts.TramoArima.P + rslts.TramoArima.Q + rslts.TramoArima.BP + rslts.TramoArima.BQ);

                                                                                                                            // "fdom" the number of degree of freedom. Corrects the number of data by the number of variables
                                                                                                                            // and by the number of ARMA parameters.
                                                                                                                            DefaultRegressionModelEstimation estim = new DefaultRegressionModelEstimation(valueCoeff, tstatCoeff, fdom, covCoeff, rslts.TramoArima.HasMean);
                                                                                                                            {
                                                                                                                                {
                                                                                                                                    {
                                                                                                                                        {
                                                                                                                                            // Missing-value positions are offsets from the
                                                                                                                                            // series start and are stored with their estimated
                                                                                                                                            // value and standard error.
                                                                                                                                            if (rslts.Regression.MissingsCount > 0)
                                                                                                                                            {
                                                                                                                                                TSPeriod ord = series.Start;
                                                                                                                                                for (int jmiss = 0; jmiss < rslts.Regression.MissingsCount; ++jmiss)
                                                                                                                                                {
                                                                                                                                                    C2Net.Missing miss = rslts.Regression.MissingEstimate(jmiss);
                                                                                                                                                    TimeSeries.SimpleTS.Regression.MissingValueEstimation me = new TimeSeries.SimpleTS.Regression.MissingValueEstimation(ord + miss.pos, miss.val, miss.se);
                                                                                                                                                    estim.AddMissing(me);
                                                                                                                                                }
                                                                                                                                            }
                                                                                                                                            // The estimation, with any missing-value estimates
                                                                                                                                            // attached, becomes the model's estimation on every
                                                                                                                                            // path that reaches this block.
                                                                                                                                            regarima.Estimation = estim;
                                                                                                                                        }
                                                                                                                                    }
                                                                                                                                }
                                                                                                                            }
                                                                                                                        }
                                                                                                                    }
                                                                                                                }
                                                                                                            }
                                                                                                        }
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the value and standard error of a raw coefficient for the regression part.
        /// </summary>
        private CoefficientEstimation ConvertCoeff(Coeff coeff)
        {
            return new CoefficientEstimation(coeff.val, coeff.se);
        }
        /// <summary>
        /// Turns a raw ARMA coefficient into a parameter marked as estimated, with its standard
        /// error attached.
        /// </summary>
        private static Parameter Convert(Coeff c)
        {
            var p = new Parameter(c.val, ParameterType.Estimated);
            p.Stde = c.se;
            return p;
        }
        /// <summary>
        /// Copies the differencing orders and the regular and seasonal AR and MA coefficients into
        /// a seasonal ARIMA component whose period is the series frequency.
        /// </summary>
        private SArimaStochasticComponent LoadStochasticComponent(TramoArima rslts, int freq)
        {
            SArimaStochasticComponent sc = new SArimaStochasticComponent();
            sc.MeanCorrection = rslts.HasMean;
            sc.D = rslts.D;
            sc.S = freq;
            sc.BD = rslts.BD;
            // Each polynomial is assigned only when its order is positive; a zero order leaves
            // that polynomial as the component's default.
            if (rslts.P > 0)
            {
                Parameter[] phi = new Parameter[rslts.P];
                for (int i = 0; i < rslts.P; ++i)
                {
                    phi[i] = Convert(rslts.Phi(i));
                }
                sc.Phi = phi;
            }
            if (rslts.Q > 0)
            {
                Parameter[] theta = new Parameter[rslts.Q];
                for (int i = 0; i < rslts.Q; ++i)
                {
                    theta[i] = Convert(rslts.Th(i));
                }
                sc.Theta = theta;
            }
            if (rslts.BP > 0)
            {
                Parameter[] phi = new Parameter[rslts.BP];
                for (int i = 0; i < rslts.BP; ++i)
                {
                    phi[i] = Convert(rslts.BPhi(i));
                }
                sc.BPhi = phi;
            }
            if (rslts.BQ > 0)
            {
                Parameter[] theta = new Parameter[rslts.BQ];
                for (int i = 0; i < rslts.BQ; ++i)
                {
                    theta[i] = Convert(rslts.BTh(i));
                }
                sc.BTheta = theta;
            }
            sc.MeanCorrection = rslts.HasMean;
            return sc;
        }
        private void Load(C2Net.Residuals residuals)
        {
        }
	}    
}
