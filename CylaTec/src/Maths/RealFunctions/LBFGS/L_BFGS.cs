using System;
using CylaTec.Maths.Lapack;

namespace CylaTec.Maths.RealFunctions.LBFGS
{
    /// <summary>
    /// Limited-memory BFGS minimiser driven by reverse communication. The caller evaluates f and g
    /// and calls Fn again while iflag is 1.
    /// </summary>
    public class L_BFGS
    {
        /// <summary>
        /// Holds a copy of x after each line search step; it is reset on every start with iflag 0.
        /// </summary>
        public double[] solution_cache;

        double gnorm
            , stp1
            , ftol
            , ys
            , yy
            , sq
            , yr
            , beta
            , xnorm
            , stp;

        int iter
           , m_nfun
           , point
           , ispt
           , iypt
           , maxfev
           , bound
           , npt
           , cp
           , inmc
           , iycn
           , iscn
           , nfev;
        bool m_finish;

        double[] m_w;
        int m_info;

        /// <summary>
        /// Line search tolerance on the gradient; Fn rejects values at or below 0.0001.
        /// </summary>
        double m_tol = 0.9;

        /// <summary>
        /// The tolerance of the line search, passed to the line search routine. It must be greater than 0.0001.
        /// </summary>
        public double Tol
        {
            get { return m_tol; }
            set { m_tol = value; }
        }

        /// <summary>
        /// The total number of evaluations of the function (fn()) requested by the routine, since the last initial call to the routine.
        /// </summary>
        /// <returns></returns>
        public int FunctionEvaluationsCount()
        {
            return m_nfun;
        }

        /// <summary>
        /// The number of previous values of x and g that are stored and used for the imitiation of the hessian matrix. Smaller
        /// numbers will speed the algorithm but possibly prevent convergence. Values of 3..7 are useful. These are to
        /// give the routine local knowledge of the 2nd derivative, represented by the matrix diag above.
        /// </summary>
        int m_m = 7;
        public int CorrectionsCount
        {
            get { return m_m; }
            set { m_m = value; }
        }

        /// <summary>
        /// <h4>Parameters:</h4>
        /// <list type="bullet|number">
        ///  <item>n is a positive integer input variable set to the number of variables.</item>
        ///  <item>x is an array of size n. On initial entry it must be set by the user to the values of the variables at the point at which
        ///   the function fn is required and g is to be evaluated. For subsequent entries it must be unchanged from the previous exit.
        ///   On the final exit, it is set to the value for which g is small enough.</item>
        ///  <item>f is the value of the function fn at the input array x . It is not changed on exit.</item>
        ///  <item>g is the gradient of fn at the point x. It is not changed on exit.</item>
        ///  <item>diagco is a boolean variable that must be set to .TRUE. if the routine user is supplying the diagonal values of the
        ///   Inverse Hessian Approximation matrix and. should be set to .FALSE. otherwise.</item>
        ///  <item>diag is an array of size n. If diagco = .true. then on initial entry diag must be set by the user to the values of
        ///   the n diagonal elements of the inverse hessian approximation. Each element of diag must be positive. If diagco = .false.
        ///   then diag is set internally.</item>
        ///  <item>eps is a positive double precision variable that must be set by the user, and determines the accuracy with which the
        ///   soluton to the problem is to be found. The subroutine terminates when ||g|| &lt; eps * max(1, ||x||), where ||.|| d e n o t e
        ///   the euclidean norm.</item>
        /// </list>
        /// </summary>
        /// <param name="n"></param>
        /// <param name="x"></param>
        /// <param name="f"></param>
        /// <param name="g"></param>
        /// <param name="diagco"></param>
        /// <param name="diag"></param>
        /// <param name="eps"></param>
        /// <param name="xtol"></param>
        /// <param name="iflag"></param>
        public void Fn(int n, double[] x, double f, double[] g, bool diagco, double[] diag, double eps, double xtol, ref int iflag)
        {
            bool goto_cyclebegin = false;
            // Workspace layout: n for the search work vector, 2m for rho and alpha, then m steps s
            // and m gradient differences y of length n each. For example n=3 and m=7 gives 3*15+14
            // = 59.
            int w_len = n * (2 * m_m + 1) + 2 * m_m;
            // The workspace is reused between calls, so the stored history survives from one call
            // to the next. Changing n or m reallocates it and loses that history.
            if (m_w == null || m_w.Length != w_len)
            {
                m_w = new double[w_len];
            }

            // iflag 0 marks a fresh start: counters are reset and the first direction is steepest
            // descent scaled by diag.
            if (iflag == 0)
            {
                // Initialize.
                solution_cache = new double[n];
                Array.Copy(x, 0, solution_cache, 0, n);

                iter = 0;
                if (n <= 0 || m_m <= 0)
                {
                    throw new FunctionException("Improper input parameters  (n or m are not positive.)", -3);
                }
                else if (m_tol <= 0.0001)
                {
                    throw new FunctionException("LBFGS.lbfgs: gtol is less than or equal to 0.0001. It has been reset to 0.9.", -3);
                }

                m_nfun = 1;
                point = 0;
                m_finish = false;

                if (diagco)
                {
                    for (int i = 0; i < n; ++i)
                    {
                        if (diag[i] <= 0)
                        {
                            throw new FunctionException("The " + (i + 1) + "-th diagonal element of the inverse hessian approximation is not positive.", -2);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < n; ++i)
                        diag[i] = 1.0;
                }

                // ispt is the start of the stored steps s and iypt the start of the stored
                // gradient differences y.
                ispt = n + 2 * m_m;
                iypt = ispt + n * m_m;
                for (int i = 0; i < n; i++)
                    m_w[ispt + i] = -g[i] * diag[i];
                gnorm = Dnrm2.fn(n, g, 0, 1);
                // The first trial step is 1/||g||, so the first move has unit length; a zero
                // gradient makes this infinite.
                stp1 = 1.0 / gnorm;
                ftol = 1.0e-4;
                maxfev = 20;

                goto_cyclebegin = true;
            }

            while (true)
            {
                if (goto_cyclebegin)
                {
                    iter = iter + 1;
                    m_info = 0;
                    // bound is the number of stored correction pairs in use, capped at m once the
                    // ring buffer is full.
                    bound = iter - 1;

                    if (iter != 1)
                    {
                        if (iter > m_m)
                            bound = m_m;

                        // ys = y·s of the newest pair; its reciprocal is rho, and ys/yy scales the
                        // initial inverse Hessian.
                        ys = Ddot.fn(n, m_w, iypt + npt, 1, m_w, ispt + npt, 1);
                        if (!diagco)
                        {
                            yy = Ddot.fn(n, m_w, iypt + npt, 1, m_w, iypt + npt, 1);
                            for (int i = 0; i < n; i++)
                                diag[i] = ys / yy;
                        }
                        else
                        {
                            // With a user-supplied diag, control returns to the caller with iflag
                            // 2 so the caller can supply a new diagonal before the update
                            // continues.
                            iflag = 2;
                            return;
                        }
                    }
                }

                if (goto_cyclebegin || iflag == 2)
                {
                    if (iter != 1)
                    {
                        if (diagco)
                        {
                            for (int i = 1; i <= n; i++)
                            {
                                if (diag[i - 1] <= 0)
                                {
                                    iflag = -2;
                                    throw new FunctionException("The " + i + "-th diagonal element of the inverse hessian approximation is not positive.");
                                }
                            }
                        }

                        // The ring slot just before point holds the newest pair; slot 0 wraps to
                        // m, which stores rho at index n+m-1.
                        cp = point;
                        if (point == 0)
                            cp = m_m;

                        m_w[n + cp - 1] = 1.0 / ys;

                        for (int i = 1; i <= n; ++i)
                            m_w[i - 1] = -g[i - 1];

                        cp = point;
                        // First loop of the two-loop recursion: it walks back from the newest
                        // pair, computes alpha_i = rho_i·s_i·q and subtracts alpha_i·y_i.
                        for (int i = 1; i <= bound; ++i)
                        {
                            cp--;
                            if (cp == -1)
                                cp = m_m - 1;
                            sq = Ddot.fn(n, m_w, ispt + cp * n, 1, m_w, 0, 1);
                            inmc = n + m_m + cp + 1;
                            iycn = iypt + cp * n;
                            m_w[inmc - 1] = m_w[n + cp + 1 - 1] * sq;
                            Daxpy.fn(n, -m_w[inmc - 1], m_w, iycn, 1, m_w, 0, 1);
                        }

                        for (int i = 1; i <= n; i++)
                            m_w[i - 1] = diag[i - 1] * m_w[i - 1];

                        // Second loop: it walks forward from the oldest pair and adds (alpha_i -
                        // beta)·s_i, with beta = rho_i·y_i·r. At the end cp is back at point.
                        for (int i = 1; i <= bound; i++)
                        {
                            yr = Ddot.fn(n, m_w, iypt + cp * n, 1, m_w, 0, 1);
                            beta = m_w[n + cp + 1 - 1] * yr;
                            inmc = n + m_m + cp + 1;
                            beta = m_w[inmc - 1] - beta;
                            iscn = ispt + cp * n;
                            Daxpy.fn(n, beta, m_w, iscn, 1, m_w, 0, 1);
                            cp = cp + 1;
                            if (cp == m_m)
                                cp = 0;
                        }

                        // The search direction is stored in the step slot at point; the line
                        // search scales it in place.
                        for (int i = 1; i <= n; i++)
                            m_w[ispt + point * n + i - 1] = m_w[i - 1];
                    }

                    nfev = 0;
                    stp = 1.0;
                    if (iter == 1)
                        stp = stp1;

                    // The current gradient is saved in m_w[0..n), so y can be formed as g_new -
                    // g_old after the search.
                    for (int i = 1; i <= n; i++)
                        m_w[i - 1] = g[i - 1];
                }

                // The line search updates x, and stp when info is -1. A value of -1 means f and g
                // at the new x are needed from the caller.
                mcsrch.fn(n, x, f, g, m_w, ispt + point * n, ref stp, m_tol, ftol, xtol, maxfev, ref m_info, ref nfev, diag);

                if (m_info == -1)
                {
                    iflag = 1;
                    return;
                }

                if (m_info != 1)
                    throw new FunctionException("Line search failed. See documentation of routine mcsrch. Error return of line search: info = "
                        + m_info + " Possible causes: function or gradient are incorrect, or incorrect tolerances.", -1);

                // Once the line search succeeds, the stored direction becomes the actual step s =
                // stp·d and y becomes the gradient change.
                m_nfun += nfev;
                npt = point * n;
                for (int i = 0; i < n; i++)
                {
                    m_w[ispt + npt + i] *= stp;
                    m_w[iypt + npt + i] = g[i] - m_w[i];
                }

                // point advances around the ring of m slots, overwriting the oldest pair when
                // full.
                point++;
                if (point == m_m)
                    point = 0;

                gnorm = Dnrm2.fn(n, g, 0, 1);
                xnorm = Dnrm2.fn(n, x, 0, 1);
                // The test is ||g|| / max(1, ||x||) <= eps, so eps is an absolute gradient
                // tolerance when ||x|| < 1.
                xnorm = Math.Max(1.0, xnorm);

                if (gnorm / xnorm <= eps)
                    m_finish = true;

                Array.Copy(x, 0, solution_cache, 0, n);

                if (m_finish)
                {
                    // iflag 0 on return signals convergence; x then holds the solution, as does
                    // solution_cache.
                    iflag = 0;
                    return;
                }

                goto_cyclebegin = true;
            }
        }

        public Mcsrch mcsrch = new Mcsrch();
        /// <summary>
        /// Static limits on the line search step, shared by every instance.
        /// </summary>
        public static double stpmin = 1E-20;
        public static double stpmax = 1E20;
    }
}
