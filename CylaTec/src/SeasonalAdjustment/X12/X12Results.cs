/*
 * Turns the raw results of an X12 run into three linked views: an optional reg-ARIMA
 * pre-processing model, the X11 tables grouped by their first letter, and a decomposition into
 * series, trend, seasonal, adjusted and irregular parts. Load must run after the internal
 * constructor and before any accessor, because Mode, Series and Fill dereference the decomposition
 * and the X11 results it creates. Load builds the reg-ARIMA part only when pre-processing is
 * enabled, then files the tables, then builds the decomposition from those tables. Series answers
 * each component request from the decomposition, from X11 tables or from the reg-ARIMA model, and
 * Fill writes a summary into an information set.
 */
using System;
using System.Collections.Generic;

using CylaTec.SeasonalAdjustment;
using CylaTec.Information;
using CylaTec.SeasonalAdjustment.LORSAVAN;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.SArima;

using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Analysis;
using CylaTec.Eco.Regression;

namespace CylaTec.SeasonalAdjustment.X12
{
    /// <summary>
    /// Results of the execution of Census X12-Arima 
    /// </summary>
    public class X12Results : IRegArimaSeasonalAdjustment, ISeasonalAdjustment, ITSDataOutput
    {
        /// <summary>
        /// Keys under which Fill stores the filter lengths and the M statistics.
        /// </summary>
        public const string I_FILTERS = "filter";
        public const string I_F_HENDERSON = "henderson";
        public const string I_F_SEASONAL = "seasonal";
        public const string I_MSTATS = "mstatistics";

        /// <summary>
        /// Names for the M statistics; Fill always writes Q and Q-m2 under the entries at index 11
        /// and 12, whatever the number of M statistics.
        /// </summary>
        public static readonly string[] I_M = new string[] { "m1", "m2", "m3", "m4", "m5", "m6", "m7", "m8", "m9", "m10", "m11", "q", "q-m2" };

        /// <summary>
        /// Stays null when pre-processing is disabled; Forecasts, Backcasts, Output and the default
        /// branch of Series check it before use.
        /// </summary>
        private RegArimaPreProcessing m_regarima;
        private LORSAVAN.X11Results m_x11results;
        private Decomposition m_decomposition;
        /// <summary>
        /// Holds the M statistics first, then Q and Q-m2 in the last two slots; with 13 values,
        /// slots 0 to 10 are M1 to M11, slot 11 is Q and slot 12 is Q-m2.
        /// </summary>
        private double [] m_QStats;

        #region Forecasting
        /// <summary>
        /// Get a series of forecast values
        /// </summary>
        /// <param name="nf">Number of requested periods</param>
        /// <returns>
        ///   A forecast object
        /// </returns>
        public RegForecast Forecasts(int nf)
        {
            // Without pre-processing there is no model to forecast from.
            if (m_regarima == null)
                return null;
            try
            {
                // The model is estimated again on each call and nothing is cached, so repeated
                // calls repeat the whole estimation.
                DefaultRegArimaEstimation<SArimaModel> estimator = new DefaultRegArimaEstimation<SArimaModel>();
                estimator.Estimate<SArimaStochasticComponent>(m_regarima.RegArima, m_regarima.RegArima.StochasticComponent.Arima.ParametersCount, null);
                RegArimaForecast<SArimaModel>  forecast = estimator.CalcForecast(nf);
                // Anchors the forecasts at the end of the original data, so they follow the last
                // observation.
                forecast.Set(m_regarima.RegArima.Y.Builder, m_regarima.RegArima.Y.OriginalData.End);
                return forecast;
            }
            catch
            {
                // Any failure in estimation or forecasting also yields null, so a caller cannot
                // tell a failure from missing pre-processing.
                return null;
            }
        }

        /// <summary>
        /// Get a series of backcast values
        /// </summary>
        /// <param name="nb">Number of periods</param>
        /// <returns>
        /// A forecast object
        /// </returns>
        public RegForecast Backcasts(int nb)
        {
            if (m_regarima == null)
                return null;
            try
            {
                DefaultRegArimaEstimation<SArimaModel> estimator = new DefaultRegArimaEstimation<SArimaModel>();
                estimator.Estimate<SArimaStochasticComponent>(m_regarima.RegArima, m_regarima.RegArima.StochasticComponent.Arima.ParametersCount, null);
                RegArimaForecast<SArimaModel> forecast = estimator.CalcBackcast(nb);
                // The backcasts are placed nb periods before the first observation; with nb = 12
                // the returned span ends just before the data start.
                forecast.Set(m_regarima.RegArima.Y.Builder, m_regarima.RegArima.Y.OriginalData.Start - nb);
                return forecast;
            }
            catch
            {
                return null;
            }
        }
        #endregion
       
        #region Load
        /// <summary>
        /// Creates an empty instance; it becomes usable only after Load.
        /// </summary>
        internal X12Results()
        {
        }

        internal void Load(TSData series, Specification spec, C2Net.Results rslts)
        {
            bool logTransform = rslts.IsLogTransformed;
            if (spec.Basic.UsePreprocessing)
            {
                m_regarima = new RegArimaPreProcessing();
                // m_regarima must exist before LoadRegArima, which stores the model into it, and
                // ComputeLL can only run once that model is set.
                LoadRegArima(series, spec, rslts);
                m_regarima.ComputeLL ();
            }

            // The table container must exist before LoadX11 fills it. LoadX11 throws when no D
            // table comes back, so Load can fail after the reg-ARIMA part is built.
            // LoadDecomposition reads the filed tables, so it must come last.
            m_x11results = new LORSAVAN.X11Results();
            LoadX11(series, rslts);
            LoadDecomposition(series, spec, rslts);
        }
        #endregion

        #region Accessors
        public RegArimaPreProcessing PreProcessing
        {
            get { return m_regarima; }
        }

        public LORSAVAN.X11Results X11Results
        {
            get { return m_x11results; }
        }

        public Decomposition Decomposition
        {
            get { return m_decomposition;}
        }

        /// <summary>
        /// Takes a 1-based index in the range 1 to Length - 2, so MStatistic(1) returns slot 0; Q
        /// and Q-m2 can't be reached here. Out-of-range indexes and missing statistics both return
        /// 0, which looks the same as a real zero.
        /// </summary>
        public double MStatistic(int i)
        {
            if (m_QStats == null || i < 1 || i > m_QStats.Length - 2)
                return 0;
            return m_QStats[i-1];
        }

        /// <summary>
        /// Counts only the M statistics and leaves out the trailing Q and Q-m2.
        /// </summary>
        public int MStatisticsCount
        {
            get
            {
                if (m_QStats != null)
                    return m_QStats.Length - 2;
                return 0;
            }
        }

        public double Q
        {
            get
            {
                if (m_QStats == null)
                    return 0;
                return m_QStats[m_QStats.Length - 2];
            }
        }

        public double Qm2
        {
            get
            {
                if (m_QStats == null)
                    return 0;
                return m_QStats[m_QStats.Length - 1];
            }
        }

        #endregion

        #region Output

        #region IOutputGetter

        /// <summary>
        /// Throws if Load has not run, since the decomposition is created there.
        /// </summary>
        public  DecompositionMode Mode
        {
            get { return m_decomposition.Mode;}
        }

        public IList<string> TSContent
        {
            get { throw new NotSupportedException(); }
        }

        public IList<string> Content
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Every scalar output comes from the reg-ARIMA model; NaN means pre-processing was
        /// disabled.
        /// </summary>
        public double Output(string key)
        {
            if (m_regarima != null)
                return m_regarima.Output(key);
            return double.NaN;
          
        }

        public TSDomain Domain
        {
            get 
            {
                // The domain of the whole output is the domain of the original series component in
                // the decomposition.
                TSData data = m_decomposition.Series(ComponentType.Series, ComponentInformation.Value);
                return data != null ? data.Domain : null;
            }
        }

        /// <summary>
        /// Maps the key to an enum member by reflection, so the key must match a member name
        /// exactly, for example "CSA". Field lookup is case-sensitive, and an unknown key returns
        /// null instead of throwing.
        /// </summary>
        public TSData TSOutput(string key)
        {
            SAComponentType comp = SAComponentType.Undefined;
            Type tsc = typeof(SAComponentType);
            System.Reflection.FieldInfo fi = tsc.GetField(key);
            if (fi != null)
            {
                comp = (SAComponentType)fi.GetValue(null);
                return Series(comp);
            }
            return null;
        }

        public TSData Series(SAComponentType cmp)
        {
            switch (cmp) 
            {
                case SAComponentType.Y: return m_decomposition.Series(ComponentType.Series, ComponentInformation.Value);
                case SAComponentType.CS: return m_decomposition.Series(ComponentType.Seasonal, ComponentInformation.Value);
                case SAComponentType.CSA: return m_decomposition.Series(ComponentType.SeasonallyAdjusted, ComponentInformation.Value);
                case SAComponentType.CT: return m_decomposition.Series(ComponentType.Trend, ComponentInformation.Value);
                case SAComponentType.CI: return m_decomposition.Series(ComponentType.Irregular, ComponentInformation.Value);
                case SAComponentType.S: 
                    {
                        // The S component is the D10 table as it is, and null when that table is
                        // absent.
                        if (m_x11results.DTables.TryGetValue("D10", out TSData series))
                            return series;
                        return null;
                    }
                case SAComponentType.SI:
                    {
                        if (m_x11results.DTables.TryGetValue("D8", out TSData series))
                            return series;
                        return null;
                    }
                case SAComponentType.SA: 
                    {
                        // SA is rebuilt from B1 and D10. With B1 = 110 and D10 = 1.1 in
                        // multiplicative mode it gives 100. With D10 = 10 in additive mode it also
                        // gives 100. Any mode other than Additive divides.
                        if (!m_x11results.BTables.TryGetValue("B1", out TSData bvalue))
                            return null;
                        if (!m_x11results.DTables.TryGetValue("D10", out TSData dvalue))
                            return null;
                        if (m_decomposition.Mode != DecompositionMode.Additive)
                            return bvalue / dvalue;
                        else
                            return bvalue - dvalue;
                    }
                case SAComponentType.T:
                    {
                        // The D12u table wins over D12 when both exist.
                        if (m_x11results.DTables.TryGetValue("D12u", out TSData series))
                            return series;
                        if (m_x11results.DTables.TryGetValue("D12", out series))
                            return series;
                        return null;
                    }
                case SAComponentType.I:
                    {
                        // The D13u table wins over D13 when both exist.
                        if (m_x11results.DTables.TryGetValue("D13u", out TSData series))
                            return series;
                        
                        if (m_x11results.DTables.TryGetValue("D13", out series))
                            return series;
                        return null;
                    }
                default:
                    // Components not handled above are available only with pre-processing.
                    if (m_regarima == null)
                        return null;
                    return m_regarima.Series(cmp);
            }
        }
        #endregion
        #endregion
        #region Converters
        private CoefficientEstimation ConvertCoeff(CylaTec.SeasonalAdjustment.X12.C2Net.Coeff coeff)
        {
            // Keeps only the value and the standard error of the coefficient.
            return new CoefficientEstimation(coeff.val, coeff.se);
        }

        private static Parameter Convert(CylaTec.SeasonalAdjustment.X12.C2Net.Coeff c)
        {
            // Marks the parameter as estimated and copies the standard error into Stde.
            Parameter p = new Parameter(c.val, ParameterType.Estimated);
            p.Stde = c.se;
            return p;
        }

        #endregion

        #region Loading

        /// <summary>
        /// Copies the differencing orders and the coefficient arrays from the results into a new
        /// component; the seasonal period is the series frequency. When a coefficient array is
        /// null, the matching property keeps its default.
        /// </summary>
        private SArimaStochasticComponent LoadStochasticComponent(C2Net.Results rslts, int freq)
        {
            SArimaStochasticComponent arma = new SArimaStochasticComponent();
            arma.D = rslts.Arima.d;
            arma.S = freq;
            arma.BD = rslts.Arima.bd;
            // A mean coefficient of exactly zero counts as no mean; LoadX uses the same test
            // before adding the mean coefficient.
            arma.MeanCorrection = rslts.Arima.mean.val != 0;

            Parameter[] param;
            if (rslts.Arima.phi != null)
            {
                param = new Parameter[rslts.Arima.phi.Length];
                for (int i = 0; i < param.Length; i++)
                    param[i] = Convert(rslts.Arima.phi[i]);
                arma.Phi = param;
            }

            if (rslts.Arima.th != null)
            {
                param = new Parameter[rslts.Arima.th.Length];
                for (int i = 0; i < param.Length ; i++)
                    param[i] = Convert(rslts.Arima.th[i]);
                arma.Theta = param;
            }

            if (rslts.Arima.bphi != null)
            {
                param = new Parameter[rslts.Arima.bphi.Length];
                for (int i = 0; i < param.Length; i++)
                    param[i] = Convert(rslts.Arima.bphi[i]);
                arma.BPhi = param;
            }

            if (rslts.Arima.bth != null)
            {
                param = new Parameter[rslts.Arima.bth.Length];
                for (int i = 0; i < param.Length; i++)
                    param[i] = Convert(rslts.Arima.bth[i]);
                arma.BTheta = param;
            }
            return arma;
        }

        /// <summary>
        /// Puts the model together in order: dependent series, ARIMA part, regressors. It assumes
        /// Load has already created m_regarima.
        /// </summary>
        internal void LoadRegArima(TSData series, Specification spec, C2Net.Results rslts)
        {
            RegressionModel<SArimaStochasticComponent> regarima = new RegressionModel<SArimaStochasticComponent>();

            regarima.Y = LoadY(series, spec, rslts);
            regarima.StochasticComponent = LoadStochasticComponent(rslts, series.Frequency);
            LoadX(series, spec, rslts, regarima);
            m_regarima.RegArima = regarima;
        }

        private CylaTec.TimeSeries.SimpleTS.Regression.Series LoadY(TSData series, 
            Specification spec, C2Net.Results rslts)
        {
            // Wraps the input series; the average interpolator is attached to the series builder.
            CylaTec.TimeSeries.SimpleTS.Regression.Series sries = new CylaTec.TimeSeries.SimpleTS.Regression.Series(series);
            sries.Builder.Interpolator = new AverageInterpolator();

            // Transformations are attached only when the run was log-transformed.
            if (rslts.IsLogTransformed)
            {
                LogTransformation logtransform = new LogTransformation();
                sries.Builder.Log = logtransform;

                // The length-of-period adjustment comes from the transform spec when one is given.
                // Otherwise it is LeapYear when there are trading-day coefficients, no special
                // holidays, and a Td or Td1Coef option. For example, a null transform with six
                // trading-day coefficients and the Td option gives LeapYear.
                LengthOfPeriodType ltype = LengthOfPeriodType.None;
                if (spec.Transform != null)
                        ltype = spec.Transform.Adjust;
                if (ltype == LengthOfPeriodType.None )
                {
                    if (rslts.Regression.Calendar.TDCount > 0 && !spec.HasSpecialHolidays)
                    {
                        TradingDaysOption tdoption = spec.Regression.TradingDays.TDOption;
                        if (tdoption == TradingDaysOption.Td || tdoption == TradingDaysOption.Td1Coef) 
                                ltype = LengthOfPeriodType.LeapYear;          
                    }
                }
                // No adjustment object is attached when the type stays None.
                if (ltype != LengthOfPeriodType.None)
                {
                    CylaTec.TimeSeries.SimpleTS.Regression.LenghOfPeriodTransformation 
                            lentransform = new CylaTec.TimeSeries.SimpleTS.Regression.LenghOfPeriodTransformation(ltype);
                    sries.Builder.Adjust = lentransform;
                }
            }
            return sries;
        }

        //Load the regression variable
        private void LoadX(TSData series, Specification spec, C2Net.Results rslts,
            RegressionModel<SArimaStochasticComponent> regarima)
        {
            // Collects every regression effect of the run into one deterministic component:
            // calendar, Easter, outliers, interventions, user variables and ramps.
            DeterministicComponent dc = new DeterministicComponent();

            TSDomain domain = series.Domain;
            List<CoefficientEstimation>  coeffs = new List<CoefficientEstimation>();

            if ( rslts.Arima.mean.val != 0)
                coeffs.Add(ConvertCoeff(rslts.Arima.mean));

            // Calendar variables are built only when the results hold trading-day coefficients.
            int tdcount = rslts.Regression.Calendar.TDCount;
            if (tdcount != 0)
            {
                // A built-in trading-day or length-of-period option gives Gregorian variables. Six
                // or more coefficients mean TradingDays; fewer, such as 1 or 2, mean WorkingDays.
                if (spec.Regression.TradingDays.TDOption != TradingDaysOption.None ||
                    spec.Regression.TradingDays.LPOption != LengthOfPeriodOption.None)
                {
                    LengthOfPeriodType ltype = Convert( spec.Regression.TradingDays.LPOption, tdcount);
                    DayOfWeekType dtype = tdcount >= 6 ? DayOfWeekType.TradingDays : DayOfWeekType.WorkingDays;
                    GregorianCalendarVariables gcal = new GregorianCalendarVariables(
                        spec.Regression.TradingDays.Provider(spec.Context), dtype, ltype);
                    dc.Add(gcal);
                    for (int i = 0; i < tdcount; i++) 
                        coeffs.Add(ConvertCoeff(rslts.Regression.Calendar.TD(i)));
                }
                else
                {
                    // Without a built-in option, user trading-day variables are looked up by name
                    // in the active context. Names that aren't found are skipped, and only
                    // variables significant on the series domain are kept.
                    if (tdcount != 0 && spec.Regression.TradingDays.UserVariables != null)
                    {
                        string[] tdvariables = spec.Regression.TradingDays.UserVariables;
                        List<AbstractSingleTSVariable> cvariables = new List<AbstractSingleTSVariable>();

                        for (int i = 0; i < tdvariables.Length; i++)
                        {
                            ITSVariableProvider tvariable = TSContext.ActiveContext.Variables[tdvariables[i]];
                            if (tvariable == null)
                                continue;
                            TSVariable tsvariable = new TSVariable(tvariable.Make(), ComponentType.CalendarEffect);
                            tsvariable.SetDescription(tdvariables[i]);
                            if ( tsvariable.IsSignificant(domain))
                                cvariables.Add(tsvariable);
                        }
                        // The user calendar component is added only if at least one variable
                        // survives.
                        if ( cvariables.Count > 0)
                            dc.Add(new UserDefinedCalendarVariables(cvariables));
                    }
                }
            }

            // The Easter effect is included only when the results report one.
            if (rslts.Regression.Calendar.HasEaster)
            {
                EasterVariable easvariable = new EasterVariable();
                MovingHolidaySpec mhols = spec.Regression.Easter;
                if (mhols != null)
                {
                    // The duration comes from the estimated value when the AIC test is Add, and
                    // from W otherwise; a duration of 0 becomes 8. With no Easter spec, the
                    // default settings of the variable are kept.
                    if (mhols.AICTest == RegressionTestType.Add)
                        easvariable.Duration = rslts.Regression.Calendar.EasterDuration;
                    else
                        easvariable.Duration = mhols.W;
                    if (easvariable.Duration == 0)
                        easvariable.Duration = 8;
                    easvariable.UseDefaultMeanCorrection = false;
                }
                dc.Add(easvariable);
                coeffs.Add(ConvertCoeff(rslts.Regression.Calendar.Easter));
            }

            //Outliers
            if (rslts.Outliers.Count > 0)
            {
                // First counts the pre-specified outliers and the significant ramps. The first
                // npres outliers in the result list are then flagged as pre-specified.
                int npres = 0;
                if (spec.Regression != null)
                {
                    OutlierDefinition[] oddf = spec.Regression.PreSpecifiedOutliers;
                    if (oddf != null)
                    {
                        int vindex;
                        for (int i = 0; i < oddf.Length; i++)
                        {
                            vindex = -1;
                            foreach (IOutlierFactory ofac in OutliersFactory.Default.Factories)
                            {
                                if (ofac.Type == oddf[i].Type)
                                {
                                    // The position is searched first in the factory's definition
                                    // domain; if it is missing there, vindex stays negative.
                                    // Otherwise it is searched in the series domain. An outlier
                                    // type with no matching factory also leaves vindex at -1, so
                                    // it is not counted.
                                    vindex = ofac.DefinitionDomain(domain).Search(oddf[i].Position);
                                    if (vindex < 0)
                                        break;
                                    vindex = domain.Search(oddf[i].Position);
                                    break;
                                }
                            }
                            if (vindex >= 0)
                                npres++;
                        }
                    }

                    Ramp[] rmp = spec.Regression.Ramps;
                    if (rmp != null)
                    {
                        for (int i = 0; i < rmp.Length; i++)
                        {
                            // Significant ramps add to the same count as the pre-specified
                            // outliers.
                            if (rmp[i].IsSignificant(domain))
                                npres++;
                        }
                    }
                }

                int ipres = 0;
                foreach (C2Net.Outlier outl in rslts.Outliers.List)
                {
                    // Result positions are offsets from the series start, so an offset of 0 is the
                    // first period.
                    TSPeriod otime = series.Start + outl.Position;

                    OutlierDefinition outdef = null;
                    // Only AO, LS and TC are mapped. Other types add no variable but still advance
                    // ipres, so the pre-specified flags stay positional: with npres = 2, the first
                    // two list entries are flagged whatever their type.
                    if (outl.Type == C2Net.OutlierType.AO)
                        outdef = new OutlierDefinition(otime, OutlierType.AO);
                    else if (outl.Type == C2Net.OutlierType.LS)
                        outdef = new OutlierDefinition(otime, OutlierType.LS);
                    else if (outl.Type == C2Net.OutlierType.TC)
                        outdef = new OutlierDefinition(otime, OutlierType.TC);

                    if (outdef != null)
                    {
                        IOutlierVariable outlier = Monitor.g_Outliers.Make(outdef);
                        outlier.IsPrespecified = ipres < npres;
                        dc.Add(outlier);
                    }
                    ipres++;
                }
            }
            //Intervention variables
            if (spec.Regression != null)
            {
                // Only intervention variables significant on the series domain are added.
                int intcnt = spec.Regression.InterventionVariablesCount;
                if (intcnt != 0)
                {
                    InterventionVariable[] ivars = spec.Regression.InterventionVariables;
                    for (int i = 0; i < intcnt; i++)
                    {
                        if (!ivars[i].IsSignificant(domain))
                            continue;
                        dc.Add(ivars[i]);
                    }
                }
            }

            //User defined variables
            if (spec.Regression != null)
            {
                int nvars = spec.Regression.UserDefinedVariablesCount;
                if (nvars != 0)
                {
                    TSVariableDescriptor[] nvds = spec.Regression.UserDefinedVariables;
                    for (int i = 0; i < nvars; i++)
                    {
                        // User variables are resolved through the spec context, and those not
                        // significant on the domain are dropped.
                        ITSVariable tsvar = nvds[i].ToTSVariable(spec.Context.Variables);
                        if (!tsvar.IsSignificant(domain) )
                            continue;
                        dc.Add(tsvar);
                    }
                }
                //ramps
                int nramps = spec.Regression.RampsCount;
                if (nramps != 0)
                {
                    for (int i = 0; i < nramps; i++)
                    {
                        Ramp ramp = spec.Regression.Ramp(i);
                        if (!ramp.IsSignificant(domain))
                            continue;
                        dc.Add(ramp);
                    }
                }
            }
            regarima.X = dc;
        }

        /// <summary>
        /// Writes the method, decomposition mode, span, reg-ARIMA details (when present), filter
        /// lengths and M statistics.
        /// </summary>
        public void Fill(InformationSet info)
        {
            info.Set<SAMethod>("method", SAMethod.X12);
            info.Set<DecompositionMode>("decomposition", m_decomposition.Mode);
            // The span comes from the original series component, so that component must be present
            // in the decomposition.
            TSDomain dom = Series(SAComponentType.Y).Domain;
            InformationSet spans = info.SubSet("span");
            spans.Set<TSPeriod>("start", dom.Start);
            spans.Set<TSPeriod>("end", dom.LastPeriod);
            spans.Set<int>("n", dom.Length);

            if (m_regarima != null)
                RegArimaDetails.Fill(m_regarima, info);

            InformationSet filters = info.SubSet(I_FILTERS);
            filters.Set<int>(I_F_HENDERSON, m_x11results.HendersonFilter);
            // A seasonal filter of 0 is left out of the set.
            if (m_x11results.SeasonalFilter != 0)
                filters.Set<int>(I_F_SEASONAL, m_x11results.SeasonalFilter);
            if (m_QStats != null)
            {
                InformationSet qstats = info.SubSet(I_MSTATS);
                int i;
                // With 13 values, the loop writes m1 to m11, then k = 11 gives q and k = 12 gives
                // q-m2. With 9 values it writes m1 to m7, and Q still goes under "q".
                for (i = 0; i < m_QStats.Length - 2; i++)
                    qstats.Set<double>(I_M[i], m_QStats[i]);
                int k = m_QStats.Length - 2;
                qstats.Set<double>(I_M[11], m_QStats[k++]);
                qstats.Set<double>(I_M[12], m_QStats[k]);
            }
        }

        /// <summary>
        /// An explicit option wins. Otherwise LeapYear is chosen when there are 2 or 7 trading-day
        /// coefficients, so seven coefficients with no option still get LeapYear.
        /// </summary>
        private LengthOfPeriodType Convert(LengthOfPeriodOption ltype, int ntd)
        {
            LengthOfPeriodType ret = LengthOfPeriodType.None;
            if (ltype == LengthOfPeriodOption.LengthofPeriod)
                ret = LengthOfPeriodType.LengthofPeriod;
            else if (ltype == LengthOfPeriodOption.LpYear)
                ret = LengthOfPeriodType.LeapYear;
            if (ret == LengthOfPeriodType.None)
            {
                if (ntd == 2 || ntd == 7)
                    ret = LengthOfPeriodType.LeapYear;
            }
            return ret;
        }

        //Sort the X11 tables of the results by their letter
        private void LoadX11(TSData series, C2Net.Results rslts)
        {
            // Tables are filed by the first letter of their key; keys starting with other letters
            // are dropped. A repeated key makes Add throw, and an empty key fails on the
            // first-character read.
            foreach (KeyValuePair<string, TSData> kv in rslts.Series)
            {
                if (kv.Key[0] == 'A')
                    m_x11results.ATables.Add(kv.Key, kv.Value);
                else if (kv.Key[0] == 'B')
                    m_x11results.BTables.Add(kv.Key, kv.Value);
                else if (kv.Key[0] == 'C')
                    m_x11results.CTables.Add(kv.Key, kv.Value);
                else if (kv.Key[0] == 'D')
                    m_x11results.DTables.Add(kv.Key, kv.Value);
                else if (kv.Key[0] == 'E')
                    m_x11results.ETables.Add(kv.Key, kv.Value);
            }
            // Without D tables no decomposition can be built, so loading stops here.
            if (m_x11results.DTables.Count == 0)
                throw new LORSAVANException("Invalid processing");
            
            m_x11results.HendersonFilter = rslts.Henderson;
            m_x11results.SeasonalFilter = rslts.SeasonalFilter;
            m_QStats = rslts.MStats;
        }

        //Load the decomposition
        private void LoadDecomposition(TSData series, Specification spec, C2Net.Results rslts)
        {
            bool isLogTransformed = rslts.IsLogTransformed;
            // An Undefined mode becomes Multiplicative for log-transformed runs and Additive
            // otherwise; the Series and SA logic then depends on this resolved mode.
            DecompositionMode dmode = spec.X11.Mode;
            if (dmode == DecompositionMode.Undefined)
            {
                if (isLogTransformed)
                    dmode = DecompositionMode.Multiplicative;
                else
                    dmode = DecompositionMode.Additive;
            }
            m_decomposition = new Decomposition(dmode);

            if (m_x11results.DTables.Count == 0)
                return;

            TSData tables = null;
            // The original series is cut to the span in the spec before it is stored.
            m_decomposition.AddSeries(series.Select(spec.Basic.Span), ComponentType.Series, ComponentInformation.Value);

            // TryGetValue leaves tables null when a key is missing, so the D12, D16, D11 and D13
            // values are passed on even if absent.
            m_x11results.DTables.TryGetValue("D12", out tables);
            m_decomposition.AddSeries(tables, ComponentType.Trend, ComponentInformation.Value);

            // Tables with an "a" suffix hold the forecast part and are added only when present.
            m_x11results.DTables.TryGetValue("D12a", out tables);
            if (tables != null)
                m_decomposition.AddSeries(tables, ComponentType.Trend, ComponentInformation.Forecast);
            tables = null;

            m_x11results.DTables.TryGetValue("D16", out tables);
            m_decomposition.AddSeries(tables, ComponentType.Seasonal, ComponentInformation.Value);

            m_x11results.DTables.TryGetValue("D16a", out tables);
            if (tables != null)
                m_decomposition.AddSeries(tables, ComponentType.Seasonal, ComponentInformation.Forecast);
            tables = null;

            m_x11results.DTables.TryGetValue("D11", out tables);
            m_decomposition.AddSeries(tables, ComponentType.SeasonallyAdjusted, ComponentInformation.Value);

            m_x11results.DTables.TryGetValue("D11a", out tables);
            if (tables != null)
                m_decomposition.AddSeries(tables, ComponentType.SeasonallyAdjusted, ComponentInformation.Forecast);
            tables = null;

            m_x11results.DTables.TryGetValue("D13", out tables);
            m_decomposition.AddSeries(tables, ComponentType.Irregular, ComponentInformation.Value);

            // The A1a table, when present, gives the forecast part of the original series.
            m_x11results.ATables.TryGetValue("A1a", out tables);
            if (tables != null)
                m_decomposition.AddSeries(tables, ComponentType.Series, ComponentInformation.Forecast);
        }
        #endregion

    }
}
