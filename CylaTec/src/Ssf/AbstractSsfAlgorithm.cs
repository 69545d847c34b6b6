/*
 * Turns Kalman-filter output into likelihood evaluations for state-space models. One
 * CalcLikelihood overload works straight from a prediction error decomposition. The other takes
 * the regressors in the model data, filters each column the same way as the series, and then
 * concentrates out their coefficients by a Householder least-squares fit. Both copy the UseSsq and
 * UseML switches onto the evaluation they return.
 */
using System;

using CylaTec.Data;
using CylaTec.Eco;
using CylaTec.Eco.Likelihood;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Ssf
{
	/// <summary>
	/// Base class for some SSF algorithms. Provides some common functions
	/// (like likelihood calculation)
	/// </summary>
	public abstract class AbstractSsfAlgorithm
	{
		/// <summary>
		/// Calculates likelihood from a prediction error decomposition
		/// </summary>
		/// <param name="dped">Prediction error decomposition</param>
		/// <returns>The likelihood evaluation</returns>
		protected DefaultLikelihoodEvaluation<DiffuseConcentratedLikelihood> CalcLikelihood(DiffusePredictionErrorDecomposition dped)
		{
			DiffuseConcentratedLikelihood dcl = new DiffuseConcentratedLikelihood();
			LikelihoodEvaluation.Evaluate(dped, dcl);
			DefaultLikelihoodEvaluation<DiffuseConcentratedLikelihood> ret = new DefaultLikelihoodEvaluation<DiffuseConcentratedLikelihood>(dcl);
			// With UseSsq set, the evaluation reports the sum of squares instead of the
			// log-likelihood.
			ret.UseLogLikelihood = !m_ssq;
			ret.UseML = m_ml;
			return ret;
		}

		/// <summary>
		/// Calculates likelihood when regressors are involved
		/// </summary>
		/// <param name="instance">Model instance</param>
		/// <param name="drslts">Filtering results</param>
		/// <returns>The likelihood evaluation</returns>
		protected DefaultLikelihoodEvaluation<DiffuseConcentratedLikelihood> CalcLikelihood(SsfModelData instance, DiffuseFilteringResults drslts)
		{
			// The filtered series must be read before the loop, because the loop pushes each
			// regressor column through drslts.FilteredData and reads the result back from it.
			double[] yy = drslts.FilteredData.Data(true, true);
			Matrix ym = new Matrix(yy.Length, instance.X.ColumnsCount);
			double[] sm = new double[instance.X.RowsCount];
			RCIterator it1 = instance.X.Columns();
			RCIterator ity = ym.Columns();
			// The loop ends as soon as either iterator runs out. Being a do-while, it always
			// processes a first column.
			do
			{
				it1.Current.CopyTo(sm, 0);
				drslts.VarianceFilter.Process(drslts.FilteredData, 0, sm, null);
				ity.Current.Copy(new RC(drslts.FilteredData.Data(true, true)));
			}while(ity.Next() && it1.Next());

			Householder h = new Householder(false);
			h.Decompose(ym);
			// The fit leaves rows minus columns residuals, and rss is their sum of squares.
			double[] res = new double[ym.RowsCount-ym.ColumnsCount];
			double[] b = new double[ym.ColumnsCount];
			h.LeastSquares(new RC(yy), new RC(b), new RC(res));
			double rss = 0;
			for(int i=0; i < res.Length; ++i)
				rss += res[i]*res[i];

			// Get rcov
			Matrix R = UpperTriangularMatrix.Inverse(h.R);
			DiffuseConcentratedLikelihood cl = new DiffuseConcentratedLikelihood();

			int n = instance.Data.ObsCount;
			int ncdiff = drslts.DiffuseCount+((instance.DiffuseX != null)?instance.DiffuseX.Length:0);

			// The divisor is observations minus diffuse elements. For example, rss 10, n 52 and
			// ncdiff 2 give 0.2.
			double sigmasq = rss/(n-ncdiff);

			// The coefficient covariance is sigmasq times R⁻¹R⁻¹ᵀ.
			Matrix rcov = SymmetricMatrix.XXt(R);
			rcov.Mul(sigmasq);

			double dlld = drslts.LogDeterminant;
			double dlldd = drslts.DiffuseLogDeterminant;

			cl.SetRes(res);
			cl.SetB(b, rcov, b.Length);
			if(instance.DiffuseX != null)
			{
				RC dd = h.RDiagonal;
				double adj = 0;
				for(int i=0; i <instance.DiffuseX.Length; ++i)
					adj += Math.Log(Math.Abs(dd[instance.DiffuseX[i]]));
				// Each diffuse regressor column adds 2·log|R_ii| to the diffuse log-determinant.
				// Diagonals 2 and 0.5 add 0.
				adj *= 2.0;
				dlldd += adj;
			}
			cl.Set(rss, dlld, dlldd, n, ncdiff);

			DefaultLikelihoodEvaluation<DiffuseConcentratedLikelihood> ret = new DefaultLikelihoodEvaluation<DiffuseConcentratedLikelihood>(cl);
			ret.UseLogLikelihood = !m_ssq;
			ret.UseML = m_ml;
			return ret;
		}

		/// <summary>
		/// Enables/Disables the sum of squares criterion
		/// </summary>
		public bool UseSsq
		{
			get
			{
				return m_ssq;
			}
			set
			{
				m_ssq = value;
			}
		}

		/// <summary>
		/// Enables/Disables ML
		/// </summary>
		public bool UseML
		{
			get
			{
				return m_ml;
			}
			set
			{
				m_ml = value;
			}
		}

		/// <summary>
		/// By default the evaluation uses the log-likelihood and ML.
		/// </summary>
		private bool m_ssq = false;
		private bool m_ml = true;
	}
}
