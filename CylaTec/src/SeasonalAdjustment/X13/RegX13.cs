/*
 * Chooses and estimates a regression model with airline ARIMA errors for one series. Process
 * validates the series, then runs the log/level pre-test, the trading-day pre-test, the Easter
 * pre-test and outlier detection in that order. Each step reads and may replace m_curestimation,
 * so later steps build on earlier choices. Variants are compared by AIC or AICC, and their
 * statistics are recorded in m_stats under names such as "Log" or "NoTD". If no step left an
 * estimation, a plain one is tried at the end.
 */
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.SArima.Estimation;
using CylaTec.Maths.RealFunctions;
using CylaTec.Maths.RealFunctions.MinPack;
using CylaTec.SArima;
using CylaTec.Arima.Estimation;
using CylaTec.TimeSeries.SimpleTS.Regression.Outliers;


namespace CylaTec.SeasonalAdjustment.X13
{
    public class RegX13
    {
        /// <summary>
        /// Turns prespecified outlier definitions into variables in BuildRegressionVariables; level
        /// shifts and seasonal outliers are zero-ended, matching the detection factories.
        /// </summary>
        static OutliersFactory g_x13Factory = new OutliersFactory();

        /// <summary>
        /// Cleared at the start of each Process; Dictionary.Add would throw if a key were added
        /// twice in one run.
        /// </summary>
        Dictionary<string, LikelihoodStatistics> m_stats = 
            new Dictionary<string, LikelihoodStatistics>();

        LikelihoodStatistics m_finalstats;

        static RegX13()
        {
            AdditiveOutlierFactory ao = new AdditiveOutlierFactory();
            g_x13Factory.Register(ao);

            LevelShiftFactory ls = new LevelShiftFactory();
            ls.ZeroEnded = true;
            g_x13Factory.Register(ls);

             TransitoryChangeFactory tc  = new TransitoryChangeFactory();
            g_x13Factory.Register(tc);

            SeasonalOutlierFactory so = new SeasonalOutlierFactory();
            so.ZeroEnded = true;
            g_x13Factory.Register(so);

        }

       
        /// <summary>
        /// Null before a run and after a failed one; Result and FinalStatistics read from it.
        /// </summary>
        ModelEstimation m_curestimation = null;

        double m_criterion = 1e-9;
        OptimizationMethod m_method;


        /// <summary>
        /// For a monthly series of 40 observations, at least 36 are needed, and a RepeatCount above
        /// (2 * 40) / 3 = 26 fails.
        /// </summary>
        public bool CheckSeries(TSData s)
        {
            if(null == s)
                return false;
            if(s.Length < 3 * s.Frequency )
                return false;
            // Check if more than 2/3 of observations are repeated (X11 & X12)
            if(s.Values.RepeatCount > (2 * s.Length) / 3)
                return false;
            return true;

        }

        public bool Process(TSData data, X13Spec spec) 
        {
            if(!CheckSeries(data))
                    return false;
            Clear();
            InitSpecification(spec);


            DoPreTest(data,spec);

            DoOutliersDetection(data,spec);
            if(null == m_curestimation)
                 DoEstimation(data,spec);

            return m_curestimation != null;
        }
        public RegressionModel<SArimaStochasticComponent> Result
        {
            get
            {
                if (null != m_curestimation)
                    return m_curestimation.regarima;
                return null;
            }
        }

        /// <summary>
        /// Here TransformationFunction.Auto counts as level; only an explicit Log spec gives a log
        /// model.
        /// </summary>
        ModelEstimation BuildModel(TSData data, X13Spec spec)
        {
            return BuildModel(data, spec, spec.Function == TransformationFunction.Log);
        }

        /// <summary>
        /// Every model uses an airline SARIMA specification for the series frequency and no mean,
        /// and log drives both the series transformation and the regressors, so the two stay
        /// consistent.
        /// </summary>
        ModelEstimation BuildModel(TSData data,X13Spec spec,bool log)
        {
            ModelEstimation m = new ModelEstimation();
            m.y = BuildSeries(data, spec, log);
            m.x = BuildRegressionVariables(data.Domain, spec, log);

            
            SArimaSpecification arimaSpec = new SArimaSpecification(data.Frequency);
            arimaSpec.Airline();
            m.arima = new SArimaModel(arimaSpec);
            m.mean = false;

            return m;
            
        }
       

        void Clear()
        {
            m_stats.Clear();
            m_curestimation = null;
            
        }

        /// <summary>
        /// A new monitor is created on each call; MinPack selects LMMinimizer and every other
        /// method QRMarquardt, both using m_criterion.
        /// </summary>
        IRegArimaProcessor<SArimaModel> BuildMonitor()
        {
            GlsSArimaMonitor monitor = new GlsSArimaMonitor();

            if (m_method == OptimizationMethod.MinPack)
                monitor.Minimizer = new LMMinimizer();
            else
                monitor.Minimizer = new QRMarquardt();

            monitor.Minimizer.ConvergenceCriterion = this.m_criterion;

            return monitor;
        }

        /// <summary>
        /// Replaces m_curestimation only on success, so a failure leaves the previous model in
        /// place.
        /// </summary>
        bool DoEstimation(TSData data, X13Spec spec)
        {

            ModelEstimation model = BuildModel(data,spec);
           


            if (model.DoEstimation(BuildMonitor()))
            {
                m_curestimation = model;
                return true;
            }
            return false;
        }

        public LikelihoodStatistics FinalStatistics
        {
            get
            {
                if (m_curestimation != null)
                    return m_curestimation.stats;
                return null;
            }
        }

        void DoOutliersDetection(TSData data,X13Spec spec)
        {
            if (!spec.IsOutliersDetectionEnabled)
                return;

            TrenchSingleOutlierDetector singleOutlierDetector 
                = new TrenchSingleOutlierDetector();
            // Prespecified outliers are already in the model through BuildRegressionVariables, so
            // they are passed to Exclude.
            if (spec.PrespecifiedOutliers != null)
                singleOutlierDetector.Exclude(spec.PrespecifiedOutliers);

            GeneralOutliersDetector outliersDetector 
                = new GeneralOutliersDetector(singleOutlierDetector);

            outliersDetector.CriticalValue = spec.CriticalValue;

            // When the spec gives 0, the critical value is computed from the series length by
            // CalcVA.
            if (outliersDetector.CriticalValue == 0)
                outliersDetector.CriticalValue =
                    AbstractSingleOutlierDetector.CalcVA(data.Values.Length);


            if (spec.AO)
            {
                AdditiveOutlierFactory factory = new AdditiveOutlierFactory();
                outliersDetector.AddOutliersKind(factory);
            }

            if (spec.LS)
            {
                LevelShiftFactory factory = new LevelShiftFactory();
                factory.ZeroEnded = true;
                outliersDetector.AddOutliersKind(factory);
            }
            if (spec.SO)
            {
                SeasonalOutlierFactory factory = new SeasonalOutlierFactory();
                factory.ZeroEnded = true;
                outliersDetector.AddOutliersKind(factory);
            }
            if (spec.TC)
            {
                TransitoryChangeFactory factory = new TransitoryChangeFactory();
                outliersDetector.AddOutliersKind(factory);
            }

            // Detection needs a fitted model to start from; if none can be estimated, detection is
            // skipped.
            if (m_curestimation == null)
            {
                if (!DoEstimation(data, spec))
                    return;
            }
            outliersDetector.Prepare(data.Domain,null);
           
                
           
            if (!outliersDetector.Process(m_curestimation.model))
                return;
      

            // The new estimation is built from the current one, takes only outliers the detector
            // found and the detector's ARIMA model, and replaces the current one only if its refit
            // succeeds.
            ModelEstimation mEstimation = new ModelEstimation(m_curestimation);



            foreach (IOutlierVariable var in outliersDetector.Outliers)
            {
                if(!var.IsPrespecified)
                    mEstimation.x.Add(var);
            }


            mEstimation.arima = outliersDetector.Model.Arima;

            if (mEstimation.DoEstimation(BuildMonitor()))
                m_curestimation = mEstimation;
           

        }

        /// <summary>
        /// The trading-day test reads the transformation chosen by the log/level test, and the
        /// Easter test starts from the model the trading-day test left.
        /// </summary>
        void DoPreTest(TSData data, X13Spec spec)
        {
            DoLogLevelPreTest(data,spec);
            DoTDPreTest(data,spec);
            DoEasterPreTest(data,spec);
            DoUserPretest(data,spec);
        }

        void DoUserPretest(TSData data,X13Spec spec)
        {
        }

        /// <summary>
        /// Tries Easter effects of 1, 8 and 15 days on the current estimation and keeps one only if
        /// it beats the best so far by more than spec.AICC_reg; with a best AICC of 500 and
        /// AICC_reg of 2, a test at 497 wins (-3 &lt; -2) but 499 does not. best moves as tests
        /// win, so later durations must beat the previous winner.
        /// </summary>
        void DoEasterPreTest(TSData data, X13Spec spec)
        {
            if (!spec.Easter || !spec.EasterPreTest)
                return;

            int[] days = new int[] { 1,8, 15 };
            ModelEstimation best= m_curestimation;
            IRegArimaProcessor<SArimaModel> monitor=BuildMonitor();

            for(int i=0;i<days.Length;++i)
            {
                ModelEstimation test = new ModelEstimation(m_curestimation);

                EasterVariable et = new EasterVariable();
                et.Duration = days[i];
                test.x.Add(et);

                if (test.DoEstimation(monitor))
                {
                    if (test.stats.AICC - best.stats.AICC < -spec.AICC_reg)
                        best = test;
                }
                m_stats.Add("easter" + days[i],test.stats);
               
            }

            if (best != m_curestimation)
                m_curestimation = best;
        }

        /// <summary>
        /// Fits a model without trading-day and leap-year regressors and keeps it when its AICC is
        /// lower than the current one by more than spec.AICC_reg.
        /// </summary>
        void DoTDPreTest(TSData data,X13Spec spec)
        {
            X13Spec sp = null;

            if (spec.TradingDays != DayOfWeekType.None
                    && spec.TDPreTest)
            {
                sp = (X13Spec)spec.Clone();
                sp.TradingDays = DayOfWeekType.None;
                sp.LeapYear = LengthOfPeriodType.None;
            }
            else if (!spec.StockTradingDays && spec.TDPreTest)
            {
                sp = (X13Spec)spec.Clone();
                sp.StockTradingDays = false;
            }

            


            if (sp == null)
                return;

            // The alternative uses the current model's log or level choice, so the AICC values
            // compare like with like.
            bool log =  m_curestimation.y.Builder.IsLog;

            ModelEstimation notdmodel = BuildModel(data, sp, log);
            if (!notdmodel.DoEstimation(BuildMonitor()))
                return;
            m_stats.Add("NoTD", notdmodel.stats);

           
            if (notdmodel.stats.AICC - m_curestimation.stats.AICC < -spec.AICC_reg)
                m_curestimation = notdmodel;


        }

        /// <summary>
        /// With a fixed transformation only that model is estimated; with Auto, level wins when
        /// lev.AIC - log.AIC &lt; spec.AIC_Transform. For example, level AIC 510, log AIC 505 and
        /// AIC_Transform -2 give 5, not below -2, so log is kept. If one fit fails, the other is
        /// taken without comparison.
        /// </summary>
        void DoLogLevelPreTest(TSData data,X13Spec spec)
        {
            if (spec.Function != TransformationFunction.Auto)
            {
                if (DoEstimation(data, spec))
                    m_stats.Add(spec.Function == TransformationFunction.Log ?
                    "Log" : "Level", m_curestimation.stats);
                return;
            }

            ModelEstimation lev = BuildModel(data, spec,false);
            ModelEstimation log = BuildModel(data,spec,true);

            IRegArimaProcessor<SArimaModel> monitor=BuildMonitor();

            bool bl = lev.DoEstimation(monitor);
            bool bll = log.DoEstimation(monitor);

            if (!bll)
                m_curestimation = lev;
            else if (!bl)
                m_curestimation = log;
            else if (lev.stats.AIC - log.stats.AIC < spec.AIC_Transform)
                m_curestimation = lev;
            else
                m_curestimation = log;

            m_stats.Add("Level", lev.stats);
            m_stats.Add("Log", log.stats);
           
        }

        /// <summary>
        /// Gaps use a constant interpolator; with log and LPAuto, the leap-year adjustment replaces
        /// the spec.Adjust one, which is why BuildRegressionVariables then leaves out the leap-year
        /// regressor. The log transform applies for Log, or for Auto when blog is true.
        /// </summary>
        public Series BuildSeries(TSData data, X13Spec spec, bool blog)
        {
            Series y = new Series(data);
            y.Builder.Interpolator = new ConstInterpolator();

            if (spec.Adjust != LengthOfPeriodType.None)
                y.Builder.Adjust = new LenghOfPeriodTransformation(spec.Adjust);
                

            if (spec.LeapYear !=   LengthOfPeriodType.None)
            {
                if (blog && spec.LPAuto)
                    y.Builder.Adjust = new LenghOfPeriodTransformation(spec.LeapYear);
            }

            if (spec.Function == TransformationFunction.Auto && blog != false
                    || spec.Function == TransformationFunction.Log)
            {
                y.Builder.Log = new LogTransformation();
            }

            return y;

        }
        public DeterministicComponent BuildRegressionVariables(TSDomain domain,X13Spec spec, bool blog)
        {
            DeterministicComponent r = new DeterministicComponent();

            // Add Prespecified Outliers in spec
            if (spec.PrespecifiedOutliers != null)
            {
                foreach (OutlierDefinition o in spec.PrespecifiedOutliers)
                {
                    // Check if outlier is in the current time domain
                    if (domain.Search(o.Position) >= 0)
                    {
                        IOutlierVariable xi = g_x13Factory.Make(o);
                        xi.IsPrespecified = true;
                        r.Add(xi);
                    }
                }
            }

            // Calendar variables are needed for trading days, or for a leap-year effect not
            // already handled by BuildSeries; a default holiday provider is used when the spec
            // gives none.
            if (spec.TradingDays != DayOfWeekType.None ||
                (spec.LeapYear != LengthOfPeriodType.None && 
                ( !spec.LPAuto || ! blog)))
            {
                ICalendarProvider hl = spec.Holiday;
                if (hl == null)
                    hl = new DefaultCalendarProvider();
                LengthOfPeriodType leapyear = spec.LeapYear;
                if (blog && spec.LPAuto)
                    leapyear = LengthOfPeriodType.None;
                r.Add(new GregorianCalendarVariables(hl, spec.TradingDays, leapyear));
            }
            // When the Easter pre-test is on, DoEasterPreTest adds the Easter variable itself, so
            // it is left out here.
            if (spec.Easter && !spec.EasterPreTest)
            {

                EasterVariable easter = new EasterVariable();
                easter.Duration = spec.Duration;
                r.Add(easter);
            }

            return r;
        }

        void InitSpecification(X13Spec spec)
        {
        }

        

        /// <summary>
        /// Read by BuildMonitor, so a change affects only estimations started afterwards.
        /// </summary>
        public OptimizationMethod OptimizationMethod
        {
            get { return m_method; }
            set { m_method = value; }
        }


        public double ConvergenceCriterion
        {
            get { return m_criterion; }
            set { m_criterion = value; }
        }
    }
}
