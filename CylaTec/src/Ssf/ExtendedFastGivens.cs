/*
 * Reduces the columns of X, each paired with a weight in W (where an infinite weight marks an
 * exact column), to unit lower-triangular form. For each column k it zeroes the leading entries
 * one by one against the earlier columns j, rotating values and weights in place, then scales so
 * its diagonal entry is 1.
 */
using System;

using CylaTec.Maths.Matrices;
using CylaTec.Data;

namespace CylaTec.Ssf
{
	/// <summary>
	/// Extended fast Givens transformation, applied to the columns of a matrix
	/// with their associated weights.
	/// Returns the corrected matrix and weights.
	/// </summary>

	public class ExtendedFastGivens
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public ExtendedFastGivens()
		{}		
		
		/// <summary>
		/// Extended fast Givens transformation
		/// </summary>
		/// <returns>True if operation successful</returns>
		public static bool Process (SubMatrix X, RC W)
		{
			RCIterator ii = X.Columns();
			int m = X.RowsCount;
			
			do
			{
				int k = ii.Position;
				double wak = W[k];
				
				if (wak != 0.0)
				{
					RC cck = ii.Current;
					// Only the first m rows can be eliminated, e.g. k=5, m=3 gives three steps.
					int kk = Math.Min (k, m);

					for (int j = 0; j < kk; ++j)
					{
						double s0 = cck[0];
						if (s0 != 0.0)
						{
							cck[0] = 0.0;
							cck = cck.Drop (1, 0);
							RC ccj = X.Column (j);
							RC cji = ccj.Drop (j + 1, 0);
							double nca = W[j];
							// Column j is empty, so column k takes its place, scaled by 1/s0;
							// nothing remains of column k, hence the break.
							if (nca == 0.0)
							{
								// Orthogonal
								cji.Product (cck, 1.0/s0);
								if (double.IsPositiveInfinity (wak)) W[j] = double.PositiveInfinity;
								else W[j] = wak*s0*s0;
								wak = 0.0;
								cck.Set (0.0);
								break;
							}
							else if (double.IsPositiveInfinity(nca))
							{
								cck.AddAY (-s0, cji);
							}
							else if (double.IsPositiveInfinity(wak))
							{
								// Column k is exact and column j is not, so they swap roles:
								// column j becomes exact and column k inherits nca/(s0*s0).
								wak = nca/(s0*s0);
								W[j] = double.PositiveInfinity;
								for (int i = 0; i < m - j - 1; ++i)
								{
									double t0 = cji[i];
									double t1 = cck[i];
									cck.Add (i, -s0*t0);
									cji[i] = t1/s0;
								}
							}
							else
							{
								// Example: nca=1, wak=2, s0=1 gives d=3, b0=1/3, b1=2/3, and wak
								// becomes 2/3.
								double d = nca + wak*s0*s0;
								double b0 = nca/d;
								W[j] = d;
								double b1 = wak*s0/d;

								int n = cji.Length;
								for(int i = 0; i < n; ++i)
								{
									double s = cji[i];
									double v = cck[i];
									cck.Add (i, -s0*s);
									cji[i] = b0*s + b1*v;
								}
								wak *= b0;
							}
						}
						else
						{
							cck = cck.Drop (1, 0);
						}
					}

					if (k < m)
					{
						double l = ii.Current[k];
						// Scaling by 1/l and the weight by l*l keeps the weighted product
						// unchanged.
						if (l != 0.0 && l != 1.0)
							ii.Current.Drop (k, 0).Mul (1.0/l);
						if (!double.IsPositiveInfinity(wak))
							wak *= l*l;
					}
					
					W[k] = wak;
				}
			} while (ii.Next());

			int q = W.Length - m;
			if (q > 0) W.Extract (m, q, 1).Set (0.0);
			X.Diagonal().Set (1.0);
			return true;
		}
	}
}
