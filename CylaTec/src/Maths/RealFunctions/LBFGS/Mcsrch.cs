using System;

namespace CylaTec.Maths.RealFunctions.LBFGS
{
    /// <summary>
    /// More-Thuente line search (MINPACK-2), driven by reverse communication: it finds a step
    /// stp along the direction s such that f(x+stp*s) satisfies the sufficient decrease
    /// condition (ftol) and the curvature condition (gtol).
    /// The caller starts with info = 0; each time info is -1 on return, x holds the new point
    /// and the caller must evaluate f and g there and call again. On exit info is:
    /// 0 improper input, 1 both conditions hold, 2 the uncertainty interval is below xtol,
    /// 3 maxfev evaluations reached, 4 step at its lower bound, 5 step at its upper bound,
    /// 6 rounding errors prevent progress.
    /// The bounds of the step are L_BFGS.stpmin and L_BFGS.stpmax.
    /// </summary>
    public class Mcsrch
    {
        private const double p5 = 0.5, p66 = 0.66, xtrapf = 4.0;

        private int infoc;
        private bool brackt, stage1;
        private double dg, dgm, dginit, dgtest, dgx, dgxm, dgy, dgym, finit, ftest1, fm, fx, fxm, fy, fym;
        private double stx, sty, stmin, stmax, width, width1;

        public Mcsrch()
        {
        }

        /// <param name="n">Number of variables.</param>
        /// <param name="x">Current point (updated).</param>
        /// <param name="f">Function value at x.</param>
        /// <param name="g">Gradient at x.</param>
        /// <param name="s">Array holding the search direction.</param>
        /// <param name="is0">Offset of the direction in s.</param>
        /// <param name="stp">Step (initial estimate on entry, final step on exit).</param>
        /// <param name="gtol">Tolerance of the curvature condition.</param>
        /// <param name="ftol">Tolerance of the sufficient decrease condition.</param>
        /// <param name="xtol">Relative width of the uncertainty interval.</param>
        /// <param name="maxfev">Maximum number of evaluations.</param>
        /// <param name="info">Status (see the class description).</param>
        /// <param name="nfev">Number of evaluations.</param>
        /// <param name="wa">Work array of n elements.</param>
        public void fn(int n, double[] x, double f, double[] g, double[] s, int is0, ref double stp,
            double gtol, double ftol, double xtol, int maxfev, ref int info, ref int nfev, double[] wa)
        {
            if (info != -1)
            {
                infoc = 1;
                if (n <= 0 || stp <= 0 || ftol < 0 || gtol < 0 || xtol < 0
                    || L_BFGS.stpmin < 0 || L_BFGS.stpmax < L_BFGS.stpmin || maxfev <= 0)
                    return;

                // the direction must be a descent direction
                dginit = 0;
                for (int j = 0; j < n; ++j)
                    dginit += g[j] * s[is0 + j];
                if (dginit >= 0)
                    return;

                brackt = false;
                stage1 = true;
                nfev = 0;
                finit = f;
                dgtest = ftol * dginit;
                width = L_BFGS.stpmax - L_BFGS.stpmin;
                width1 = width / p5;
                for (int j = 0; j < n; ++j)
                    wa[j] = x[j];

                // stx, fx, dgx: step, function and derivative at the best step so far;
                // sty, fy, dgy: the same at the other endpoint of the interval.
                stx = 0;
                fx = finit;
                dgx = dginit;
                sty = 0;
                fy = finit;
                dgy = dginit;
            }

            while (true)
            {
                if (info != -1)
                {
                    // interval of uncertainty
                    if (brackt)
                    {
                        stmin = Math.Min(stx, sty);
                        stmax = Math.Max(stx, sty);
                    }
                    else
                    {
                        stmin = stx;
                        stmax = stp + xtrapf * (stp - stx);
                    }

                    stp = Math.Max(stp, L_BFGS.stpmin);
                    stp = Math.Min(stp, L_BFGS.stpmax);

                    // if no progress is possible, the best step so far is used
                    if ((brackt && (stp <= stmin || stp >= stmax)) || nfev >= maxfev - 1 || infoc == 0
                        || (brackt && stmax - stmin <= xtol * stmax))
                        stp = stx;

                    for (int j = 0; j < n; ++j)
                        x[j] = wa[j] + stp * s[is0 + j];
                    info = -1;
                    return;
                }

                info = 0;
                nfev++;
                dg = 0;
                for (int j = 0; j < n; ++j)
                    dg += g[j] * s[is0 + j];
                ftest1 = finit + stp * dgtest;

                // convergence tests
                if ((brackt && (stp <= stmin || stp >= stmax)) || infoc == 0)
                    info = 6;
                if (stp == L_BFGS.stpmax && f <= ftest1 && dg <= dgtest)
                    info = 5;
                if (stp == L_BFGS.stpmin && (f > ftest1 || dg >= dgtest))
                    info = 4;
                if (nfev >= maxfev)
                    info = 3;
                if (brackt && stmax - stmin <= xtol * stmax)
                    info = 2;
                if (f <= ftest1 && Math.Abs(dg) <= gtol * (-dginit))
                    info = 1;
                if (info != 0)
                    return;

                // the first stage seeks a step with sufficient decrease and a non negative
                // derivative of the modified function
                if (stage1 && f <= ftest1 && dg >= Math.Min(ftol, gtol) * dginit)
                    stage1 = false;

                if (stage1 && f <= fx && f > ftest1)
                {
                    // modified function values
                    fm = f - stp * dgtest;
                    fxm = fx - stx * dgtest;
                    fym = fy - sty * dgtest;
                    dgm = dg - dgtest;
                    dgxm = dgx - dgtest;
                    dgym = dgy - dgtest;

                    mcstep(ref stx, ref fxm, ref dgxm, ref sty, ref fym, ref dgym, ref stp, fm, dgm,
                        ref brackt, stmin, stmax, ref infoc);

                    fx = fxm + stx * dgtest;
                    fy = fym + sty * dgtest;
                    dgx = dgxm + dgtest;
                    dgy = dgym + dgtest;
                }
                else
                {
                    mcstep(ref stx, ref fx, ref dgx, ref sty, ref fy, ref dgy, ref stp, f, dg,
                        ref brackt, stmin, stmax, ref infoc);
                }

                // force a sufficient decrease of the size of the interval
                if (brackt)
                {
                    if (Math.Abs(sty - stx) >= p66 * width1)
                        stp = stx + p5 * (sty - stx);
                    width1 = width;
                    width = Math.Abs(sty - stx);
                }
            }
        }

        /// <summary>
        /// Computes a safeguarded step and updates the interval of uncertainty
        /// [stx, sty] (cubic and quadratic interpolations).
        /// </summary>
        private static void mcstep(ref double stx, ref double fx, ref double dx,
            ref double sty, ref double fy, ref double dy,
            ref double stp, double fp, double dp,
            ref bool brackt, double stpmin, double stpmax, ref int info)
        {
            info = 0;

            if ((brackt && (stp <= Math.Min(stx, sty) || stp >= Math.Max(stx, sty)))
                || dx * (stp - stx) >= 0.0 || stpmax < stpmin)
                return;

            double sgnd = dp * (dx / Math.Abs(dx));
            double stpf, stpc, stpq, theta, s, gamma, p, q, r;
            bool bound;

            if (fp > fx)
            {
                // higher function value: the minimum is bracketed
                info = 1;
                bound = true;
                theta = 3 * (fx - fp) / (stp - stx) + dx + dp;
                s = max3(Math.Abs(theta), Math.Abs(dx), Math.Abs(dp));
                gamma = s * Math.Sqrt((theta / s) * (theta / s) - (dx / s) * (dp / s));
                if (stp < stx)
                    gamma = -gamma;
                p = (gamma - dx) + theta;
                q = ((gamma - dx) + gamma) + dp;
                r = p / q;
                stpc = stx + r * (stp - stx);
                stpq = stx + ((dx / ((fx - fp) / (stp - stx) + dx)) / 2) * (stp - stx);
                if (Math.Abs(stpc - stx) < Math.Abs(stpq - stx))
                    stpf = stpc;
                else
                    stpf = stpc + (stpq - stpc) / 2;
                brackt = true;
            }
            else if (sgnd < 0.0)
            {
                // derivatives of opposite sign: the minimum is bracketed
                info = 2;
                bound = false;
                theta = 3 * (fx - fp) / (stp - stx) + dx + dp;
                s = max3(Math.Abs(theta), Math.Abs(dx), Math.Abs(dp));
                gamma = s * Math.Sqrt((theta / s) * (theta / s) - (dx / s) * (dp / s));
                if (stp > stx)
                    gamma = -gamma;
                p = (gamma - dp) + theta;
                q = ((gamma - dp) + gamma) + dx;
                r = p / q;
                stpc = stp + r * (stx - stp);
                stpq = stp + (dp / (dp - dx)) * (stx - stp);
                if (Math.Abs(stpc - stp) > Math.Abs(stpq - stp))
                    stpf = stpc;
                else
                    stpf = stpq;
                brackt = true;
            }
            else if (Math.Abs(dp) < Math.Abs(dx))
            {
                // lower function value, same sign of derivatives, decreasing derivative
                info = 3;
                bound = true;
                theta = 3 * (fx - fp) / (stp - stx) + dx + dp;
                s = max3(Math.Abs(theta), Math.Abs(dx), Math.Abs(dp));
                gamma = s * Math.Sqrt(Math.Max(0, (theta / s) * (theta / s) - (dx / s) * (dp / s)));
                if (stp > stx)
                    gamma = -gamma;
                p = (gamma - dp) + theta;
                q = (gamma + (dx - dp)) + gamma;
                r = p / q;
                if (r < 0.0 && gamma != 0.0)
                    stpc = stp + r * (stx - stp);
                else if (stp > stx)
                    stpc = stpmax;
                else
                    stpc = stpmin;
                stpq = stp + (dp / (dp - dx)) * (stx - stp);
                if (brackt)
                {
                    if (Math.Abs(stp - stpc) < Math.Abs(stp - stpq))
                        stpf = stpc;
                    else
                        stpf = stpq;
                }
                else
                {
                    if (Math.Abs(stp - stpc) > Math.Abs(stp - stpq))
                        stpf = stpc;
                    else
                        stpf = stpq;
                }
            }
            else
            {
                // lower function value, same sign of derivatives, non decreasing derivative
                info = 4;
                bound = false;
                if (brackt)
                {
                    theta = 3 * (fp - fy) / (sty - stp) + dy + dp;
                    s = max3(Math.Abs(theta), Math.Abs(dy), Math.Abs(dp));
                    gamma = s * Math.Sqrt((theta / s) * (theta / s) - (dy / s) * (dp / s));
                    if (stp > sty)
                        gamma = -gamma;
                    p = (gamma - dp) + theta;
                    q = ((gamma - dp) + gamma) + dy;
                    r = p / q;
                    stpc = stp + r * (sty - stp);
                    stpf = stpc;
                }
                else if (stp > stx)
                    stpf = stpmax;
                else
                    stpf = stpmin;
            }

            // update of the interval of uncertainty
            if (fp > fx)
            {
                sty = stp;
                fy = fp;
                dy = dp;
            }
            else
            {
                if (sgnd < 0.0)
                {
                    sty = stx;
                    fy = fx;
                    dy = dx;
                }
                stx = stp;
                fx = fp;
                dx = dp;
            }

            // new step, safeguarded
            stpf = Math.Min(stpmax, stpf);
            stpf = Math.Max(stpmin, stpf);
            stp = stpf;
            if (brackt && bound)
            {
                if (sty > stx)
                    stp = Math.Min(stx + 0.66 * (sty - stx), stp);
                else
                    stp = Math.Max(stx + 0.66 * (sty - stx), stp);
            }
        }

        private static double max3(double x, double y, double z)
        {
            return Math.Max(x, Math.Max(y, z));
        }
    }
}
