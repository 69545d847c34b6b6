/*
 * Maps a high-frequency series of n points onto low-frequency totals over consecutive blocks of
 * iconv points, and builds the block-aggregated matrices of a penalty inverse and of a variance.
 * Only whole blocks count: the trailing n % iconv points fall in no block.
 */
using System;

using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Benchmarking.Denton
{
	/// <summary>
	/// Summation aggregation scheme
	/// </summary>
	public class Summation : ISummation
	{
		private int m_beg;
		private int m_end;
		private int m_conv;
		private int m_n;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="n">Number of observations at high frequency</param>
		/// <param name="iconv">Number of periods the high frequency data is related to one single low frequency observation</param>
		public Summation(int n, int iconv)
		{
			m_beg = 0;
			m_n = n;
			m_conv = iconv;
			// Example: n = 10 and iconv = 4 give m_end = 8, so SDim = 2 and points 8 and 9 belong
			// to no block.
			m_end = n - n % iconv;
		}

        /// <summary>
        /// Entry (i, j) is the sum of fn.InvA over every pair of points in blocks i and j. Only the
        /// lower triangle is computed, then mirrored; each entry costs iconv² calls.
        /// </summary>
        public Matrix BXB(IPenaltyFunction fn)
        {
            int dim = this.SDim;
            Matrix bxb = new Matrix(dim, dim);
            for (int i = 0; i < dim; i++)            
                for (int j = 0; j <= i; j++)
                {
                    double d = 0;
                    int ib = m_beg + m_conv * i;
                    int jb = m_beg + m_conv * j;
                    for (int k = ib; k < ib+m_conv;k++)
                        for (int t = jb; t < jb + m_conv; t++)
                            d += fn.InvA(k, t);

                    bxb[i, j] = d;
                }

            SymmetricMatrix.FromLower(bxb);
            return bxb;
        }

        /// <summary>
        /// Same block-pair summation as BXB, applied to var.V.
        /// </summary>
        public Matrix BAB(CylaTec.Benchmarking.Cholette.IVariance var)
        {
            int dim = this.SDim;
            Matrix bab = new Matrix(dim, dim);
            for (int i = 0; i < dim; i++)
                for (int j = 0; j <= i; j++)
                {
                    double d = 0;
                    int ib = m_beg + m_conv * i;
                    int jb = m_beg + m_conv * j;
                    for (int k = ib; k < ib + m_conv; k++)
                        for (int t = jb; t < jb + m_conv; t++)
                            d += var.V(k, t);

                    bab[i, j] = d;
                }

            SymmetricMatrix.FromLower(bab);
            return bab;
        }

        public double Bx(int i, RC x)
        {
            // Points outside the whole blocks get 0; otherwise the result is the value of the
            // block holding i. For example, i = 5 with iconv 4 reads x[1].
            if (i < m_beg || i >= m_end)
                return 0;

            return x[(i - m_beg) / m_conv];
        }

        public double Btz(int i, RC z)
        {
            // Sums the iconv high-frequency values of block i.
            int b = m_beg + i * m_conv;
            return z.Range(b, b + m_conv).Sum();
        }

        public int SDim
        {
            get { return (m_end - m_beg) / m_conv; }
        }

        public int Dim
        {
            get { return m_n; }
        }

	}
}
