/*
 * Fits an ordinary least-squares regression for a RegModel and stores its results in a
 * ConcentratedLikelihood. Process copies the model, solves the system with a Householder QR
 * decomposition, and records the residuals, their sum of squares and the coefficients with their
 * covariance. When the decomposition drops columns for rank deficiency, the coefficients and
 * covariance are widened back to the full column count. Model, Likelihood and Residuals only hold
 * results after Process has run.
 */
using CylaTec.Data;
using CylaTec.Eco.Likelihood;
using CylaTec.Maths.Matrices;

namespace CylaTec.Eco.Regression
{
    public class Ols 
    {
        /// <summary>
        /// Private copy of the model passed to Process; Residuals evaluates against it, not against
        /// the caller's instance.
        /// </summary>
        private RegModel m_model;
        private ConcentratedLikelihood m_ll;

        public Ols()
        {
        }

        /// <summary>
        /// Returns false when the model has no variables or the decomposition throws; with zero
        /// columns, Y itself is taken as the residual vector.
        /// </summary>
        public  bool Process(RegModel model)
        {
            m_model = new RegModel(model);
            m_ll = new ConcentratedLikelihood();
            Matrix X = model.Variables();
            if (X == null) return false;
            int nrow = X.RowsCount;
            int ncol = X.ColumnsCount;
            double[] Y = model.Y;
            if (ncol > 0)
            {
                // The true argument is passed to the Householder constructor; Rank and Unused are
                // read from it after Decompose.
                Householder decomp = new Householder(true);
                try
                {
                    decomp.Decompose(X);
                    // Only nrow - Rank residuals are returned by the QR least-squares solve, and
                    // only Rank coefficients are estimated.
                    double[] residuals = new double[nrow - decomp.Rank];
                    double[] b = new double[decomp.Rank];
                    decomp.LeastSquares(new CylaTec.Data.RC(Y), new RC(b),new RC(residuals));
                    m_ll.SetRes(residuals);
                    double res = 0;
                    for (int j = 0; j < residuals.Length; j++) res += residuals[j] * residuals[j];
                    // The coefficient covariance is variance·R⁻¹(R⁻¹)ᵀ; the variance divides the
                    // residual sum of squares by nrow, not by the degrees of freedom.
                    Matrix covB = UpperTriangularMatrix.Inverse(decomp.R);
                    double variance = (res / nrow);
                    Matrix covBc = SymmetricMatrix.XXt(covB);
                    covBc *= variance;
                    m_ll.Set(res, 0, nrow);
                    m_ll.SetRes(residuals);

                    // Unused lists the columns dropped for rank deficiency; the merge below
                    // assumes they are in ascending order.
                    int[] index = decomp.Unused;
                    if (index != null)
                    {
                        double[] b1 = new double[ncol];
                        Matrix V1 = new Matrix(ncol, ncol);
                        int k1 = 0, j1 = 0;
                        // Spreads the Rank estimates over all ncol positions, leaving zeros in
                        // dropped slots. For example, ncol=4 and Unused={1} give b1 = [b0, 0, b1,
                        // b2], and row and column 1 of V1 stay zero.
                        for (int i0 = 0; i0 < ncol; i0++)
                        {
                            if (j1 < index.Length && i0 == index[j1])
                            {
                                ++j1;
                                continue;
                            }
                            b1[i0] = b[k1];
                            int k2 = 0, l2 = 0;
                            // Fills only the lower triangle up to i0 and mirrors each entry, so V1
                            // stays symmetric.
                            for (int i2 = 0; i2 <= i0; i2++)
                            {
                                if (l2 < index.Length && i2 == index[l2])
                                {
                                    ++l2;
                                    continue;
                                }
                                double value = covBc[k1, k2];
                                V1[i0, i2] = value;
                                V1[i2, i0] = value;
                                ++k2;
                            }
                            ++k1;
                        }

                        b = b1;
                        covBc = V1;
                    }

                    m_ll.SetB(b, covBc, decomp.Rank);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
            {
                // No regressors: the residual sum of squares is simply ΣY².
                double res = 0;
                for (int j = 0; j < Y.Length; j++) res += Y[j] * Y[j];
                m_ll.SetRes(Y);
                m_ll.Set(res,0,nrow);
                return true;
            }
        }

        /// <summary>
        /// access to RegModel structure
        /// </summary>
        public RegModel Model
        {
            get { return m_model; }
        }
        /// <summary>
        /// values after regression
        /// </summary>
        public ConcentratedLikelihood Likelihood
        {
            get { return m_ll; }
        }

        /// <summary>
        /// Recomputes residuals from the stored model copy and the coefficients kept in the
        /// likelihood; Process must have run first, or the fields are null.
        /// </summary>
        public double[] Residuals() 
        {
            return m_model.CalcRes(m_ll.B);
        }
    }
}
