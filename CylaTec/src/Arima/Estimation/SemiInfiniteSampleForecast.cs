/*
 * Produces multi-step forecasts and their standard deviations for an ARMA-type model from the
 * latest observations and residuals. Set Model and ForecastHorizon before Process. Process copies
 * the inputs, stores the mean and residual deviation, and runs calc. Every setter clears Forecasts
 * and ForecastsStdev, and they stay null until Process runs again.
 */
using System;
using System.Diagnostics;
using CylaTec.Data;

namespace CylaTec.Arima.Estimation
{
    public class SemiInfiniteSampleForecast
    {
        double m_mean = 0;
        double[] m_z = null;
        double[] m_res = null;
        IArimaModel m_model = null;
        int m_nf = 0;

        double[] m_f = null; // linear predictors
        double[] m_ef = null; // standard deviations

        //!<standard deviation of residuals to compute variance
        private double m_stdev = 1.0;

        public SemiInfiniteSampleForecast()
        {
        }

        public double MeanCorrection
        {
            set
            {
                m_mean = value;
                clearresults();
            }
            get
            {
                return m_mean;
            }
        }

        public bool Process(double[] z, double[] res, double mean, double stdev)
        {
            // Keeps only the latest common span so that both arrays end at the same period: with
            // 10 values in z and 8 in res, the last 8 of each are copied.
            int len = res.Length;
            if (z.Length < len)
                len = z.Length;
            m_z = new double[len];
            m_res = new double[len];
            Array.Copy(z, z.Length - len, m_z, 0, len);
            Array.Copy(res, res.Length - len, m_res, 0, len);
            m_mean = mean;
            m_stdev = stdev;
            clearresults();
            return calc();
        }

        public IArimaModel Model
        {
            set
            {
                // Stores the object returned by Clone instead of the caller's reference.
                m_model = (IArimaModel)value.Clone();
                clearresults();
            }
            get
            {
                return m_model;
            }
        }

        public int ForecastHorizon
        {
            set
            {
                m_nf = value;
                clearresults();
            }
            get
            {
                return m_nf;
            }
        }

        public double[] Forecasts
        {
            get
            {
                return m_f;
            }
        }

        public double[] ForecastsStdev
        {
            get
            {
                return m_ef;
            }
        }

        void clearresults()
        {
            m_f = null;
            m_ef = null;
        }

        bool calc()
        {
            // If the model or a nonzero horizon is missing, this returns false without computing,
            // and Forecasts stays null.
            if (m_f != null || m_model == null || m_nf == 0)
                return false;
            double[] arc = m_model.AR.Coefficients; // 1, a1, a2...
            int p = arc.Length - 1;
            double[] maf = m_model.MA.Coefficients; // 1, m1, m2...

            m_f = new double[m_nf];

            for (int i = 0; i < m_nf; i++)
            {
                double x = m_mean;
                // MA part: only residuals not yet passed by the horizon contribute. For step i =
                // 1, coefficient 2 multiplies the last residual and coefficient 3 the one before
                // it.
                for (int j = i + 1; j < maf.Length; j++)
                    x = x + maf[j] * m_res[m_res.Length - 1 - (j - i - 1)];
                // AR part: earlier forecasts fill up to min(i, p) lags and observed z fills the
                // rest. With p = 2 and i = 1, lag 1 takes m_f[0] and lag 2 takes the last z.
                int it = i > p ? p : i;
                for (int j = 1; j <= it; j++)
                    x = x - m_f[i - j] * arc[j];
                int mt = it + 1;
                for (int j = mt; j <= p; j++)
                    x = x - m_z[m_z.Length - 1 - (j - (it + 1))] * arc[j];
                m_f[i] = x;
            }

            double[] psiw = m_model.PsiWeights.Weights(m_nf);
            m_ef = new double[m_nf];
            // Step h has deviation m_stdev times the square root of one plus the squared psi
            // weights 1 to h-1.
            m_ef[0] = m_stdev;
            double sx = 1.0;
            for (int i = 1; i < m_nf; i++)
            {
                sx = sx + psiw[i] * psiw[i];
                m_ef[i] = Math.Sqrt(sx) * m_stdev;
            }

            return true;
        }
    }
}
