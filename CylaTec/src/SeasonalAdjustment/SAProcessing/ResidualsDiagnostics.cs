using System;
using System.Collections.Generic;

using CylaTec.Data;
using CylaTec.Stats;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.SeasonalAdjustment.SAProcessing
{
    /// <summary>
    /// ResidualsDiagnostic implements quality diagnostics on Regarima residuals
    /// </summary>
    public class ResidualsDiagnostics : ISAQualityDiagnostics
    {
        /// <summary>
        /// Array of available tests
        /// </summary>
        private static readonly String[] g_tests = new String[] { NORMALITY, INDEPENDENCE, TD_PEAK, S_PEAK };

        /// <summary>
        /// Residuals qulity tests...
        /// </summary>
        public const string NORMALITY = "Normality", 
                            INDEPENDENCE = "Independence", 
                            TD_PEAK = "Spectral td peaks", 
                            S_PEAK = "Spectral seas peaks";

        /// <summary>
        /// Diagnostic name
        /// </summary>
        public const string NAME = "Regarima residuals";

        /// <summary>
        /// Default boundary for normality test
        /// </summary>
        private double m_N0 = 0.1;
        /// <summary>
        /// Severe boundary for normality test
        /// </summary>
        private double m_N1 = 0.01;
        /// <summary>
        /// Default boundary for spectral trading days
        /// </summary>
        private double m_tdPeriodogram0 = 0.1;
        /// <summary>
        /// Bad boundary for spectral trading days
        /// </summary>
        private double m_tdPeriodogram1 = 0.01;
        /// <summary>
        /// Severe boundary for spectral trading days
        /// </summary>
        private double m_tdPeriodogram2 = 0.001;
        /// <summary>
        /// Default (uncertain) boundary for spectral seasonality
        /// </summary>
        private double m_sPeriodogram0 = 0.1;
        /// <summary>
        /// Bad boundary for spectral seasonality
        /// </summary>
        private double m_sPeriodogram1 = 0.01;
        /// <summary>
        /// Severe boundary for spectral seasonality
        /// </summary>
        private double m_sPeriodogram2 = 0.001;


        /// <summary>
        /// Constructor based on the configuration and the regarima results
        /// (Only the residuals are used)
        /// </summary>
        /// <param name="config"></param>
        /// <param name="rslts"></param>
        public ResidualsDiagnostics(ResidualsDiagnosticsConfiguration config,
                                                IRegArimaSeasonalAdjustment rslts)
        {
            // These values overwrite the field initializers, so the configured bounds always
            // apply.
            m_sPeriodogram2 = config.SpecSeasSevere;
            m_sPeriodogram1 = config.SpecSeasBad;
            m_sPeriodogram0 = config.SpecSeasUncertain;

            m_tdPeriodogram2 = config.SpecTDSevere;
            m_tdPeriodogram1 = config.SpecTDBad;
            m_tdPeriodogram0 = config.SpecTDUncertain;

            m_N0 = config.NIIDUncertain;
            m_N1 = config.NIIDBad;
            // Errors in the residual computations are swallowed here; they leave m_stats or
            // m_periodogram null, which makes the tests return Undefined.
            TestRegarima(rslts);
        }
        /// <summary>
        /// Creates if is possible a residual diagnostic given a regarima result.
        /// </summary>
        /// <param name="config"></param>
        /// <param name="rslts"></param>
        /// <returns></returns>
        internal static ResidualsDiagnostics Create(ResidualsDiagnosticsConfiguration config, ISeasonalAdjustment rslts)
        {
            try
            {
                IRegArimaSeasonalAdjustment regarima = rslts as IRegArimaSeasonalAdjustment;
                if( regarima == null || regarima.PreProcessing == null)
                {
                    return null;
                }
                return new ResidualsDiagnostics(config, regarima);
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// statistics
        /// </summary>
        private CylaTec.Stats.NIIDTest m_stats;
        /// <summary>
        /// Periodogram (only used at the moment for sp stats)
        /// </summary>
        private Periodogram m_periodogram;
        /// <summary>
        /// Periodogram frequency
        /// </summary>
        private int m_freq;
        

        /// <summary>
        /// Test some properties from the regarima model; for the moment the calculations take place
        /// in the constructor.
        /// </summary>
        /// <param name="regarima"></param>
        /// <returns></returns>
        private bool TestRegarima(IRegArimaSeasonalAdjustment regarima)
        {
            try
            {
                TSData res = regarima.PreProcessing.Residuals.TSValues;
                m_freq = res.Frequency;
                // The same NIID test object provides both the Doornik-Hansen normality test and
                // the Ljung-Box independence test.
                m_stats = new NIIDTest(res.Values, m_freq, 0, true);
                m_periodogram = new Periodogram(res.Values);
                return true;
            }
            catch
            {
                return false;
            }

        }
        /// <summary>
        /// Name of this diagnostic, "Regarima residuals" 
        /// </summary>
        public string Name
        {
            get
            {
                return NAME;
            }
        }
        /// <summary>
        /// Quality tests perfomed in the residuals
        /// </summary>
        public IList<string> QualityTests
        {
            get
            {
                // The order of this array is relied on by Diagnostic and GetValue through its
                // indexes.
                return g_tests;
            }
        }
        /// <summary>
        /// Access a test: normality, independence, spectral td peaks or spectral seasonal peaks.
        /// </summary>
        /// <param name="test">Test name</param>
        /// <returns>Test result</returns>
        public SAQuality Diagnostic(string test)
        {
            double tdummy;
            if (test == g_tests[0])
            {
                return TestNormality(out tdummy);
            }
            else if (test == g_tests[1])
            {
                return TestIndependence(out tdummy);
            }
            else if (test == g_tests[2])
            {
                return TestSpectralTDPeaks(out tdummy);
            }
            else if (test == g_tests[3])
            {
                return TestSpectralSeasPeaks(out tdummy);
            }
            return SAQuality.Undefined;
        }
        /// <summary>
        /// Sames as diagnostic but returns internal value as well.
        /// </summary>
        /// <param name="test"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public bool GetValue(string test, out double val)
        {
            if (test == g_tests[0])
            {
                return (TestNormality(out val) != SAQuality.Undefined);
            }
            else if (test == g_tests[1])
            {
                return (TestIndependence(out val) != SAQuality.Undefined);
            }
            else if (test == g_tests[2])
            {
                return (TestSpectralTDPeaks(out val) != SAQuality.Undefined);
            }
            else if (test == g_tests[3])
            {
                return (TestSpectralSeasPeaks(out val) != SAQuality.Undefined);
            }
            // Unknown test names give a value of 0 and false.
            val = 0;
            return false;
        }
        /// <summary>
        /// Normality test procedure....
        /// </summary>
        /// <param name="pval"></param>
        /// <returns></returns>
        private SAQuality TestNormality(out double pval)
        {
            pval = 0;
            if (m_stats == null) // Not to initialized test...
            {
                return SAQuality.Undefined;
            }
            try
            {
                DoornikHansenTest dht = m_stats.NormalityTest;
                if (dht == null)
                {
                    return SAQuality.Undefined;
                }
                pval = dht.PValue;
                // A high p-value means normality is not rejected: above uncertain is Good, below
                // bad is Bad, and values in between are Uncertain.
                if (pval > m_N0)
                {
                    return SAQuality.Good;
                }
                if (pval < m_N1)
                {
                    return SAQuality.Bad;
                }
                return SAQuality.Uncertain;
            }
            catch
            {
                return SAQuality.Undefined;
            }
        }

        /// <summary>
        /// Independence test procedure....
        /// </summary>
        /// <param name="pval"></param>
        /// <returns></returns>
        private SAQuality TestIndependence(out double pval)
        {
            pval = 0;
            if (m_stats == null) // Not to initialized test...
            {
                return SAQuality.Undefined;
            }
            try
            {
                LjungBoxTest ljungBox = m_stats.LjungBox;
                if (ljungBox == null)
                {
                    return SAQuality.Undefined;
                }
                pval = ljungBox.PValue;
                // Independence reuses the normality bounds m_N0 and m_N1, because there are no
                // separate settings for it.
                if (pval > m_N0)
                {
                    return SAQuality.Good;
                }
                if (pval < m_N1)
                {
                    return SAQuality.Bad;
                }
                return SAQuality.Uncertain;
            }
            catch
            {
                return SAQuality.Undefined;
            }
        }
        /// <summary>
        /// Spectral test on TD frequencies
        /// </summary>
        /// <param name="pval"></param>
        /// <returns></returns>
        private SAQuality TestSpectralTDPeaks(out double pval)
        {
          pval = 0.0;
          try
          {
            if (m_periodogram == null) // Not to initialized test...
            {
              return SAQuality.Undefined;
            }

            double[] tdFreqs = Periodogram.TradingDaysFrequencies(m_freq);
            

            double[] sper = m_periodogram.S;
            double max = 0.0;
            double f0 = m_periodogram.IntervalInRadians;
            for (int i = 0; i < tdFreqs.Length; i++)
            {
              // Both periodogram ordinates on either side of each tested frequency are read, so
              // index + 1 must lie inside S.
              int index = (int) (tdFreqs[i] / f0);
              double t = sper[index];
              if (t > max) { max = t; }
              t = sper[index + 1];
              if (t > max) { max = t; }
            }

            // P-value of the maximum of the periodogram at the tested frequencies:
            // 1 - (1-exp(-max/2))^(1/n).

            pval = 1.0 - Math.Pow(1.0 - Math.Exp(-(max) * 0.5), 1.0 / tdFreqs.Length);

            // Checks go from the most to the least severe, so a p-value below severe is never
            // reported as Bad.
            if (pval < m_tdPeriodogram2)
            {
              return SAQuality.Severe;
            }
            if (m_tdPeriodogram1 > pval)
            {
              return SAQuality.Bad;
            }
            if (m_tdPeriodogram0 < pval)
            {
              return SAQuality.Good;
            }

            return SAQuality.Uncertain;
          }
          catch
          {
            return SAQuality.Undefined;
          }
        }
        /// <summary>
        /// Spectral test on seasonal frequencies
        /// </summary>
        /// <param name="pval"></param>
        /// <returns></returns>
        private SAQuality TestSpectralSeasPeaks(out double pval)
        {
          pval = 0.0;
          try
          {
            if (m_periodogram == null) // Not to initialized test...
            {
              return SAQuality.Undefined;
            }

            // Seasonal frequencies strictly below pi are 2*pi*k/freq for k = 1..(freq-1)/2; for
            // example, freq 12 gives 5 frequencies and freq 4 gives 1.
            double[] tdFreqs = new double[(m_freq - 1) / 2];
            // Start at the first seasonal frequency...
            for(int i = 0 ; i < tdFreqs.Length ; i++){
              tdFreqs[i] = (i + 1) * 2 * Math.PI /m_freq;
            }

            double[] sper = m_periodogram.S;
            double max = 0.0;
            double f0 = m_periodogram.IntervalInRadians;
            for (int i = 0; i < tdFreqs.Length; i++)
            {
              int index = (int) (tdFreqs[i] / f0);
              double t = sper[index];
              if (t > max) { max = t; }
              t = sper[index + 1];
              if (t > max) { max = t; }
            }

            // P-value of the maximum of the periodogram at the tested frequencies:
            // 1 - (1-exp(-max/2))^(1/n).

            pval = 1.0 - Math.Pow(1.0 - Math.Exp(-max * 0.5), 1.0 / tdFreqs.Length);

            if (pval < m_sPeriodogram2)
            {
              return SAQuality.Severe;
            }
            if (m_sPeriodogram1 > pval)
            {
              return SAQuality.Bad;
            }
            if (m_sPeriodogram0 < pval)
            {
              return SAQuality.Good;
            }

            return SAQuality.Uncertain;
          }
          catch
          {
            return SAQuality.Undefined;
          }
        }

        private List<string> m_warnings = new List<string>();
        /// <summary>
        /// Warnings
        /// </summary>
        public IList<string> Warnings
        {
            get
            {
                return m_warnings;
            }
        }

        /// <summary>
        /// boundary of the Normality hyp test
        /// </summary>
        /// <param name="quality"></param>
        /// <returns></returns>
        public double NIIDBound(SAQuality quality)
        {
          // Normality has no severe level, so Severe and Good return NaN.
          switch (quality)
          {
            case SAQuality.Bad:
              return m_N1;
            case SAQuality.Uncertain:
              return m_N0;
            default:
              return double.NaN;
          }
        }
        /// <summary>
        /// boundary of the spectral TD hyp test
        /// </summary>
        /// <param name="quality"></param>
        /// <returns></returns>
        public double TDPeriodogram(SAQuality quality)
        {
          switch (quality)
          {
            case SAQuality.Severe:
              return m_tdPeriodogram2;
            case SAQuality.Bad:
              return m_tdPeriodogram1;
            case SAQuality.Uncertain:
              return m_tdPeriodogram0;
            default:
              return double.NaN;
          }
        }
        /// <summary>
        /// boundary of the spectral seasonal hyp test
        /// </summary>
        /// <param name="quality"></param>
        /// <returns></returns>
        public double SPeriodogram(SAQuality quality)
        {
          switch (quality)
          {
            case SAQuality.Severe:
              return m_sPeriodogram2;
            case SAQuality.Bad:
              return m_sPeriodogram1;
            case SAQuality.Uncertain:
              return m_sPeriodogram0;
            default:
              return double.NaN;
          }
        }


    }
}
