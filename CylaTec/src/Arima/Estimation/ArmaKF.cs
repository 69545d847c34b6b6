/*
 * Evaluates a stationary ARMA model on a series with a Kalman filter that keeps two length-m_dim
 * vectors and a scalar prediction variance h instead of a full state covariance matrix. Both
 * constructors call initmodel, which stores the model and precomputes the starting vector and
 * variance; every filter pass works on copies of these, so one instance can run many passes. Each
 * step standardizes the innovation, advances the predicted state, then lowers h and updates the
 * two vectors until h comes within m_eps of the innovation variance, after which the vectors stay
 * fixed. The Process overloads return log-likelihood terms, per-step residuals and standard
 * errors, or a concentrated likelihood with regression coefficients, while FastFilter switches to
 * a plain ARMA residual recursion after the first few observations.
 */
using System;
using System.Collections.Generic;
using CylaTec;
using CylaTec.Eco.Likelihood;
using CylaTec.Maths;
using CylaTec.Maths.Matrices;
using CylaTec.Data;

namespace CylaTec.Arima.Estimation
{
	/// <summary>
	/// Implementation of a Kalman filter for Arma Models.
	/// </summary>
	public class ArmaKF
	{
		private IArimaModel m_arma;

		/// <summary>
		/// AR coefficients of the stored model; the transition reads entries 1..p with a minus sign
		/// and never reads index 0.
		/// </summary>
		private double[] m_phi;
		/// <summary>
		/// State dimension; tx and tlast_ read x[m_dim-i] for i up to the AR order, so it must be
		/// at least that order.
		/// </summary>
		private int m_dim;
		/// <summary>
		/// Lag-zero autocovariance, the prediction variance of the first observation.
		/// </summary>
		private double m_h0;
		/// <summary>
		/// First m_dim autocovariances after one pass through tx; each filter pass clones it into
		/// both gain vectors.
		/// </summary>
		private double[] m_C0;
		/// <summary>
		/// Set once h has converged; from then on the gain vectors are no longer updated.
		/// </summary>
		private bool m_bfast;
		private double m_eps = 1e-12;
	
		/// <summary>
		/// Counts calls to the three Process overloads across all instances; FastFilter and
		/// FastProcessing do not increment it.
		/// </summary>
		public static long FnCalls = 0;
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="arma"></param>
		public ArmaKF(IArimaModel arma)
		{
			initmodel(arma,0);
		}

		/// <summary>
		/// Another constructor.
		/// </summary>
		/// <param name="arma"></param>
		/// <param name="statedim">Dimension of the states</param>
		public ArmaKF(IArimaModel arma, int statedim)
		{
			initmodel(arma,statedim);
		}

		/// <summary>
		/// Fast filter/lik. No series of variances and no likelihood.
		/// </summary>
		/// <param name="y"></param>
		/// <returns></returns>
		public double[] FastFilter(double[] y)
		{		
			double[] c = (double[])m_C0.Clone();
			double h = m_h0;
			double var = m_arma.InnovationVariance;
			// Working copies are divided by the innovation variance so the filter runs on a unit
			// scale, which is why h is floored at 1 below rather than at the variance.
			if (var != 1.0)
			{
				h /= var;
				for (int i = 0; i < c.Length; ++i) c[i] /= var;
			}
			double[] A = (double[])c.Clone();
			double[] state = new double[m_dim];			
			int N = y.Length;	
			double[] res = new double[N];
			int last = m_dim-1;
			double[] theta = m_arma.MA.Coefficients;
			// q is the AR order and r the MA order; the filter runs only for the first max(q, r)
			// values, after which each residual follows from observed values and earlier
			// residuals.
			int q = m_phi.Length-1;
			int r = theta.Length-1;
			int np = q > r ? q : r;
			for (int i = 0; i < np; ++i) 
			{
				double rt = Math.Sqrt(h);			
				// Prediction error divided by its standard deviation sqrt(h); K = rest/rt is then
				// the raw error divided by h.
				double rest = (y[i] - state[0])/rt;
				res[i] = rest;
				// tlast is taken before the shift because the loop below overwrites the entries it
				// reads.
				double tlast = tlast_(state);
				double K = rest/rt;			
				for (int k = 1; k < m_dim; ++k) state[k-1] = state[k] + K*c[k-1];
				state[last] = tlast + c[last]*K;
				double tmpvls1 = A[0];
				double G = tmpvls1/h;
				h = h - tmpvls1*G;
				if (h < 1.0) h = 1.0;
				if (double.IsNaN(h)) throw new ArimaException();
				// Gains are updated only while h is above its floor; e.g. h = 1.5 and A[0] = 0.5
				// give G = 1/3 and h = 1.5 - 0.5/3 ≈ 1.333.
				if (h-1.0 > m_eps)
				{
					double L_1 = tlast_(A);
					double V_1 = c[last];
					for (int k = 1; k < m_dim; ++k) 
					{
						double x = A[k];
						if (G != 0) 
						{
							A[k-1] = x - c[k-1] * G;
							c[k-1] = c[k-1] - G*x;
						}
						else 
							A[k-1] = x;
					}
					A[last] = L_1 - G*V_1;
					c[last] = c[last] - G*L_1;
				}
			}
			// Residuals follow e_t = y_t + sum phi_k y_{t-k} - sum theta_k e_{t-k}, reusing
			// earlier res values, so the first loop needs y to hold at least np values.
			for (int t = np; t < N; ++t) 
			{							
				double newyt = y[t];
				for (int k = 1; k <= q; ++k) newyt  += (y[t-k]*m_phi[k]);
				for (int k = 1; k <= r; ++k) newyt  -= (res[t-k]*theta[k]);
				res[t] = newyt;
			}
			return res;
		}

		/// <summary>
		/// Returns log(ssr/n) + nparams*log(n)/n on FastFilter residuals; e.g. n = 100, ssr = 100,
		/// nparams = 2 gives 0 + 2*4.605/100 ≈ 0.092.
		/// </summary>
		public double FastProcessing(double[] y, int nparams)	
		{
			double[] res = FastFilter(y);		
			int n = res.Length;
			double ssr = 0.0;
			for (int i = 0; i < n; ++i) ssr += res[i]*res[i];
			return Math.Log(ssr/n) + nparams*Math.Log((double)n)/n;					
		}
		/// <summary>
		/// Computes likelihood of the model for given data.
		/// </summary>
		/// <param name="y">Series of data.</param>
		/// <param name="ll">Structure that will be filled with loglik parameters.</param>
		public bool Process(RC y, Likelihood ll)
		{
			FnCalls++;
			// m_bfast is instance state, so it is reset here or the previous pass would start this
			// one in steady state.
			m_bfast = false;
			Determinant det = new Determinant();
			double[] c = (double[])m_C0.Clone();
			double[] a = (double[])c.Clone();
			double h = m_h0;
			double var = m_arma.InnovationVariance;
			double[] state = new double[m_dim];
			int N = y.Length;
			double[] res = new double[N];
			int k = 0;
			int last = m_dim-1;
			// The do-while reads y[0] before testing k, so y must hold at least one value.
			do 
			{
				// A negative or NaN variance ends the pass with false; each accepted h is passed
				// to det for the log-determinant term.
				if (double.IsNaN(h) || h < 0) return false;
				det.Add(h);
				double rt = Math.Sqrt(h);
				double rest = (y[k] - state[0])/rt;
				res[k] = rest;
				double tlast = tlast_(state);
				double K = rest/rt;
				// Predicted next state is T*state plus gain a times K.
				for (int j = 0; j < last; ++j) state[j] = state[j+1] + a[j]*K;
				state[last] = tlast + a[last]*K;
				if (!m_bfast)
				{
					// G = c[0]/h; c is moved through the transition minus G times a, and a loses G
					// times the shifted c, with the old values kept in x, L_1 and V_1.
					double tmpvls1 = c[0];
					double G = tmpvls1/h;
					double L_1 = tlast_(c);
					double V_1 = a[last];
					for (int j = 0; j < last; ++j) 
					{
						double x = c[j+1];
						double y2 = a[j];
						if (G != 0) 
						{
							c[j] = x - y2 * G;
							a[j] = a[j] - G*x;
						}
						else 
							c[j] = x;
					}
					c[last] = L_1 - G*V_1;
					a[last] = a[last] - G*L_1;
				
					h = h - tmpvls1*G;
					// h is floored at the innovation variance, its limit; once within m_eps of it,
					// the filter switches to steady state.
					if (h < var) h = var;
					if (h-var <= m_eps) m_bfast = true;
				}
				++k;
			} while (k < N);
			// With a null ll, only the return value reports success.
			if (ll != null) 
			{
				double ssr = 0.0;
				for (int i = 0; i < N; ++i) ssr += res[i]*res[i];
				ll.Set(ssr,det.LogDeterminant,N);
				ll.SetRes(res);
			}
			return true;
		}

		/// <summary>
		/// Computes residual variances for given data.
		/// </summary>
		/// <param name="y">Series of data.</param>
		public bool Process(RC y, RC res, RC stde)
		{
			FnCalls++;
			m_bfast = false;			
			Determinant det = new Determinant();
			double[] c = (double[])m_C0.Clone();
			double[] a = (double[])c.Clone();
			double h = m_h0;
			double var = m_arma.InnovationVariance;			
			double[] state = new double[m_dim];
			int N = y.Length;			
			int k = 0;	
			int last = m_dim-1;
			do 
			{					
				if (double.IsNaN(h) || h < 0) return false;
				det.Add(h);
				double rt = Math.Sqrt(h);
				double rest = (y[k] - state[0])/rt;			
				res[k] = rest;
				// stde receives sqrt(h), the standard deviation that divided the raw error stored
				// in res[k].
				stde[k] = rt;
				double tlast = tlast_(state);
				double K = rest/rt;
				for (int j = 0; j < last; ++j) state[j] = state[j+1] + a[j]*K;
				state[last] = tlast + a[last]*K;

				double tmpvls1 = c[0];
				double G = tmpvls1/h;
				if (!m_bfast)
				{
					double L_1 = tlast_(c);
					double V_1 = a[last];
					for (int j = 0; j < last; ++j) 
					{
						double x = c[j+1];
						if (G != 0) 
						{
							c[j] = x - a[j] * G;
							a[j] = a[j] - G*x;
						}
						else 
							c[j] = x;
					}
					c[last] = L_1 - G*V_1;
					a[last] = a[last] - G*L_1;
				}
				// h keeps being recomputed after the vectors freeze, using the frozen c[0].
				h = h - tmpvls1*G;
				if (h < var) h = var;
				if (h-var <= m_eps) m_bfast = true;
		
				++k;
			} while (k < N);
			return true;
		}

		/// <summary>
		/// Concentrated loglikelihood calculation with regression variables.
		/// </summary>
		/// <param name="y">Dependent variable.</param>
		/// <param name="x">Independent variables.</param>
		/// <param name="ll">Structure to store the results of the loglik calculations.</param>
		/// <returns></returns>
		public bool Process(RC y, SubArray<int> noreg, SubMatrix x, ConcentratedLikelihood ll)
		{
			FnCalls++;
			m_bfast = false;			
			Determinant det = new Determinant();
			double[] c = (double[])m_C0.Clone();
			double[] a = (double[])c.Clone();
			double h = m_h0;
			double var = m_arma.InnovationVariance;			
			double[] state = new double[m_dim];
			// nvar is the number of regressor columns; orgnvar counts the entries of noreg and is
			// subtracted from N for the degrees of freedom.
			int nvar = x.ColumnsCount;
			int orgnvar = noreg.Length;

			int N = y.Length;	
			double[] res = new double[N];
			// A column gets a filter state only at its first nonzero value; before that, its
			// filtered values are exactly zero, which ystates already holds.
			double[][] states = new double[nvar][];
			Matrix ystates = new Matrix(N, nvar);
			// Entries are written at pos = k + i*N, so this storage is read as column-major N by
			// nvar.
			double[] internalstorage = ystates.InternalStorage();
		
			int k = 0;
			int last = m_dim-1;
			// main loop
			RCIterator ri = x.Rows();
			do 
			{
				det.Add(h);
				double rt = Math.Sqrt(h);
				double rest = (y[k] - state[0])/rt;
				res[k] = rest;
				double tlast = tlast_(state);
				double K = rest/rt;		
				for (int j = 1; j < m_dim; ++j) state[j-1] = state[j] + a[j-1]*K;
				state[last] = tlast + a[last]*K;

				// Each column is filtered with the same gains a and variance h as y, since these
				// depend only on the model.
				RC r = ri.Current;
				for (int i = 0, pos = k; i < nvar; ++i, pos += N) 
				{
					double[] st = states[i];
					double val = r[i];
					if (st == null && val != 0) 
					{
						st = new double[m_dim];
						states[i] = st;
					}
					if (st != null) 
					{
						rest = (val - st[0])/rt;				
						internalstorage[pos] = rest;
						K = rest/rt;		
						tlast = tlast_(st);
						for (int j = 1; j < m_dim; ++j) st[j-1] = st[j] + a[j-1]*K;
						st[last] = tlast + a[last]*K;
					}
				}			
		
				double tmpvls1 = c[0];
				double G = tmpvls1/h;
				if (!m_bfast) 
				{
					double L_1 = tlast_(c);
					double V_1 = a[last];
					for (int j = 1; j < m_dim; ++j) 
					{
						double x1 = c[j];
						if (G != 0) 
						{
							c[j-1] = x1 - a[j-1] * G;
							a[j-1] = a[j-1] - G*x1;
						}
						else 
							c[j-1] = x1;
					}				
					c[last] = L_1 - G*V_1;
					a[last] = a[last] - G*L_1;
				}
				h = h - tmpvls1*G;
				if (h < var) h = var;
				if (h-var <= m_eps) m_bfast = true;
				ri.Next();
				++k;
			} while (k < N);

			// Columns still all zero after filtering are left out of the regression; the do-while
			// reads the first column before testing, so x must have at least one column.
			List<int> noreg2 = new List<int>();
			RCIterator ci = ystates.Columns();
			do 
			{
				RC col = ci.Current;
				if (!col.IsZero) noreg2.Add(ci.Position);
			} while (ci.Next());

			// All columns are used: Householder least squares of filtered y on filtered x leaves
			// N-nvar residuals in r.
			if (noreg2.Count == nvar) 
			{
				double[] r = new double[N-nvar];
				double[] b = new double[nvar];
				Householder hh = new Householder(false);
				hh.Decompose(ystates);
				hh.LeastSquares(new RC(res),new RC(b),new RC(r));
				Matrix rmat = hh.R;
				double ssr = 0.0;
				for (int i = 0; i < r.Length; ++i) ssr+= r[i]*r[i];
				double logdet = det.LogDeterminant;
				if (!noreg.IsEmpty) 
				{
					RC diag = hh.RDiagonal;
					// Each column index in noreg adds 2*log|R_ii| to the log-determinant.
					for (int i = 0; i < noreg.Length; ++i) logdet += 2.0*Math.Log(Math.Abs(diag[noreg[i]]));
				}
				ll.Set(ssr,logdet,N-orgnvar);
				ll.SetRes(r);
		
				// Coefficient covariance is R^-1 (R^-1)' scaled by ssr/(N-orgnvar).
				Matrix invrr = SymmetricMatrix.XXt(UpperTriangularMatrix.Inverse(rmat));
				invrr.Mul(ssr/(N-orgnvar));
				ll.SetB(b,invrr,nvar-orgnvar);
				return true;
			}
			int nnz = noreg2.Count;
			// No usable column: the plain filter result is returned with zero coefficients and a
			// zero covariance matrix.
			if (nnz == 0) 
			{
				double ssr = 0.0;
				for (int i = 0; i < res.Length; ++i) ssr+= res[i]*res[i];		
				double logdet = det.LogDeterminant;				
				ll.Set(ssr,logdet,N);
				ll.SetRes(res);
				ll.SetB(new double[nvar],new Matrix(nvar,nvar),0);
				return true;
			}
			else 
			{
				double[] r = new double[N-nnz];
				double[] b = new double[nnz];
				Householder hh = new Householder(false);
				// Nonzero columns are copied in noreg2 order, so position n of b and R belongs to
				// column noreg2[n].
				Matrix regs = new Matrix(N,nnz);
				int n = 0;
				foreach (int i in noreg2) 
				{
					RC rc = regs.Column(n++);
					rc.Copy(ystates.Column(i));
				}
				hh.Decompose(regs);
				hh.LeastSquares(new RC(res),new RC(b),new RC(r));
				Matrix rmat = hh.R;
				double ssr = 0.0;
				for (int i = 0; i < r.Length; ++i) ssr+= r[i]*r[i];		
				double logdet = det.LogDeterminant;
				if (!noreg.IsEmpty) 
				{
					RC diag = hh.RDiagonal;
					// noreg entries are mapped to their positions among the nonzero columns of the
					// reduced matrix.
					for (int i = 0; i < noreg.Length; ++i)
					{
						int pos = noreg2.IndexOf(noreg[i]);
						// A noreg column dropped as all zero has no position and adds nothing.
						if (pos >= 0) logdet += 2.0*Math.Log(Math.Abs(diag[pos]));
					}
				}
				ll.Set(ssr,logdet,N-orgnvar);
				ll.SetRes(r);
		
				Matrix invrr = SymmetricMatrix.XXt(UpperTriangularMatrix.Inverse(rmat));
				invrr.Mul(ssr/(N-orgnvar));
				double[] solb = new double[nvar];
				Matrix vb = new Matrix(nvar,nvar);
				n = 0;
				// Coefficients and covariances are scattered back to full nvar size; dropped
				// columns keep a zero coefficient and zero covariance entries.
				foreach (int i in noreg2) 
				{
					solb[i] = b[n];					
					int row = 0;
					foreach (int j in noreg2) 
					{
						double v = invrr[row++,n];
						vb[i,j] = v;
						vb[j,i] = v;
					}
					++n;		
				}
				ll.SetB(solb,vb,nnz-orgnvar);
				return true;
			}
		}

		// Init model
		private void initmodel(IArimaModel arma, int statedim)
		{
			// Non-stationary models are rejected because the starting values come from the
			// autocovariances.
			if (!arma.IsStationary) 
				throw new ArimaException("acgf_err_st");
			m_arma = (IArimaModel)arma.Clone();			
			m_phi = m_arma.AR.Coefficients;
			if (statedim == 0)			
				statedim = Math.Max(m_phi.Length-1, m_arma.MA.Length);
			
			m_dim = statedim;
			m_C0 = m_arma.ACGF.Coefficients(m_dim);
			m_h0 = m_C0[0];		
			// m_h0 has already taken the lag-zero value before m_C0 is shifted.
			tx(m_C0);
		}

		// Apply T*x
		private void tx(double[] x)
		{
			// Example: m_dim 2, m_phi {1, -0.5}, x {3, 4}: ap = 0.5*4 = 2, and x becomes {4, 2}.
			double ap = 0;
			for (int i = 1; i < m_phi.Length; i++) ap -= m_phi[i] * x[m_dim-i];
			for (int i = 1; i < m_dim; i++) x[i-1] = x[i];
			x[m_dim-1] = ap;
		}

		/// <summary>
		/// Last entry of T*x without shifting x, used where the caller does the shift itself.
		/// </summary>
		private double tlast_(double[] x)
		{
			double ap = 0;
			for (int i = 1; i < m_phi.Length; i++) ap -= m_phi[i] * x[m_dim-i];
			return ap;
		}
	}
}
