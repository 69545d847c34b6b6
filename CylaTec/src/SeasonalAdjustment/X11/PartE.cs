using CylaTec.SeasonalAdjustment.X11;

namespace CylaTec.SeasonalAdjustment.X11
{

    /// <summary>
    /// Part E on the X11 algorithm. 
    /// (Computation of the final seasonally adjusted series and analytical tables) 
    /// </summary>

    internal class PartE
    {
        /// <summary>
        /// If the data is already included into the ExecutionParameters class,
        /// it is not required to build the X11Params class.
        /// </summary>
        internal ExecutionParameters m_params;

        /// <summary>
        /// StepBCResults holds the required tables for computation of the final seasonally adjusted series. These tables are C16, C17 and C18
        /// </summary>
        internal StepBCResults m_cres;

        /// <summary>
        /// StepDResults holds the required tables for computation of the final seasonally adjusted series. These tables are D10, D12 and D13
        /// </summary>
        internal StepDResults m_dres;

        /// <summary>
        /// This class holds the expected tables of this part X11 algorithm
        /// </summary>
        internal StepEResults m_res;

        /// <summary>
        /// Create a new instance for PartE using an ExcecutionParameters object.
        /// </summary>
        /// <param name="ep">ExecutionParameters object that holds data and configuration details.</param>

        public PartE(ExecutionParameters ep)
        {
            m_params = ep;
            m_res = new StepEResults();
        }

        /// <summary>
        /// Create a new instance for PartE.
        /// </summary>
        
        public PartE()
        {
            m_res = new StepEResults();
        }
        /// <summary>
        /// This method has detailed instructions for computation of the final seasonally adjusted series and analytical tables.
        /// </summary>

        public void Run()
        {
            // Run must be preceded by SetDResults and, for the C tables, SetBCResults; otherwise
            // the table lookups below dereference null fields.
            X11Series d10 = m_dres.Table("D10");
            X11Series d12 = m_dres.Table("D12");
            X11Series d13 = m_dres.Table("D13");
            // With trading-day regression the C16 table is fetched into c18 and passed to the
            // five-argument Denormalize; without it c18 stays null and the four-argument overload
            // is used.
            X11Series c18 = m_params.TradingDayRegression ? m_cres.Table("C16") : null;
            X11Series c17 = m_cres.Table("C17");
            X11Series a1 = m_params.RawData;
            
            X11Series d11 = m_dres.Table("D11");
            // C18 is not checked here because it is legitimately null when trading-day regression
            // is off.
            if (d10 == null || d12 == null || c17 == null || d11 == null || d13 == null)
            {
                throw new X11Exception("Unable to recover D10, D11, D12, D13, or C17");
            }

            X11Series e1 = c18 != null ? m_params.Normalizer.Denormalize(m_params.Data, d12, d10, c18, c17)
                    : m_params.Normalizer.Denormalize(m_params.Data, d12, d10, c17);


            m_res.Add("E1", e1, "Raw Series corrected for most important outliers");
            
            X11Series e2 = d11.CorrectForOutliers(c17, d12);
            m_res.Add("E2", e2, "Final seasonally adjusted Series corrected for most important outliers");


            // The neutral value is 1.0 for multiplicative and 0.0 for additive models, so
            // corrected irregular points are reset to the identity of the decomposition.
            X11Series e3 = d13.CorrectForOutliers(c17, m_params.Multiplicative ? 1.0 : 0.0);

            m_res.Add("E3", e3, "Final irregular component corrected for most important outliers");



            TotalReporter tr = TotalReporter.Make(m_params.Multiplicative);

            // Two totals are compared: the raw series against D11, and the outlier-corrected
            // series E1 against E2.
            m_res.m_atr1 = tr.TotalReport(a1, d11);
            m_res.m_atr2 = tr.TotalReport(e1, e2);



            X11Series e5 = m_params.GrowthComputer.SeriesEvolution(a1);
            m_res.Add("E5", e5, "Raw Series evolution by period");
            X11Series e6 = m_params.GrowthComputer.SeriesEvolution(d11);
            m_res.Add("E6", e6, "Final seasonally adjusted Series evolution by period");
            // E7 and E11 are only produced outside plain X11 mode; PartF reads E7 in that mode, so
            // both parts must agree on this flag.
            if (!m_params.X11)
            {
                X11Series e7 = m_params.GrowthComputer.SeriesEvolution(d12);
                m_res.Add("E7", e7, "Final Trend-cycle Series evolution by period");

                X11Series e11 = null;
                if (m_params.Multiplicative)
                {
                    // Only multiplicative models get a robust estimate; for additive models E11 is
                    // a copy of D11, so later changes to E11 do not touch D11.
                    e11 = e2.RobustFinalSeasAdjEstimation(c17, d12, a1, e1);
                }
                else
                {
                    e11 = d11.Clone();
                }

                m_res.Add("E11", e11, "Robust estimation of final seasonally adjusted series");
            }


        }

        /// <summary>
        /// Retrieves the results of the run of this part of the X11 algorithm.
        /// </summary>

        public StepEResults Results
        {
            get
            {
                return m_res;
            }
        }

        /// <summary>
        /// Provide the input, StepBCResults object, required by this PartE object.
        /// </summary>
        /// <param name="bc">Step B/C Results.</param>

        public void SetBCResults(StepBCResults bc)
        {
            m_cres = bc;
        }

        /// <summary>
        /// Provide the input, StepDResults object, required by this PartE object.
        /// </summary>
        /// <param name="d">Step D Results.</param>
        public void SetDResults(StepDResults d)
        {
            m_dres = d;
        }

        /// <summary>
        /// Releases all resources used by this class.
        /// </summary>
        public void Flush()
        {
            // Results returned earlier share m_res, so flushing here also empties them for any
            // holder.
            if (m_res != null)
            {
                m_res.Flush();
            }
            if (m_cres != null)
            {
                m_cres = null;
            }
            if (m_dres != null)
            {
                m_dres = null;
            }
        }
    }
}
