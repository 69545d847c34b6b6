using System;

namespace CylaTec.SeasonalAdjustment.X11
{

    /// <summary>
    /// Part F on the X11 algorithm. 
    /// (Computation of additional statistics and tests)
    /// </summary>


    internal class PartF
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
        /// StepDResults holds the required tables for computation of the final seasonally adjusted series. These tables are D10, D11, D12 and D13
        /// </summary>
        internal StepDResults m_dres;

        /// <summary>
        /// StepEResults holds the required tables for computation of the final seasonally adjusted series. These tables are E1, E2 and E3
        /// </summary>
        internal StepEResults m_eres;

        /// <summary>
        /// This class holds the expected tables of this part X11 algorithm
        /// </summary>
        internal StepFResults m_res;


        /// <summary>
        /// Create a new instance for PartF.
        /// </summary>
        public PartF()
        {
            m_res = new StepFResults();
        }

        /// <summary>
        /// Create a new instance for PartF using an ExcecutionParameters object.
        /// </summary>
        /// <param name="ep">ExecutionParameters object that holds data and configuration details.</param>
        public PartF(ExecutionParameters ep)
        {
            m_params = ep;
            m_res = new StepFResults();
        }

        /// <summary>
        /// Retrieves the results of the run of this part of the X11 algorithm.
        /// </summary>

        public StepFResults Results
        {
            get
            {
                return m_res;
            }
        }

        /// <summary>
        /// This method has detailed instructions for computation of additional statistics and tests.
        /// </summary>

        public void Run()
        {
            // Run needs SetStepDResults, SetStepEResults and, with trading-day regression,
            // SetStepBCResults called first.
            X11Series d13 = m_dres.Table("D13");
            X11Series d12 = m_dres.Table("D12");
            X11Series d11 = m_dres.Table("D11");
            X11Series d10 = m_dres.Table("D10");
            // Here C18 is used, while PartE uses C16 for the same role when trading-day regression
            // is on.
            X11Series c18 = m_params.TradingDayRegression ? m_cres.Table("C18") : null;
            X11Series e1 = m_eres.Table("E1");
            X11Series e2 = m_eres.Table("E2");
            X11Series e3 = m_eres.Table("E3");



            EvolutionStatistics ie = m_params.GrowthComputer.LaggedEvolution(d13);


            EvolutionStatistics ce = m_params.GrowthComputer.LaggedEvolution(d12);

            double[] mcd = new double[m_params.Frequency];

            // MCD ratio per lag span: mean absolute irregular change over mean absolute
            // trend-cycle change, e.g. 0.8 / 0.4 = 2.0. A zero trend-cycle average yields infinity
            // or NaN.
            for (int i = 0; i < mcd.Length; i++)
            {
                mcd[i] = ie.AbsoluteAverage[i] / ce.AbsoluteAverage[i];
            }

            m_res.m_mcd = mcd;

            IFilter f1 = FilterFactory.MCDFilter(mcd);

            // Reduced end points keep the smoothed series as long as D11 by shortening the filter
            // near both ends.
            X11Series f1_series = d11.ApplyFilter(f1, FilterApplication.FA_Series, new ReducedEndPoints(f1.MidPoint));

            m_res.Add("F1", f1_series, "Seasonally adjusted series smoothed by MCD moving average");

            // Prepares data to build expected tables of Part F
            // o: Original series, pre-adjusted 
            // a: Final seasonally adjusted series
            // i: Final irregular component
            // c: Final trend-cycle
            // s: Final seasona component
            // p: Prior adjusted series
            // d: Trading day factors (not required for monthly analysis)

            EvolutionStatistics oe = m_params.GrowthComputer.LaggedEvolution(m_params.RawData);
            EvolutionStatistics ae = m_params.GrowthComputer.LaggedEvolution(d11);
            EvolutionStatistics se = m_params.GrowthComputer.LaggedEvolution(d10);
            EvolutionStatistics de = m_params.TradingDayRegression ? m_params.GrowthComputer.LaggedEvolution(c18) : null;
            EvolutionStatistics qe = m_params.GrowthComputer.LaggedEvolution(f1_series);

            EvolutionStatistics oem = m_params.GrowthComputer.LaggedEvolution(e1);
            EvolutionStatistics aem = m_params.GrowthComputer.LaggedEvolution(e2);
            EvolutionStatistics iem = m_params.GrowthComputer.LaggedEvolution(e3);

            double[] p1 = new double[m_params.Frequency];
            // Without trading-day regression the D row is all zeros, as is the P row, so the
            // tables keep a fixed set of rows.
            double[] d2d = m_params.TradingDayRegression ? de.AbsoluteAverage : new double[m_params.Frequency];

            LaggedData f2b = new LaggedData();

            f2b.Add("O", oe.AbsoluteAverage);
            f2b.Add("A", ae.AbsoluteAverage);
            f2b.Add("I", ie.AbsoluteAverage);
            f2b.Add("C", ce.AbsoluteAverage);
            f2b.Add("S", se.AbsoluteAverage);
            f2b.Add("P", p1);
            f2b.Add("D", d2d);
            f2b.Add("MCD", qe.AbsoluteAverage);
            f2b.Add("OM", oem.AbsoluteAverage);
            f2b.Add("AM", aem.AbsoluteAverage);
            f2b.Add("IM", iem.AbsoluteAverage);

            m_res.m_absavg = f2b;


            LaggedData basestats = new LaggedData();

            basestats.Add("O", oe.Average);
            basestats.Add("s0", oe.StdDev);
            basestats.Add("I", ie.Average);
            basestats.Add("sI", ie.StdDev);
            basestats.Add("C", ce.Average);
            basestats.Add("sC", ce.StdDev);
            basestats.Add("S", se.Average);
            basestats.Add("sS", se.StdDev);
            basestats.Add("A", ae.Average);
            basestats.Add("sA", ae.StdDev);
            basestats.Add("MCD", qe.Average);
            basestats.Add("sMCD", qe.StdDev);

            m_res.m_basestats = basestats;



            // Relative Contributions 


            RelativeContributions h = new RelativeContributions(m_params.Frequency);

            EvolutionStatistics finalIrregularERatio = m_params.GrowthComputer.LaggedEvolution(e3);

            // Outside plain X11 mode the outlier-corrected irregular (E3) and original (E1)
            // replace D13 and the raw series in the contributions.
            double[] iAvgSeries = m_params.X11 ? ie.AbsoluteAverage : finalIrregularERatio.AbsoluteAverage;
            h.I = (double[])iAvgSeries.Clone();
            h.C = (double[])ce.AbsoluteAverage.Clone();
            h.S = (double[])se.AbsoluteAverage.Clone();
            h.P = new double[m_params.Frequency];
            h.D = m_params.TradingDayRegression ? (double[])de.AbsoluteAverage.Clone() : new double[m_params.Frequency];
            double[] oAbsAvgSeries = m_params.X11 ? oe.AbsoluteAverage : oem.AbsoluteAverage;
            h.O = (double[])oAbsAvgSeries.Clone();

            LaggedData contrib = h.Contributions();

            m_res.m_contributions = contrib;



            // Cycles

            X11Series s1 = m_params.GrowthComputer.SeriesEvolution(f1_series);
            X11Series s2 = m_params.GrowthComputer.SeriesEvolution(d13);
            // In the non-X11 mode E7 was already computed by PartE, so it is reused rather than
            // recomputed.
            X11Series s3 = m_params.X11 ? m_params.GrowthComputer.SeriesEvolution(d12) : m_eres.Table("E7");



            // Order is fixed: seasonally adjusted, irregular, trend-cycle, MCD-smoothed; M4 below
            // reads index 1, the irregular.
            double[] acl_v = new double[4];

            acl_v[0] = m_eres.Table("E6").AverageCycleLength();
            acl_v[1] = s2.AverageCycleLength();
            acl_v[2] = s3.AverageCycleLength();
            acl_v[3] = s1.AverageCycleLength();




            m_res.m_cyclelength = new AverageCycleLength(acl_v);


            // Variances

            if (m_params.Multiplicative)
            {
                // The last argument is the base series for the denominator: raw data in X11 mode,
                // otherwise E1.
                MultiVariance(d12, m_params.X11 ? d13 : e3, d10, c18,
                        m_params.X11 ? m_params.RawData : e1);
            }
            else
            {
                AddVariance(d12, m_params.X11 ? d13 : e3, d10, c18,
                        m_params.X11 ? m_params.RawData : e1);
            }



            // Autocorrelations


            m_res.m_ac = d13.AutoCorrelations(m_params.Frequency + 2,
                    m_params.Multiplicative ? 1.0 : 0.0);



            m_res.m_ic = m_dres.GlobalICRatio;
            m_res.m_is = m_dres.MRSTable.GlobalRMS;



            // Quality Test results
            double[] q = new double[11];

            q[0] = QualityTest.M1(m_res.F2B.GetData("I"), m_res.F2B.GetData("P"), m_params.Frequency);
            q[1] = QualityTest.M2(m_res.F2F.Irregular, m_res.F2F.PreAdjustment);
            q[2] = QualityTest.M3(m_dres.GlobalICRatio, m_params.Frequency);
            q[3] = QualityTest.M4(acl_v[1], m_params.Data.Count);
            q[4] = QualityTest.M5(mcd, m_res.MCD, m_params.Frequency);
            q[5] = QualityTest.M6(m_res.RatioIS);
            q[6] = QualityTest.M7(m_dres.StableSeasonality.F_Value, m_dres.EvolutiveSeasonality.F_Value);
            X11Series n1 = m_params.Normalizer.Normalize(d10);

            bool terminate = false;

            // Fewer than six complete years of normalized seasonal factors leaves M8 to M11 at
            // zero and marks the test set as terminated.
            if (n1.Count / n1.Frequency < 6)
            {
                terminate = true;
            }
            else
            {
                q[7] = QualityTest.M8(n1);
                q[8] = QualityTest.M9(n1);
                q[9] = QualityTest.M10(n1);
                q[10] = QualityTest.M11(n1);
            }
            m_res.m_q = new QualityTestResults(terminate);
            if (m_params.UserDefinedFilter)
            {
                // M6 is excluded when the user chose the seasonal filter, since M6 judges the
                // filter choice.
                m_res.m_q.ExcludeM6 = true;
            }
            m_res.m_q.Data = q;
            m_res.m_q.MimicDemetra = true;



        }

        /// <summary>
        /// Provide the input, StepBCResults object, required by this PartF object.
        /// </summary>
        /// <param name="bc">Step B/C Results.</param>
        public void SetStepBCResults(StepBCResults bc)
        {
            m_cres = bc;
        }

        /// <summary>
        /// Provide the input, StepDResults object, required by this PartF object.
        /// </summary>
        /// <param name="bc">Step D Results.</param>
        public void SetStepDResults(StepDResults bc)
        {
            m_dres = bc;
        }

        /// <summary>
        /// Provide the input, StepEResults object, required by this PartF object.
        /// </summary>
        /// <param name="bc">Step E Results.</param>
        public void SetStepEResults(StepEResults bc)
        {
            m_eres = bc;
        }



        /// <summary>
        /// Computation of additional statistics and tests
        /// Additive adjustments use variance = E[x^2]-(E[x])^2
        /// Multiplicative series use variance = E[ln(x)^2]-(E[ln(x)])^2
        /// </summary>

        internal void MultiVariance(X11Series d12, X11Series d13, X11Series d10, X11Series c18, X11Series a1)
        {
            // The trend is fitted on logged D12 and both D12 and the base series are detrended
            // with it, so contributions are measured around one common trend.
            X11Series lnd12 = d12.Log();
            LinearTrendResults ltr = LinearTrend.Compute(lnd12);

            X11Series d12_1 = m_params.Normalizer.MakeStationary(d12, ltr.B, ltr.A);


            X11Series d13_1 = m_params.Normalizer.MakeStationary(a1, ltr.B, ltr.A);

            X11Series lnd12_1 = d12_1.Log();
            X11Series lnd13_1 = d13_1.Log();
            X11Series lnd13 = d13.Log();
            X11Series lnd10 = d10.Log();
            X11Series lnc18 = m_params.TradingDayRegression ? c18.Log() : null;

            double[] data = new double[6];

            // Dividing by a hundredth of the base variance turns each component variance into a
            // percentage of it.
            double srcVar = lnd13_1.Variance() / 100.0;

            data[1] = lnd12_1.Variance();
            data[0] = lnd13.Variance(0.0);
            data[2] = lnd10.Variance(0.0);
            // Index 3 is the prior-adjustment slot and is always zero here.
            data[3] = 0.0;
            data[4] = (lnc18 != null) ? lnc18.Variance(0.0) : 0.0;

            // data[5] accumulates the five scaled contributions; it need not equal 100 since
            // components are not orthogonal.
            for (int ii = 0; ii < 5; ii++)
            {
                data[ii] /= srcVar;
                data[5] += data[ii];
            }

            m_res.m_varcont = new VarianceContributions(data);
        }

        /// <summary>
        /// Additive counterpart of MultiVariance: same steps on the levels without logs.
        /// </summary>
        internal void AddVariance(X11Series d12, X11Series d13, X11Series d10, X11Series c18, X11Series a1)
        {
            LinearTrendResults ltr = LinearTrend.Compute(d12);

            X11Series d12_1 = m_params.Normalizer.MakeStationary(d12, ltr.B, ltr.A);



            X11Series d13_1 = m_params.Normalizer.MakeStationary(a1, ltr.B, ltr.A);

            double[] data = new double[6];

            double srcVar = d13_1.Variance() / 100.0;

            data[1] = d12_1.Variance();
            data[0] = d13.Variance(0.0);
            data[2] = d10.Variance(0.0);
            data[3] = 0.0;
            data[4] = c18 != null ? c18.Variance(0.0) : 0.0;

            for (int ii = 0; ii < 5; ii++)
            {
                data[ii] /= srcVar;
                data[5] += data[ii];
            }

            m_res.m_varcont = new VarianceContributions(data);
        }


        /// <summary>
        /// Releases all resources used by this class.
        /// </summary>

        public void Flush()
        {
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
            if (m_eres != null)
            {
                m_eres = null;
            }
        }
    }
}
