/*
 * Wraps one WhiteNoiseStatistics built from a data set and exposes residual diagnostics on it: a
 * zero-mean test, skewness, kurtosis, normality, runs tests, and Ljung-Box and Box-Pierce tests on
 * values, on squares and at seasonal lags. Each test is created on first access to its property
 * and cached in its own field, all sharing the same statistics object. A getter returns null when
 * building the test throws or when the test reports IsValid false. K and sK change the lag count
 * only for portmanteau tests not yet built, because cached tests keep their settings. The seasonal
 * tests are built only when the seas flag was true.
 */
using System;
using CylaTec.DStats;
namespace CylaTec.Stats
{
    /// <summary>
    /// Summary description for NIIDTest.
    /// </summary>
    public class NIIDTest
    {
        WhiteNoiseStatistics m_wn;
        LjungBoxTest m_lb;
        LjungBoxTest m_lb2;
        LjungBoxTest m_lbs; // Seasonal
        BoxPierceTest m_bp;
        BoxPierceTest m_bp2;
        BoxPierceTest m_bps; // Seasonal
        MeanTest m_mean;
        DoornikHansenTest m_dh;
        SkewnessTest m_skewness; // Low-level access
        KurtosisTest m_kurtosis; // Low-level access

        TestofRuns m_runs;      // Runs in signs
        TestofUDRuns m_udruns;  // Runs Up and Down Test
        int m_freq;
        int m_nhp;
        int m_k, m_ks;
        bool m_seas;
        public NIIDTest(CylaTec.Data.IDataSet data,int freq,int nhp,bool seas)
        {
            m_wn = new WhiteNoiseStatistics(data);
            m_freq = freq;
            m_seas = seas;
            m_nhp = nhp;
            // The autocorrelation horizon must cover the lags the tests use. Frequencies of 1 or
            // less are mapped to 6 before the lookup, so freq 1 gives KMax 24 (not 8), freq 4
            // gives 16 and freq 12 gives 24. That covers the default Ljung-Box length for those
            // frequencies.
            m_wn.Autocorrelations.KMax = CalcLBLength(freq <= 1 ? 6 : freq);
            // We need to set kmax for auto-correlation to be adequate.

        }
        /// <summary>
        /// Number of lags for the non-seasonal Ljung-Box and Box-Pierce tests, where 0 means
        /// CalcLBLength(Frequency). It is read only when a test is first built, so set it before
        /// the first access.
        /// </summary>
        public int K
        {
            get
            {
                return m_k;
            }
            set
            {
                m_k = value;
            }
        }

        /// <summary>
        /// Lag count for the seasonal tests, where 0 means a default of 3. Like K, it must be set
        /// before the seasonal tests are first accessed.
        /// </summary>
        public int sK
        {
            get
            {
                return m_ks;
            }
            set
            {
                m_ks = value;
            }
        }

        public WhiteNoiseStatistics Statistics
        {
            get
            {
                return m_wn;
            }
        }

        /// <summary>
        /// Tests whether the population mean equals 0.0, two-sided, on the shared statistics.
        /// </summary>
        public MeanTest MeanTest
        {
            get
            {
                if (m_mean == null)
                {
                    try
                    {
                        m_mean = new MeanTest();
                        m_mean.PopulationMean(m_wn,0.0,TestType.TwoSided);
                    }
                    catch(Exception )
                    {
                        m_mean = null;
                    }
                }
                // An exception leaves the field null, so the next access retries the build. A
                // built but invalid test stays cached, so every later access returns null without
                // rebuilding.
                if (m_mean == null || !m_mean.IsValid)
                {
                    return null;
                }
                return m_mean;
            }
        }
        public AutoCorrelations AutoCorrelations
        {
            get 
            {
                return m_wn.Autocorrelations; 
            }
        }
        public SkewnessTest Skewness
        {
            get
            {
                if (m_skewness == null)
                {
                    try
                    {
                        m_skewness = new SkewnessTest();
                        m_skewness.WhiteNoise = m_wn;
                    }
                    catch (Exception)
                    {
                        m_skewness = null;
                    }
                }
                if (m_skewness == null || !m_skewness.IsValid)
                {
                    return null;
                }
                return m_skewness;
            }
        }
        public KurtosisTest Kurtosis
        {
            get
            {
                if (m_kurtosis == null)
                {
                    try
                    {
                        m_kurtosis = new KurtosisTest();
                        m_kurtosis.WhiteNoise = m_wn;
                        // Unlike the other getters, an invalid kurtosis test is discarded here, so
                        // each later access builds and checks it again.
                        if (!m_kurtosis.IsValid) m_kurtosis = null;
                    }
                    catch (Exception)
                    {
                        m_kurtosis = null;
                    }
                }
                if (m_kurtosis == null || !m_kurtosis.IsValid)
                {
                    return null;
                }
                return m_kurtosis;
            }
        }
        public DoornikHansenTest NormalityTest
        {
            get
            {
                if (m_dh == null)
                {
                    try
                    {
                        m_dh = new DoornikHansenTest();
                        m_dh.WhiteNoise = m_wn;
                    }
                    catch(Exception)
                    {
                        m_dh = null;
                    }
                }
                if (m_dh == null || !m_dh.IsValid)
                {
                    return null;
                }
                return m_dh;
            }
        }
        public LjungBoxTest LjungBox
        {
            get
            {
                if (m_lb == null)
                {
                    try
                    {
                        // An explicit K wins; otherwise the length comes from the frequency, e.g.
                        // m_k 0 with frequency 4 gives K 16 with Lag 1.
                        int lb = (m_k != 0) ? m_k : CalcLBLength(m_freq);
                        m_lb = new LjungBoxTest();
                        m_lb.HyperParametersCount = m_nhp;
                        m_lb.WhiteNoise = m_wn;
                        m_lb.OnSquares = false;
                        m_lb.Lag = 1;
                        m_lb.K = lb;
                    }
                    catch(Exception)
                    {
                        m_lb = null;
                    }
                }
                if (m_lb == null || !m_lb.IsValid)
                {
                    return null;
                }
                return m_lb;
            }
        }
        public LjungBoxTest LjungBoxOnSquare
        {
            get
            {
                if (m_lb2 == null)
                {
                    try
                    {
                        // Same setup as LjungBox except OnSquares is true, so both share the same
                        // K and hyper-parameter count.
                        int lb = (m_k != 0) ? m_k : CalcLBLength(m_freq);
                        m_lb2 = new LjungBoxTest();
                        m_lb2.HyperParametersCount = m_nhp;
                        m_lb2.WhiteNoise = m_wn;
                        m_lb2.OnSquares = true;
                        m_lb2.Lag = 1;
                        m_lb2.K = lb;
                    }
                    catch(Exception)
                    {
                        m_lb2 = null;
                    }
                }
                if (m_lb2 == null || !m_lb2.IsValid)
                {
                    return null;
                }
                return m_lb2;
            }
        }
        public LjungBoxTest SeasonalLjungBox
        {
            get
            {
                // Returns null before building anything when seasonal testing was not requested;
                // no field is touched.
                if (!m_seas)
                {
                    return null;
                }
                if (m_lbs == null)
                {
                    try
                    {
                        // The seasonal tests use Lag equal to the frequency instead of 1, and K
                        // defaults to 3 rather than the frequency-based length.
                        int lb = (m_ks != 0) ? m_ks : 3;
                        m_lbs = new LjungBoxTest();
                        m_lbs.HyperParametersCount = m_nhp;
                        m_lbs.WhiteNoise = m_wn;
                        m_lbs.OnSquares = false;
                        m_lbs.Lag = m_freq;   // Seasonal = lag freq.
                        m_lbs.K = lb;
                    }
                    catch(Exception)
                    {
                        m_lbs = null;
                    }
                }
                if (m_lbs == null || !m_lbs.IsValid)
                {
                    return null;
                }
                return m_lbs;
            }
        }

        public BoxPierceTest BoxPierce
        {
            get
            {
                if (m_bp == null)
                {
                    try
                    {
                        // Configured exactly like LjungBox (same K rule, Lag 1, values not
                        // squared), so the two statistics can be compared on identical settings.
                        int lb = (m_k != 0) ? m_k : CalcLBLength(m_freq);
                        m_bp = new BoxPierceTest();
                        m_bp.HyperParametersCount = m_nhp;
                        m_bp.WhiteNoise = m_wn;
                        m_bp.OnSquares = false;
                        m_bp.Lag = 1;
                        m_bp.K = lb;
                    }
                    catch(Exception)
                    {
                        m_bp = null;
                    }
                }
                if (m_bp == null || !m_bp.IsValid)
                {
                    return null;
                }
                return m_bp;
            }
        }
        public BoxPierceTest BoxPierceOnSquare
        {
            get
            {
                if (m_bp2 == null)
                {
                    try
                    {
                        // Box-Pierce counterpart of LjungBoxOnSquare, with the same K rule.
                        int lb = (m_k != 0) ? m_k : CalcLBLength(m_freq);
                        m_bp2 = new BoxPierceTest();
                        m_bp2.HyperParametersCount = m_nhp;
                        m_bp2.WhiteNoise = m_wn;
                        m_bp2.OnSquares = true;
                        m_bp2.Lag = 1;
                        m_bp2.K = lb;
                    }
                    catch(Exception)
                    {
                        m_bp2 = null;
                    }
                }
                if (m_bp2 == null || !m_bp2.IsValid)
                {
                    return null;
                }
                return m_bp2;
            }
        }
        public BoxPierceTest SeasonalBoxPierce
        {
            get
            {
                if (!m_seas)
                {
                    return null;
                }
                if (m_bps == null)
                {
                    try
                    {
                        // Mirrors SeasonalLjungBox: needs the seas flag, uses Lag = frequency and
                        // K defaults to 3 when sK is 0.
                        int lb = (m_ks != 0) ? m_ks : 3;
                        m_bps = new BoxPierceTest();
                        m_bps.HyperParametersCount = m_nhp;
                        m_bps.WhiteNoise = m_wn;
                        m_bps.OnSquares = false;
                        m_bps.Lag = m_freq;
                        m_bps.K = lb;
                    }
                    catch(Exception)
                    {
                        m_bps = null;
                    }
                }
                if (m_bps == null || !m_bps.IsValid)
                {
                    return null;
                }
                return m_bps;
            }
        }
        /// <summary>
        /// Runs test on the shared statistics; it takes no lag or hyper-parameter settings.
        /// </summary>
        public TestofRuns Runs
        {
            get
            {
                if (m_runs == null)
                {
                    try
                    {
                        m_runs = new TestofRuns();
                        m_runs.WhiteNoise = m_wn;
                    }
                    catch (Exception)
                    {
                        m_runs = null;
                    }
                }
                if (m_runs == null || !m_runs.IsValid)
                {
                    return null;
                }
                return m_runs;
            }
        }

        public TestofUDRuns UpAndDownRuns
        {
            get
            {
                if (m_udruns == null)
                {
                    try
                    {
                        m_udruns = new TestofUDRuns();
                        m_udruns.WhiteNoise = m_wn;
                    }
                    catch (Exception)
                    {
                        m_udruns = null;
                    }
                }
                if (m_udruns == null || !m_udruns.IsValid)
                {
                    return null;
                }
                return m_udruns;
            }
        }

        public int HyperParametersCount
        {
            get
            {
                return m_nhp;
            }
        }
        public int Frequency
        {
            get
            {
                return m_freq;
            }
        }
        /// <summary>
        /// Default portmanteau length. Monthly gives 24 and annual gives 8; any other frequency
        /// gives four years of lags, e.g. 4 gives 16 and 6 gives 24. A frequency of 0 gives 0.
        /// </summary>
        public static int CalcLBLength(int freq)
        {
            int k=0;
            if (freq == 12)
            {
                k = 24;
            }
            else if (freq == 1)
            {
                k = 8;
            }
            else
            {
                k = 4 * freq;
            }
            return k;
        }
    }
}
