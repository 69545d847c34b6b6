using System;
using System.Collections.Generic;
using CylaTec.Maths.Matrices;
using CylaTec.Data;
using CylaTec.Arima.Estimation;
using CylaTec.Arima;
using CylaTec.Eco.Regression;

namespace CylaTec.TimeSeries.SimpleTS.Regression.Outliers
{
	/// <summary>
	/// Trench solver (collinear) for an arbitrary ARMA process.
	/// 
	/// Given a time series y, an invertible linear filter w represented by the polynomial w(B) = w0 + w1*B + ... + wn*B^n
	/// and an ARMA model structure represented by its ACGF gamma_z, the Trench project finds z such that yw = zw
	/// and cov(z) = gamma_z.
	/// 
	/// This is modified so as to take into account a (possibly rank-deficient) set of regression variables,
	/// explicit and implicit. Such variables are needed when working with a time-dependant filter w (i.e. containing TD-effects)
	/// 
	/// This is modified to comply with ARMA models and their ACGF, so as to permit a transparent use with SARIMA-like models
	/// </summary>
	public class TrenchSolver
	{
		/// <summary>
		/// Buffer of the product of the filter w with z
		/// </summary>
		public double[] w;

		/// <summary>
		/// converted series z
		/// </summary>
		public double[] z;

		/// <summary>
		/// Cholesky decomposition of the C.P.S. A = [wZ gZ] (L')(L) [wZ gZ]' . Set by the join
		/// </summary>
		public Matrix A;

		/// <summary>
		/// The product of the variables with the inverse of S ([wZ gZ]Le-1). The (normalized regression)
		/// residuals are stored into the z buffer;
		/// </summary>
		public Matrix B;

		/// <summary>
		/// The Cholesty factor L of the C.P.S. A=LL
		/// </summary>
		public Matrix lA;

		/// <summary>
		/// Cholesky decomposition of S (Se)(Se')
		/// </summary>
		public Matrix S;

		/// <summary>
		/// Throwaway buffer used in the RSolve function
		/// </summary>
		double[] l;


		/// <summary>
		/// Constructs the TRench solver
		/// </summary>
		/// <param name="model">The ARMA model structure (never null)</param>
		public TrenchSolver(RegArimaModel<IArimaModel> model)
		{
			// The solver works on the transformed regression model: its Y becomes w and its
			// variables become the regressors.
			RegModel reg = model.DModel;
			double[] w = reg.Y;
			int length = w.Length;

			//ARMA model of the series w
			double[] cgf = model.Arma.ACGF.Coefficients(length);
			//Calculation of the inverse of the cholesky decomposition
			SPDToeplitz tmp = new SPDToeplitz(cgf);
			// S holds the inverse of the Toeplitz autocovariance matrix built from the model's
			// ACGF over the series length.
			S = tmp.Inverse();

			//Store the converted w
			z = new Double[length];
			// z = S·w, the series premultiplied by the inverse covariance.
			new RC(z).Product(new RC(w), S.Columns());

			//determine the positive effect of the regression model
			int s = 0;
			Matrix mat = reg.Variables();
			for (int i = 0; i < reg.VarsCount; ++i)
			{
				RC var = mat.Column(i);

				// Zero columns are left out of A and B, so s can be smaller than VarsCount and row
				// d no longer equals variable index i.
				if (!var.IsZero)
					++s;
			}

			//precaution
			if (s == 0)
			{
				// With no usable regressor the TStat methods take the path without regression
				// correction, testing z alone.
				A = lA = B = null;
				this.w = null;
				l = null;
				return;
			}

			//Calculation of A
			l = new double[s];
			this.w = new double[s];
			B = new Matrix(s, length);
			A = new Matrix(s, s);
			for (int i = 0, d = 0; i < reg.VarsCount; ++i)
			{
				RC var = mat.Column(i);
				if (!var.IsZero)
				{
					// Row d of B is the d-th non-zero regressor premultiplied by S.
					B.Row(d).Product(var, S.Columns());
					this.w[d] = var.Dot(new RC(z));

					// Only the lower triangle is filled here; FromLower mirrors it before the
					// Cholesky factorisation.
					for (int j = 0; j <= d; ++j)
						A[d, j] = var.Dot(B.Row(j));
					++d;
				}
			}
			SymmetricMatrix.FromLower(A);

			lA = new Matrix(A);
			SymmetricMatrix.LCholesky(lA);

		}

		/// <summary>
		/// Cloner function
		/// </summary>
		/// <param name="solver">The trench solver to copy</param>
		public TrenchSolver(TrenchSolver solver)
		{

			// A, lA and w are shared with the source, not copied; B, z and S are deep copies and l
			// gets a fresh buffer.
			A = solver.A;
			lA = solver.lA;
			this.w = solver.w;
			z = (double[])solver.z.Clone();

			if (solver.B != null)
			{
				B = new Matrix(solver.B);
				l = new double[B.RowsCount];
			}
			else
			{
				B = null;
				l = null;
			}
			S = new Matrix(solver.S);
		}
		/// <summary>
		/// Differences the solver estimates, calculated as (1 - delta*B)
		/// </summary>
		/// <param name="delta">The difference delta</param>
		public void Difference(double delta)
		{
			RC znew = new RC(z);
			// The wrapper over z is reversed before accumulation, so the filter runs from the end
			// of the series toward its start.
			znew.Reverse().Cumul(delta);
			if (B != null)
			{
				RCIterator it2 = B.Rows();
				do
				{
					RC temp = it2.Current;
					temp.Reverse().Cumul(delta);
				} while (it2.Next());
			}
			// S receives the same operator on both sides so it stays consistent with z and B.
			SymmetricMatrix.RCumul(S, delta);
		}

		/// <summary>
		/// Differences the solver estimates, calculated as (1 - B)
		/// </summary>
		public void Difference()
		{
			RC znew = new RC(z);
			znew.Reverse().Cumul();
			if (B != null)
			{
				RCIterator it2 = B.Rows();
				do
				{
					RC temp = it2.Current;
					temp.Reverse().Cumul();
				} while (it2.Next());
			}
			SymmetricMatrix.RCumul(S);
		}

		/// <summary>
		/// Differences the solver estimates, calculated as (1 - delta*B^lag)
		/// </summary>
		/// <param name="delta">The difference delta</param>
		public void Difference(double delta, int lag)
		{
			RC znew = new RC(z);
			znew.Reverse().Cumul(delta, lag);

			if (B != null)
			{
				RCIterator it2 = B.Rows();
				do
				{
					RC temp = it2.Current;
					temp.Reverse().Cumul(delta, lag);
				} while (it2.Next());
			}
			SymmetricMatrix.RCumul(S, delta, lag);
		}
		/// <summary>
		/// Differences the solver estimates, calculated as (1 - B^lag)
		/// </summary>
		public void Difference(int lag)
		{
			RC znew = new RC(z);
			znew.Reverse().Cumul(lag);
			if (B != null)
			{
				RCIterator it2 = B.Rows();
				do
				{
					RC temp = it2.Current;
					temp.Reverse().Cumul(lag);
				} while (it2.Next());
			}
			SymmetricMatrix.RCumul(S, lag);
		}
		/// <summary>
		/// Cumuls the difference operator
		/// </summary>
		public void Cumul()
		{
			RC znew = new RC(z).Reverse();
			znew.Difference();
			if (B != null)
			{
				RCIterator it2 = B.Rows();
				do
				{
					RC temp = it2.Current.Reverse();
					temp.Difference();
				} while (it2.Next());
			}
			// S is transformed by columns and then by rows, applying the operator on both sides.
			RCIterator it3 = S.Columns();
			do
			{
				RC temp = it3.Current.Reverse();
				temp.Difference();
			} while (it3.Next());

			RCIterator it4 = S.Rows();
			do
			{
				RC temp = it4.Current.Reverse();
				temp.Difference();
			} while (it4.Next());

		}
		/// <summary>
		/// Cumuls the difference operator (1 - delta*B)
		/// </summary>
		/// <param name="delta">the delta parameter</param>
		public void Cumul(double delta)
		{
			RC znew = new RC(z).Reverse();
			znew.Difference(delta);
			if (B != null)
			{
				RCIterator it2 = B.Rows();
				do
				{
					RC temp = it2.Current.Reverse();
					temp.Difference(delta);
				} while (it2.Next());
			}
			RCIterator it3 = S.Columns();
			do
			{
				RC temp = it3.Current.Reverse();
				temp.Difference(delta);
			} while (it3.Next());

			RCIterator it4 = S.Rows();
			do
			{
				RC temp = it4.Current.Reverse();
				temp.Difference(delta);
			} while (it4.Next());
		}
		/// <summary>
		/// Cumuls the difference operator
		/// </summary>
		public void Cumul(int lag)
		{
			RC znew = new RC(z).Reverse();
			znew.Difference(lag);
			if (B != null)
			{
				RCIterator it2 = B.Rows();
				do
				{
					RC temp = it2.Current.Reverse();
					temp.Difference(lag);
				} while (it2.Next());
			}
			RCIterator it3 = S.Columns();
			do
			{
				RC temp = it3.Current.Reverse();
				temp.Difference(lag);
			} while (it3.Next());

			RCIterator it4 = S.Rows();
			do
			{
				RC temp = it4.Current.Reverse();
				temp.Difference(lag);
			} while (it4.Next());
		}
		/// <summary>
		/// Cumuls the difference operator (1 - delta*B)
		/// </summary>
		/// <param name="delta">the delta parameter</param>
		public void Cumul(double delta, int lag)
		{
			RC znew = new RC(z).Reverse();
			znew.Difference(delta, lag);
			if (B != null)
			{
				RCIterator it2 = B.Rows();
				do
				{
					RC temp = it2.Current.Reverse();
					temp.Difference(delta, lag);
				} while (it2.Next());
			}
			RCIterator it3 = S.Columns();
			do
			{
				RC temp = it3.Current.Reverse();
				temp.Difference(delta, lag);
			} while (it3.Next());

			RCIterator it4 = S.Rows();
			do
			{
				RC temp = it4.Current.Reverse();
				temp.Difference(delta, lag);
			} while (it4.Next());
		}

		/// <summary>
		/// The T-Statistic
		/// </summary>
		public double TStat(int ostart, int pos, double[] o, int[] idx)
		{
			RC zprime;
			if (B != null)
			{
				// l serves as the scratch vector for the regressors' contribution, so the result
				// is only valid until the next TStat call.
				zprime = new RC(l);
				zprime.Set(0);
			}
			else
				zprime = default(RC);

			double sprime = 0.0;
			double zo = 0.0;
			int n = this.z.Length;
			for (int i = 0; i < idx.Length; ++i)
			{
				// p maps pattern index idx[i] into the series, shifted by pos relative to ostart;
				// pattern points outside 0..n-1 are dropped.
				int p = idx[i] + pos - ostart;
				if (p >= 0 && p < n)	
				{
					double r = o[idx[i]];
					if (B != null)
						zprime.AddAY(r, B.Column(p));
					
					zo += this.z[p] * r;
					double wprime = S[p, p];
					// sprime accumulates the quadratic form o'·S·o over the points inside the
					// series.
					sprime += r * r * wprime;

					for (int j = 0; j < i; ++j)
					{
						int p2 = idx[j] + pos - ostart;
						if (p2 >= 0)
						{
							//no need to brows the upper triangular part of the matrix
							double r2 = o[idx[j]];
							// Off-diagonal terms are counted twice so only pairs with j < i need
							// visiting, relying on the symmetry of S.
							sprime += 2.0 * S[p, p2] * r * r2;
						}
					}
				}
			}
			if (B != null)
			{
				// After solving with lA, zprime.Dot(zprime) equals x'A⁻¹x, the variance already
				// explained by the regressors.
				LowerTriangularMatrix.RSolve(lA, l);
				double xprime = zprime.Dot(zprime);

				double T = sprime - xprime;
				// A non-positive remaining variance means the pattern is collinear with the
				// regressors, so no statistic is returned.
				if (T <= 0.0)
					return double.NaN;

				// The second solve completes A⁻¹x so that its dot product with w gives the
				// regression part removed from zo.
				LowerTriangularMatrix.LSolve(lA, l);

				double Tphil = zo - new RC(w).Dot(zprime);

				return Tphil / Math.Sqrt(T);
			}
			if (sprime <= 0.0)
				return double.NaN;
			// Without regressors the statistic is z'o divided by the square root of o'So.
			return zo / Math.Sqrt(sprime);
		}

		public double TStat(int pos)
		{
			// For a single-point pattern the regressors' column p of B is copied into the scratch
			// vector.
			if (B != null)
				B.Column(pos).CopyTo(l, 0);

			double zo = z[pos];
			double sprime = S[pos, pos];

			if (B != null)
			{
				LowerTriangularMatrix.RSolve(lA, l);
				double xprime = 0.0;
				for (int i = 0; i < l.Length; ++i)
					xprime += l[i] * l[i];
				double T = sprime - xprime;
				if (T <= 0.0)
					return double.NaN;

				// w is cloned because the solve works in place and w is shared with any copied
				// solvers.
				double[] buffer = (double[])w.Clone();
				LowerTriangularMatrix.RSolve(lA, buffer);

				double Tphil = 0.0;
				for (int i = 0; i < l.Length; ++i)
					Tphil += l[i] * buffer[i];

				// Equivalent to the general overload with a unit pattern at pos, written without
				// building vectors.
				return (zo - Tphil) / Math.Sqrt(T);
			}
			if (sprime <= 0.0)
				return double.NaN;
			return zo / Math.Sqrt(sprime);
		}
	}
}
