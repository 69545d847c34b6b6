/*
 * Holds a Gaussian log-likelihood with d diffuse elements and the scale concentrated out, together
 * with the statistics derived from it; the subclass adds estimated coefficients and their
 * covariance. Set fills the core values and SetRes stores the residuals. Rescale adjusts all of
 * them together for data divided by a factor.
 */
using System;
using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Eco.Likelihood
{
    public class DiffuseLikelihood : ILikelihood
    {
        private double m_ll;
        private double m_ssqerr;
        private double m_ldet;
        private double m_lddet;
        private int m_n;
        private int m_d;
        private double[] m_res;

        public DiffuseLikelihood()
        {
        }

        public double LogLikelihood { get { return m_ll; } }
        /// <summary>
        /// The exponential of the summed log-determinant terms averaged over the n − d effective
        /// observations.
        /// </summary>
        public double Factor { get { return Math.Exp((m_ldet + m_lddet) / (m_n - m_d)); } }
        /// <summary>
        /// Sigma returns ssqerr / (n − d) and Ser returns its square root; both need n &gt; d.
        /// </summary>
        public double Sigma { get { return m_ssqerr / (m_n - m_d); } }
        public double SsqErr { get { return m_ssqerr; } }
        public double Ser { get { return Math.Sqrt(m_ssqerr / (m_n - m_d)); } }
        public int N { get { return m_n; } }
        public int D { get { return m_d; } }

        public double[] Residuals { get { return m_res; } }

        /// <summary>
        /// Leaves the object as Set would with ssqerr / factor²: the term
        /// −0.5·(n−d)·log(ssqerr/(n−d)) rises by (n−d)·log(factor). The determinant terms are
        /// unchanged. A factor of 1 returns early.
        /// </summary>
        public void Rescale(double factor)
        {
            if (factor == 1.0)
            {
                return;
            }
            m_ssqerr /= (factor * factor);
            m_ll += (m_n - m_d) * Math.Log(factor);
            if (m_res != null)
            {
                for (int i = 0; i < m_res.Length; i++)
                {
                    m_res[i] /= factor;
                }
            }
        }

        /// <summary>
        /// The penalty counts n − d effective observations. With n = 120, d = 12 and nparams = 3 it
        /// is 3·ln 108 ≈ 14.05.
        /// </summary>
        public double BIC(int nparams)
        {
            return -2.0 * m_ll + nparams * Math.Log(m_n - m_d);
        }

        public double AIC(int nparams)
        {
            return -2.0 * m_ll + 2 * nparams;
        }

        public void Set(double ssqerr, double ldet, double lddet, int n, int d)
        {
            // The variance is replaced by its estimate ssqerr / (n − d), so the quadratic term
            // reduces to n − d and appears as the 1.0 inside the bracket. A finite result needs n
            // > d and ssqerr > 0.
            m_ll = -0.5 * (n * Math.Log(2.0 * Math.PI) + (n - d) * (1.0 + Math.Log(ssqerr / (n - d))) + ldet + lddet);
            m_ssqerr = ssqerr;
            m_ldet = ldet;
            m_lddet = lddet;
            m_n = n;
            m_d = d;
        }

        public void SetRes(double[] res)
        {
            if (res != null)
            {
                // Cloned, so later Rescale calls do not alter the caller's array.
                m_res = (double[])res.Clone();
            }
            else
            {
                m_res = null;
            }
        }

        /// <summary>
        /// Resets the scalar fields only; m_res keeps its array.
        /// </summary>
        public virtual void Clear()
        {
            m_ll = 0.0;
            m_ssqerr = 0.0;
            m_ldet = 0.0;
            m_lddet = 0.0;
            m_n = 0;
            m_d = 0;
        }

    }

    public class DiffuseConcentratedLikelihood : DiffuseLikelihood
    {
        private double[] m_b;
        private Matrix m_bvar;
        private int m_nx;

        /// <summary>
        /// b is cloned and bvar is passed to a new Matrix. B, BVar, BSer and TStats read these
        /// fields, so this must be called before them.
        /// </summary>
        public void SetB(double[] b, Matrix bvar, int nx)
        {
            m_b = (double[])b.Clone();
            m_bvar = new Matrix(bvar);
            m_nx = nx;
        }
        public double[] B
        {
            get { return m_b; }
        }
        public Matrix BVar()
        {
            return new Matrix(m_bvar);
        }

        /// <summary>
        /// The unbiased form scales the covariance by (n−d)/(n−d−Nx−hpcount). With n − d = 87, Nx =
        /// 3 and hpcount = 4 that is 87/80 = 1.0875. BSer and TStats apply the same factor.
        /// </summary>
        public Matrix BVar(bool unbiased, int hpcount)
        {
            if (unbiased)
            {
                double n = this.N - this.D;
                double factor = n / (n - this.Nx - hpcount);
                return m_bvar * factor;
            }
            else
            {
                return new Matrix(m_bvar);
            }
        }

        public double BSer(int idx, bool unbiased, int hpcount)
        {
            if (unbiased)
            {
                double n = this.N - this.D;
                double factor = n / (n - this.Nx - hpcount);
                return Math.Sqrt(m_bvar[idx,idx] * factor);
            }
            else
            {
                return Math.Sqrt(m_bvar[idx,idx]);
            }
        }

        public double[] TStats()
        {
            return TStats(false, 0);
        }

        public double[] TStats(bool unbiased, int hpcount)
        {
            double factor = 1.0;
            if (unbiased)
            {
                double n = this.N - this.D;
                factor = n / (n - this.Nx - hpcount);
            }
            
            RC diag = m_bvar.Diagonal();
            double[] z = new double[diag.Length];
            for (int i = 0; i < z.Length; i++)
            {
                // Each coefficient is divided by its standard error; the number of results follows
                // the diagonal of m_bvar.
                z[i] = m_b[i] / Math.Sqrt(factor*diag[i]);
            }

            return z;
        }

        public int Nx { get { return m_nx; } }

        /// <summary>
        /// Covers data where y was divided by yfactor and regressor i by xfactor[i]. b[i] is scaled
        /// by xfactor[i]/yfactor, and covariance entry (i, j) by the product of the two ratios.
        /// Unlike the base Rescale, this part runs even when yfactor is 1.
        /// </summary>
        public void Rescale(double yfactor, double[] xfactor)
        {
            Rescale(yfactor);
            if (m_b != null && xfactor != null)
            {
                for (int i = 0; i < m_b.Length; i++)
                {
                    double factor = xfactor[i] / yfactor;
                    m_b[i] *= factor;
                    for (int j = 0; j < i; j++)
                    {
                        double f = factor * xfactor[j] / yfactor;
                        m_bvar.Mul(i, j, f);
                        m_bvar.Mul(j, i, f);
                    }
                    m_bvar.Mul(i, i, factor * factor);
                }
            }
        }
    }
}
