using System;
using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Maths.RealFunctions
{
    /// <summary>
    /// Brute-force minimizer for a function of a single parameter
    /// </summary>
    public class GridSearch : IRealFunctionMinimizer
    {
        #region Constructors

        /// <summary>
        /// Initializes search by setting the grid count to 10, the epsilon to 1E-7, and the domain to the [-1,1] segment
        /// </summary>
        public GridSearch()
            : base()
        {
        }
        #endregion
        #region Public properties
        /// <summary>
        /// Gets or sets the epsilon used to reach convergence
        /// </summary>
        public double ConvergenceCriterion
        {
            get { return m_eps; }
            set { m_eps = value; }
        }
        /// <summary>
        /// Run the grid search algorithm
        /// </summary>
        public bool Minimize(IRealFunction function, IRealFunctionInstance start)
        {
            Clear();
            // Only one-dimensional functions are handled. The bounds must be ordered and there
            // must be at least 3 grid points, or the search refuses to start.
            if (function.Domain.Dim != 1 || m_lbound >= m_ubound || m_ngrid < 3) return false;
            m_fn = function;
            m_a = m_lbound;
            m_b = m_ubound;
            // The loop stops once the bracket is no wider than m_deps or the spread of values on
            // the last grid is no larger than m_eps.
            while ((m_b - m_a) > m_deps && m_dfn > m_eps)
            {
                if (!Iterate()) return false;
            }
            return true;
        }
        private void Clear()
        {
            m_ftry = null;
            m_fn = null;
            m_dfn = Double.MaxValue;
        }

        /// <summary>
        /// The point that determines the minimum unless convergence was not satisfactory, when the bad value is the one at the boundary
        /// </summary>
        public IRealFunctionInstance Result
        {
            get { return m_ftry; }
        }
        /// <summary>
        /// The numerical Hessian at the minimum
        /// </summary>
        public Matrix Curvature
        {
            get
            {
                NumericalDerivatives nd = new NumericalDerivatives(m_fn, m_ftry, false);
                return nd.Hessian;
            }
        }
        /// <summary>
        /// Make a copy
        /// </summary>
        /// <returns></returns>
        public IRealFunctionMinimizer Exemplar()
        {
            GridSearch gs = new GridSearch();
            gs.m_eps = this.m_eps;
            gs.m_ngrid = this.m_ngrid;
            gs.m_lbound = this.m_lbound;
            gs.m_ubound = this.m_ubound;
            return gs;
        }
        /// <summary>
        /// Gets or sets the upper searching bound
        /// </summary>
        public double UBound
        {
            get { return m_ubound; }
            set { m_ubound = value; }
        }
        /// <summary>
        /// Gets or sets the lower searching bound
        /// </summary>
        public double LBound
        {
            get { return m_lbound; }
            set { m_lbound = value; }
        }
        /// <summary>
        /// Gets or sets the number of grid elements
        /// </summary>
        public int GridCount
        {
            get { return m_ngrid; }
            set { m_ngrid = value; }
        }
        #endregion

        #region private methods
        private bool Iterate()
        {
            int min_i = -1;
            double min = Double.MaxValue;
            double max = Double.MinValue;
            // The ngrid interior points split [a,b] evenly. For example, [-1,1] with 10 points
            // gives a step of 2/11.
            double d = (m_b - m_a) / (m_ngrid + 1);
            for (int i = 1; i <= m_ngrid; ++i)
            {
                double a = m_a + d * i;
                // Points where evaluation throws are skipped. The iteration fails only if every
                // point throws.
                try
                {
                    IRealFunctionInstance r = m_fn.Evaluate(new SingleParameter(a));
                    double v = r.Value;
                    if (v < min)
                    {
                        min_i = i;
                        min = v;
                        m_ftry = r;
                    }
                    if (v > max)
                    {
                        max = v;
                    }
                }
                catch { }
            }
            if (min_i == -1) return false;
            // The new bracket is the two grid steps around the best point, so each pass narrows
            // the width by a factor of (ngrid+1)/2.
            m_a = m_a + d * (min_i - 1);
            m_b = m_a + 2 * d;
            m_dfn = max - min;
            return true;
        }
        #endregion

        #region Private data members
        double m_a;
        double m_b;
        double m_dfn;
        IRealFunction m_fn;
        IRealFunctionInstance m_ftry;
        double m_eps = 1.0E-7;
        double m_deps = 1.0E-6;
        double m_lbound = -1;
        double m_ubound = 1;
        int m_ngrid = 10;
        #endregion
    }
}
