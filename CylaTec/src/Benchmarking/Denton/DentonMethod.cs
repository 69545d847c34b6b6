/*
 * Adjusts a fine-level series so that its aggregates match coarse-level data. Process starts from
 * the preliminary series z, or from zeros when z is empty. It then adds a correction computed from
 * the aggregation residuals through a Cholesky solve and the penalty's inverse matrix. Result and
 * Penalty read the state left by the last Process call, and both are cleared when it fails.
 */
using System;
using System.Collections.Generic;
using CylaTec.Maths.Matrices;
using CylaTec.Data;

namespace CylaTec.Benchmarking.Denton
{
    public class DentonMethod
    {
        private IPenaltyFunction m_fn;
        private ISummation m_sum;
        double[] m_x = null;
        double[] m_e = null;
        
        public DentonMethod(IPenaltyFunction function, ISummation sum)
        {
            m_fn = function;
            m_sum = sum;                    
        }

        /// <summary>
        /// Invoked the processing of the Denton method
        /// </summary>
        /// <param name="y">input data of the coarser level</param>
        /// <param name="z">input constraints of the finer level</param>
        /// <returns>true if it succeed</returns>
        public bool Process(RC y, RC z) 
        {
            try
            {
                m_e = null;
                m_x = null;
                // Rejects mismatched sizes: the penalty and the summation must share Dim, a
                // non-empty z must hold Dim values, and y must hold SDim values.
                if (m_sum == null || m_fn == null || m_fn.Dim != m_sum.Dim || (z.Length > 0 && m_fn.Dim != z.Length) || m_sum.SDim != y.Length)
                    return false;

                int dim = m_fn.Dim;
                m_x = new double[dim];
                m_e = new double[dim];
                double[] c = new double[y.Length];
                y.CopyTo(c, 0);

                int i;
                if (z.Length > 0)
                {
                    z.CopyTo(m_x, 0);
                    for (i = 0; i < c.Length; i++)
                    {
                        // Turns c into the residual of each coarse value after the aggregate Btz
                        // of the preliminary series is removed; with z empty, c stays equal to y.
                        c[i] -= m_sum.Btz(i, z);
                    }
                }

                Matrix bab = m_sum.BXB(m_fn);

                // Factors the matrix in place, so the triangular solves below work on its lower
                // factor rather than on the original values.
                SymmetricMatrix.LCholesky(bab);

                LowerTriangularMatrix.RSolve(bab, c);
                // Two triangular solves run on c in place and leave in it the multipliers for the
                // aggregation constraints.
                LowerTriangularMatrix.LSolve(bab, c);

                double[] de = new double[dim];

                RC cc = new RC(c);
                for (i = 0; i < dim; i++)
                {
                    // Maps the multipliers back to the fine level, one value per fine index.
                    de[i] = m_sum.Bx(i, cc);
                }

                int j;

                double s;
                for (i = 0; i < dim; i++)
                {
                    s = 0.0d;
                    for (j = 0; j < dim; j++)
                    {
                        // A zero multiplier adds nothing to the sum, so its InvA lookup is
                        // skipped.
                        if (de[j] != 0)
                            s += m_fn.InvA(i, j) * de[j];
                    }
                    m_e[i] = s;
                    // m_e keeps only the correction, so Penalty measures the change from z and not
                    // the final level.
                    m_x[i] += s;
                }

                return true;
            }
            catch
            {
                // Any exception clears both arrays, so Result becomes null and Penalty NaN.
                m_x = null;
                m_e = null;
                return false;
            }
        }

        public double[] Result
        {
            get
            {
                return m_x;
            }
        }

        public double Penalty 
        {
            get
            {
                if (m_e == null)
                    return double.NaN;

                return m_fn.Penalty(new RC(m_e));
            }
        }

    }
}
