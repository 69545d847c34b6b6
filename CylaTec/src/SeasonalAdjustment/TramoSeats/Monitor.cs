/*
 * Runs TRAMO-SEATS and TRAMO-only processing on a series through the shared C2Net.Monitor.Instance
 * engine. Both entry points first validate the series, then take a lock on that engine instance,
 * trim the series to the transform span, convert the Specification into an engine Spec and wrap
 * the engine Results. Failures are logged and return null. Update folds an estimated
 * regression-ARIMA model back into a cloned specification, and NewSpecification derives the
 * specification for a re-estimation from a default spec, a previous spec and an estimation policy.
 */
using System;
using CylaTec.SeasonalAdjustment.TramoSeats.C2Net;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using log4net;
using log4net.Config;

namespace CylaTec.SeasonalAdjustment.TramoSeats
{
    public class Monitor
    {
        static private readonly ILog LOGGER = LogManager.GetLogger(typeof(Monitor));

        public Monitor()
        {
        }

        /// <summary>
        /// Rejects a series on the first failing rule and logs the reason, prefixed with sname when
        /// one is given. A null series returns false without logging.
        /// </summary>
        public bool CheckSeries(TSData s, string sname)
        {
            if (s == null)
                return false;
            // At least three full years are needed: a monthly series (frequency 12) with 35
            // observations fails, and one with 36 passes.
            if (s.Length < 3 * s.Frequency) {
                string msg = "Not enough observations";
                if (String.IsNullOrEmpty(sname)) 
                    LOGGER.Error(msg);
                else
                    LOGGER.Error(sname + ": " + msg);
                return false;
            }
            // Integer division sets the limit, so for 50 observations the limit is 40 and 41
            // repeated values reject the series.
            if (s.Values.RepeatCount > 4 * s.Length / 5) {
                string msg = "Too many similar values";
                if (String.IsNullOrEmpty(sname))
                    LOGGER.Error(msg);
                else
                    LOGGER.Error(sname + ": " + msg);
                return false;
            }
            // This is a fixed count and does not scale with series length, so 25 missing values
            // reject even a long series.
            if (s.Values.MissingValuesCount > 24) {
                string msg = "Too many missing values";
                if (String.IsNullOrEmpty(sname))
                    LOGGER.Error(msg);
                else
                    LOGGER.Error(sname + ": " + msg);
                return false;
            }
            return true;
        }

        public TramoSeatsResults Process(TSData series, string sname, Specification spec)
        {
            if (! CheckSeries(series, sname))
                return null;

            // Every use of the engine instance, including the read of its ErrorMsg, happens under
            // this lock, so Process and Preprocess calls run one at a time and the message logged
            // belongs to this call.
            lock (C2Net.Monitor.Instance)
            {
                // The span is applied before the conversion so the engine spec is built for the
                // trimmed domain rather than the original one.
                if (spec.Transform != null && spec.Transform.Span != null)
                    series = series.Select(spec.Transform.Span);
                Spec mspec = Convert(series.Domain, spec);
                // Process passes true here and Preprocess passes false; those are the only
                // differences in the engine call.
                Results rslt = C2Net.Monitor.Instance.Process(series, mspec, true);
                if (rslt != null)
                {
                    if (String.IsNullOrEmpty(sname))
                        LOGGER.Info("Tramo-Seats processed");
                    else
                        LOGGER.Info("Tramo-Seats processed: " + sname);
                    return Convert(series, spec, rslt);
                }
                if (String.IsNullOrEmpty(sname))
                    LOGGER.Error(C2Net.Monitor.Instance.ErrorMsg);
                else
                    LOGGER.Error(sname + ": " + C2Net.Monitor.Instance.ErrorMsg);
            }
            
            return null;
        }

        public TramoResults Preprocess(TSData series, Specification spec)
        {
            // An empty name is passed, so any validation error is logged without a series prefix.
            if (! CheckSeries(series, String.Empty))
                return null;

            lock (C2Net.Monitor.Instance)
            {
                if (spec.Transform != null && spec.Transform.Span != null)
                    series = series.Select(spec.Transform.Span);
                Spec mspec = Convert(series.Domain, spec);
                Results rslt = C2Net.Monitor.Instance.Process(series, mspec, false);
                if (rslt != null)
                {
                    TramoResults tmp = new TramoResults();
                    tmp.Load(series, spec, 1.0, rslt);
                    return tmp;
                }
                LOGGER.Error(C2Net.Monitor.Instance.ErrorMsg);
            }
            return null;
        }

        public Specification Update(Specification spec, RegressionModel<SArimaStochasticComponent> regarima)
        {
            // The caller's spec is never modified, and a null model still returns a clone.
            spec = (Specification)spec.Clone();
            if (regarima == null)
                return spec;
            // An automatic transform is resolved from the estimated model: Log when its builder is
            // logarithmic, otherwise None. The else binds to the inner if.
            if (spec.Transform != null && spec.Transform.Function == TransformationFunction.Auto)
                if (regarima.Y.Builder.IsLog)
                    spec.Transform.Function = TransformationFunction.Log;
                else
                    spec.Transform.Function = TransformationFunction.None;
            if (spec.Regression != null && spec.Regression.Calendar != null)
            {
                // A negative option is replaced by the number of calendar variables the model
                // selected, cast to TradingDaysOption.
                if (spec.Regression.Calendar.TradingDaysOption < 0)
                {
                    RegressionItemSelection<ICalendarVariables> td_select = regarima.X.Select<ICalendarVariables>();
                    spec.Regression.Calendar.TradingDaysOption = (TradingDaysOption)td_select.VariablesCount;
                }
                // A pretested Easter effect becomes Yes, with the duration of the first selected
                // Easter variable, when the model kept one; otherwise it becomes No.
                if (spec.Regression.Calendar.EasterOption == TramoChoice.Pretest)
                {
                    RegressionItemSelection<EasterVariable> e_select = regarima.X.Select<EasterVariable>();
                    if (e_select.ItemsCount > 0)
                    {
                        spec.Regression.Calendar.EasterOption = TramoChoice.Yes;
                        spec.Regression.Calendar.EasterDuration = e_select[0].Item.Variable.Duration;
                    }
                    else
                        spec.Regression.Calendar.EasterOption = TramoChoice.No;
                }
            }
            if (spec.Outlier != null)
            {
                // Outliers found by the search (not prespecified) are added to the regression
                // unless already present. The outlier search spec is then removed, so the
                // resulting spec carries these outliers as regression variables.
                RegressionItemSelection<IOutlierVariable> select = regarima.X.SelectOutlier(false);
                if (select.ItemsCount > 0) {
                    if (spec.Regression == null)
                        spec.Regression = new RegressionSpec();
                    foreach (RegressionItemSelection<IOutlierVariable>.RegPos<IOutlierVariable> val in select.Elements())
                        if (!val.Item.Variable.IsPrespecified && !spec.Regression.Contains(val.Item.Variable))
                            spec.Regression.Add(val.Item.Variable);
                }
                spec.Outlier = null;
            }
            // The ARIMA part takes the estimated stochastic component, either updating existing
            // parameters or building a new ArimaSpec from it.
            if (spec.Arima != null)
                spec.Arima.UpdateParameters(regarima.StochasticComponent);
            else
                spec.Arima = new ArimaSpec(regarima.StochasticComponent);
            return spec;
        }


        /// <summary>
        /// Complete returns a fresh spec from defspec. Every other policy starts from a clone of
        /// spec and restores selected parts from defspec. Outliers_StochasticComponent also
        /// restores the automatic model. Both Outliers policies reset outliers to defspec's search
        /// and prespecified ones. LastOutliers keeps earlier outliers inside the frozen domain and
        /// re-searches only after it. Outliers, LastOutliers and FreeParameters reset the ARIMA
        /// part, and Fixed marks its parameters fixed.
        /// </summary>
        public Specification NewSpecification(Specification defspec, Specification spec, TSDomain frozen, EstimationPolicyType policy)
        {
            if (policy == EstimationPolicyType.Complete)
                return new Specification(defspec);
            Specification val = (Specification)spec.Clone();
            if (policy == EstimationPolicyType.Outliers_StochasticComponent)
                if (defspec.AutoModel != null)
                    val.AutoModel = (AutoModelSpec)defspec.AutoModel.Clone();
            if (policy == EstimationPolicyType.Outliers_StochasticComponent || policy == EstimationPolicyType.Outliers)
            {
                if (val.Regression != null)
                    val.Regression.ClearPreSpecifiedOutliers();
                if (defspec.Outlier != null)
                    val.Outlier = (OutlierSpec)defspec.Outlier.Clone();
                if (defspec.Regression != null && defspec.Regression.PreSpecifiedOutliersCount > 0)
                {
                    if (val.Regression == null)
                        val.Regression = new RegressionSpec();
                    val.Regression.PreSpecifiedOutliers = defspec.Regression.PreSpecifiedOutliers;
                }
            }
            if (policy == EstimationPolicyType.LastOutliers)
            {
                if (val.Regression != null)
                {
                    // The previous prespecified outliers are saved before clearing. Defspec's
                    // outliers are restored, and any saved outlier whose position lies in frozen
                    // (Search returns an index of at least 0) is added back unless defspec already
                    // lists it.
                    OutlierDefinition[] tmp = val.Regression.PreSpecifiedOutliers;
                    RegressionSpec tmp_reg = defspec.Regression;
                    val.Regression.ClearPreSpecifiedOutliers();
                    if (tmp_reg != null && tmp_reg.PreSpecifiedOutliersCount > 0)
                        val.Regression.PreSpecifiedOutliers = tmp_reg.PreSpecifiedOutliers;
                    if (frozen != null && tmp != null && tmp.Length > 0)
                        foreach (OutlierDefinition o in tmp)
                            if (frozen.Search(o.Position) >= 0)
                                if (tmp_reg == null || (!tmp_reg.Contains(o)))
                                    val.Regression.Add(o);
                }
                if (defspec.Outlier != null)
                {
                    val.Outlier = (OutlierSpec)defspec.Outlier.Clone();
                    if (frozen != null)
                    {
                        // The outlier search is limited to dates starting at the first day of
                        // frozen.End.
                        val.Outlier.Span = new TSPeriodSelector();
                        val.Outlier.Span.From(frozen.End.FirstDay);
                    }
                }
            }
            if (policy == EstimationPolicyType.Outliers || policy == EstimationPolicyType.LastOutliers || policy == EstimationPolicyType.FreeParameters)
                if (defspec.Arima != null)
                    val.Arima = new ArimaSpec(defspec.Arima);
                else
                    val.Arima.ClearParameters();
            if (policy == EstimationPolicyType.Fixed)
                val.Arima.SetParameterType(ParameterType.Fixed);
            return val;
        }

        /// <summary>
        /// The engine spec is filled by the Specification itself for the given domain.
        /// </summary>
        Spec Convert(TSDomain domain, Specification spec)
        {
            Spec tramoseats = new Spec();
            spec.BuildSpec(tramoseats, domain);
            return tramoseats;
        }

        TramoSeatsResults Convert(TSData series, Specification spec, Results rslts)
        {
            TramoSeatsResults tmp = new TramoSeatsResults();
            tmp.Load(series, spec, rslts);
            return tmp;
        }

        /// <summary>
        /// Any component type not listed maps to RegEffect.SEPARATE.
        /// </summary>
        static internal RegEffect Convert(ComponentType componentType)
        {
            switch(componentType)
            {
                case ComponentType.Trend :
                    return RegEffect.TREND;
                case ComponentType.Seasonal :
                    return RegEffect.SEASONAL;
                case ComponentType.SeasonallyAdjusted :
                    return RegEffect.SA;
                case ComponentType.Irregular :
                    return RegEffect.IRREGULAR;
                case ComponentType.CalendarEffect :
                    return RegEffect.CALENDAR;
                default:
                    return RegEffect.SEPARATE;
            }
        }
    }
}
