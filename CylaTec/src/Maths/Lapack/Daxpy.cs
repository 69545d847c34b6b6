namespace CylaTec.Maths.Lapack
{
    /// <summary>
    /// y = da*x + y on n entries; ix and iy are the start offsets and incx and incy the strides
    /// (a negative stride walks backward from the start offset). Nothing happens when n is not
    /// positive or da is zero.
    /// </summary>
    public sealed class Daxpy : DLapack
    {
        public static void fn(int n, double da,
            double[] dx, int ix, int incx,
            double[] dy, int iy, int incy)
        {
            if (n <= 0 || da == ZERO)
                return;

            for (int i = 0; i < n; i++)
            {
                dy[iy] += da * dx[ix];
                ix += incx;
                iy += incy;
            }
        }
    }
}
