/*
 * Provides the shared bookkeeping for least-squares estimators. InitializeEstimate binds a problem
 * and sizes the buffers, then a subclass's Estimate calls UpdateResidualsAndCost and
 * UpdateJacobian, which read the problem's residuals, weights and partial derivatives into
 * weighted arrays. The Jacobian is one flat row-major array of rows times cols, with row i holding
 * measurement i. Curvature and Covariance build the product of the transposed Jacobian with itself
 * and its inverse. GuessParametersErrors scales the covariance diagonal by the reduced chi-square
 * to give one error per unbound parameter.
 */
using System;
using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Maths.RealFunctions.MinPack
{
    public abstract class AbstractEstimator : IEstimator
    {
        protected IEstimationProblem m_problem;
        protected double[] m_jacobian;
        protected int m_cols;
        protected int m_rows;
        protected double[] m_residuals;
        protected double m_cost;
        /// <summary>
        /// Upper bound on the cost-evaluation counter; with the default of zero the first
        /// UpdateResidualsAndCost call throws.
        /// </summary>
        private int m_maxCostEval;
        private int m_costEvaluations;
        private int m_jacobianEvaluations;

        public abstract void Estimate(IEstimationProblem problem);

        public int MaxCostEval
        {
            get { return m_maxCostEval; }
            set { m_maxCostEval = value; }
        }

        public int CostEvaluations
        {
            get { return m_costEvaluations; }
        }

        public int JacobianEvaluations
        {
            get { return m_jacobianEvaluations; }
        }

        /// <summary>
        /// Clears the flat Jacobian, then puts element (i, j) at index i*m_cols + j as minus the
        /// square root of weight i times the partial derivative of measurement i on parameter j.
        /// Requires InitializeEstimate first, so that the buffer and the problem are set.
        /// </summary>
        protected void UpdateJacobian()
        {
            IncrementJacobianEvaluationsCounter();
            for (int i = 0; i < m_jacobian.Length; ++i)
            {
                m_jacobian[i] = 0.0;
            }

            for (int i = 0, index = 0; i < m_rows; i++)
            {
                double factor = -Math.Sqrt(m_problem.GetMeasurementWheight(i));
                for (int j = 0; j < m_cols; j++)
                {
                    m_jacobian[index++] = factor * m_problem.GetMeasurementParialDerivative(i, j);
                }
            }
        }

        protected void IncrementJacobianEvaluationsCounter()
        {
            m_jacobianEvaluations++;
        }

        protected void UpdateResidualsAndCost()
        {
            // The counter is incremented before the test, so with MaxCostEval 3 the fourth call
            // throws and leaves the previous residuals and cost untouched.
            if (++m_costEvaluations > m_maxCostEval)
            {
                throw new FunctionException("maximal number of evaluations exceeded");
            }

            m_cost = 0;

            // Each residual is scaled by the square root of its weight, and the cost accumulates
            // w*r*r; weight 4 and residual 3 store 6 and add 36. The final cost is the square root
            // of the sum, the norm of the weighted residual vector.
            for (int i = 0, index = 0; i < m_rows; index += m_cols)
            {
                double residual = m_problem.GetResidual(i);
                double weigth = m_problem.GetMeasurementWheight(i);
                m_residuals[i] = Math.Sqrt(weigth) * residual;
                m_cost += weigth * residual * residual;
                ++i;
            }
            m_cost = Math.Sqrt(m_cost);
        }

        /// <summary>
        /// Weighted root mean square, read straight from the problem rather than from the cached
        /// residuals; residuals 1 and 3 with unit weights give sqrt(10/2), about 2.24.
        /// </summary>
        public double RMS(IEstimationProblem problem)
        {
            int n = problem.MeasurementsCount;
            double sum = 0;
            for (int i = 0; i < n; i++)
            {
                double r = problem.GetResidual(i);
                sum += problem.GetMeasurementWheight(i) * r * r;
            }
            return Math.Sqrt(sum / n);
        }

        /// <summary>
        /// Sums r*r/w over all measurements, with no square root or normalization.
        /// </summary>
        public double ChiSquare(IEstimationProblem problem)
        {
            int n = problem.MeasurementsCount;
            double sum = 0;
            for (int i = 0; i < n; i++)
            {
                double r = problem.GetResidual(i);
                sum += r * r / problem.GetMeasurementWheight(i);
            }
            return sum;
        }
        public Matrix Curvature(IEstimationProblem problem)
        {

            // Recomputes the Jacobian from m_problem, the problem bound by InitializeEstimate, and
            // counts as one Jacobian evaluation.
            UpdateJacobian();

            int n = problem.MeasurementsCount;
            int m = m_cols;
            int lm = m * n;

            // extract the upper triangular matrix
            Matrix curvature = new Matrix(m, m);
            for (int i = 0; i < m; ++i)
            {
                for (int j = i; j < m; ++j)
                {
                    double sum = 0;
                    // k steps through the row starts 0, m, 2m and so on, so the sum is the dot
                    // product of Jacobian columns i and j. Each pair is computed once and written
                    // to both (i, j) and (j, i).
                    for (int k = 0; k < lm; k += m)
                    {
                        sum += m_jacobian[k + i] * m_jacobian[k + j];
                    }
                    curvature[i, j] = sum;
                    curvature[j, i] = sum;
                }
            }

            return curvature;
        }
        /// <summary>
        /// Returns null instead of throwing when the symmetric inversion raises a MatrixException,
        /// for example on a singular curvature matrix.
        /// </summary>
        public Matrix Covariance(IEstimationProblem problem)
        {
            Matrix covariance = null;
            Matrix m = Curvature(problem);
            try
            {
                covariance = SymmetricMatrix.Inverse(m);
            }
            catch (MatrixException)
            {
                return null;
            }

            return covariance;
        }

        public double[] GuessParametersErrors(IEstimationProblem problem)
        {
            int n = problem.MeasurementsCount;
            int m = problem.UnboundParametersCount;

            // At least one degree of freedom is required, because n - m divides the chi-square
            // below.
            if (n <= m)
            {
                throw new FunctionException("no degrees of freedom");
            }
            double[] errors = new double[m];
            // With chi-square 8, n = 6 and m = 2, c = sqrt(8/4), about 1.41. Each error is that
            // factor times the square root of the matching covariance diagonal entry.
            double c = Math.Sqrt(ChiSquare(problem) / (n - m));
            Matrix covariance = Covariance(problem);
            if (covariance == null)
            {
                throw new FunctionException("unable to compute covariances: singular problem");
            }
            RC diagonal = covariance.Diagonal();
            for (int i = 0; i < errors.Length; i++)
            {
                errors[i] = Math.Sqrt(diagonal[i]) * c;
            }
            return errors;
        }

        /// <summary>
        /// Must run before the update methods. It resets both counters, binds the problem, and
        /// allocates a rows*cols Jacobian and a rows-long residual array; the cost stays positive
        /// infinity until the first UpdateResidualsAndCost.
        /// </summary>
        protected void InitializeEstimate(IEstimationProblem problem)
        {
            m_costEvaluations = 0;
            m_jacobianEvaluations = 0;

            m_problem = problem;
            m_rows = m_problem.MeasurementsCount;
            m_cols = m_problem.UnboundParametersCount;

            m_jacobian = new double[m_rows * m_cols];
            m_residuals = new double[m_rows];
            m_cost = Double.PositiveInfinity;
        }
    }
}
