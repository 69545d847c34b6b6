/*
 * Holds the results of one regression fit: coefficients, t statistics, degrees of freedom and
 * covariance, plus optional forecasts, backcasts, residuals, missing value estimates and
 * estimation domain set afterwards. When the model has a mean, element 0 of the coefficients and
 * standard errors, and row and column 0 of the covariance, belong to the mean. Mean exposes that
 * element, while Coefficients, StdErrors and Variance leave it out, so their index 0 is the first
 * regressor. Estimates slices those mean-free views with one range.
 */
using System;
using System.Collections.Generic;

using CylaTec.Data;
using CylaTec.Eco.Regression;
using CylaTec.Maths.Matrices;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    /// <summary>
    /// A simple default implementation
    /// </summary>
    public class DefaultRegressionModelEstimation : IRegressionModelEstimation
    {
        private int m_df;
        private bool m_mean;
        private double[] m_coefficients;
        private double[] m_tstats;
        private double[] m_err;
        private double[] m_fcasts;
        private double[] m_bcasts;
        private double[] m_res;
        private TSDomain m_edomain;
        private Matrix m_cov;
        private List<MissingValueEstimation> m_missings;

        public DefaultRegressionModelEstimation(
            double[] coeff,
            double[] tstats,
            int df,
            Matrix covar,
            bool hasmean
            )
        {
            m_coefficients = coeff;
            m_tstats = tstats;
            m_df = df;

            // Standard errors come from coefficient divided by t statistic, e.g. 2.0 with a t
            // statistic of 4.0 gives 0.5. Without either array m_err stays null. A zero t
            // statistic gives an infinite or NaN error rather than an exception. tstats must be at
            // least as long as coeff.
            if (m_coefficients != null && m_tstats != null)
            {
                m_err = new double[m_coefficients.Length];
                for (int i = 0; i < m_err.Length; ++i)
                    m_err[i] = m_coefficients[i] / m_tstats[i];
            }

            m_cov = covar;
            m_mean = hasmean;
        }

        /// <summary>
        /// Degrees of freedom
        /// </summary>
        public int DegreesofFreedom
        {
            get
            {
                return m_df;
            }
        }

        /// <summary>
        /// Mean estimate
        /// </summary>
        public CoefficientEstimation Mean
        {
            get
            {
                // With hasmean set, coeff must hold at least one element; the mean error falls
                // back to 0.0 when no t statistics were supplied.
                if (m_mean)
                {
                    // we must have estimates
                    double v = m_coefficients[0];
                    double e = m_err == null ? 0.0 : m_err[0];

                    return new CoefficientEstimation(v, e);
                }

                return null;
            }
        }

        /// <summary>
        /// Coefficient estimates
        /// </summary>
        public RC Coefficients
        {
            get
            {
                if (m_mean)
                {
                    // Skips element 0, the mean; when the mean is the only coefficient an empty RC
                    // is returned.
                    if (m_coefficients.Length > 1)
                        return new RC(m_coefficients, 1, m_coefficients.Length, 1);
                    return new RC();
                }

                return new RC(m_coefficients);
            }
        }

        /// <summary>
        /// Get the variance matrix
        /// </summary>
        public SubMatrix Variance
        {
            get
            {
                if (m_cov == null)
                    return null;
                int nc = m_cov.ColumnsCount;
                if (m_mean)
                {
                    // Drops row and column 0, the mean; a 1x1 covariance leaves nothing, so null
                    // is returned.
                    if (nc > 1)
                        return m_cov.SubMatrix(1, nc, 1, nc);
                    return null;
                }

                return m_cov.SubMatrix();
            }
        }

        /// <summary>
        /// Standard errors of the coefficients
        /// </summary>
        public RC StdErrors
        {
            get
            {
                // The mean element is removed only when standard errors exist; otherwise the whole
                // m_err is wrapped.
                if (m_mean && m_err != null)
                {
                    if (m_err.Length > 1)
                        return new RC(m_err, 1, m_err.Length, 1);
                    return new RC();
                }

                return new RC(m_err);
            }
        }

        /// <summary>
        /// missing value estimates
        /// </summary>
        public IList<MissingValueEstimation> Missings
        {
            get
            {
                // Null until AddMissing is first called; AddMissing creates the list lazily and
                // appends in call order.
                return m_missings;
            }
        }

        /// <summary>
        /// Get estimates over a range
        /// </summary>
        public RegressionEstimates Estimates(int p0, int p1)
        {
            RegressionEstimates res = new RegressionEstimates();

            // Coefficients, standard errors and covariance are cut with the same p0 and p1, so the
            // three stay aligned after the mean has been removed. Variance stays unset when no
            // covariance exists or only the mean was estimated.
            res.Coefficients = Coefficients.Range(p0, p1);
            res.StdErrors = StdErrors.Range(p0, p1);
            SubMatrix var = Variance;
            if (var != null)
                res.Variance = var.Extract(p0, p1, p0, p1);

            return res;
        }

        public void AddMissing(MissingValueEstimation e)
        {
            if (m_missings == null)
                m_missings = new List<MissingValueEstimation>();
            m_missings.Add(e);
        }

        /// <summary>
        /// forecasts
        /// </summary>
        public double[] Forecasts
        {
            get
            {
                return m_fcasts;
            }
            set
            {
                // Setters store a copy of the array, so later changes to the caller's array don't
                // reach this object, but getters return the stored array itself.
                if (value != null)
                    m_fcasts = (double[])value.Clone();
                else
                    m_fcasts = null;
            }
        }

        /// <summary>
        /// backcasts
        /// </summary>
        public double[] Backcasts
        {
            get
            {
                return m_bcasts;
            }
            set
            {
                if (value != null)
                    m_bcasts = (double[])value.Clone();
                else m_bcasts = null;
            }
        }

        /// <summary>
        /// Regression residuals
        /// </summary>
        public double[] Residuals
        {
            get
            {
                return m_res;
            }
            set
            {
                if (value != null)
                    m_res = (double[])value.Clone();
                else m_res = null;
            }
        }

        /// <summary>
        /// The (optional) well defined domain over which the regression was estimated
        /// </summary>
        public TSDomain EstimationDomain
        {
            get
            {
                return m_edomain;
            }
            set
            {
                m_edomain = value;
            }
        }
    }
}
