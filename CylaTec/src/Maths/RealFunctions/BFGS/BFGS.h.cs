using System;
using System.Collections.Generic;
using CylaTec.Data;
using CylaTec.Maths.Matrices;
using CylaTec.Maths;

namespace CylaTec.Maths.RealFunctions.BFGS
{
    /// <summary>
    /// Defines a Minimizer using the BFGS algorithm
    /// </summary>
    public class BFGS : IRealFunctionMinimizer
    {
        #region Constructors
        /// <summary>
        /// Default constructor initializes convergence to 1E-9
        /// </summary>
        public BFGS()
            : base()
        { }
        #endregion

        #region IRealFunctionMinimizer Members


        /// <summary>
        /// Create an independent copy of the minimizer
        /// </summary>
        public virtual IRealFunctionMinimizer Exemplar()
        {
            BFGS res = new BFGS();
            res.m_lsearch = m_lsearch.Exemplar();
            res.m_eps = this.m_eps;
            res.m_geps = this.m_geps;
            res.m_alpha = this.m_alpha;
            res.m_falpha = this.m_falpha;
            res.m_maxiter = this.m_maxiter;
            return res;
        }

        /// <summary>
        /// Minimize using a parameter set
        /// </summary>
        /// <param name="function">The function to minimize</param>
        /// <param name="pstart">The point at which start de minimization</param>
        /// <returns>True if converged</returns>
        public bool Minimize(IRealFunction function, IRParametersSet pstart)
        {
            // The start point is evaluated first, so the function must be defined at pstart.
            return Minimize(function, function.Evaluate(pstart));
        }
        /// <summary>
        /// Minimize using a function instance
        /// </summary>
        /// <param name="function">The function to minimize</param>
        /// <param name="start">The start point</param>
        /// <returns>True if converged</returns>
        public bool Minimize(IRealFunction function, IRealFunctionInstance start)
        {
            Initialize(function, start);
            // Stops after m_maxiter iterations or when Iterate returns false. The return value
            // reports convergence only, not whether the limit was hit.
            do
            {
                if (!Iterate()) break;
            } while (++m_iter < m_maxiter);
            return m_bConverged;
        }

        /// <summary>
        /// Gets or sets the epsilon used to reach convergence
        /// </summary>
        public double ConvergenceCriterion
        {
            get { return m_eps; }
            set { m_eps = value; }
        }
        /// <summary>
        /// Gets or sets the maximum number of iterations
        /// </summary>
        public int MaxIter
        {
            get { return m_maxiter; }
            set { m_maxiter = value; }
        }
        /// <summary>
        /// Gets the number of iterations
        /// </summary>
        public int NIter
        {
            get { return m_iter; }
        }
        /// <summary>
        /// Gets the minimum point
        /// </summary>
        public IRealFunctionInstance Result
        {
            get { return m_ftry; }
        }
        /// <summary>
        /// Gets or sets a value to use the imposed strong stop conditions
        /// </summary>
        public bool StrongStopConditions
        {
            get { return m_bStrong; }
            set { m_bStrong = value; }
        }
        /// <summary>
        /// Gets the curvature of the function at the solution point
        /// </summary>
        public CylaTec.Maths.Matrices.Matrix Curvature
        {
            get
            {
                // B holds the inverse-Hessian approximation, so Curvature inverts it back to a
                // Hessian.
                Matrix B = this.B;
                if (B == null)
                    return null;
                else
                    return CylaTec.Maths.Matrices.SymmetricMatrix.Inverse(B);
            }
        }
        /// <summary>
        /// Gets the approximated Hessian at the minimum point
        /// </summary>
        public CylaTec.Maths.Matrices.Matrix B
        {
            get
            {
                if (m_ftry == null) return null;
                if (!m_bUpdated)
                {
                    if (!m_gUpdated)
                    {
                        CalcGrad(m_g);
                        m_gUpdated = true;
                    }
                    // With fewer than 5 accepted steps, or if the secant update is rejected, B is
                    // rebuilt by inverting a numerical Hessian.
                    if (m_bdirty < 5 || !Update())
                    {
                        NumericalDerivatives nd = new NumericalDerivatives(m_fn, m_ftry, false);
                        Matrix tr = nd.Hessian;
                        m_B = SymmetricMatrix.Inverse(tr);
                    }
                    m_bUpdated = true;
                }
                return m_B;
            }
        }
        /// <summary>
        /// Gets the gradient at the minimum point
        /// </summary>
        public double[] Gradient
        {
            get
            {
                if (m_ftry == null) return null;
                if (!m_gUpdated)
                {
                    CalcGrad(m_g);
                    m_gUpdated = true;
                }
                return m_g;
            }
        }
        /// <summary>
        /// Gets or sets the line search algorithm to use.
        /// </summary>
        public ILineSearch LineSearch
        {
            get { return m_lsearch; }
            set { m_lsearch = value; }
        }
        /// <summary>
        /// Initializes the minimizer with a function whithout starting the algorithm
        /// </summary>
        /// <param name="fn">The function that defines parameters, restrictions and calculations</param>
        /// <param name="start">An optional starting point</param>
        protected virtual void Initialize(IRealFunction fn, IRealFunctionInstance start)
        {
            m_fn = fn;
            m_iter = 0;
            int ndim = m_fn.Domain.Dim;
            m_g = new double[ndim];
            m_gprev = new double[ndim];
            m_x = new double[ndim];
            m_xprev = new double[ndim];
            m_d = new double[ndim];
            m_s = new double[ndim];
            m_y = new double[ndim];
            m_B = new Matrix(ndim, ndim);
            Start(start);
        }
        /// <summary>
        /// BFGS starting fase, if the start instance is not null select and it is different from the current start point, restart.
        /// </summary>
        /// <param name="start">Evaluated starting point</param>
        protected virtual void Start(IRealFunctionInstance start)
        {
            // When start is null, the current point, gradient and step settings are kept and only
            // B and the direction are reset. This is how the search is restarted.
            int nd = m_x.Length;
            if (start != null)
            {
                m_ftry = start;
                IRParametersSet curr = m_ftry.Parameters;
                for (int i = 0; i < nd; ++i)
                {
                    m_x[i] = curr[i];
                }
                m_alpha = 1.0;
                // For example, with 4 parameters the value is 0.5.
                m_falpha = 1.0 / Math.Sqrt((Double)nd);
                m_f = m_ftry.Value;
                m_fprev = m_f;
                CalcGrad(m_g);
            }
            // B0 initiated to I
            m_B.SubMatrix().Set(0.0);
            m_B.SubMatrix().Diagonal().Set(1.0);
            //---------------------------------
            for (int i = 0; i < nd; ++i)
                m_d[i] = -m_g[i];
            m_bConverged = false;
            m_bdirty = 0;
        }
        #endregion

        #region Private members

        private const int m_bminiter = 5;
        /// <summary>
        /// store the current point
        /// </summary>
        double[] m_x;
        /// <summary>
        /// store the gradient difference
        /// </summary>
        double[] m_y;
        /// <summary>
        /// Store the point difference
        /// </summary>
        double[] m_s;
        /// <summary>
        /// Stores the actual gradient
        /// </summary>
        double[] m_g;
        /// <summary>
        /// Stores the previous x
        /// </summary>
        double[] m_xprev;
        /// <summary>
        /// Stores the previous grad
        /// </summary>
        double[] m_gprev;
        /// <summary>
        /// Stores the actual direction
        /// </summary>
        double[] m_d;
        /// <summary>
        /// Store the function to work with
        /// </summary>
        IRealFunction m_fn;
        /// <summary>
        /// Store the function instance with the current values for x,g and grad
        /// </summary>
        IRealFunctionInstance m_ftry;
        /// <summary>
        /// Initial and end Inverse-Hessian
        /// </summary>
        Matrix m_B;
        /// <summary>
        /// Store the last step length
        /// </summary>
        double m_alpha;
        /// <summary>
        /// Store function value
        /// </summary>
        double m_f;
        /// <summary>
        /// Store previous function value
        /// </summary>
        double m_fprev;
        /// <summary>
        /// Store number of iterations
        /// </summary>
        int m_iter;
        /// <summary>
        /// Process dirtiness, the hessian is not updated if m_bdirty == 0
        /// </summary>
        int m_bdirty; 
        /// <summary>
        /// Store Hessian recalculation/update flag
        /// </summary>
        bool m_bUpdated;
        /// <summary>
        /// Store Gradient recalculation/update flag
        /// </summary>
        bool m_gUpdated;
        //-----------Default parameters
        /// <summary>
        /// Store the alpha modification function.
        /// </summary>
        ILineSearch m_lsearch = new QLineSearch();
        /// <summary>
        /// Epsilon use to finish calculations
        /// </summary>
        double m_eps = 1.0E-9;
        /// <summary>
        /// Gradient epsilon to finish iterations
        /// </summary>
        double m_geps = 1.0E-5;
        /// <summary>
        /// Calculate step by using standard iteration
        /// </summary>
        double m_falpha = 1.0/2.0;
        /// <summary>
        /// Stop iterations
        /// </summary>
        int m_maxiter = 100;
        /// <summary>
        /// if m_bStrong is set to true, stop functions are computed fresh every iteration
        /// if false, the computation safes one gradient computation: in every iteration, 
        /// the gradient computed after the update to evaluate the L_1 convergence criterion
        /// is re-used as the gradient of the next iteration. On the other hand, the L_2 convergence criterion
        /// is always evaluated with the new updated gradient. So, if the L_2 criterion is met,
        /// the L_1 needs to be re-computed (with the next update). This means that the minimization process
        /// ends one iteration later at most after the true convergence occured.
        /// </summary>
        bool m_bStrong = false;
        /// <summary>
        /// Convergence flag
        /// </summary>
        bool m_bConverged;
        //-----------------------------------

        /// <summary>
        /// Default way to calculate the next iteration grad
        /// </summary>
        /// <param name="g"></param>
        protected virtual void CalcGrad(double[] g)
        {
            double[] tg = m_fn.Derivatives(m_ftry).Gradient;
            Array.Copy(tg, g, g.Length);

        }
        /// <summary>
        /// Debugging/Other user defined gradient calculation who does not mess up with m_ftry Derivatives()
        /// </summary>
        /// <param name="g"></param>
        protected virtual void CalcSGrad(double[] g)
        {
            NumericalDerivatives nd = new NumericalDerivatives(m_fn, m_ftry, true);
            double[] t = nd.Gradient;
            Array.Copy(t, g, g.Length);

        }
        /// <summary>
        /// Performs the line search withoput modifying the actual state, if succeeded, calculate new parameters
        /// </summary>
        /// <returns></returns>
        protected virtual bool LSearch()
        {
            try
            {
                CalcD();
                DefaultLineFunction df = new DefaultLineFunction(m_fn, m_ftry, m_d, m_gprev);
                //The search direction is no longer good
                if (df.Derivative >= 0)
                {
                    if (m_bdirty == 0)
                        return false;
                    else
                    {
                        // returns true to start a new problem
                        Start(null);
                        return true;
                    }
                }
                if (!m_lsearch.Optimize(df, m_alpha))
                {
                    if (m_bdirty == 0)
                        return false;
                    else
                    {
                        // returns true to start a new problem
                        Start(null);
                        return true;
                    }
                }
                m_bdirty++;
                IRealFunctionInstance ftmp = df.Result;
                ParametersSet tp = new ParametersSet(ftmp.Parameters);
                // When the domain moved the point, the new point is evaluated and the search
                // restarts there, since the secant pair would be inconsistent.
                ParamValidation valid = m_fn.Domain.Validate(tp);
                if (valid == ParamValidation.Invalid)
                {
                    throw new FunctionException("bound_err");
                }
                else if (valid == ParamValidation.Changed)
                {
                    // the fn evaluator restricted the parameters, but we continue search
                    Start(m_fn.Evaluate(tp));
                    return true;
                }
                else
                {
                    m_ftry = ftmp;
                    m_f = ftmp.Value;
                    tp.ToRC().CopyTo(m_x, 0);
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Calculates the search direction as -Bg
        /// </summary>
        private void CalcD()
        {
            // Uses m_gprev because Iterate has already copied the current gradient into it.
            RC g = new RC(m_gprev);
            RC d = new RC(m_d);
            d.Product(m_B.Rows(), g);
            d.Chs();
        }
        /// <summary>
        /// Performs an iteration of the BFGS algorithm
        /// </summary>
        /// <returns></returns>
        private bool Iterate()
        {
            // Test 2 compares the gradient norm with the magnitude of the previous value. The
            // check runs before each step so that a start that is already stationary converges at
            // once.
            if (CanStop(2))
            {
                m_bConverged = true;
                return false;
            }
            Array.Copy(m_x, m_xprev, m_x.Length);
            Array.Copy(m_g, m_gprev, m_g.Length);
            m_fprev = m_f;
            m_bUpdated = false;
            m_gUpdated = false;
            if (!LSearch())
                return false;

            /////////////////////////////////////////////////
            //we have the direction and the new point,
            //return true does not mean that we can't converge.
            ////////////////////////////////////////////////
            if (m_bdirty > 0)
            {
                // In weak mode the relative-decrease test runs before the new gradient is
                // computed, which saves a gradient evaluation. In strong mode both tests must hold
                // on fresh data.
                if (!m_bStrong)
                {
                    if (CanStop(1))
                    {
                        m_bConverged = true;
                        return false;
                    }
                    CalcGrad(m_g);
                    m_gUpdated = true;
                    if (CanStop(2))
                    {
                        m_bConverged = true;
                        return false;
                    }
                }
                else
                {
                    CalcGrad(m_g);
                    m_gUpdated = true;
                    if (CanStop(1))
                    {
                        if (CanStop(2))
                        {
                            m_bConverged = true;
                            return false;
                        }
                    }
                }
                m_bUpdated = Update() && m_bdirty >= m_bminiter;
            }
            return true;
        }
        /// <summary>
        /// Test if the iteration can converge
        /// </summary>
        /// <param name="test">If 1, test the improvement, 2, test the squared gradient</param>
        /// <returns></returns>
        protected virtual bool CanStop(int test)
        {
            // Relative decrease in f is only trusted after at least two accepted steps.
            if (test == 1 && m_bdirty < 2) return false;
            if (test == 1)
            {
                // This divides by |f_prev|, so an f_prev of zero yields infinity or NaN and the
                // test fails.
                bool r = ((m_f <= m_fprev) &&
                         ((m_fprev - m_f) / Math.Abs(m_fprev) < m_eps));
                if (r)
                    test = 1;
                return r;
            }
            else if (test == 2)
            {
                double de = new RC(m_g).Nrm2();
                double den = Math.Abs(m_fprev);
                bool r = (den > 0.0 ? de / den < m_geps : de < m_geps);
                if (r)
                    test = 1;
                return r;
            }
            return false;
        }
        /// <summary>
        /// updates Hessian
        /// </summary>
        protected virtual bool Update()
        {
            int i, j, ndim = m_s.Length;

            for (i = 0; i < ndim; i++)
            {
                m_s[i] = m_x[i] - m_xprev[i];
                m_y[i] = m_g[i] - m_gprev[i];
            }
            RC rs = new RC(m_s), ry = new RC(m_y);
            double dz = rs.Dot(ry);
            // The curvature condition s·y > 0, with a relative tolerance, keeps B positive
            // definite. Otherwise the update is skipped and false is returned.
            if (dz <= 0 || dz <= 1.0E-12 * rs.Nrm2() * ry.Nrm2())
            {
                return false;
            }
            double[] zeta = new double[ndim];

            RCIterator it = m_B.Rows();
            do
            {
                zeta[it.Position] = it.Current.Dot(ry);
            } while (it.Next());

            // This is the BFGS inverse update: B += ((1 + yᵀBy/sᵀy) ssᵀ − s(By)ᵀ − (By)sᵀ) / sᵀy.
            double dzeta = 1.0 + SymmetricMatrix.QuadraticForm(m_B, m_y) / dz;
            for (i = 0; i < ndim; i++)
            {
                for (j = 0; j < ndim; j++)
                {
                    m_B.Add(i,j,(dzeta * m_s[i] * m_s[j] - m_s[i] * zeta[j] - m_s[j] * zeta[i]) / dz);
                }
            }
            return true;
        }
        #endregion
    }

}
