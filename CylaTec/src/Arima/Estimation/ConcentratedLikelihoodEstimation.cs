/*
 * Computes a concentrated Gaussian likelihood for a regression model with ARMA errors. The ARMA
 * filter whitens the data and every regression column, and a Householder QR solves the
 * least-squares problem on the filtered values. The result is stored in a ConcentratedLikelihood
 * together with the filtered residuals. Estimate must run first; Likelihood and Residuals then
 * expose the result of the latest call that reached Process. The filter is shared state:
 * Initialize fixes the filtered length nl before any Filter call.
 */
using System;
using CylaTec.Eco.Likelihood;

namespace CylaTec.Arima.Estimation
{
	public class ConcentratedLikelihoodEstimation
	{
		/// <summary>
		/// Counts Process calls across all instances; it is static and never reset here.
		/// </summary>
		public static long fnCalls;
		private IArmaFilter m_filter;
		private ConcentratedLikelihood m_ll;
		private double[] m_el;

		public ConcentratedLikelihoodEstimation()
			: this(new KalmanFilter(true))
		{
		}

		public ConcentratedLikelihoodEstimation(IArmaFilter filter)
		{
			m_filter = filter;
		}

		public bool Estimate(Eco.Regression.RegModel dmodel, int[] missings, IArimaModel arma)
		{
			double[] y = dmodel.Y;
			int n = y.Length;
			// nl is the length of the filtered output and may differ from n; every filtered vector
			// below is sized with it.
			int nl = m_filter.Initialize(arma, n);
			// A BaseException thrown during processing turns into a false return instead of
			// propagating.
			try { return Process(dmodel, nl, missings); }
			catch (BaseException) { return false; }
		}

		public bool Estimate<M>(RegArimaModel<M> model) where M : IArimaModel
		{
			Eco.Regression.RegModel dmodel = model.DModel;
			return Estimate(dmodel, model.Missings, model.Arma);
		}

		#region private routines

		private bool Process(Eco.Regression.RegModel model, int nl, int[] missings)
		{
			fnCalls++;
			m_ll = new ConcentratedLikelihood();
			Data.RC y = new Data.RC(model.Y);
			Data.RC yl = new Data.RC(nl);
			m_filter.Filter(y, yl);
			Maths.Matrices.Matrix X = model.Variables();
			int k = X == null ? 0 : X.ColumnsCount;
			int survival = y.Length;
			if (k > 0)
			{
				// Most usual case: Process regression variables
				Maths.Matrices.Matrix Xl = new Maths.Matrices.Matrix(nl, X.ColumnsCount);
				// Columns of X and Xl are walked in step, each original column being filtered into
				// its counterpart.
				Data.RCIterator xigen = X.Columns();
				Data.RCIterator ligen = Xl.Columns();
				do
				{
					m_filter.Filter(xigen.Current, ligen.Current);
				}
				while (xigen.Next() && ligen.Next());

				// Solve normal equations: X'X.b = X'yl
				Maths.Matrices.Householder hh = new Maths.Matrices.Householder(true);
				hh.Decompose(Xl);
				if (hh.Rank == 0)
				{	// Special case for variables that are all zero
					double ssr = yl.Ssq();
					double ldet = m_filter.LogDeterminant;
					m_ll.Set(ssr, ldet, survival);
					m_ll.SetRes(yl.Data);
					m_ll.SetB(new double[k], new Maths.Matrices.Matrix(k, k), k);
					m_el = yl.Data;	// cloning not needed, it was created locally
					return true;
				}
				Data.RC b = new Data.RC(hh.Rank);
				Data.RC e = new Data.RC(nl - hh.Rank);
				// b receives Rank coefficients and e the nl - Rank residuals in the rotated space,
				// whose sum of squares is the residual sum of squares.
				hh.LeastSquares(yl, b, e);

				Maths.Matrices.Matrix R = hh.R;
				double r = e.Ssq(); // RSS

				// "correct parameters to relax arima model"
				int miss = missings == null ? 0 : missings.Length;
				double logdet = m_filter.LogDeterminant;
				if (miss > 0)
				{
					// The first miss diagonal entries of R are treated as those of the
					// missing-value columns. Each adds 2 log|R_ii| to the log-determinant and
					// removes one observation, so two missings on 100 points leave survival 98.
					Data.RC diag = hh.RDiagonal;
					survival -= miss;
					for (int i = 0; i < miss; i++)
					{
						logdet += 2 * Math.Log(Math.Abs(diag[i]));
					}
				}
				m_ll.Set(r, logdet, survival);
				m_ll.SetRes(e.Data);
				// variance-covariance matrix of the estimators
				Maths.Matrices.Matrix T = Maths.Matrices.SymmetricMatrix.XXt(Maths.Matrices.UpperTriangularMatrix.Inverse(R));
				T.Mul(r / survival);

				// correct R for identifiability
				int[] unused = hh.Unused;
				// Unused lists the columns dropped by the decomposition; b and T are expanded back
				// to k entries with zeros there. With k = 3 and unused = {1}, b becomes [b0, 0,
				// b1], and rows and columns 0,1 of T land at 0,2. The merge needs unused sorted
				// ascending.
				if (unused != null)
				{
					double[] temp = new double[k];
					Maths.Matrices.Matrix U = new Maths.Matrices.Matrix(k, k);
					int p = 0, up = 0;
					for (int i = 0; i < k; i++)
					{
						if (up < unused.Length && i == unused[up])
						{
							up++;
						}
						else
						{
							temp[i] = b[p];
							int q = 0, xup = 0;
							for (int x = 0; x <= i; x++)
							{
								if (xup < unused.Length && x == unused[xup])
								{
									xup++;
								}
								else
								{
									double value = T[p, q];
									U[i, x] = value;
									U[x, i] = value;
									q++;
								}
							}
							p++;
						}
					}
					b = new Data.RC(temp);
					T = U;
				}
				// The coefficient count passed on excludes the missing-value columns.
				m_ll.SetB(b.Data, T, hh.Rank - miss);

				// calculate residuals
				Data.RC res = yl.DeepClone();
				for (int i = 0; i < k; i++)
				{
					res.AddAY(-b[i], Xl.Column(i));
				}
				m_el = res.Data;
			}
			else
			{
				// special case for no external regression variables
				double ssr = yl.Ssq();
				double logdet = m_filter.LogDeterminant;
				m_ll.Set(ssr, logdet, survival);
				m_ll.SetRes(yl.Data);
				m_el = yl.Data;	// cloning not needed, it was constructed locally
			}
			return true;
		}

		private int count(bool[] used)
		{
			if (used == null)
				return 0;
			int n = 0;
			for (int i = 0; i < used.Length; i++)
			{
				if (used[i]) n++;
			}
			return n;
		}
		#endregion

		public ConcentratedLikelihood Likelihood
		{
			get { return m_ll; }
		}
		public double[] Residuals
		{
			get { return m_el; }
		}
	}
}
