using System;

namespace CylaTec.Maths.Lapack
{
    /// <summary>
    /// Euclidean norm of n entries of x, starting at ix and spaced incx apart, computed with
    /// scaling to avoid overflow and underflow. Returns 0 when n or incx is not positive.
    /// </summary>
    public sealed class Dnrm2 : DLapack
    {
        public static double fn(int n, double[] x, int ix, int incx)
        {
            if (n < 1 || incx < 1)
                return ZERO;
            if (n == 1)
                return Math.Abs(x[ix]);

            double scale = ZERO;
            double ssq = ONE;
            for (int i = 0, j = ix; i < n; i++, j += incx)
            {
                if (x[j] != ZERO)
                {
                    double absxi = Math.Abs(x[j]);
                    if (scale < absxi)
                    {
                        double r = scale / absxi;
                        ssq = ONE + ssq * r * r;
                        scale = absxi;
                    }
                    else
                    {
                        double r = absxi / scale;
                        ssq += r * r;
                    }
                }
            }
            return scale * Math.Sqrt(ssq);
        }
    }
}
