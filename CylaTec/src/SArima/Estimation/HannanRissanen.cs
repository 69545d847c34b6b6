using System;
using CylaTec.Maths.Matrices;
using CylaTec.Stats;

namespace CylaTec.SArima.Estimation
{
    /// <summary>
    /// This file defines the Hannan Rissanen initialization for ARMA models.
    /// </summary>
    /// <remarks>
    /// The HannanRissanen.cs class only estimates the AR, BAR, MA, and BMA parameters of a
    /// SARIMA model, not the mean or variance.
    /// 
    /// The estimation methodology is:
    /// <list type="bullet">
    /// <item>
    /// The Hannan-Rissanen method requires that we initialize the error terms 
    /// to estimates of the residuals based on a long, pure AR model (of order
    /// about ln(n)^2, at most g_maxnpi).
    /// </item>
    /// <item>
    /// Regress the data on its lags and on the lagged residuals (OLS).
    /// </item>
    /// <item>
    /// When the model has MA terms, apply a bias correction; when it has both
    /// AR and MA terms, re-estimate the MA part on the AR filtered data.
    /// </item>
    /// </list>
    /// </remarks>
    public class HannanRissanen
    {
        /// <summary>
        /// Construct an empty Hannan Rissanen estimator instance.
        /// </summary>
        public HannanRissanen()
        {
        }

        private SArimaModel m_model;
        
        /// <summary>
        /// The estimated SARIMA model (check <see cref="IsSuccessful"/> to verify correct operation)
        /// </summary>
        public SArimaModel Model
        {
            get
            {
                calc();
                return m_model;
            }
        }

        private double[] m_data; // sample data
        private double[] m_res;  // residuals of the bias correction
        private double[] m_a;    // initial innovations
        private double[] m_pi;   // estimated parameters
        
        /// <summary>
        /// The sample data to use in defining the ARMA parameters
        /// </summary>
        public double[] Data
        {
            get { return m_data; }
            set
            {
                clear();
                m_data = (double[])value.Clone();
            }
        }

        private SArmaSpecification m_spec = new SArmaSpecification();

        /// <summary>
        /// ARMA model specification that defines the ARMA structure we are
        /// calculating this model for.
        /// </summary>
        public SArmaSpecification Specification
        {
            get { return m_spec; }
            set
            {
                clear();
                m_spec = new SArmaSpecification(value);
            }
        }

        private bool m_ok;

        /// <summary>
        /// estimation ok?
        /// </summary>
        /// <remarks>The estimation fails when a regression matrix cannot be decomposed
        /// or when the residuals overflow.</remarks>
        public bool IsSuccessful
        {
            get
            {
                calc();
                return m_ok;
            }
        }

        private void clear()
        {
            m_model = null;
            m_a = null;
            m_ok = false;
        }

        /// <summary>
        /// Calculate the estimate using Hannan-Rissanen
        /// initialization and an OLS regression, if not done yet.
        /// </summary>
        private void calc()
        {
            // The result is cached; setting Data or Specification clears the model so the estimate
            // is redone.
            if (m_model != null || m_data == null)
                return;

            m_ok = true;

            m_model = new SArimaModel(m_spec);

            // Total AR and MA lag spans, with seasonal orders multiplied by the frequency.
            int nar = m_spec.P + m_spec.Frequency*m_spec.BP;
            int nma = m_spec.Q + m_spec.Frequency*m_spec.BQ;

            if (nar == 0 && nma == 0)
                return;

            // Innovations are built only when there are MA terms, since only the MA columns of the
            // regression read them.
            if (nma > 0)
                initialize();
            minspq();

            // Later stages are skipped when the regression could not be solved; the model keeps
            // its default parameters.
            if (!m_ok)
                return;

            if (nma > 0)
                biascorrection();
            updatemodel();

            if (nar > 0 && nma > 0)
                finalcorrection();
        }

        /// <summary>
        /// Update the model
        /// </summary>
        private void updatemodel()
        {
            // Order of the parameters in m_pi: regular AR, seasonal AR with their cross lags,
            // regular MA, seasonal MA with their cross lags.
            int j = 0;
            if (m_spec.P != 0)
            {
                for (int i = 1; i <= m_spec.P; i++)
                    m_model.SetPhi(i, m_pi[j++]);
            }

            if (m_spec.BP != 0)
            {
                for (int i = 1; i <= m_spec.BP; i++)
                {
                    m_model.SetBPhi(i, m_pi[j]);
                    // Only the first of each seasonal block of 1 + P entries goes to the model;
                    // the cross-lag entries are skipped.
                    j += 1 + m_spec.P;
                }
            }

            if (m_spec.Q != 0)
            {
                for (int i = 1; i <= m_spec.Q; i++)
                    m_model.SetTheta(i, m_pi[j++]);
            }

            if (m_spec.BQ != 0)
            {
                for (int i = 1; i <= m_spec.BQ; i++)
                {
                    m_model.SetBTheta(i, m_pi[j]);
                    j += 1 + m_spec.Q;
                }
            }
        }

        /// <summary>
        /// initialize the autocorrelation estimates.
        /// </summary>
        /// <returns></returns>
        private double[] initac()
        {
            int q = m_spec.Q + m_spec.Frequency*m_spec.BQ;
            int p = m_spec.P + m_spec.Frequency*m_spec.BP;

            int i = m_data.Length;

            double a = Math.Log(i);
            // Lag count: about ln(n)^2, at least p and 2q, and below n.
            int mxlag = Math.Max((int) (a*a), Math.Max(p, 2*q));

            // do not want to exceed number of data points
            if (mxlag >= i)
                mxlag = i - i/4;
            // Capped at g_maxnpi lags.
            if (mxlag > g_maxnpi)
                mxlag = g_maxnpi;

            return AutoCorrelations.CalcAC(mxlag, m_data);
        }

        /// <summary>
        /// initialize the innovations (a_t).
        /// </summary>
        private void initialize()
        {
            // first initialization is by an autoregressive approximation
            int n = m_data.Length;
            m_a = new double[n];

            double[] ac = initac();
            // convert approximate ac to pac
            double[] pac = new double[ac.Length];
            AutoCorrelations.CalcPAC(ac, pac);

            for (int t = 0; t < n; t++)
            {
                double sum = m_data[t];
                // Early points use as many lags as exist: t = 0 uses none, so its innovation is
                // the data value itself.
                int mxlag = ac.Length > t ? t : ac.Length;
                for (int lag = 1; lag <= mxlag; lag++)
                    sum -= pac[lag - 1]*m_data[t - lag];

                m_a[t] = sum;
            }
        }

        /// <summary>
        /// do the regression stage of the algorithm on the lagged data and innovations.
        /// </summary>
        private void minspq()
        {
            int q = m_spec.Q + m_spec.Frequency*m_spec.BQ;
            int p = m_spec.P + m_spec.Frequency*m_spec.BP;

            int n = m_data.Length;

            int mxlag = p > q ? p : q;
            // The first mxlag points are dropped because their lags fall before the start of the
            // data.
            int nc = n - mxlag;
            int pos = 0;

            // Each seasonal AR order adds P + 1 columns, its own lag and the cross lags with the
            // regular terms.
            int npi = m_spec.P + m_spec.BP*(1 + m_spec.P);
            int nth = m_spec.Q + m_spec.BQ*(1 + m_spec.Q);

            Matrix m = new Matrix(nc, npi + nth);
            // Columns are written one after another in storage, nc values each, so the storage is
            // taken to be column-major.
            double[] b = m.InternalStorage();
            
            double[] ts = new double[nc];

            // set the RHS of the regression
            Array.Copy(m_data, mxlag, ts, 0, nc);

            // set the AR data into the matrix
            for (int i = 1; i <= m_spec.P; i++)
            {
                Array.Copy(m_data, mxlag - i, b, pos, nc);
                pos += nc;
            }
            for (int ir = m_spec.Frequency; ir <= m_spec.Frequency*m_spec.BP; ir += m_spec.Frequency)
            {
                for (int i = 0; i <= m_spec.P; i++)
                {
                    Array.Copy(m_data, mxlag - ir - i, b, pos, nc);
                    pos += nc;
                }
            }

            // set the MA data into the matrix
            for (int i = 1; i <= m_spec.Q; i++)
            {
                Array.Copy(m_a, mxlag - i, b, pos, nc);
                pos += nc;
            }
            for (int ir = m_spec.Frequency; ir <= m_spec.Frequency*m_spec.BQ; ir += m_spec.Frequency)
            {
                for (int i = 0; i <= m_spec.Q; i++)
                {
                    Array.Copy(m_a, mxlag - ir - i, b, pos, nc);
                    pos += nc;
                }
            }

            // now calc

            try
            {
                Householder h = new Householder( /* dolocalcov */ false );
                h.Decompose(m);
                m_pi = h.Solve(ts);
                // The AR coefficients are negated into the sign convention used when the model is
                // filled in.
                for (int i = 0; i < npi; i++)
                    m_pi[i] = -m_pi[i];
            }
            catch (MatrixException)
            {
                m_ok = false;
                return;
            }
        }

        /// <summary>
        /// do the bias correction stage of the algorithm.
        /// </summary>
        private void biascorrection()
        {
            int n = m_data.Length;

            int npi = m_spec.P + m_spec.BP*(1 + m_spec.P);
            int nth = m_spec.Q + m_spec.BQ*(1 + m_spec.Q);

            double[] d = new double[n];
            double[] dd = new double[n];
            double[] a = new double[n];

            Matrix m = new Matrix( n, npi + nth );
            double[] b = m.InternalStorage();

            for (int t = 0; t < n; t++)
            {
                int col = 0;

                // accumulate the ar
                double xi = m_data[t];
                double residd = 0;
                double residf = 0;

                for (int i = 1; i <= m_spec.P; i++)
                {
                    if (t-i >= 0)
                    {
                        xi += m_pi[col]*m_data[t - i];
                        residd -= m_pi[col]*d[t - i];
                        // Column col, row t of the column-major matrix; rows with too few lags
                        // keep zero there.
                        b[t + n*col] = -d[t - i];
                    }
                    col++;
                }
                for (int ir = 1; ir <= m_spec.BP; ir++)
                {
                    int lag = ir*m_spec.Frequency;
                    if (t-lag >= 0)
                    {
                        xi += m_pi[col]*m_data[t - lag];
                        residd -= m_pi[col]*d[t - lag];
                        b[t + n*col] = -d[t - lag];
                    }
                    col++;
                    lag++;
                    for (int i2 = 0; i2 < m_spec.P; i2++)
                    {
                        if (t-lag >= 0)
                        {
                            xi += m_pi[col]*m_data[t - lag];
                            residd -= m_pi[col]*d[t - lag];
                            b[t + n*col] = -d[t - lag];
                        }
                        col++;
                        lag++;
                    }
                }

                // subtract the contribution of ma
                for (int i = 1; i <= m_spec.Q; i++)
                {
                    if (t-i >= 0)
                    {
                        xi -= m_pi[col]*a[t - i];
                        residf -= m_pi[col]*dd[t - i];
                        b[t + n*col] = dd[t - i];
                    }
                    col++;
                }
                for (int ir = 1; ir <= m_spec.BQ; ir++)
                {
                    int lag = ir*m_spec.Frequency;
                    if (t-lag >= 0)
                    {
                        xi -= m_pi[col]*a[t - lag];
                        residf -= m_pi[col]*dd[t - lag];
                        b[t + n*col] = dd[t - lag];
                    }
                    col++;
                    lag++;
                    for (int i2 = 0; i2 < m_spec.Q; i2++)
                    {
                        if (t-lag >= 0)
                        {
                            xi -= m_pi[col]*a[t - lag];
                            residf -= m_pi[col]*dd[t - lag];
                            b[t + n*col] = dd[t - lag];
                        }
                        col++;
                        lag++;
                    }
                }
                // A growing recursion makes the estimate fail instead of carrying huge values into
                // the regression.
                if (Math.Abs(xi) > g_overflow)
                {
                    m_ok = false;
                    return;
                }
                a[t] = xi;
                d[t] = residd + xi;
                dd[t] = residf + xi;
            }

            Householder h = new Householder( /*dolocalcov*/ false );
            try
            {
                h.Decompose(m);
                m_res = a;
                // The correction is the regression of the innovations on the derivative columns
                // and is added to the first-stage estimates.
                double[] corrs = h.Solve( a);
                for (int i = 0; i < corrs.Length; i++)
                    m_pi[i] += corrs[i];
            }
            catch( MatrixException )
            {
                m_ok = false;
            }
        }

        /// <summary>
        /// do the final stage of the algorithm
        /// when the model contains both ar and ma terms.
        /// </summary>
        private void finalcorrection()
        {
            // get the filtered data to remove ar effects
            double[] filt = m_model.AR.Filter(m_data);

            // create a hannan-rissanen to model the filtered data
            HannanRissanen n = new HannanRissanen();
            
            // no ar effects in the model
            SArmaSpecification newspec = new SArmaSpecification(Specification);
            // The sub-estimate has only MA terms, so it never calls finalcorrection again.
            newspec.P = 0;
            newspec.BP = 0;

            // estimate the ma on the filtered data
            n.Specification = newspec;
            n.Data = filt;

            if (!n.IsSuccessful)
            {
                m_ok = false;
                return;
            }

            // copy the ma results back to the original model
            for( int i=n.m_pi.Length-1, j=m_pi.Length-1; i >= 0; i--, j--)
                m_pi[j] = n.m_pi[i];

            updatemodel();
        }

        private static int g_maxnpi = 50;
        private static double g_overflow = 1.0E+10;
    }
}
