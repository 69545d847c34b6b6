using System;
using System.Collections.Generic;
using CylaTec.Data;

namespace CylaTec.Maths.Matrices
{
	/// <summary>
	/// QR decomposition by Householder reflections, without column pivoting. A column whose
	/// remaining norm (after the reflections of the previous columns) is not larger than
	/// Epsilon times its original norm is considered as linearly dependent on the previous
	/// ones: it is left out (see Unused) and R is built on the other columns.
	/// </summary>
	public class Householder : AbstractLinearSystemSolver, IQRDecomposition
	{
		private bool m_clone;
		private double[] m_qr;
		private double[] m_rdiag;
		private int[] m_used;
		private int[] m_unused;
		private int m_n, m_m, m_rank;

		/// <summary>
		/// Creates the decomposition.
		/// </summary>
		/// <param name="clone">true if the decomposition works on a copy of the matrix, false
		/// if the decomposed matrix is overwritten.</param>
		public Householder(bool clone)
		{
			m_clone = clone;
			Epsilon = 1e-13;
		}

		/// <summary>
		/// Decomposes the (nrows x ncols) matrix m.
		/// </summary>
		public override void Decompose(Matrix m)
		{
			m_n = m.m_nrows;
			m_m = m.m_ncols;
			m_qr = m_clone ? (double[])m.m_data.Clone() : m.m_data;
			householder();
		}

		/// <summary>
		/// Decomposes the given submatrix (always on a copy).
		/// </summary>
		public override void Decompose(SubMatrix m)
		{
			Matrix tmp = new Matrix(m);
			m_n = tmp.m_nrows;
			m_m = tmp.m_ncols;
			m_qr = tmp.m_data;
			householder();
		}

		private void householder()
		{
			m_rdiag = new double[Math.Min(m_n, m_m)];
			m_used = new int[Math.Min(m_n, m_m)];
			List<int> unused = new List<int>();
			double eps = Epsilon;
			int k = 0;
			for (int j = 0; j < m_m; ++j)
			{
				int cj = j * m_n;
				if (k == m_n)
				{
					unused.Add(j);
					continue;
				}
				// the norm of the whole column is the norm of the original column
				// (the previous reflections are orthogonal).
				double nrm0 = 0, nrm = 0;
				for (int i = 0; i < m_n; ++i)
				{
					double x = m_qr[cj + i];
					nrm0 += x * x;
					if (i >= k)
						nrm += x * x;
				}
				nrm0 = Math.Sqrt(nrm0);
				nrm = Math.Sqrt(nrm);
				if (nrm0 == 0 || nrm <= eps * nrm0)
				{
					unused.Add(j);
					continue;
				}
				if (m_qr[cj + k] < 0)
					nrm = -nrm;
				for (int i = k; i < m_n; ++i)
					m_qr[cj + i] /= nrm;
				m_qr[cj + k] += 1.0;
				// apply the reflection to the next columns
				for (int jj = j + 1; jj < m_m; ++jj)
				{
					int cjj = jj * m_n;
					double s = 0.0;
					for (int i = k; i < m_n; ++i)
						s += m_qr[cj + i] * m_qr[cjj + i];
					s = -s / m_qr[cj + k];
					for (int i = k; i < m_n; ++i)
						m_qr[cjj + i] += s * m_qr[cj + i];
				}
				m_rdiag[k] = -nrm;
				m_used[k] = j;
				++k;
			}
			m_rank = k;
			m_unused = unused.Count == 0 ? null : unused.ToArray();
		}

		/// <summary>
		/// y = Q'y (in place).
		/// </summary>
		private void applyQt(double[] y)
		{
			for (int k = 0; k < m_rank; ++k)
			{
				int cj = m_used[k] * m_n;
				double s = 0.0;
				for (int i = k; i < m_n; ++i)
					s += m_qr[cj + i] * y[i];
				s = -s / m_qr[cj + k];
				for (int i = k; i < m_n; ++i)
					y[i] += s * m_qr[cj + i];
			}
		}

		/// <summary>
		/// Solves R b = y (the first Rank elements of y).
		/// </summary>
		private void rsolve(double[] y, double[] b)
		{
			for (int k = m_rank - 1; k >= 0; --k)
			{
				double s = y[k];
				for (int c = k + 1; c < m_rank; ++c)
					s -= m_qr[m_used[c] * m_n + k] * b[c];
				b[k] = s / m_rdiag[k];
			}
		}

		/// <summary>
		/// Least squares solution of X.b = x. b has Rank elements (the coefficients of the
		/// used columns, in their order), res gets the n-Rank last elements of Q'x, whose sum
		/// of squares is the residual sum of squares.
		/// </summary>
		public void LeastSquares(RC x, RC b, RC res)
		{
			double[] y = new double[m_n];
			x.CopyTo(y, 0);
			applyQt(y);
			double[] tb = new double[m_rank];
			rsolve(y, tb);
			for (int i = 0; i < m_rank; ++i)
				b[i] = tb[i];
			int nres = res.Length;
			for (int i = 0; i < nres; ++i)
				res[i] = y[m_rank + i];
		}

		/// <summary>
		/// Least squares solution of X.b = x (full rank only).
		/// </summary>
		public override void Solve(RC xin, RC xout)
		{
			if (m_rank < m_m)
				throw new MatrixException(MatrixException.Singular);
			double[] y = new double[m_n];
			xin.CopyTo(y, 0);
			applyQt(y);
			double[] b = new double[m_rank];
			rsolve(y, b);
			for (int i = 0; i < m_rank; ++i)
				xout[i] = b[i];
		}

		/// <summary>
		/// Least squares solution of X.b = x (full rank only).
		/// </summary>
		public double[] Solve(double[] x)
		{
			double[] b = new double[m_m];
			Solve(new RC(x), new RC(b));
			return b;
		}

		/// <summary>
		/// Least squares solutions for each column of m (full rank only). The result has
		/// UnknownsCount rows.
		/// </summary>
		public override Matrix Solve(Matrix m)
		{
			if (m == null)
				return null;
			if (m_rank < m_m)
				throw new MatrixException(MatrixException.Singular);
			int ncol = m.ColumnsCount;
			Matrix rslt = new Matrix(m_m, ncol);
			for (int c = 0; c < ncol; ++c)
				Solve(m.Column(c), rslt.Column(c));
			return rslt;
		}

		/// <summary>
		/// The upper triangular matrix R (Rank x Rank), on the used columns.
		/// </summary>
		public Matrix R
		{
			get
			{
				Matrix r = new Matrix(m_rank, m_rank);
				for (int c = 0; c < m_rank; ++c)
				{
					int cj = m_used[c] * m_n;
					for (int k = 0; k < c; ++k)
						r[k, c] = m_qr[cj + k];
					r[c, c] = m_rdiag[c];
				}
				return r;
			}
		}

		/// <summary>
		/// The diagonal of R (Rank elements).
		/// </summary>
		public RC RDiagonal
		{
			get
			{
				return new RC(m_rdiag, 0, m_rank, 1);
			}
		}

		/// <summary>
		/// The number of used (linearly independent) columns.
		/// </summary>
		public int Rank
		{
			get
			{
				return m_rank;
			}
		}

		/// <summary>
		/// The columns left out of the decomposition, in ascending order; null if all the
		/// columns are used.
		/// </summary>
		public int[] Unused
		{
			get
			{
				return m_unused;
			}
		}

		public override bool IsFullRank
		{
			get
			{
				return m_rank == m_m;
			}
		}

		public override int EquationsCount
		{
			get
			{
				return m_n;
			}
		}

		public override int UnknownsCount
		{
			get
			{
				return m_m;
			}
		}
	}
}
