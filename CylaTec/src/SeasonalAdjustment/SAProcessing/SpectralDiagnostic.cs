using System;
using CylaTec.Arima;
using CylaTec.TimeSeries.SimpleTS.Analysis;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.SeasonalAdjustment.SAProcessing
{
    /// <summary>
    /// Visual spectral peaks test (X12 style). The autoregressive spectrum of the series, in
    /// decibels, is computed on the frequencies pi*k/60, k = 0..60. A frequency shows a peak when
    /// its value is above the median of the spectrum and exceeds the values at both neighbouring
    /// frequencies (pi/60 apart) by more than Sensitivity times the range (maximum - minimum) of
    /// the spectrum.
    /// Seasonal frequencies are 2*pi*j/freq, j = 1..freq/2; trading-day frequencies (monthly
    /// series only) are 0.348 and 0.432 cycles per month.
    /// </summary>
    public class SpectralDiagnostic
    {
        private const int NFREQ = 60;
        private static readonly double[] TD_CYCLES = { 0.348, 0.432 };

        private double m_sens = SpectralDiagnosticsConfiguration.SENSITIVITY;
        private int m_arlength = 30;
        private bool m_speaks, m_tdpeaks;

        public SpectralDiagnostic()
        {
        }

        public double Sensitivity
        {
            get { return m_sens; }
            set { m_sens = value; }
        }

        /// <summary>
        /// Order of the autoregressive model used for the spectrum.
        /// </summary>
        public int ARLength
        {
            get { return m_arlength; }
            set { m_arlength = value; }
        }

        public bool HasSeasonalPeaks
        {
            get { return m_speaks; }
        }

        public bool HasTradingDayPeaks
        {
            get { return m_tdpeaks; }
        }

        /// <summary>
        /// Returns false when the spectrum can't be computed (series too short, missing values).
        /// </summary>
        public bool Test(TSData ts)
        {
            m_speaks = false;
            m_tdpeaks = false;
            if (ts == null)
                return false;
            double[] data = (double[])ts.Values.InternalStorage().Clone();
            int n = data.Length;
            if (n == 0)
                return false;
            double mean = 0;
            for (int i = 0; i < n; ++i)
            {
                if (double.IsNaN(data[i]))
                    return false;
                mean += data[i];
            }
            mean /= n;
            for (int i = 0; i < n; ++i)
                data[i] -= mean;

            Spectrum spectrum = new ARSpectrum().Process(data, m_arlength);
            if (spectrum == null)
                return false;

            double[] sdb = new double[NFREQ + 1];
            for (int k = 0; k <= NFREQ; ++k)
            {
                double s = DB(spectrum, Math.PI * k / NFREQ);
                if (double.IsNaN(s) || double.IsInfinity(s))
                    return false;
                sdb[k] = s;
            }
            Array.Sort(sdb);
            double threshold = m_sens * (sdb[NFREQ] - sdb[0]);
            double median = sdb[NFREQ / 2];

            int freq = ts.Frequency;
            for (int j = 1; j <= freq / 2; ++j)
            {
                if (IsPeak(spectrum, 2 * Math.PI * j / freq, threshold, median))
                {
                    m_speaks = true;
                    break;
                }
            }
            if (freq == 12)
            {
                foreach (double c in TD_CYCLES)
                {
                    if (IsPeak(spectrum, 2 * Math.PI * c, threshold, median))
                    {
                        m_tdpeaks = true;
                        break;
                    }
                }
            }
            return true;
        }

        private static double DB(Spectrum spectrum, double f)
        {
            return 10 * Math.Log10(spectrum[f]);
        }

        /// <summary>
        /// At pi, only the lower neighbour exists.
        /// </summary>
        private static bool IsPeak(Spectrum spectrum, double f, double threshold, double median)
        {
            double step = Math.PI / NFREQ;
            double s = DB(spectrum, f);
            if (s <= median)
                return false;
            if (s - DB(spectrum, f - step) <= threshold)
                return false;
            if (f + step <= Math.PI + 1e-9 && s - DB(spectrum, f + step) <= threshold)
                return false;
            return true;
        }
    }
}
