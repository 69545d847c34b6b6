/*
 * Runs three successive passes of an X11-style seasonal adjustment (steps B, C and D), each
 * filling its own results object with named tables. PartB works from ExecutionParameters alone.
 * PartC must receive PartB's results through SetStepBResults and starts from B19 or Data,
 * normalized by B20. PartD must receive PartC's results through SetStepCResults and starts from
 * C19 or Data, normalized by C20. Each Run repeats one pattern: a trend moving average, SI ratios,
 * seasonal filtering (or stable seasonality when fewer than five whole years are present), and a
 * Henderson trend-cycle; steps B and C then add outlier weighting and an optional trading-day
 * regression, all combined through the shared Normalizer.
 */
using System;

namespace CylaTec.SeasonalAdjustment.X11
{
    /// <summary>
    /// Step B of X11, preliminary estimation of outliers and calendar effects
    /// </summary>
    class PartB
    {
        /// <summary>
        /// Configuration and input series read throughout Run. The parameterless constructor leaves
        /// it null, so it has to be assigned before Run, or the first access throws
        /// NullReferenceException.
        /// </summary>
        internal ExecutionParameters m_params;

        /// <summary>
        /// Collects every table Run adds under its key, together with the stable seasonality
        /// result, the I/C ratio and the trading-day regression. Results hands out this same
        /// instance, and PartC reads B16, B18, B19 and B20 from it.
        /// </summary>
        internal StepBCResults m_res;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ep">Parameters for the X11 method</param>
        public PartB(ExecutionParameters ep)
        {
            m_params = ep;
            // Both constructors create the results object, so Results returns an object even
            // before Run.
            m_res = new StepBCResults("Step B : Preliminary estimation of outliers and calendar effects");
        }

        public PartB()
        {
            // Only the results are created here; m_params stays null until it is assigned.
            m_res = new StepBCResults("Step B : Preliminary estimation of outliers and calendar effects");
        }
            
        #region compute
        /// <summary>
        /// Compute step B tables
        /// </summary>
        public void Run()
        {
            // Reassigned for each seasonal filtering (B4, B5, B9, B10), each time built on the
            // series about to be filtered.
            ASymmetricEndPoints asymfilter = null; 
            // Reduced end points are used only for the first trend estimate B2; later moving
            // averages of seasonal factors use the processor chosen below.
            ReducedEndPoints redfilter = new ReducedEndPoints(m_params.TrendCycleFilter.MidPoint);

            //Apply 2x12 moving average on original data.
            X11Series padata = m_params.Data.ApplyFilter(m_params.TrendCycleFilter, FilterApplication.FA_Series, redfilter);
            m_res.Add("B2", padata, "Preliminary Trend-Cycle Estimation");

            //Dedrift the data
            X11Series sidata = m_params.Normalizer.Normalize(m_params.Data, m_params.TrendCycleFilter.MidPoint, padata,0);
            m_res.Add("B3", sidata, "Unmodified SI ratios");

            //Check stable seasonality  , set the stable seasonality flag
            StableSeasonalityTest test = new StableSeasonalityTest();
            // The stable seasonality result on B3 is kept in m_sr for reporting; it does not steer
            // the filter choice below, which depends only on the series length.
            m_res.m_sr=test.Check(sidata);

            //make the filter chain
            FilterChain asym = FilterFactory.MakeFilterChain(m_params.SeasonalityFilter.Length - 2);

            // MakeFilterChain above receives the seasonal filter length minus two, for example 15
            // for a filter of length 17. The handler is built before the length check, so it
            // exists even when the stable-seasonality branch does not use it.
            asymfilter = new ASymmetricEndPoints(sidata, asym);

            //Apply seasonal filter if applicable
            X11Series sfdata;
            // Integer division counts whole years: 59 observations at Frequency 12 give 59 / 12 =
            // 4, so the short series falls back to ApplyStableSeasonality instead of
            // SeasonalityFilter.
            if (sidata.Count / sidata.Frequency >= 5)
                sfdata = sidata.ApplyFilter(m_params.SeasonalityFilter, FilterApplication.FA_Period, asymfilter);                
            else
                sfdata = sidata.ApplyStableSeasonality();

            m_res.Add("B4a", sfdata, "Provisional Seasonal factors");

            // Chosen once and reused for every later moving average of seasonal factors in this
            // step (B4b, B5b, B9b, B10b). A seasonality filter of length 17 selects year-copying
            // end points, and any other length selects observation-copying end points, both at the
            // trend filter midpoint.
            IEndPointProcessor processor;
            if (m_params.SeasonalityFilter.Length == 17) //for 3x5 
                processor = new CopyYearEndPoints(m_params.TrendCycleFilter.MidPoint);                
            else
                processor = new CopyObservationEndPoints(m_params.TrendCycleFilter.MidPoint);                

            //Apply 2x12 moving average
            X11Series padataold = sfdata.ApplyFilter(m_params.TrendCycleFilter, FilterApplication.FA_Series, processor);                
            m_res.Add("B4b",padataold, "Moving Average");
            
            //Dedrift the data
            X11Series siratio = m_params.Normalizer.Normalize(sfdata, padataold);
            // B4c normalizes the provisional factors B4a by their own moving average B4b.
            m_res.Add("B4c", siratio, "Normalized Seasonal factors");

            // Normalizing the SI ratios B3 by the normalized factors B4c leaves the provisional
            // irregular used for outlier detection.
            X11Series irregular = m_params.Normalizer.Normalize(sidata, siratio);
            m_res.Add("B4d", irregular, "Provisional Irregular Component");

            //Flag outliers
            MobileStandardDeviations msd = new MobileStandardDeviations();
            // Records the year of the irregular's first period alongside its standard deviations.
            msd.m_year = irregular.FirstPeriod.Year;
            // Deviations for the first detection pass. This pass gives true as the second argument
            // of StandardDeviation, while the B9, B16 and C16 passes give false.
            msd.m_initial = irregular.StandardDeviation(m_params.XBar, true);
            m_res.AddMobileStdDev("B4", msd);

            // Passed by ref to OutlierDetection, which reports through it; it is reset to zero
            // before each pass.
            int nsigmas = 0;
            X11Series irweightsr = irregular.OutlierDetection(msd.InitialValues, 
                m_params.LowerTreshold, 
                m_params.UpperTreshold, 
                m_params.XBar, 
                ref nsigmas );
            
            // Two-pass detection: when the first pass leaves nsigmas non-zero, the flagged values
            // are removed, the deviations are recomputed into m_final, and detection reruns on the
            // full irregular with those final values. When it stays zero, the first-pass weights
            // stand and m_final is left unset.
            if (nsigmas != 0) //if sigmas found 
            {
                //manually remove outliers
                X11Series cleandata = irregular.RemoveOutliers(irweightsr);

                //compute new sd
                msd.m_final = cleandata.StandardDeviation(m_params.XBar, true);                    

                // Reset because the second OutlierDetection call reuses the same ref counter.
                nsigmas = 0;              
                //find the outliers for the seasons
                irweightsr = irregular.OutlierDetection(msd.FinalValues, 
                    m_params.LowerTreshold, 
                    m_params.UpperTreshold,
                    m_params.XBar, 
                    ref nsigmas);
            }

            // B4f holds the weights from whichever pass ran last.
            m_res.Add("B4f", irweightsr, "Irregular component weights");
            // Replacement values for the B3 ratios are derived from the B4f weights, then applied
            // by CorrectForOutliers to give the corrected SI B4g that feeds B5.
            X11Series SI_cori = sidata.GetCorrectionForOutliers(irweightsr);
            m_res.Add("B4", SI_cori, "Replacement values for SI component");

            X11Series sicori = sidata.CorrectForOutliers(SI_cori); 

            m_res.Add("B4g", sicori, "Corrected SI component");
            // Chain for SeasonalityFilter2, built from its length minus two like the B4 chain.
            FilterChain asym2 = FilterFactory.MakeFilterChain(m_params.SeasonalityFilter2.Length-2);
            X11Series sfdata2;
            // B5

            if (sicori.Count / sicori.Frequency >= 5)
            {
                // Rebuilt on the corrected SI rather than on B3, so its end points come from the
                // series being filtered.
                asymfilter = new ASymmetricEndPoints(sicori, asym2);
                sfdata2 = sicori.ApplyFilter(m_params.SeasonalityFilter2, FilterApplication.FA_Period, asymfilter);
            }
            else
                sfdata2 = sicori.ApplyStableSeasonality();
            
            m_res.Add("B5a",sfdata2, "Provisional Seasonal factors");

            //Apply 2x12 moving average
            X11Series padataold2 = sfdata2.ApplyFilter(m_params.TrendCycleFilter, FilterApplication.FA_Series, processor); 
            m_res.Add("B5b", padataold2, "Moving Average");

            //Dedrift the data
            X11Series siratio2 = m_params.Normalizer.Normalize(sfdata2, padataold2);                
            // B5 is expanded with CopyYearEndPoints at the trend filter midpoint, whatever
            // processor was chosen above; C5 and D5 are expanded the same way, while B10, C10 and
            // D10 are not.
            siratio2 = siratio2.Expand(m_params.TrendCycleFilter.MidPoint, new CopyYearEndPoints(m_params.TrendCycleFilter.MidPoint));

            m_res.Add("B5",siratio2, "Seasonal Coefficients");

            // B6 is the input data normalized by the B5 coefficients; it feeds the Henderson trend
            // estimate.
            X11Series sadata = m_params.Normalizer.Normalize(m_params.Data, siratio2);
            m_res.Add("B6",sadata, "Series corrected for seasonal variations");


            //chose filter length for TC6,
            //this will be the global Henderson filter    
            ModelToolBox mtb = new ModelToolBox();
            mtb.Normalizer = m_params.Normalizer;
            mtb.GrowthComputer = m_params.GrowthComputer;
            // Step B uses SimpleFilterSelector; steps C and D use ComplexFilterSelector to turn
            // the I/C ratio into a Henderson filter.
            mtb.FilterSelector = new SimpleFilterSelector();

            bool sc=m_params.StrikeCorrection;

            //chose the filter length for the TC7
            HendersonFilter hf = (HendersonFilter)m_params.HendersonFilter;

            if (m_params.AutoHenderson == true)
            {
                //Estimate the trend-cycle
                TrendCycleEstimation tce;
                // Unlike steps C and D, no table names are passed for the intermediate estimates.
                tce = sadata.EstimateTrendCycle(m_params.HendersonFilter, mtb, null);
                m_res.m_ic = tce.I / tce.TC;
                //compute the ic ratio                    

                //select Henderson filter
                hf = mtb.FilterSelector.Select(m_res.ICRatio, m_params.Frequency);
            }
            //TC7
            FilterChain asym3 = FilterFactory.HendersonFilterChain(hf.Length, hf.MidPoint, m_params.X11, m_params.Frequency);
            // The end-point chain depends on the chosen filter's length and midpoint, the X11 flag
            // and the frequency, so it is built only after hf is final.
            ASymmetricEndPointsFull hfac = new ASymmetricEndPointsFull(sadata, asym3);

            X11Series fatadata = sadata.ApplyFilter(hf, FilterApplication.FA_Series, hfac);
            string comment = "Trend-Cycle component. A Henderson filter of length " + hf.Length + " was chosen.";
            if (m_params.AutoHenderson == true)
                comment += " The I/C ratio was " + m_res.ICRatio.ToString();
            else
                comment += "(User defined. No automatic choice)";
            m_res.Add("B7", fatadata, comment);

            //B8
            X11Series sirregular = m_params.Normalizer.Normalize(m_params.Data, fatadata);
            // B8 normalizes the original data by the B7 trend-cycle, giving a second set of SI
            // ratios that restarts the seasonal estimation from the Henderson trend instead of the
            // B2 moving average.
            m_res.Add("B8", sirregular, "Unmodified SI component");

            // B9
            X11Series sfdata3;
            // Built once from SeasonalityFilter3 and used for both B9 and B10.
            FilterChain asym4 = FilterFactory.MakeFilterChain(m_params.SeasonalityFilter3.Length-2);
            if (sirregular.Count / sirregular.Frequency >= 5)
            {
                // As in B5, the handler is built only inside the five-year branch, on the series
                // being filtered.
                asymfilter = new ASymmetricEndPoints(sirregular, asym4);
                sfdata3 = sirregular.ApplyFilter(m_params.SeasonalityFilter3, FilterApplication.FA_Period, asymfilter);
            }
            else
                sfdata3 = sirregular.ApplyStableSeasonality();

            m_res.Add("B9a", sfdata3, "Provisional Seasonal factors");


            //Apply 2x12 moving average          
            X11Series padataold3 = sfdata3.ApplyFilter(m_params.TrendCycleFilter, FilterApplication.FA_Series, processor); 
            m_res.Add("B9b", padataold3, "Moving Average");

            //Dedrift the data
            X11Series siratio3 = m_params.Normalizer.Normalize(sfdata3, padataold3);
            m_res.Add("B9c", siratio3, "Normalized seasonal factors");

            X11Series irregular2 = m_params.Normalizer.Normalize(sirregular, siratio3);
            m_res.Add("B9d", irregular2, "Provisional Irregular Component");

            //Flag outliers
            MobileStandardDeviations msd2 = new MobileStandardDeviations();
            msd2.m_year = irregular2.FirstPeriod.Year;
            msd2.m_initial = irregular2.StandardDeviation(m_params.XBar, false);
            m_res.AddMobileStdDev("B9", msd2);

            // Same two-pass outlier detection as in B4, now on the B9d irregular.
            nsigmas = 0;
            X11Series irweights2r = irregular2.OutlierDetection(msd2.InitialValues, 
                m_params.LowerTreshold, 
                m_params.UpperTreshold,                
                m_params.XBar,                
                ref nsigmas);
            
            if (nsigmas != 0) //if sigmas found 
            {
                //manually remove outliers
                X11Series cleandata = irregular2.RemoveOutliers(irweights2r);
                //compute new sd
                msd2.m_final = cleandata.StandardDeviation(m_params.XBar, false);

                nsigmas = 0;              
                //find the outliers for the seasons
                irweights2r = irregular2.OutlierDetection(msd2.FinalValues, 
                    m_params.LowerTreshold, 
                    m_params.UpperTreshold,
                    m_params.XBar, 
                    ref nsigmas);            
            }            
            m_res.Add("B9f", irweights2r, "Irregular component weights");

            // B9 replacement values and the corrected B9g follow the same route as B4 and B4g,
            // starting from the B8 ratios.
            X11Series SIm_cori = sirregular.GetCorrectionForOutliers(irweights2r);
            m_res.Add("B9", SIm_cori, "Replacement values for SI component");

            X11Series sicori2 = sirregular.CorrectForOutliers(SIm_cori); 

            m_res.Add("B9g", sicori2, "Corrected SI component");


            //B10
            // Apply 3x5 with asymetric filters on corrected data                        
            asymfilter = new ASymmetricEndPoints(sicori2, asym4);

            // As in B4, the handler above is built before the length check rather than inside the
            // branch.
            X11Series sfdata4;

            if (sicori2.Count / sicori2.Frequency >= 5)
                sfdata4 = sicori2.ApplyFilter(m_params.SeasonalityFilter3, FilterApplication.FA_Period, asymfilter);                
            else
                sfdata4 = sicori2.ApplyStableSeasonality();

            m_res.Add("B10a", sfdata4, "Preliminary Seasonal Component");

            //Apply 2x12 moving average
            X11Series padataold4 = sfdata4.ApplyFilter(m_params.TrendCycleFilter, FilterApplication.FA_Series, processor); 
            
            m_res.Add("B10b", padataold4, "Moving Average");

            //Dedrift the data
            X11Series siratio4 = m_params.Normalizer.Normalize(sfdata4, padataold4);
            

            // Unlike B5, the B10 coefficients are stored without Expand.
            m_res.Add("B10", siratio4, "Seasonal Component");

            //B11
            X11Series sadata2 = m_params.Normalizer.Normalize(m_params.Data, siratio4);
            // B11 adjusts the input data with B10; B13 then removes the B7 trend from B11 to
            // isolate the irregular.
            m_res.Add("B11", sadata2, "Series corrected for Seasonal Variations");                

            // B13
            X11Series irregular3 = m_params.Normalizer.Normalize(sadata2, fatadata);
            m_res.Add("B13", irregular3, "Irregular Component");

            // effirac is the irregular used in the last outlier pass: B13 by default, replaced by
            // the trading-day-corrected B16bis when regression is enabled. effirdb stays null
            // without regression.
            X11Series effirac = irregular3;
            X11Series effirdb = null;

            CalendarEffect cldb = null;
            X11Series iradjdb = null;


            if (m_params.TradingDayRegression == true)
            {
                // The calendar model is configured before the regression runs, with a priori
                // coefficients only when HasAprioriTD is set and MultiplicativeModel taken from
                // the parameters.
                cldb = new CalendarEffect(m_params.Frequency);
                if (m_params.HasAprioriTD == true)
                    cldb.APrioriCoefficients = m_params.AprioriTD;
                cldb.MultiplicativeModel = m_params.Multiplicative;        

                // TDRegression and the B14 and B16 tables are read from cldb only after this call.
                iradjdb = cldb.ComputeTradingDayEffect(irregular3);
                
                // Stored so that B18 below can read the regression coefficients through
                // TDRegression.
                m_res.m_tdreg = cldb.TDRegression;

                m_res.Add("B14", cldb.GetTable("B14"), "Irregular component values excluded from Trading Day Regression");


                m_res.Add("B16bis", iradjdb, "Irregular component corrected for trading day effects");
                effirac = iradjdb;
                effirdb = cldb.GetTable("B16");

                m_res.Add("B16", effirdb, "Adjustment Coefficients for trading day effects from the regression");
            }


            // Third outlier pass, on effirac and recorded under B16; its weights become B17 and
            // drive the B20 corrections that step C reads.
            MobileStandardDeviations msd3 = new MobileStandardDeviations();
            msd3.m_year = effirac.FirstPeriod.Year;
            msd3.m_initial = effirac.StandardDeviation(m_params.XBar, false);
            m_res.AddMobileStdDev("B16", msd3);

            nsigmas = 0;
            X11Series irweights3r = effirac.OutlierDetection(msd3.InitialValues, 
                m_params.LowerTreshold, 
                m_params.UpperTreshold, 
                m_params.XBar, 
                ref nsigmas);
            
            if (nsigmas != 0) //if sigmas found 
            {
                //manually remove outliers
                X11Series cleandata = effirac.RemoveOutliers(irweights3r);
                msd3.m_final = cleandata.StandardDeviation(m_params.XBar, false);

                nsigmas = 0;               
                irweights3r = effirac.OutlierDetection(msd3.FinalValues, 
                    m_params.LowerTreshold, 
                    m_params.UpperTreshold, 
                    m_params.XBar, 
                    ref nsigmas);
            }

            X11Series irweights3 = irweights3r;

            m_res.Add("B17", irweights3, "Preliminary weights for Irregular component correction");

            X11Series tdreg;
            // B18 is produced only for a multiplicative model with regression, combining this
            // step's coefficients with AprioriTD. Otherwise tdreg is B16, or null without
            // regression, in which case B19 is skipped.
            if (m_params.Multiplicative == true && m_params.TradingDayRegression == true)
            {
                tdreg = irregular3.CombineTradingDayEffects(this.m_res.TDRegression.Coefficients, m_params.AprioriTD);
                m_res.Add("B18", tdreg, "Combined trading day coefficients");
            }
            else                                
                tdreg = effirdb;                

            X11Series effi18;
            if (m_params.TradingDayRegression == true)
            {
                // B19 normalizes RawData, not Data, by the trading-day coefficients; step C starts
                // from it when regression is enabled.
                effi18 = m_params.Normalizer.Normalize(m_params.RawData, tdreg);
                m_res.Add("B19", effi18, "Raw series corrected for trading day effects");
            }

            // B20 comes from the configured OutlierCorrector applied to effirac with the B17
            // weights; step C normalizes its starting series by this table.
            X11Series effi20 = m_params.OutlierCorrector.Correct(effirac, irweights3);

            m_res.Add("B20", effi20, "Corrections for outliers");


        }


        #endregion

        #region Accessors
        /// <summary>
        /// Step B Tables
        /// </summary>
        public StepBCResults Results
        {
            // Returns the same object Run fills, not a copy.
            get { return m_res; }
        }
       
        #endregion

        #region flush
        /// <summary>
        /// Clean up the results.
        /// </summary>
        public void Flush()
        {
            // Delegates cleanup to the results object; m_res is not set to null, so Results still
            // returns it.
            if (m_res != null)
                m_res.Flush();
            
        }
        #endregion


    }


    /// <summary>
    /// Step C, final estimation of outliers and calendar effects
    /// </summary>
    class PartC
    {
        /// <summary>
        /// Same role as in PartB; the parameterless constructor leaves it null.
        /// </summary>
        internal ExecutionParameters m_params;

        /// <summary>
        /// Tables C1 to C20 plus this step's I/C ratio and regression; PartD reads C18, C19 and C20
        /// from it.
        /// </summary>
        internal StepBCResults m_res;

        /// <summary>
        /// Set only through SetStepBResults. Run reads B20, and with regression also B19 and B18 or
        /// B16, so it must be set before Run or the first Table call throws NullReferenceException.
        /// </summary>
        internal StepBCResults m_bres;



        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ep">Execution parameters</param>
        public PartC(ExecutionParameters ep)
        {
            m_params = ep;
            m_res = new StepBCResults("Step C : Final estimation of outliers and calendar effects");
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public PartC()
        {
            m_res = new StepBCResults("Step C : Final estimation of outliers and calendar effects"); 
        }

        #region compute
        /// <summary>
        /// Compute step C
        /// </summary>
        public void Run()
        {
            //Series corrected in step B
            X11Series fa = m_params.TradingDayRegression == true ? m_bres.Table("B19") : m_params.Data;
            // C1 starts from B19 when trading-day regression is enabled, otherwise from Data, and
            // normalizes it by the B20 outlier corrections.
            X11Series b20 = m_bres.Table("B20");
            X11Series cdata = m_params.Normalizer.Normalize(fa, b20);
            m_res.Add("C1", cdata, "Series corrected for a priori adjustments, trading day effects and outliers");
            ASymmetricEndPoints asymfilter;

            //B2x12MA
            ReducedEndPoints redfilter = new ReducedEndPoints(m_params.TrendCycleFilter.MidPoint);
            // C2 repeats B2 on C1 with the same reduced end points.
            X11Series padata = cdata.ApplyFilter(m_params.TrendCycleFilter, FilterApplication.FA_Series, redfilter); 
            m_res.Add("C2", padata, "Preliminary estimation of Trend-Cycle");

            //Dedrift the data
            X11Series sidata = m_params.Normalizer.Normalize(cdata, m_params.TrendCycleFilter.MidPoint, padata,0); 

            // No C3 table is made; the SI ratios from C1 and C2 are stored directly as C4.
            m_res.Add("C4", sidata, "Preliminary estimation of modified SI component");

            IEndPointProcessor processor;
            // Same end-point rule as in step B, reused for C5b and C10b.
            if (m_params.SeasonalityFilter.Length == 17)            
                processor = new CopyYearEndPoints(m_params.TrendCycleFilter.MidPoint);
            else
                processor = new CopyObservationEndPoints(m_params.TrendCycleFilter.MidPoint);


            //make the filter chain
            
            X11Series sfdata;
            // Here the filter chain and the end-point handler are built only when at least five
            // whole years are present.
            if (sidata.Count / sidata.Frequency >= 5)
            {
                FilterChain asym = FilterFactory.MakeFilterChain(m_params.SeasonalityFilter.Length-2);
                asymfilter = new ASymmetricEndPoints(sidata, asym);
                sfdata = sidata.ApplyFilter(m_params.SeasonalityFilter, FilterApplication.FA_Period, asymfilter);
            }
            else
                sfdata = sidata.ApplyStableSeasonality();

            m_res.Add("C5a", sfdata, "Provisional Seasonal Coefficients");

            //Apply 2x12 moving average
            X11Series padataold = sfdata.ApplyFilter(m_params.TrendCycleFilter, FilterApplication.FA_Series, processor);             
            m_res.Add("C5b", padataold, "Moving Average");
            
            // Used only to expand C5 at the trend filter midpoint.
            CopyYearEndPoints oneyear = new CopyYearEndPoints(m_params.TrendCycleFilter.MidPoint);

            X11Series siratio = m_params.Normalizer.Normalize(sfdata, padataold);
            siratio = siratio.Expand(m_params.TrendCycleFilter.MidPoint, oneyear);
                        
            m_res.Add("C5", siratio, "Seasonal Coefficients");

            X11Series sadata = m_params.Normalizer.Normalize(cdata, siratio);
            m_res.Add("C6", sadata, "Series corrected for provisional seasonal variations");

            //Chose filter length for TC6
            //this will be the global Henderson filter
            ModelToolBox mtb = new ModelToolBox();
            mtb.Normalizer = m_params.Normalizer;
            mtb.GrowthComputer = m_params.GrowthComputer;
            // ComplexFilterSelector replaces the SimpleFilterSelector of step B.
            mtb.FilterSelector = new ComplexFilterSelector();

            //chose the filter length for the TC7
            HendersonFilter hf = (HendersonFilter)m_params.HendersonFilter;

            if (m_params.AutoHenderson == true)
            {
                //Estimate the trend-cycle
                TrendCycleEstimation tce;
                tce = sadata.EstimateTrendCycle(m_params.HendersonFilter, mtb, new string[2] { "C7a", "C7b" });
                m_res.m_ic = tce.I / tce.TC;
                hf = mtb.FilterSelector.Select(m_res.ICRatio, m_params.Frequency);
            }

            //TC7
            FilterChain asym3 = FilterFactory.HendersonFilterChain(hf.Length, hf.MidPoint, m_params.X11, m_params.Frequency);
            // Built after hf is final, since the chain depends on its length and midpoint.
            ASymmetricEndPointsFull hfac = new ASymmetricEndPointsFull(sadata, asym3);

            X11Series fatadata = sadata.ApplyFilter(hf, FilterApplication.FA_Series, hfac);            
            
            string comment = "Trend-Cycle component. A Henderson filter of length " + hf.Length + " was chosen.";
            if(m_params.AutoHenderson == true)
                comment += " The I/C ratio was " + m_res.ICRatio.ToString();
            else
                comment += "(User defined. No automatic choice)";
            
            m_res.Add("C7",fatadata,comment);
            
        //C9
            X11Series irregular = m_params.Normalizer.Normalize(cdata, fatadata);
            // C9 is C1 normalized by the C7 trend-cycle and feeds the C10 seasonal estimate.
            m_res.Add("C9", irregular, "Modified SI component");

            
            X11Series sfdata2;
            if (irregular.Count / irregular.Frequency >= 5)
            {
                FilterChain asym4 = FilterFactory.MakeFilterChain(m_params.SeasonalityFilter2.Length-2);
                asymfilter = new ASymmetricEndPoints(irregular, asym4);
                sfdata2 = irregular.ApplyFilter(m_params.SeasonalityFilter2, FilterApplication.FA_Period, asymfilter);
            }
            else
                sfdata2 = irregular.ApplyStableSeasonality();

            m_res.Add("C10a", sfdata2, "Provisional Seasonal Coefficients");

            //Apply 2x12 moving average
            X11Series padataold2 = sfdata2.ApplyFilter(m_params.TrendCycleFilter, FilterApplication.FA_Series, processor);             
            
            m_res.Add("C10b", padataold2, "Moving Average on 12 terms");

            //Dedrift the data
            X11Series siratio2 = m_params.Normalizer.Normalize(sfdata2, padataold2);

            // C10 is stored without Expand, unlike C5.
            m_res.Add("C10", siratio2, "Seasonal Coefficients");

            // C11 adjusts Data, not C1, by the C10 coefficients, and C13 then takes the C7 trend
            // out of C11.
            X11Series sadata2 = m_params.Normalizer.Normalize(m_params.Data, siratio2);
            m_res.Add("C11", sadata2, "Provisional Seasonaly adjusted series");

            //C13
            X11Series sirregular = m_params.Normalizer.Normalize(sadata2, fatadata);
            m_res.Add("C13", sirregular, "Irregular component");

            // effira is C13 unless regression replaces it with the trading-day-corrected C16bis;
            // caltd stays null without regression.
            X11Series effira = sirregular;
            X11Series caltd = null;

            
            if (m_params.TradingDayRegression == true)
            {                
                // Reads B18 with a multiplicative model, and B16 otherwise. The chosen
                // table must have been produced in step B.
                X11Series b18 = m_params.Multiplicative == true ? m_bres.Table("B18") : m_bres.Table("B16");

                // C14 is derived from the irregular, the step B coefficients and the constant 2.5
                // given as second argument; ComputeFinalTradingDayEffect then receives both the
                // irregular and this table.
                X11Series indata = sirregular.ExcludeIrregularFromTDRegression(b18,2.5);
                m_res.Add("C14", indata, "Irregular component values excluded from trading day regression");

                CalendarEffect cldb = new CalendarEffect(m_params.Frequency);
                if (m_params.HasAprioriTD == true)
                    cldb.APrioriCoefficients = m_params.AprioriTD;
                cldb.MultiplicativeModel = m_params.Multiplicative;        

                X11Series iradjdb = cldb.ComputeFinalTradingDayEffect(sirregular, indata);                
                // Stored so that C18 below can read this step's regression coefficients.
                m_res.m_tdreg = cldb.TDRegression;
                m_res.Add("C16bis", iradjdb, "Irregular component corrected for trading day effects as computed by regression");
                
                caltd = cldb.GetTable("C16");
                m_res.Add("C16", caltd, "Adjustment coefficients for trading days effects");
                effira = iradjdb;
            }

            // Same two-pass outlier detection as in step B, run on effira and giving the final
            // weights C17.
            MobileStandardDeviations msd = new MobileStandardDeviations();
            msd.m_year = effira.FirstPeriod.Year;
            msd.m_initial = effira.StandardDeviation(m_params.XBar,false);
            m_res.AddMobileStdDev("C16", msd);

            //compute set of s.d. to compare 
            int nsigmas = 0;
            X11Series irw = effira.OutlierDetection(msd.InitialValues, 
                m_params.LowerTreshold, 
                m_params.UpperTreshold, 
                m_params.XBar, 
                ref nsigmas);
            
            if (nsigmas != 0) //if sigmas found 
            {
                //manually remove outliers
                X11Series cleandata = effira.RemoveOutliers(irw);
                //compute new sd
                msd.m_final = cleandata.StandardDeviation(m_params.XBar,false);

                nsigmas = 0;              
                irw = effira.OutlierDetection(msd.FinalValues, 
                    m_params.LowerTreshold, 
                    m_params.UpperTreshold, 
                    m_params.XBar, 
                    ref nsigmas);
            }

            X11Series irregularweights = irw;
            

            m_res.Add("C17", irregularweights, "Final weights for Irregular Component");

            // C18 and C19 exist only with regression. For a multiplicative model C18 combines this
            // step's regression coefficients with AprioriTD; otherwise it is the C16 table.
            if (m_params.TradingDayRegression == true)
            {
                //C18
                X11Series tdreg;
                if (m_params.Multiplicative == true && m_params.TradingDayRegression == true)
                    tdreg = irregular.CombineTradingDayEffects(this.m_res.TDRegression.Coefficients, m_params.AprioriTD);
                else
                    tdreg = caltd;

                m_res.Add("C18", tdreg, "Combined trading day coefficients");

                //C19
                X11Series effi19;
                // C19 normalizes RawData by C18; step D starts from it when regression is enabled.
                effi19 = m_params.Normalizer.Normalize(m_params.RawData, tdreg);
                m_res.Add("C19", effi19, "Original Series corrected for trading day effects");
            }

            X11Series effi20;
            // C20 comes from OutlierCorrector with the C17 weights; step D normalizes its starting
            // series by it.
            effi20 = m_params.OutlierCorrector.Correct(effira, irregularweights);
            m_res.Add("C20", effi20, "Corrections for outliers for Irregular Component");
        }



        #endregion

        #region Accessors

        /// <summary>
        /// Step C Tables
        /// </summary>
        public StepBCResults Results
        {
            get { return m_res; }
        }

        /// <summary>
        /// Sets the step B results
        /// </summary>
        /// <param name="bc"></param>
        public void SetStepBResults(StepBCResults bc)
        {
            // Must be called before Run; only the reference is stored.
            m_bres = bc;
        }

        #endregion

        #region flush
        /// <summary>
        /// Clean up the results.
        /// </summary>
        public void Flush()
        {
            if (m_res != null)
                m_res.Flush();
            // Only the reference to the step B results is dropped; that object itself is not
            // flushed here.
            if (m_bres != null)
                m_bres = null;
        }
        #endregion
    }

    /// <summary>
    /// Step D, final estimation of X11 tables
    /// </summary>
    class PartD
    {
        /// <summary>
        /// Same role as in PartB; the parameterless constructor leaves it null.
        /// </summary>
        internal ExecutionParameters m_params;

        /// <summary>
        /// Set through SetStepCResults before Run. Run always reads C20, reads C19 with regression,
        /// and reads C18 when X11 is false with regression; Flush also flushes this object.
        /// </summary>
        internal StepBCResults m_cres;

        /// <summary>
        /// Tables D1 to D18 plus the seasonality tests, RMS tables, I/C ratios and the count of RMS
        /// rounds.
        /// </summary>
        internal StepDResults m_res;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ep">Execution parameters</param>
        public PartD(ExecutionParameters ep)
        {
            m_params = ep;
            m_res=new StepDResults();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public PartD()
        {
            m_res=new StepDResults();
        }

        /// <summary>
        /// Sets the results of the step C computation
        /// </summary>
        /// <param name="bc">Results</param>
        public void SetStepCResults(StepBCResults bc)
        {
            m_cres=bc;
        }
        #region compute
        /// <summary>
        /// Computes the step D tables
        /// </summary>
        /// <remarks>Step D tables are everything</remarks>
        public void Run()
        {
            //series computed by the regs are corrected for both td and outliers
            X11Series raw = m_params.TradingDayRegression == true ? m_cres.Table("C19"):m_params.Data;
            // D1 starts from C19 with regression, otherwise from Data, normalized by the C20
            // outlier corrections; most later tables build on it.
            X11Series aotable = m_cres.Table("C20");
            X11Series sadb8 = m_params.Normalizer.Normalize(raw, aotable);
            m_res.Add("D1",sadb8, "Adjusted original series");

            ASymmetricEndPoints asymfilter; 
            ReducedEndPoints redfilter = new ReducedEndPoints(m_params.TrendCycleFilter.MidPoint);

            //Apply 2x12 moving average on original data.
            X11Series padata = sadb8.ApplyFilter(m_params.TrendCycleFilter, FilterApplication.FA_Series, redfilter); 

            m_res.Add("D2", padata, "Trend-Cycle Moving average");
            
            //Dedrift the data
            X11Series sidata = m_params.Normalizer.Normalize(sadb8, m_params.TrendCycleFilter.MidPoint, padata,0);
            // As in B3 and C4, the SI ratios use the four-argument Normalize with the trend filter
            // midpoint and 0.
            m_res.Add("D4", sidata, "Modified SI component");



            IEndPointProcessor processor;
            // Same end-point rule as in steps B and C, reused for D5b and D10ter.
            if (m_params.SeasonalityFilter.Length == 17)            
                processor = new CopyYearEndPoints(m_params.TrendCycleFilter.MidPoint);
            else
                processor = new CopyObservationEndPoints(m_params.TrendCycleFilter.MidPoint);


            X11Series sfdata;
            if (sidata.Count / sidata.Frequency >= 5)
            {
                FilterChain asym = FilterFactory.MakeFilterChain(m_params.SeasonalityFilter.Length-2);
                asymfilter = new ASymmetricEndPoints(sidata, asym);            
                sfdata = sidata.ApplyFilter(m_params.SeasonalityFilter, FilterApplication.FA_Period, asymfilter);            
            }
            else
                sfdata = sidata.ApplyStableSeasonality();
            
            m_res.Add("D5a", sfdata, "Provisional Seasonal coefficients");

            //Apply 2x12 moving average
            X11Series padataold = sfdata.ApplyFilter(m_params.TrendCycleFilter, FilterApplication.FA_Series, processor); ;            
            m_res.Add("D5b",padataold, "Moving Average");


            CopyYearEndPoints oneyear = new CopyYearEndPoints(m_params.TrendCycleFilter.MidPoint);

            X11Series siratio = m_params.Normalizer.Normalize(sfdata, padataold);
            siratio = siratio.Expand(m_params.TrendCycleFilter.MidPoint, oneyear);
            
            m_res.Add("D5",siratio, "Seasonal Coefficients");

            // D6 normalizes D1, not Data, by D5; it feeds the D7 Henderson choice.
            X11Series sadb11 = m_params.Normalizer.Normalize(sadb8, siratio);
            m_res.Add("D6",sadb11, "Series corrected for seasonal variations");


            ModelToolBox mtb = new ModelToolBox();
            mtb.Normalizer = m_params.Normalizer;
            // Unlike steps B and C, the growth computer is built here from the model type rather
            // than taken from the parameters, with XBar 1.0 for multiplicative and 0.0 for
            // additive; it is also used by every RMS computation below.
            if (m_params.Multiplicative == true)
            {
                mtb.GrowthComputer = new MultiplicativeGrowthComputer();
                mtb.GrowthComputer.XBar = 1.0;
            }
            else
            {
                mtb.GrowthComputer = new AdditiveGrowthComputer();
                mtb.GrowthComputer.XBar = 0.0;
            }
            mtb.FilterSelector = new ComplexFilterSelector();

            //chose the filter length for the TC7
            HendersonFilter hf = (HendersonFilter)m_params.HendersonFilter;


            // Filter choice as in step C, on D6, with names D7a and D7b.
            if (m_params.AutoHenderson == true)
            {
                //Estimate the trend-cycle
                TrendCycleEstimation tce;
                tce = sadb11.EstimateTrendCycle(m_params.HendersonFilter, mtb, new string[2] { "D7a", "D7b" });
                m_res.m_ic = tce.I / tce.TC;
                //compute the ic ratio                    

                //select Henderson filter
                hf = mtb.FilterSelector.Select(m_res.ICRatio, m_params.Frequency);
            }

            //TC7
            FilterChain asym3 = FilterFactory.HendersonFilterChain(hf.Length, hf.MidPoint, m_params.X11, m_params.Frequency);
            ASymmetricEndPointsFull hfac = new ASymmetricEndPointsFull(sadb11, asym3);

            X11Series fatadata = sadb11.ApplyFilter(hf, FilterApplication.FA_Series, hfac); 
            string comment = "Trend-Cycle component. A Henderson filter of length " + hf.Length + " was chosen.";
            if (m_params.AutoHenderson == true)
                comment += " The I/C ratio was " + m_res.ICRatio.ToString();
            else
                comment += "(User defined. No automatic choice)";
            m_res.Add("D7", fatadata, comment);

            // D8 normalizes the same starting series as D1 (C19 or Data), before the outlier
            // correction, by D7; the seasonality tests below run on it.
            X11Series raw2=m_params.TradingDayRegression == true ? m_cres.Table("C19"):m_params.Data;
            X11Series iradb8 = m_params.Normalizer.Normalize(raw2, fatadata);
            m_res.Add("D8", iradb8, "Final values for the unmodified SI component");

            //Test for stable seasonality
            StableSeasonalityTest test = new StableSeasonalityTest();
            
            // The stable seasonality test object is kept and reused on the differenced D11 series
            // below.
            m_res.m_sr=test.Check(iradb8);
            
            //compute kw values
            m_res.m_kwr = KruskalWallisTest.Compute(iradb8);

            //compute evolutive test values
            EvolutiveSeasonalityTest est = new EvolutiveSeasonalityTest();
            // The test's XBar follows the model, 1.0 for multiplicative and 0.0 for additive,
            // matching the growth computer.
            est.XBar = m_params.Multiplicative == true ? 1.0 : 0.0;
            m_res.m_est = est.Check(iradb8);

            //C17 replacement values
            //sistartable
            X11Series sistarvalues = m_params.Normalizer.Normalize(sadb8, fatadata);
            // D9bis is D1 normalized by D7, the modified SI with outliers corrected; D9 compares
            // it with the unmodified D8 through Difference with Delta.
            m_res.Add("D9bis", sistarvalues, "Final modified SI component");
            //replacement values
            X11Series differenceTable =sistarvalues.Difference(iradb8, m_params.Delta);
            m_res.Add("D9", differenceTable, "Final replacement values for SI component outliers");


            // One stable filter serves all RMS computations, on the full D9bis series and on each
            // shortened slice, always with NullEndPoints.
            IFilter fair = FilterFactory.MakeStableFilter(7, true);

            //RMS computations
            X11Series D9A1 = sistarvalues.ApplyFilter(fair, FilterApplication.FA_Period, new NullEndPoints()); 
            m_res.Add("D9A1", D9A1, "Seasonal coefficients"); 

            
            D9A1.Clone();
            
            // D9A2 normalizes D9bis by its filtered values D9A1, and the pair gives m_rms.
            X11Series D9A2 = m_params.Normalizer.Normalize(sistarvalues, D9A1);
            m_res.Add("D9A2", D9A2, "Irregular component");

            //last rms table and computations of the last on sliced values                
            m_res.m_rms = RMSComputer.Compute(D9A1, D9A2, mtb.GrowthComputer);
            // ctstarslices is the series on which the global RMS search runs; the loop below
            // shortens it further.
            X11Series ctstarslices = sistarvalues.ShrinkToCompleteLast();
            
            X11Series stardata = null;
            X11Series iradjusted = null;

            // With fewer than five whole years, stable seasonality replaces the stable filter.
            if (ctstarslices.Count / ctstarslices.Frequency < 5)
                stardata=ctstarslices.ApplyStableSeasonality();                
            else
                stardata = ctstarslices.ApplyFilter(fair, FilterApplication.FA_Period, new NullEndPoints());
            

            iradjusted = m_params.Normalizer.Normalize(ctstarslices, stardata);

            // m_globalrms is the RMS table of this first slice; its GlobalRMS is the first
            // candidate value for the filter search.
            m_res.m_globalrms = RMSComputer.Compute(stardata, iradjusted, mtb.GrowthComputer);

            //find X follow the rms rule
            double xvalue = m_res.GlobalMSRTable.GlobalRMS;


            IFilter foundfilter = null;
            FilterChain foundchain = null;
            X11Series adjustedstar=null;

            // With fewer than five whole years no filter is searched: D10bis uses stable
            // seasonality, and m_globrms and m_rmsrounds are not updated here.
            if (sistarvalues.Count / sistarvalues.Frequency < 5)
            {
                adjustedstar = sistarvalues.ApplyStableSeasonality();
            }
            else
            {

                //start search
                if (m_params.UserDefinedFilter == false)
                {
                    // A filter found on this first value gets its chain from MakeFilterChain; one
                    // found after shortening gets FilterChainForGlobalRSM for the last value
                    // tried; if none is found, s3x5 is used with its own chain. A user-defined
                    // setting skips the search and takes SeasonalityFilter.
                    foundfilter = FilterFactory.FilterForGlobalRSM(xvalue);
                    m_res.m_rmsrounds += 1;
                    if (foundfilter == null)
                    {
                        //if filter not found, slide the series one year at a time
                        int num_years = ctstarslices.Count / ctstarslices.Frequency;
                        // Drops the most recent year on each round until five years remain. For
                        // example, 9 years gives at most 4 more rounds, and each failed round adds
                        // one to m_rmsrounds. The count therefore equals the total number of
                        // global RMS evaluations tried.
                        while (num_years > 5)
                        {
                            //slice one year
                            --num_years;
                            // The series is cut from the end by one Frequency of observations,
                            // so the oldest complete years are kept.
                            ctstarslices = ctstarslices.Shrink(0, ctstarslices.Frequency); 
                            
                            // Each slice repeats the first RMS computation with the same filter
                            // and growth computer.
                            X11Series stardatatmp = ctstarslices.ApplyFilter(fair, FilterApplication.FA_Period, new NullEndPoints());
                            X11Series iradjustedtmp = m_params.Normalizer.Normalize(ctstarslices, stardatatmp);
                            RMSTable rmstmp = RMSComputer.Compute(stardatatmp, iradjustedtmp, mtb.GrowthComputer);

                            xvalue = rmstmp.GlobalRMS;                            

                            foundfilter = FilterFactory.FilterForGlobalRSM(xvalue);

                            if (foundfilter != null)
                                break;

                            m_res.m_rmsrounds += 1;
                        }

                        // Reached when every slice down to five years failed.
                        if (foundfilter == null)
                        {
                            //default to the 3x5 filter
                            foundfilter = FilterFactory.s3x5;
                            foundchain = FilterFactory.MakeFilterChain(foundfilter.Length-2);


                        }
                        else
                            foundchain = FilterFactory.FilterChainForGlobalRSM(xvalue);                        
                    }
                    else
                        foundchain = FilterFactory.MakeFilterChain(foundfilter.Length-2);                    
                }
                else
                {
                    foundfilter = m_params.SeasonalityFilter;
                    foundchain = FilterFactory.MakeFilterChain(foundfilter.Length-2);
                }

                // Records the last global RMS evaluated, which after shortening comes from the
                // last slice tried; with a user-defined filter it is the first slice's value.
                m_res.m_globrms = xvalue;

                // The chosen filter is applied to the full D9bis series, not to the slice it was
                // chosen on.
                asymfilter = new ASymmetricEndPoints(sistarvalues, foundchain);
                adjustedstar=sistarvalues.ApplyFilter(foundfilter, FilterApplication.FA_Period, asymfilter);
                
            }
            m_res.Add("D10bis",adjustedstar, "Provisional Seasonal Coefficients");
           

            //apply the moving average to trunked series
            X11Series ct7ds = adjustedstar.ApplyFilter(m_params.TrendCycleFilter, FilterApplication.FA_Series, processor); 
            
            //add the tables
            m_res.Add("D10ter",ct7ds, "Moving Average");
                        

            //normalize 
            X11Series stardb10 = m_params.Normalizer.Normalize(adjustedstar, ct7ds);
            // D10 normalizes D10bis by its moving average D10ter and, unlike D5, is not expanded.
            m_res.Add("D10",stardb10, "Final Seasonal Coefficients");

            //Forecast seasonal one year
            X11Series ct10a = SeasonalFactorPrevision.Forecast(stardb10);
            m_res.Add("D10A",ct10a, "Forecasted seasonal coefficients (one year)");

            // D11 adjusts C19 or Data by the final D10 coefficients; D13 and D16 are derived from
            // it.
            X11Series raw3 =m_params.TradingDayRegression == true ? m_cres.Table("C19"):m_params.Data;
            X11Series sediba10=m_params.Normalizer.Normalize(raw3, stardb10);
            m_res.Add("D11",sediba10, "Series corrected for final seasonal coefficients and trading day (if choosen)");


            // The argument is Frequency / 4 in integer arithmetic: 3 when Frequency is 12, 1 when
            // it is 4.
            X11Series ct11nd = sediba10.Differentiate(m_params.Frequency/4);
            m_res.Add("D11diff", ct11nd, "Differentiated series");                    

            //Test for stable seasonality
            m_res.m_diffst=test.Check(ct11nd);

            // Positive only when the differenced series has more than three years of observations:
            // 100 values at Frequency 12 give 100 - 36 = 64. Otherwise m_diff3st is not set.
            int m_diff3positionindex=ct11nd.Count-3*ct11nd.Frequency;

            //cut last three years
            if (m_diff3positionindex > 0)
            {
                
                X11Series diff3=ct11nd.Shrink(m_diff3positionindex, 0);
 
                //Test for stable seasonality
                m_res.m_diff3st = test.Check(diff3);
            }

            // The annual totals adjustment needs at least five whole years of D11 and the
            // AdjustAnnualTotals flag; it takes Data and D11.
            if (sediba10.Count / sediba10.Frequency >= 5 && m_params.AdjustAnnualTotals==true)
            {

                
                X11Series annualtb8 = AnnualTotalsAdjustment.Adjust(m_params.Data, sediba10);

                m_res.Add("D11A", annualtb8, "Final seasonally adjusted series with annual totals adjustment");

            }            

            // D11bis adjusts the outlier-corrected D1 by D10, and the final trend D12 is estimated
            // on it.
            X11Series st2dscat = m_params.Normalizer.Normalize(sadb8, stardb10);
            m_res.Add("D11bis", st2dscat, "Modified Seasonally adjusted series");

            // Reset so that the D12 choice does not inherit the filter picked for D7.
            hf = (HendersonFilter)m_params.HendersonFilter;

            TrendCycleEstimation tcegeneral;
            // Both branches set m_gic. With AutoHenderson the ratio also chooses hf; otherwise a
            // trend estimate with HendersonTrendFilter for the frequency only supplies the ratio,
            // and hf stays the configured filter.
            if (m_params.AutoHenderson == true)
            {
                //compute to see trend
                tcegeneral = st2dscat.EstimateTrendCycle(m_params.HendersonFilter, mtb, new string[2] { "D12a", "D12b" }); 
                m_res.m_gic = tcegeneral.I / tcegeneral.TC;
                hf = mtb.FilterSelector.Select(m_res.GlobalICRatio, m_params.Frequency);
            }
            else
            {
                //use Henderson trend-cycle filter for all applications
                IFilter htrend = FilterFactory.HendersonTrendFilter(m_params.Frequency); 
                tcegeneral = st2dscat.EstimateTrendCycle(htrend, mtb, null);
                m_res.m_gic = tcegeneral.I / tcegeneral.TC; 
            }

            //Trend cycle again
            FilterChain asym4 = FilterFactory.HendersonFilterChain(hf.Length, hf.MidPoint, m_params.X11, m_params.Frequency);
            ASymmetricEndPointsFull hfac2 = new ASymmetricEndPointsFull(st2dscat, asym4);
            
            X11Series glctatable = st2dscat.ApplyFilter(hf, FilterApplication.FA_Series, hfac2);
            comment = "Trend-Cycle component. A Henderson filter of length " + hf.Length + " was chosen."; 
            if (m_params.AutoHenderson == true)
                comment += " The I/C ratio was " + m_res.GlobalICRatio.ToString();
            else
                comment += "(User defined. No automatic choice)";
            
            
            m_res.Add("D12",glctatable, comment);

            // D13 normalizes D11, not D11bis, by the D12 trend.
            X11Series irregulard = m_params.Normalizer.Normalize(sediba10, glctatable);
            m_res.Add("D13", irregulard, "Final Irregular component");

            // D16 normalizes RawData by D11, so the seasonal and calendar effects appear together.
            X11Series stdata16 = m_params.Normalizer.Normalize(m_params.RawData, sediba10);
            m_res.Add("D16", stdata16, "Combined seasonal and calendar effects");

            // D18 is a clone of C18, added only when X11 is false and regression is enabled.
            if (m_params.X11 == false && m_params.TradingDayRegression == true)
            {
                X11Series caltd = m_cres.Table("C18").Clone();
                m_res.Add("D18", caltd, "Combined calendar effects");
            }
        }


        #endregion

        #region Accessors

        /// <summary>
        /// Step D Tables
        /// </summary>
        public StepDResults Results
        {
            get { return m_res; }
        }

        #endregion

        #region flush
        /// <summary>
        /// Clean up the results
        /// </summary>
        public void Flush()
        {
            if (m_res != null)
                m_res.Flush();
            // Also flushes the step C results this object was given, not only its own.
            if (m_cres != null)
                m_cres.Flush();
        }
        #endregion
    }

}
