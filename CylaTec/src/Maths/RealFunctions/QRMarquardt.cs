using System;
using CylaTec;
using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Maths.RealFunctions

{

	/// <summary>
	/// Implementation of least squares minimization 
	/// of an ISsqRealFunction subject to internal
	/// bound constraints using the Levenberg-Marquardt 
	/// approach and Householder transformations
	/// </summary>
	public class QRMarquardt : ISsqRealFunctionMinimizer
	{
		/// <summary>
		/// Counts calls to Iterate since Initialize, including rejected steps; Minimize reports
		/// failure once it reaches m_maxiter.
		/// </summary>
		int						m_niter; // number of iterations
		double[]			m_beta;
		double				m_curlambda; // current lambda
		/// <summary>
		/// Largest relative parameter change of the last step, |dp[j]| / (1 + |a[j]|);
		/// NextIteration stops when it falls to sqrt(m_criterion) or below.
		/// </summary>
		double				m_dmax;
		/// <summary>
		/// Objective of the last accepted point; NextIteration updates it only when the trial did
		/// not increase the objective.
		/// </summary>
		double				m_obj0; // previous SSqE
		double				m_obj1; // current SSqE
		double[]			m_e; // cached error vector
		/// <summary>
		/// Augmented design matrix: me Jacobian rows on top, m damping rows below, so its row count
		/// is me + m.
		/// </summary>
		Matrix				m_dfn;
		Matrix				m_var;
		Matrix				m_alpha;
		ISsqRealFunction	m_fn;
		ISsqRealFunctionInstance m_ftry;
		ParametersSet		m_a;
		double				m_tol; // tolerance for solving householder qr

		int		m_maxiter = 100;
		double	m_lambda = 0.001;
		double	m_istep = 4.0;
		double	m_dstep = 0.5;
		double	m_criterion = 0.0001;
		// default constructor
		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="CylaTec.Maths.RealFunctions.QRMarquardt"/> class.
		/// </summary>
		/// <remarks>
		/// Default settings
		/// MaxIter		= 100
		/// Widening	= 4
		/// Narrowing	= 0.5
		/// Convergence	= 0.0001
		/// </remarks>
		public QRMarquardt()
		{
		}
		// copy constructor
		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="CylaTec.Maths.RealFunctions.QRMarquardt"/> class.
		/// </summary>
		/// <param name="qrm">
    /// An existing instance of the <see cref="CylaTec.Maths.RealFunctions.QRMarquardt"/> class.
    /// </param>
    ///<remarks>
    /// Set settings to those of an existing instance.
    /// </remarks>
		public QRMarquardt(QRMarquardt qrm)
		{
			m_criterion	= qrm.m_criterion;
			m_dstep = qrm.m_dstep;
			m_istep = qrm.m_istep;
			m_lambda = qrm.m_lambda;
			m_maxiter = qrm.m_maxiter;
			// m_tol is copied but never read by the shown iteration.
			m_tol = qrm.m_tol;
		}
		/// <summary>
    /// Creates an instance of this interface.
    /// </summary>
    /// <returns>
    /// A new instance of the <see cref="CylaTec.Maths.RealFunctions.QRMarquardt"/> class.
    /// </returns>
		public virtual ISsqRealFunctionMinimizer Exemplar()
		{
			// default constructor
			QRMarquardt qrm = new QRMarquardt();
			// copy values from this objects settings
			qrm.m_criterion	= m_criterion;
			qrm.m_dstep = m_dstep;
			qrm.m_istep = m_istep;
			qrm.m_lambda = m_lambda;
			qrm.m_maxiter = m_maxiter;
			qrm.m_tol = m_tol;
			return qrm;
		}

		/// <summary>
		/// Number of iterations performed so far.
		/// </summary>
		/// <value>
		/// Current iterations.
		/// </value>
		public int NIter
		{
			get
			{
				return m_niter;
			}
		}
		/// <summary>
		/// Current lambda.
		/// </summary>
		/// <value>
		/// Current lambda.
		/// </value>
		public double CurrentLambda
		{
			get
			{
				return m_curlambda;
			}
		}
		/// <summary>
		/// Implements ISsqRealFunctionMinimizer.Minimize
		/// </summary>
		/// <remarks>
		/// Minimize a RealFunctionSSq with respect to input parameters
		/// </remarks>
		public bool Minimize(ISsqRealFunction fn, IRParametersSet pstart)
		{
			// Evaluates the start point first, so the model must accept pstart.
			return Minimize(fn, fn.Evaluate(pstart));
		}

		/// <summary>
		/// <para>Implements ISsqRealFunctionMinimizer.Minimize</para>
    /// <para>Minimize a RealFunctionSSq with respect to input parameters.</para>
    /// </summary>
    /// <param name="fn">The function to be minimized.</param>
    /// <param name="start">The initial starting point.</param>
    /// <returns>A boolean indicating success or failure.</returns>
    /// <remarks>
    /// <para>Returns true upon convergence; false if diverged.</para>
		/// <para>Run until some convergence criterion is met or maxiter reached.</para>
    /// </remarks>
		public bool Minimize(ISsqRealFunction fn, ISsqRealFunctionInstance start)
		{
			// Clearing before Initialize drops the cached covariance from an earlier run;
			// otherwise CalcVar would return stale matrices.
			Clear();
      m_fn = fn;
			Initialize(start);
			// With no parameters there is nothing to fit; the start instance is left as the result
			// and counts as converged.
			if (m_a.Count == 0)
				return true;
			bool bnewval = true;
			do
			{
				// A rejected step returns false, so the next iteration reuses the old Jacobian and
				// only changes lambda.
				bnewval = Iterate(bnewval);
			}
			while (NextIteration());
			EndIteration();
			// Converged means stopped before the iteration limit; a run that stops on tolerance
			// exactly at the limit still reports failure.
			return (m_niter<m_maxiter);
		}
		/// <summary>
		/// Already at end
		/// </summary>
		/// <remarks>
		/// Hook for derived classes e.g. to print
		/// intermediate results
		/// </remarks>
		protected virtual void EndIteration()
		{
		}

		/// <summary>
		/// End of iteration test
		/// </summary>
    /// <returns>A boolean indicating whether to continue the iteration.</returns>
    /// <remarks>
    /// <para>
		/// Hook for derived classes e.g. for
		/// additional convergence criteria.
    /// </para>
		/// <para>
    /// By default, iterates until the convergence criterion is reached
    /// or the maximum number of iterations is exceeded.
    /// </para>
    /// </remarks>
		protected virtual bool NextIteration() // true if ok to continue
		{
			if (m_niter>=m_maxiter)
				return false;
			// A worse trial keeps iterating with a larger lambda without testing tolerance and
			// without moving m_obj0.
			if (m_obj1>m_obj0)
				return true;
			// Relative decrease, e.g. obj0 = 99 and obj1 = 98 gives 1 / 100 = 0.01.
			double tol = (m_obj0-m_obj1)/(1+Math.Abs(m_obj0));
			m_obj0 = m_obj1;

			return (m_niter<m_maxiter && tol>m_criterion && m_dmax>Math.Sqrt(m_criterion));
		}

		/// <summary>
		/// The last iteration result
		/// </summary>
		public ISsqRealFunctionInstance Result
		{
			get
			{
				return m_ftry;
			}
		}
		/// <summary>
		/// Inverse of the curvature matrix.
		/// </summary>
		public Matrix InvCurvature
		{
			get
			{
				// CalcVar is computed once per run and cached, so both properties reflect the
				// Jacobian of the last accepted point.
				CalcVar();
				return m_var;
			}
		}
		/// <summary>
		/// Curvature matrix.
		/// </summary>
		public Matrix Curvature
		{
			get
			{
				CalcVar();
				return m_alpha;
			}
		}

		/// <summary>
		/// Maximum number of iterations.
		/// </summary>
    /// <value>The maximum number of iterations to be performed.</value>
		/// <remarks>
    /// <para>
		/// The default number is 100, unless overriden by the user.
    /// If the maximum number of iterations is performed, 
    /// Minimize returns false indicating it did not converge.
    /// </para>
		/// </remarks>
		public int MaxIter
		{
			get
			{
				return m_maxiter;
			}
			set
			{
				m_maxiter = value;
			}
		}
		/// <summary>
		/// Precision to be achieved.
		/// </summary>
    /// <value>A positive real value giving the precision of the result.</value>
    /// <remarks>
    /// <para>
		/// Once the relative change of the objective function is
		/// less than the convergence criterion value the iteration is
		/// stopped.
    /// </para>
		/// </remarks>
		public double ConvergenceCriterion
		{
			get
			{
				return m_criterion;
			}
			set
			{
				m_criterion = value;
			}
		}
		/// <summary>
		/// Adjust the lambda parameter in Marquardt's
		/// algorithm.
		/// </summary>
    ///<symbol>lambdastep</symbol>
    /// <value>Defines the step by which lambda is decreased.</value>
    /// <remarks>
    /// <para>
    /// Can be between 0 and 1.
    /// Lambda is decreased by multiplying with this number.
    /// A small number suite most cases since it will enhance
    /// the speed of convergence by ensuring that the
    /// <see cref="CylaTec.Maths.RealFunctions.QRMarquardt.InitialLambda"/> 
    /// is followed by a smaller lambda.
    /// However, in certain case a larger number may be needed
    /// in order to avoid the case when lambda bounces back and
    /// forth between large and small numbers. One particular case
    /// is when the function is extremely asymmetric.
    /// </para>
    /// </remarks>
		public double DecreaseStep
		{
			get
			{
				return m_dstep;
			}
			set
			{
				m_dstep = value;
			}
		}
	/// <summary>
	/// Adjust the lambda parameter in Marquardt's 
	/// algorithm.
	/// </summary>
  /// <value>
  /// The size of the lambda steps when increased.
  /// </value>
	///<symbol>lambdadelta</symbol>
	/// <remarks>
  /// <para>
  /// Should be larger than one since lambda is 
  /// increased by multiplying with this quantity.
  /// </para>
	/// </remarks>
		public double IncreaseStep
		{
			get
			{
				return m_istep;
			}
			set
			{
				m_istep = value;
			}
		}

		/// <summary>
		/// Initial lambda parameter in Marquardt's 
		/// algorithm.
		/// </summary>
		/// <value>Initial lambda parameter</value>
    /// <remarks>
    /// Large lambda promotes convergence, while small lambda
    /// produces faster convergence.
    /// Increasing the lambda will assure convergence but
    /// you may run out of machine precision. Then the matrix
    /// inversion eventual will not perform since rows are
    /// linearly dependent.
    /// <para>
    /// You can solve this by warping the abscissas around an estimate of
    /// the mid abscissa.
    /// </para>
    /// </remarks>
		public double InitialLambda
		{
			get
			{
				return m_lambda;
			}
			set
			{
				m_lambda = value;
			}
		}
		/// <summary>
		/// Reset to initial values.
		/// </summary>
    /// <remarks>
    /// Clears the iteration state.
    /// </remarks>
		protected void Clear()
		{
			m_ftry = null;
			m_fn = null;
			m_e = null;
			m_var = null;
			m_alpha = null;
			m_a = null;
			m_beta = null;
		}

		/// <summary>
		/// Initialize this instance.
		/// </summary>
    /// <param name="start">The initial starting point.</param>
		protected virtual void Initialize(ISsqRealFunctionInstance start) // initialize
		{
			m_niter = 0;
			m_ftry = start;
			m_a = new ParametersSet(start.Parameters);
			int np = m_a.Count;
			m_beta = new Double[np];
			m_curlambda = 0.0;
			m_alpha = new Matrix(np, np);
			m_e = m_ftry.E;
			m_obj0 = m_ftry.SsqE;
		}

		/// <summary>
		/// Calculate the covariance.
		/// </summary>
		/// <remarks>
    /// Solves <c>A^-1 = (X^t X)^-1</c>
    /// where <c>X</c> is the design matrix. 
		/// </remarks>
		protected void CalcVar()
		{
			// m_var is reset only by Clear, so later properties reuse the first result.
			if (m_var != null)
				return;
			int me = m_e.Length;
			int m = m_beta.Length; // no parameters
			// Only the top me rows are the Jacobian; the damping rows must not enter X^t X.
			int nn = me;
			for (int j = 0; j < m; j++)
			{
				// Only the lower triangle is summed; FromLower mirrors it to the upper half.
				for (int k = 0; k <= j; k++)
				{
					double sum = 0.0;
					for (int i = 0; i < nn; i++)
						sum += m_dfn[i, j] * m_dfn[i, k];
					m_alpha[j, k] = sum;
				}
			}
			SymmetricMatrix.FromLower(m_alpha);
			try
			{
				m_var = SymmetricMatrix.Inverse(m_alpha);
			}
			catch (MatrixException)
			{
				// A singular curvature leaves m_var null, and because the cache test fails it is
				// recomputed on every access.
				m_var = null;
			}

		}
		/// <summary>
		/// Supersedes ISsqRealFunctionMinimizer.Iterate
		/// </summary>
    /// <remarks>
    /// <para>
    ///  Build the design matrix, and solve it for the parameters using 
    /// Householder transformations. The parameter set is then validated
    /// within the domain and the function re-evaluated.
    /// </para>
		/// <para>
		/// This process is iterated until convergence in accordance with
    /// Marquardt's alogorithm. The convergence is not guaranteed.</para>
    /// </remarks>
		protected virtual bool Iterate(bool bnewval)
		{
			m_niter++;
			int me = m_e.Length; // error (sample size)
			int m = m_beta.Length; // no parameters
			// Rows me..me+m-1 carry sqrt(lambda) on the diagonal, so the least squares solve
			// minimises |J dp + e|^2 + lambda |dp|^2.
			int nn = me + m; // matrices sizes
			// The Jacobian and gradient are rebuilt only after an accepted step; a rejected step
			// keeps them, since the point did not move.
			if (bnewval)
			{
				// Calculate the Jacobian
				// delegated to the function (i.e. the model)
				ISsqDerivatives df = m_fn.Derivatives(m_ftry);
				double[] grad = df.Gradient;
				// build matrices
				m_dfn = new Matrix(nn, m); // initialize
				// Fills only the Jacobian block; the damping rows stay zero from construction
				// until lambda becomes non-zero.
				RCIterator jj = m_dfn.SubMatrix(0, me, 0, m).Columns();
				do
				{
					int j = jj.Position;
					double[] row = df.dEdX(j);
					jj.Current.Copy(new RC(row));
					// Holds the negated gradient used to predict the decrease dpar.
					m_beta[j] = -grad[j];
				}
				while (jj.Next());
			}
			// The last m entries stay zero, the right-hand side for the damping rows.
			double[] delp = new double[nn];
			int i;
			for (i = 0; i < me; i++)
				delp[i] = -m_e[i];
			// Lambda starts at zero, so the first step is a plain Gauss-Newton step; the rows are
			// overwritten whenever lambda changes.
			if (m_curlambda != 0.0)
			{
				// i.e. bottom part of the Jacobian
				double d = Math.Sqrt(m_curlambda);
				for (i = 0; i < m; i++)
					m_dfn[me + i, i] = d; // fill the diagonal matrix
			}
			double dpar = 0.0;
			// extract and build new parameters
			m_dmax = 0.0;
			ParametersSet newpset = new ParametersSet(m_a);
			try
			{
				// solve Ax = delc
				// where A is the Jacobian
				// calculate Delta p
				Householder qr = new Householder(true);
				qr.Decompose(m_dfn);
				double[] dp = qr.Solve(delp);
				for (int j = 0; j < m; j++)
				{
					newpset[j] += dp[j];
					// do approximation based estimate
					dpar += (m_beta[j] + m_curlambda * dp[j]) * dp[j];
					double d = Math.Abs(dp[j]) / (1 + Math.Abs(m_a[j]));
					if (d > m_dmax)
						m_dmax = d;
				}
			}
			catch (MatrixException)
			{
				// A failed decomposition counts as a rejected step and raises lambda, so the
				// damping rows make the next system solvable.
				m_obj1 = System.Double.MaxValue;
				if (m_curlambda == 0.0)
					m_curlambda = m_lambda;
				else
					m_curlambda *= m_istep;
				return false;
			}
			dpar /= 2.0;
			// when the model is bounded
			// we have to adjust 
			ParamValidation pv = m_fn.Domain.Validate(newpset);
			if (pv == ParamValidation.Invalid)
				throw new FunctionException("bound_err");
			ISsqRealFunctionInstance test = m_fn.Evaluate(newpset);
			if (test != null)
			{
				m_obj1 = test.SsqE;
			}
			else
			{
				// presumably test is out of range
				// hence penalty
				m_obj1 = System.Double.MaxValue;
			}
			// Gain ratio, actual over predicted decrease; e.g. obj0 = 10, obj1 = 8, dpar = 4 gives
			// 0.5, accepted with lambda unchanged.
			double ratio = (m_obj0 - m_obj1) / dpar;
			if (ratio > 0.0)
			{
				// accept new estimate
				m_ftry = test;
				m_a = newpset;
				m_e = test.E;
			}
			// Poor agreement (below 0.25) raises lambda, switching from zero to InitialLambda on
			// the first increase.
			if (ratio < 0.25)
			{
				// need to increase (local) lambda
				if (m_curlambda == 0.0)
					m_curlambda = m_lambda;
				else
					m_curlambda *= m_istep;
			}
			// Good agreement (above 0.75) lowers lambda; while lambda is zero this has no effect.
			if (ratio > 0.75)
				// need to decrease lambda
				m_curlambda *= m_dstep;
			return (ratio > 0.0);
		}
	}

}
