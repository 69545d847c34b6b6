using System;

namespace CylaTec.Maths.RealFunctions.MinPack
{
    /// <summary>
    /// Levenberg-Marquardt least squares estimator (MINPACK lmder algorithm: trust region,
    /// QR decomposition with column pivoting of the weighted jacobian, and determination of the
    /// Levenberg-Marquardt parameter by More's method).
    /// The jacobian (row-major, rows x cols) and the residuals come from AbstractEstimator.
    /// </summary>
    public class LevenbergMarquardtEstimator : AbstractEstimator
    {
        private int m_solvedCols;
        private double[] m_diagR;
        private double[] m_jacNorm;
        private double[] m_beta;
        private int[] m_permutation;
        private int m_rank;
        private double m_lmPar;
        private double[] m_lmDir;

        private double m_initialStepBoundFactor = 100.0;
        private double m_costRelativeTolerance = 1.0e-10;
        private double m_parRelativeTolerance = 1.0e-10;
        private double m_orthoTolerance = 1.0e-10;

        private const double EPS = 2.2204e-16;
        private const double MIN = 2.2251e-308;

        public LevenbergMarquardtEstimator()
        {
            MaxCostEval = 1000;
        }

        /// <summary>
        /// Relative tolerance on the reduction of the cost (sum of squares) used to stop.
        /// </summary>
        public double CostRelativeTolerance
        {
            get { return m_costRelativeTolerance; }
            set { m_costRelativeTolerance = value; }
        }

        public override void Estimate(IEstimationProblem problem)
        {
            InitializeEstimate(problem);

            int rows = m_rows, cols = m_cols;
            m_solvedCols = Math.Min(rows, cols);
            m_diagR = new double[cols];
            m_jacNorm = new double[cols];
            m_beta = new double[cols];
            m_permutation = new int[cols];
            m_lmDir = new double[cols];

            double delta = 0, xNorm = 0;
            double[] diag = new double[cols];
            double[] oldX = new double[cols];
            double[] oldRes = new double[rows];
            double[] work1 = new double[cols];
            double[] work2 = new double[cols];
            double[] work3 = new double[cols];

            // evaluate the function at the starting point and calculate its norm
            UpdateResidualsAndCost();

            m_lmPar = 0;
            bool firstIteration = true;
            while (true)
            {
                // QR decomposition of the jacobian
                UpdateJacobian();
                qrDecomposition();

                // residuals <- Q'.residuals
                qTy(m_residuals);

                // the jacobian now contains R, with its diagonal
                for (int k = 0; k < m_solvedCols; ++k)
                {
                    int pk = m_permutation[k];
                    m_jacobian[k * cols + pk] = m_diagR[pk];
                }

                if (firstIteration)
                {
                    // scale the variables according to the norms of the columns of the
                    // initial jacobian
                    xNorm = 0;
                    for (int k = 0; k < cols; ++k)
                    {
                        double dk = m_jacNorm[k];
                        if (dk == 0)
                            dk = 1.0;
                        double xk = dk * m_problem.GetUnboundParameterEstimate(k);
                        xNorm += xk * xk;
                        diag[k] = dk;
                    }
                    xNorm = Math.Sqrt(xNorm);

                    // initial step bound
                    delta = (xNorm == 0) ? m_initialStepBoundFactor : (m_initialStepBoundFactor * xNorm);
                }

                // orthogonality between the residuals and the columns of the jacobian
                double maxCosine = 0;
                if (m_cost != 0)
                {
                    for (int j = 0; j < m_solvedCols; ++j)
                    {
                        int pj = m_permutation[j];
                        double s = m_jacNorm[pj];
                        if (s != 0)
                        {
                            double sum = 0;
                            for (int i = 0, index = pj; i <= j; ++i, index += cols)
                                sum += m_jacobian[index] * m_residuals[i];
                            maxCosine = Math.Max(maxCosine, Math.Abs(sum) / (s * m_cost));
                        }
                    }
                }
                if (maxCosine <= m_orthoTolerance)
                    return;

                // rescale if necessary
                for (int j = 0; j < cols; ++j)
                    diag[j] = Math.Max(diag[j], m_jacNorm[j]);

                // inner loop
                for (double ratio = 0; ratio < 1.0e-4; )
                {
                    // save the state
                    for (int j = 0; j < m_solvedCols; ++j)
                    {
                        int pj = m_permutation[j];
                        oldX[pj] = m_problem.GetUnboundParameterEstimate(pj);
                    }
                    double previousCost = m_cost;
                    double[] tmpVec = m_residuals;
                    m_residuals = oldRes;
                    oldRes = tmpVec;

                    // Levenberg-Marquardt parameter and direction
                    determineLMParameter(oldRes, delta, diag, work1, work2, work3);

                    // new point and norm of the evolution direction
                    double lmNorm = 0;
                    for (int j = 0; j < m_solvedCols; ++j)
                    {
                        int pj = m_permutation[j];
                        m_lmDir[pj] = -m_lmDir[pj];
                        m_problem.SetUnboundParameterEstimate(pj, oldX[pj] + m_lmDir[pj]);
                        double s = diag[pj] * m_lmDir[pj];
                        lmNorm += s * s;
                    }
                    lmNorm = Math.Sqrt(lmNorm);

                    // on the first iteration, adjust the initial step bound
                    if (firstIteration)
                        delta = Math.Min(delta, lmNorm);

                    // evaluate the function at x + p
                    UpdateResidualsAndCost();

                    // scaled actual reduction
                    double actRed = -1.0;
                    if (0.1 * m_cost < previousCost)
                    {
                        double r = m_cost / previousCost;
                        actRed = 1.0 - r * r;
                    }

                    // scaled predicted reduction and scaled directional derivative
                    for (int j = 0; j < m_solvedCols; ++j)
                    {
                        int pj = m_permutation[j];
                        double dirJ = m_lmDir[pj];
                        work1[j] = 0;
                        for (int i = 0, index = pj; i <= j; ++i, index += cols)
                            work1[i] += m_jacobian[index] * dirJ;
                    }
                    double coeff1 = 0;
                    for (int j = 0; j < m_solvedCols; ++j)
                        coeff1 += work1[j] * work1[j];
                    double pc2 = previousCost * previousCost;
                    coeff1 = coeff1 / pc2;
                    double coeff2 = m_lmPar * lmNorm * lmNorm / pc2;
                    double preRed = coeff1 + 2 * coeff2;
                    double dirDer = -(coeff1 + coeff2);

                    // ratio of the actual to the predicted reduction
                    ratio = (preRed == 0) ? 0 : (actRed / preRed);

                    // update the step bound
                    if (ratio <= 0.25)
                    {
                        double tmp = (actRed < 0) ? (0.5 * dirDer / (dirDer + 0.5 * actRed)) : 0.5;
                        if ((0.1 * m_cost >= previousCost) || (tmp < 0.1))
                            tmp = 0.1;
                        delta = tmp * Math.Min(delta, 10.0 * lmNorm);
                        m_lmPar /= tmp;
                    }
                    else if ((m_lmPar == 0) || (ratio >= 0.75))
                    {
                        delta = 2 * lmNorm;
                        m_lmPar *= 0.5;
                    }

                    if (ratio >= 1.0e-4)
                    {
                        // successful iteration, update the norm
                        firstIteration = false;
                        xNorm = 0;
                        for (int k = 0; k < cols; ++k)
                        {
                            double xK = diag[k] * m_problem.GetUnboundParameterEstimate(k);
                            xNorm += xK * xK;
                        }
                        xNorm = Math.Sqrt(xNorm);
                    }
                    else
                    {
                        // failed iteration, reset the previous values
                        m_cost = previousCost;
                        for (int j = 0; j < m_solvedCols; ++j)
                        {
                            int pj = m_permutation[j];
                            m_problem.SetUnboundParameterEstimate(pj, oldX[pj]);
                        }
                        tmpVec = m_residuals;
                        m_residuals = oldRes;
                        oldRes = tmpVec;
                    }

                    // convergence tests
                    if (((Math.Abs(actRed) <= m_costRelativeTolerance) && (preRed <= m_costRelativeTolerance) && (ratio <= 2.0))
                        || (delta <= m_parRelativeTolerance * xNorm))
                        return;

                    // tests for termination and stringent tolerances
                    if ((Math.Abs(actRed) <= EPS) && (preRed <= EPS) && (ratio <= 2.0))
                        throw new FunctionException("cost relative tolerance is too small, no further reduction in the sum of squares is possible");
                    else if (delta <= EPS * xNorm)
                        throw new FunctionException("parameters relative tolerance is too small, no further improvement in the approximate solution is possible");
                    else if (maxCosine <= EPS)
                        throw new FunctionException("orthogonality tolerance is too small, solution is orthogonal to the jacobian");
                }
            }
        }

        /// <summary>
        /// Determines the Levenberg-Marquardt parameter (More's algorithm) and the corresponding
        /// direction (in m_lmDir). qy holds Q'.residuals.
        /// </summary>
        private void determineLMParameter(double[] qy, double delta, double[] diag,
            double[] work1, double[] work2, double[] work3)
        {
            int cols = m_cols;

            // Gauss-Newton direction; if the jacobian is rank-deficient, a least squares
            // solution
            for (int j = 0; j < m_rank; ++j)
                m_lmDir[m_permutation[j]] = qy[j];
            for (int j = m_rank; j < cols; ++j)
                m_lmDir[m_permutation[j]] = 0;
            for (int k = m_rank - 1; k >= 0; --k)
            {
                int pk = m_permutation[k];
                double ypk = m_lmDir[pk] / m_diagR[pk];
                for (int i = 0, index = pk; i < k; ++i, index += cols)
                    m_lmDir[m_permutation[i]] -= ypk * m_jacobian[index];
                m_lmDir[pk] = ypk;
            }

            // evaluate the function at the origin, and test for acceptance of the Gauss-Newton
            // direction
            double dxNorm = 0;
            for (int j = 0; j < m_solvedCols; ++j)
            {
                int pj = m_permutation[j];
                double s = diag[pj] * m_lmDir[pj];
                work1[pj] = s;
                dxNorm += s * s;
            }
            dxNorm = Math.Sqrt(dxNorm);
            double fp = dxNorm - delta;
            if (fp <= 0.1 * delta)
            {
                m_lmPar = 0;
                return;
            }

            // if the jacobian is not rank deficient, the Newton step provides a lower bound,
            // parl, for the zero of the function, otherwise this bound is 0
            double sum2, parl = 0;
            if (m_rank == m_solvedCols)
            {
                for (int j = 0; j < m_solvedCols; ++j)
                {
                    int pj = m_permutation[j];
                    work1[pj] *= diag[pj] / dxNorm;
                }
                sum2 = 0;
                for (int j = 0; j < m_solvedCols; ++j)
                {
                    int pj = m_permutation[j];
                    double sum = 0;
                    for (int i = 0, index = pj; i < j; ++i, index += cols)
                        sum += m_jacobian[index] * work1[m_permutation[i]];
                    double s = (work1[pj] - sum) / m_diagR[pj];
                    work1[pj] = s;
                    sum2 += s * s;
                }
                parl = fp / (delta * sum2);
            }

            // upper bound, paru, for the zero of the function
            sum2 = 0;
            for (int j = 0; j < m_solvedCols; ++j)
            {
                int pj = m_permutation[j];
                double sum = 0;
                for (int i = 0, index = pj; i <= j; ++i, index += cols)
                    sum += m_jacobian[index] * qy[i];
                sum /= diag[pj];
                sum2 += sum * sum;
            }
            double gNorm = Math.Sqrt(sum2);
            double paru = gNorm / delta;
            if (paru == 0)
                paru = MIN / Math.Min(delta, 0.1);

            // if the input par lies outside of the interval (parl,paru), set par to the closer
            // endpoint
            m_lmPar = Math.Min(paru, Math.Max(m_lmPar, parl));
            if (m_lmPar == 0)
                m_lmPar = gNorm / dxNorm;

            for (int countdown = 10; countdown >= 0; --countdown)
            {
                // evaluate the function at the current value of lmPar
                if (m_lmPar == 0)
                    m_lmPar = Math.Max(MIN, 0.001 * paru);
                double sPar = Math.Sqrt(m_lmPar);
                for (int j = 0; j < m_solvedCols; ++j)
                {
                    int pj = m_permutation[j];
                    work1[pj] = sPar * diag[pj];
                }
                determineLMDirection(qy, work1, work2, work3);

                dxNorm = 0;
                for (int j = 0; j < m_solvedCols; ++j)
                {
                    int pj = m_permutation[j];
                    double s = diag[pj] * m_lmDir[pj];
                    work3[pj] = s;
                    dxNorm += s * s;
                }
                dxNorm = Math.Sqrt(dxNorm);
                double previousFP = fp;
                fp = dxNorm - delta;

                // if the function is small enough, accept the current value of lmPar
                if ((Math.Abs(fp) <= 0.1 * delta) || ((parl == 0) && (fp <= previousFP) && (previousFP < 0)))
                    return;

                // Newton correction
                for (int j = 0; j < m_solvedCols; ++j)
                {
                    int pj = m_permutation[j];
                    work1[pj] = work3[pj] * diag[pj] / dxNorm;
                }
                for (int j = 0; j < m_solvedCols; ++j)
                {
                    int pj = m_permutation[j];
                    work1[pj] /= work2[j];
                    double tmp = work1[pj];
                    for (int i = j + 1; i < m_solvedCols; ++i)
                        work1[m_permutation[i]] -= m_jacobian[i * cols + pj] * tmp;
                }
                sum2 = 0;
                for (int j = 0; j < m_solvedCols; ++j)
                {
                    double s = work1[m_permutation[j]];
                    sum2 += s * s;
                }
                double correction = fp / (delta * sum2);

                // depending on the sign of the function, update parl or paru
                if (fp > 0)
                    parl = Math.Max(parl, m_lmPar);
                else if (fp < 0)
                    paru = Math.Min(paru, m_lmPar);

                // improved estimate for lmPar
                m_lmPar = Math.Max(parl, m_lmPar + correction);
            }
        }

        /// <summary>
        /// Solves the least squares problem (J; sqrt(par).D) x = (res; 0), using the QR
        /// decomposition of J, by Givens rotations. The result is in m_lmDir, the diagonal of
        /// the triangular factor in lmDiag.
        /// </summary>
        private void determineLMDirection(double[] qy, double[] diag, double[] lmDiag, double[] work)
        {
            int cols = m_cols;

            // copy R and Q'y to preserve input and initialize s; the diagonal elements of R are
            // saved in lmDir
            for (int j = 0; j < m_solvedCols; ++j)
            {
                int pj = m_permutation[j];
                for (int i = j + 1; i < m_solvedCols; ++i)
                    m_jacobian[i * cols + pj] = m_jacobian[j * cols + m_permutation[i]];
                m_lmDir[j] = m_diagR[pj];
                work[j] = qy[j];
            }

            // eliminate the diagonal matrix d using Givens rotations
            for (int j = 0; j < m_solvedCols; ++j)
            {
                int pj = m_permutation[j];
                double dpj = diag[pj];
                if (dpj != 0)
                {
                    for (int i = j + 1; i < lmDiag.Length; ++i)
                        lmDiag[i] = 0;
                }
                lmDiag[j] = dpj;

                double qtbpj = 0;
                for (int k = j; k < m_solvedCols; ++k)
                {
                    int pk = m_permutation[k];

                    // Givens rotation which eliminates the appropriate element in the current
                    // row of d
                    if (lmDiag[k] != 0)
                    {
                        double sin, cos;
                        double rkk = m_jacobian[k * cols + pk];
                        if (Math.Abs(rkk) < Math.Abs(lmDiag[k]))
                        {
                            double cotan = rkk / lmDiag[k];
                            sin = 1.0 / Math.Sqrt(1.0 + cotan * cotan);
                            cos = sin * cotan;
                        }
                        else
                        {
                            double tan = lmDiag[k] / rkk;
                            cos = 1.0 / Math.Sqrt(1.0 + tan * tan);
                            sin = cos * tan;
                        }

                        // modified diagonal element of R and modified element of (Q'y,0)
                        m_jacobian[k * cols + pk] = cos * rkk + sin * lmDiag[k];
                        double temp = cos * work[k] + sin * qtbpj;
                        qtbpj = -sin * work[k] + cos * qtbpj;
                        work[k] = temp;

                        // accumulate the transformation in the row of s
                        for (int i = k + 1; i < m_solvedCols; ++i)
                        {
                            double rik = m_jacobian[i * cols + pk];
                            double temp2 = cos * rik + sin * lmDiag[i];
                            lmDiag[i] = -sin * rik + cos * lmDiag[i];
                            m_jacobian[i * cols + pk] = temp2;
                        }
                    }
                }

                // store the diagonal element of s and restore the diagonal element of R
                int index = j * cols + m_permutation[j];
                lmDiag[j] = m_jacobian[index];
                m_jacobian[index] = m_lmDir[j];
            }

            // solve the triangular system for z; if it is singular, a least squares solution
            int nSing = m_solvedCols;
            for (int j = 0; j < m_solvedCols; ++j)
            {
                if ((lmDiag[j] == 0) && (nSing == m_solvedCols))
                    nSing = j;
                if (nSing < m_solvedCols)
                    work[j] = 0;
            }
            if (nSing > 0)
            {
                for (int j = nSing - 1; j >= 0; --j)
                {
                    int pj = m_permutation[j];
                    double sum = 0;
                    for (int i = j + 1; i < nSing; ++i)
                        sum += m_jacobian[i * cols + pj] * work[i];
                    work[j] = (work[j] - sum) / lmDiag[j];
                }
            }

            // permute the components of z back to the components of lmDir
            for (int j = 0; j < m_lmDir.Length; ++j)
                m_lmDir[m_permutation[j]] = work[j];
        }

        /// <summary>
        /// QR decomposition of the jacobian with column pivoting (Householder). On exit the
        /// upper part of the jacobian holds R (without its diagonal, in m_diagR), the lower part
        /// the Householder vectors.
        /// </summary>
        private void qrDecomposition()
        {
            int cols = m_cols;
            int length = m_jacobian.Length;

            for (int k = 0; k < cols; ++k)
            {
                m_permutation[k] = k;
                double norm2 = 0;
                for (int index = k; index < length; index += cols)
                {
                    double akk = m_jacobian[index];
                    norm2 += akk * akk;
                }
                m_jacNorm[k] = Math.Sqrt(norm2);
            }

            for (int k = 0; k < cols; ++k)
            {
                // column with the greatest norm on active components
                int nextColumn = -1;
                double ak2 = Double.NegativeInfinity;
                for (int i = k; i < cols; ++i)
                {
                    double norm2 = 0;
                    int iDiag = k * cols + m_permutation[i];
                    for (int index = iDiag; index < length; index += cols)
                    {
                        double aki = m_jacobian[index];
                        norm2 += aki * aki;
                    }
                    if (Double.IsInfinity(norm2) || Double.IsNaN(norm2))
                        throw new FunctionException("unable to perform Q.R decomposition on the jacobian matrix");
                    if (norm2 > ak2)
                    {
                        nextColumn = i;
                        ak2 = norm2;
                    }
                }
                if (ak2 == 0)
                {
                    m_rank = k;
                    return;
                }
                int pk = m_permutation[nextColumn];
                m_permutation[nextColumn] = m_permutation[k];
                m_permutation[k] = pk;

                // alpha such that Hk.u = alpha ek
                int kDiag = k * cols + pk;
                double akk = m_jacobian[kDiag];
                double alpha = (akk > 0) ? -Math.Sqrt(ak2) : Math.Sqrt(ak2);
                double betak = 1.0 / (ak2 - akk * alpha);
                m_beta[pk] = betak;

                // transform the current column
                m_diagR[pk] = alpha;
                m_jacobian[kDiag] -= alpha;

                // transform the remaining columns
                for (int dk = cols - 1 - k; dk > 0; --dk)
                {
                    int dkp = m_permutation[k + dk] - pk;
                    double gamma = 0;
                    for (int index = kDiag; index < length; index += cols)
                        gamma += m_jacobian[index] * m_jacobian[index + dkp];
                    gamma *= betak;
                    for (int index = kDiag; index < length; index += cols)
                        m_jacobian[index + dkp] -= gamma * m_jacobian[index];
                }
            }

            m_rank = m_solvedCols;
        }

        /// <summary>
        /// y = Q'.y, using the Householder vectors of the decomposition.
        /// </summary>
        private void qTy(double[] y)
        {
            int cols = m_cols;
            for (int k = 0; k < m_rank; ++k)
            {
                int pk = m_permutation[k];
                int kDiag = k * cols + pk;
                double gamma = 0;
                for (int i = k, index = kDiag; i < m_rows; ++i, index += cols)
                    gamma += m_jacobian[index] * y[i];
                gamma *= m_beta[pk];
                for (int i = k, index = kDiag; i < m_rows; ++i, index += cols)
                    y[i] -= gamma * m_jacobian[index];
            }
        }
    }
}
