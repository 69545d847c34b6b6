/*
 * Holds one row of the fast-array pre-array (scalars R and Z, columns K and L) and zeroes Z into R
 * with a hyperbolic Householder step, applying the same reflection to each K[i], L[i] pair.
 */
using System;
using CylaTec.Maths.Matrices;

namespace CylaTec.Ssf
{
	class UMatrix
	{
		internal double R;
		internal double Z;
		internal double[] K;
		internal double[] L;

		internal double m_eps = 1e-15;

		internal UMatrix() { }

		internal bool Triangularize()
		{
			// q2r
            double SSQ1 = -Z * Z;
			if (-SSQ1 <= m_eps) return true;
            double ssq = SSQ1 + R * R;
            // Fails when Z is not smaller than R in magnitude, since R*R - Z*Z must stay positive.
            if (ssq <= 0) return false;
            double sq = System.Math.Sqrt(ssq);
            double V2 = -SSQ1 / (R + sq); // v[iC];
            double W = Z; // m[iC,kC];
            R = sq; // m[iC,iC]=sq;
            Z = 0; // m[iC,iC+1]=0;
            double TwoOverV2 = 2 / (SSQ1 + V2 * V2);
           
            int n = K.Length;
            for (int i = 0; i < n; ++i)
            {
                double s = (K[i] * V2 - L[i] * W) * TwoOverV2;
                K[i] -= s * V2;
                L[i] -= s * W;
            }
			return true;
		}
	}
}
