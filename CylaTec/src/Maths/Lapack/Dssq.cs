using System;

namespace CylaTec.Maths.Lapack
{
	/// <summary>
	/// Summary description for Dssq.
	/// </summary>
	public sealed class Dssq : DLapack
	{
		/**
		*  Purpose
		*  =======
		*
		*  DSSQ  returns the value ( scl**2 )*smsq such that
		*
		*     ( scl**2 )*smsq = x( 1 )**2 +...+ x( n )**2,
		*
		*  where  x( i ) = X( 1 + ( i - 1 )*INCX ). Internally  scl  is
		*
		*     scl = max( abs( x( i ) ) ).
		*
		*  The routine makes only one pass through the vector x.
		*
		*  Arguments
		*  =========
		*
		*  N      (input) INTEGER
		*         The number of elements to be used from the vector X.
		*
		*  X      (input) DOUBLE PRECISION
		*         The vector x as described above.
		*            x( i )  = X( 1 + ( i - 1 )*INCX ), i = 1,...,n.
		*
		*  INCX   (input) INTEGER
		*         The increment between successive values of the vector X.
		*         INCX > 0.
		**/
		public static double fn(int n, double[]dx, int ix, int incx)
		{
			if(n == 0)
				return 0.0;

			// A single element needs no scaling; this also skips the loop.
			if(n == 1)
				return dx[ix]*dx[ix];

			double sc = 0.0;
			// Scaled sum of squares: the result is sc² * ssq, with sc the largest absolute value
			// seen so far. This avoids overflow and underflow when squaring large or tiny values.
			double ssq = 1.0;
			// INCX is expected to be > 0, so we can safely
			// be using stepping here.
			for(int i = ix + n*incx; ix != i; ix += incx)
			{
				if (dx[ix] != ZERO)
				{
					double t = Math.Abs(dx[ix]);
					if(sc < t)
					{
						// A new maximum rescales the sum accumulated so far to the new scale.
						// Example: {3,4} gives sc=4, ssq=1+(3/4)²=1.5625, and 16*1.5625=25.
						double r = sc/t;
						ssq = ONE + ssq*r*r;
						sc = t;
					}
					else
					{
						double r = t/sc;
						ssq += r*r;
					}
				}
			}

			return (sc*sc)*ssq;
		}
	}
}
