using System;

using CylaTec.Arima;
using CylaTec.Maths;
using CylaTec.Maths.LinearFilters;
using CylaTec.Maths.Polynomials;
using CylaTec.Data;
using CylaTec.UCArima;
using CylaTec.SArima;
using CylaTec.Maths.Matrices;


namespace CylaTec.Ssf.Impl
{
	/// <summary>
	/// This is a SSF realisation for UCARIMA model, including constant
	/// </summary>
	
	public class SsfUCArimaWithMean : ISsf, ISsfBase, ICloneable
	{
		#region Entry point
		
		/// <summary>
		/// Build a SSF with the corresponding UC Model
		/// </summary>
		/// <param name="ucm">UC Arima Model</param>
		/// <returns>The built SSF</returns>
		public static ISsf Build(UCModel ucm)
		{
			return new SsfUCArimaWithMean(ucm);
		}

		#endregion
		
		#region Constructors
		
		/// <summary>
		/// Default constructor
		/// </summary>
		public SsfUCArimaWithMean()
		{}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="ssf">The model to clone</param>
		public SsfUCArimaWithMean(SsfUCArimaWithMean ssf)
		{
			// The UC model is cloned, but the coefficient arrays and RC blocks are shared with the
			// source, so neither copy may modify them in place.
			m_ucm = (UCModel)ssf.m_ucm.Clone ();
			m_dif = ssf.m_dif;
			m_dim = ssf.m_dim;
			m_ncmps = ssf.m_ncmps;
			
			m_phi = ssf.m_phi;
			m_Phi = ssf.m_Phi;
			m_psi = ssf.m_psi;
			m_stacgf = ssf.m_stacgf;
			m_stpsi = ssf.m_stpsi;
			m_r = ssf.m_r;
			m_var = ssf.m_var;
			// Scratch vectors are allocated fresh, so a clone never shares working storage with
			// its source.
			m_rtmp = new RC (m_dim);
			m_ctmp = new RC (m_dim);
			
			m_tr = ssf.m_tr;
			m_tvar = ssf.m_tvar;
			m_tphi = ssf.m_tphi;
			m_tPhi = ssf.m_tPhi;
			m_tacgf = ssf.m_tacgf;
			m_tdif = ssf.m_tdif;
			m_tpsi = ssf.m_tpsi;
		}

		/// <summary>
		/// Build a diffuse Ssf from a UCArimaModel
		/// </summary>
		/// <param name="ucm">UC Arima Model</param>
		public SsfUCArimaWithMean(UCModel ucm)
		{
			m_ucm = (UCModel)ucm.Clone ();
			InitModel();
		}
		#endregion Constructors
		
		#region Model initialization methods
		
		/// <summary>
		/// The trend component is initialised first because its block occupies state positions 0 to
		/// m_tr - 1 and every other block is offset by m_tr.
		/// </summary>
		private void InitModel()
		{
			m_ncmps = 0;
			m_dim = 0;
			
			// first is trend cycle
			InitTModel();
			
			// Count non-zero components
			int i;
			// Component 0 is the trend and is handled separately, so counting starts at 1; null
			// components get no state block at all.
			for (i = 1; i < m_ucm.ComponentsCount; ++i)
			{
				if (!(m_ucm.Component(i).IsNull)) ++m_ncmps;
			}
			
			// now build the model
			m_dif = new double[m_ncmps][];
			m_phi = new double[m_ncmps][];
			m_Phi = new RC[m_ncmps];
			m_psi = new double[m_ncmps][];
			m_r = new int[m_ncmps];
			m_stacgf = new double[m_ncmps][];
			m_stpsi = new double[m_ncmps][];
			m_var = new double[m_ncmps];
			
			int u = 0;
			for (i = 1; i < m_ucm.ComponentsCount; ++i)
			{
				// The index u counts non-null components only, so per-component arrays are indexed
				// by rank among present components, not by component number.
				if (!(m_ucm.Component(i).IsNull)) InitModel(u++, i);
			}
			m_rtmp = new RC (m_dim);
			m_ctmp = new RC (m_dim);
		}
		
		private void InitModel(int i, int cmp)
		{
			IArimaModel cur = m_ucm.Component(cmp);
			m_var[i] = cur.InnovationVariance;
			BFilter df = cur.NonStationaryAR;
		
			m_dif[i] = df.Coefficients;
			
			m_phi[i] = cur.AR.Coefficients;
			
			// The AR polynomial is also stored as an RC so that TX can use DotReverse on it.
			m_Phi[i] = new RC(m_phi[i], 1, m_phi[i].Length, 1);
			
			double[] theta = cur.MA.Coefficients;
			// The block size is max(p, q), where p is the AR length minus its leading 1; for
			// example, an AR of length 3 with an MA of length 1 gives r = 2.
			m_r[i] = Math.Max(m_phi[i].Length - 1, theta.Length);
			// m_dim accumulates the block sizes; InitTModel has already added m_tr.
			m_dim += m_r[i];

			// m_psi uses the full AR, including differencing, while m_stpsi and m_stacgf use only
			// the stationary AR, for the initial covariance.
			m_psi[i] = RationalFunction.Promote (theta, m_phi[i]).Coefficients(m_r[i]);
			
			double[] stAR = cur.StationaryAR.Coefficients;
			
			m_stacgf[i] = ACGF.Promote (theta, stAR, m_var[i]).Coefficients(m_r[i]);
			
			m_stpsi[i] = RationalFunction.Promote (theta, stAR).Coefficients(m_r[i]);
		}
		
		private void InitTModel()
		{
			IArimaModel cur = m_ucm.Component(0);
			m_tvar = cur.InnovationVariance;
			BFilter df = cur.NonStationaryAR;
			m_tdif = df.Coefficients;
			
			// With zero trend innovation variance, the trend block keeps only the differencing
			// states, and m_tphi, m_tpsi, m_tacgf and m_tPhi stay null; every later use is guarded
			// by m_tvar != 0.
			if (m_tvar != 0.0)
			{
				m_tphi = cur.StationaryAR.Coefficients;
				m_tPhi = new RC (m_tphi, 1, m_tphi.Length, 1);
				
				double[] theta = cur.MA.Coefficients;
				int p = Math.Max(m_tphi.Length - 1, theta.Length);
				// The trend block is the differencing states followed by a stationary ARMA block
				// of size p.
				m_tr = p + m_tdif.Length;
				m_dim += m_tr;

				m_tacgf = ACGF.Promote (theta, m_tphi, m_tvar).Coefficients(p);

				m_tpsi = RationalFunction.Promote (theta, m_tphi).Coefficients(p);
			}
			else
			{
				m_tr = m_tdif.Length;
				m_dim += m_tr;
			}
		}
		#endregion // Model initialization methods
		
		#region General accessors
		
		
		/// <summary>
		/// Gets the underlying UCModel
		/// </summary>
		public UCModel UCModel
		{
			get { return m_ucm; }
		}


		/// <summary>
		/// Gets the scalar position of a component within a RC
		/// </summary>
		/// <param name="cmp">The component</param>
		/// <returns>The position, or -1 if not found</returns>
		public int CmpPos(int cmp)
		{
			// Returns -1 for out-of-range or null components, and the trend always starts at
			// position 0.
			if (cmp >= m_ucm.ComponentsCount || m_ucm.Component(cmp).IsNull) return -1;
			if (cmp == 0) return 0;
			
			int u = m_tr;
			// Sums the block sizes of the non-null components that precede cmp, with j counting
			// only present components.
			for (int i = 1, j = 0; i < cmp; ++i) if (!(m_ucm.Component(i).IsNull)) u += m_r[j++];
			
			return u;
		}
		
		/// <summary>
		/// Gets the dimension of a component (0 if not present)
		/// </summary>
		/// <param name="cmp">The component</param>
		/// <returns>The dimension of this component in the state matrix</returns>
		public int CmpDim(int cmp)
		{
			if (cmp >= m_ucm.ComponentsCount || m_ucm.Component(cmp).IsNull) return 0;
			
			if (cmp == 0) return m_tr;
				
			int u = 0;
			// Converts the component number into its rank among the non-null components, which is
			// the index into m_r.
			for (int i = 1; i < cmp; ++i) if (!(m_ucm.Component(i).IsNull)) ++u;
			
			return m_r[u];
		}
		
		/// <summary>
		/// Gets or sets the seasonally adjusted component
		/// </summary>
		public int SAComponent
		{
			get { return m_sacmp; }
			set { m_sacmp = value; }
		}

		#endregion
		
		#region General operations

		/// <summary>
		/// Sets the observation vector at a specific time point
		/// </summary>
		/// <param name="pos">Time point</param>
		/// <param name="x">The vector</param>
		public void Z(int pos, RC x)
		{
			x.Set(0.0);
			x[0] = 1.0;
			int tdegree = m_tdif.Length;
			// Trend differencing states are weighted by minus the differencing coefficients,
			// skipping the leading 1.
			for (int i = 1; i < tdegree; ++i) x[i] = - m_tdif[i];
			// The first state of the stationary trend block also enters the observation when the
			// trend has innovations.
			if (m_tvar != 0.0) x[tdegree] = 1.0;
			
			for (int i = 0, u = m_tr; i < m_ncmps; ++i)
			{
				// Only the first state of each component block enters the observation.
				x[u] = 1.0;
				u += m_r[i];
			}
		}

		/// <summary>
		/// Returns Z*x
		/// </summary>
		/// <param name="pos">Time index</param>
		/// <param name="x">The RC</param>
		/// <returns>Z*x</returns>
		public double ZX(int pos, RC x)
		{
			double u = x[0];
			int tdegree = m_tdif.Length;
			for (int i = 1; i < tdegree; ++i) u -= x[i]*m_tdif[i];
			if (m_tvar != 0.0) u += x[tdegree];
			
			for (int i = 0, h = m_tr; i < m_ncmps; ++i)
			{
				u += x[h];
				h += m_r[i];
			}
			
			return u;
		}

		/// <summary>
		/// Returns Z*m
		/// </summary>
		/// <param name="pos">Time index</param>
		/// <param name="m">The m matrix</param>
		/// <param name="x">RC to store the result</param>
		public void ZM(int pos, SubMatrix m, RC x)
		{
			x.Copy(m.Row (0));
			int tdegree = m_tdif.Length;
			for (int i = 1; i < tdegree; ++i) x.AddAY (-m_tdif[i], m.Row (i));
			if (m_tvar != 0.0) x.Add (m.Row (tdegree));
			
			for (int i = 0, u = m_tr; i < m_ncmps; ++i)
			{
				x.Add (m.Row (u));
				u += m_r[i];
			}
		}
		
		

		/// <summary>
		/// Returns Z*vm*Z'
		/// </summary>
		/// <param name="pos">Time index</param>
		/// <param name="vm">the vm matrix</param>
		/// <returns>The value Z*vm*Z'</returns>
		public double ZVZ(int pos, SubMatrix vm)
		{
			// Uses the shared scratch vector m_ctmp, so concurrent calls on one instance would
			// interfere.
			ZM(pos, vm, m_ctmp);
			return ZX(pos, m_ctmp);
		}

		/// <summary>
		/// Computes the L matrix (T - K*Z) for a given kalman gain.
		/// </summary>
		/// <param name="pos">The time point of evaluation</param>
		/// <param name="k">The vector</param>
		/// <param name="lm">The l matrix to set</param>
		public void L (int pos, RC k, SubMatrix lm)
		{
			T (pos, lm);
									
			// T - K*Z
			RC c = lm.Column (0);
			// Column j of K*Z is k times Z[j], so each column whose Z entry is nonzero is
			// corrected by that multiple of k; the sign of the differencing columns is reversed
			// because Z holds -m_tdif[i].
			c.Sub (k);
			int tdegree = m_tdif.Length;
			for (int i = 1; i < tdegree; ++i)
			{
				RC l = lm.Column (i);
				l.AddAY (m_tdif[i], k);
			}
		    if (m_tvar != 0.0)
			{
				RC l = lm.Column (tdegree);
				l.Sub (k);
			}
			
			for (int i = 0, u = m_tr; i < m_ncmps; ++i)
			{
			    lm.Column (u).Sub (k);
				u += m_r[i];
			}
		}
		
		/// <summary>
		/// Computes vm += Z'*d*Z
		/// </summary>
		/// <param name="pos">the time under inspection</param>
		/// <param name="vm">the matrix</param>
		/// <param name="d">the double to add</param>
		public void VpZdZ(int pos, SubMatrix vm, double d)
		{
			int tdegree = m_tdif.Length;
			// Adds d*Z'Z term by term over the nonzero entries of Z, keeping vm symmetric by
			// mirroring the off-diagonal additions.
			for (int i = 0; i < tdegree; ++i)
			{
				double l = 1.0;
				if (i > 0) l = - m_tdif[i];
				if (l != 0.0)
				{
					l *= d;
					for (int j = 0; j <= i; ++j)
					{
						double r = 1.0;
						if (j > 0) r = - m_tdif[j];
						if (r != 0.0)
						{
							double tt = l*r;
							vm.Add (i, j, tt);
							if (i != j) vm.Add (j, i, tt);
						}
					}
					if (m_tvar != 0.0)
					{
						vm.Add(i, tdegree, l);
						vm.Add(tdegree, i, l);					
					}
				}
			}
			// The diagonal term for the stationary trend state is added once, outside the loop, to
			// avoid double counting.
			if (m_tvar != 0.0) vm.Add(tdegree, tdegree, d);
			
			for (int i = 0, u = m_tr; i < m_ncmps; ++i)
			{
				for (int j = 0; j < tdegree; ++j)
				{
					double l = 1.0;
					if (j > 0) l = - m_tdif[j];
					if (l != 0.0)
					{
						l *= d;
						vm.Add(j, u, l);
						vm.Add(u, j, l);
					}
				}
				if (m_tvar != 0.0)
				{
					vm.Add(tdegree, u, d);
					vm.Add(u, tdegree, d);
				}
				u += m_r[i];
			}

			// Cross terms between component leading states, including each one with itself; j <= i
			// with a mirror avoids adding any pair twice.
			for (int i = 0, u = m_tr; i < m_ncmps; ++i)
			{
				for (int j = 0, u0 = m_tr; j <= i; u0 += m_r[j++])
				{
					vm.Add (u, u0, d);
					if (u != u0) vm.Add (u0, u, d);
				}
				u += m_r[i];
			}
		}
		
		/// <summary>
		/// Computes x += Z*d
		/// </summary>
		/// <param name="pos">Time index</param>
		/// <param name="x">The vector to update</param>
		/// <param name="d">The factor</param>
		public void XpZd(int pos, RC x, double d)
		{
			x.Add(0, d);
			
			int tdegree = m_tdif.Length;
			for (int i = 1; i < tdegree; ++i) x.Add (i, - d*m_tdif[i]);
			
			if (m_tvar != 0.0) x.Add (tdegree, d);
			
			for (int i = 0, j = m_tr; i < m_ncmps; ++i)
			{
				x.Add (j, d);
				j += m_r[i];
			}
		}

		/// <summary>
		/// Set the transition matrix at a specific time point
		/// </summary>
		/// <param name="pos">The time point</param>
		/// <param name="tr">The matrix to set</param>
		public void T (int pos, SubMatrix tr)
		{
			tr.Set (0.0);
			tr[0, 0] = 1.0;
			// The trend recursion is written into row 1 from the differencing coefficients, and
			// row 0 keeps its own value.
			tr[1, 0] = 1.0;
			
			int tdegree = m_tdif.Length;
			for (int i = 1; i < tdegree; ++i) tr[1, i] = - m_tdif[i];
			for (int i = 2; i < tdegree; ++i) tr[i, i - 1] = 1.0;
			
			if (m_tvar != 0.0)
			{
				tr[1, tdegree] = 1.0;
				int m = m_tr;
				for (int i = tdegree + 1; i < m; ++i) tr[i - 1, i] = 1.0;
				// The companion row of the trend's stationary AR sits in the last row of the trend
				// block.
				for (int i = 1; i < m_tphi.Length; ++i) tr[m - 1, m - i] = - m_tphi[i];
			}
			
			for (int i = 0, u = m_tr; i < m_ncmps; ++i)
			{
				int n = m_r[i];
				int v = u + n;
				for (int j = 1; j < n; ++j) tr[u + j - 1, u + j] = 1.0;
				double[] phi = m_phi[i];
				// Each component block is a companion matrix, with shifts above the diagonal and
				// minus the AR coefficients in its last row.
				for (int j = 1; j < phi.Length; ++j) tr[v - 1, v - j] = - phi[j];
				u += n;
			}
		}
		

		/// <summary>
		/// Sets the transition equation residual matrix at a specific time point
		/// </summary>
		/// <param name="pos">The time point</param>
		/// <param name="qm">The matrix to set</param>
		public void Q (int pos, SubMatrix qm)
		{
			// Q is diagonal and lists the trend variance first only when it is nonzero; otherwise
			// the component variances start at index 0, matching W's column order.
			if (m_tvar != 0.0)
			{
				qm[0, 0] = m_tvar;
			    RC v0 = qm.Diagonal();
				RC r = v0.Drop (1, 0);
				r.Copy (new RC (m_var));
			}
			else qm.Diagonal().Copy (new RC (m_var));
		}

		/// <summary>
		/// Sets the full transition equation residual matrix at a specific time point
		/// </summary>
		/// <param name="pos">The time point</param>
		/// <param name="qm">The matrix to set</param>
		public void FullQ (int pos, SubMatrix qm)
		{
			qm.Set(0.0);
			if (m_tvar != 0.0)
			{
				// The trend psi block starts after the differencing states, at offset
				// m_tdif.Length.
				int tdegree = m_tpsi.Length;
				int p = m_tdif.Length;
				for (int i = 0; i < tdegree; ++i) for (int j = 0; j <= i; ++j)
					qm[p + i, p + j] = m_tpsi[i]*m_tpsi[j]*m_tvar;
			}
			
			for (int k = 0, u = m_tr; k < m_ncmps; ++k)
			{
				int n = m_r[k];
				for (int i = 0; i < n; ++i) for (int j = 0; j <= i; ++j)
						qm[u + i, u + j] = m_psi[k][i]*m_psi[k][j]*m_var[k];
				u += n;
			}
			
			// Only the lower triangle is filled above and then mirrored.
			SymmetricMatrix.FromLower(qm);
		}

		/// <summary>
		/// Sets the time-invariant residual control vector
		/// </summary>
		public void R (int pos, SubArray<int> rv)
		{
			int tdegree = m_tdif.Length;
			int m = TransitionResCount;
			// Transition residuals act on every state except the trend differencing states, so
			// their indices begin at m_tdif.Length.
			for (int i = 0; i < m; ++i) rv[i] = tdegree + i;
		}
		/// <summary>
		/// Sets the time-invariant residual control matrix
		/// </summary>
		public void W (int pos, SubMatrix wv)
		{
			int k = 0;
			int u = 0;
			if (m_tvar != 0.0)
			{
				int n = m_tpsi.Length;
				RC v = wv.Column (0);
				RC w = v.Range (0, n);
				w.Copy (new RC (m_tpsi));
				// When the trend has innovations it takes the first column of W and shifts the
				// component columns by one.
				k = 1;
				u = n;
			}
			
			for (int i = 0, j = u; i < m_ncmps; ++i)
			{
				int n = m_r[i];
				RC v = wv.Column (i + k);
				// Row offsets in W are relative to the residual-bearing states, that is, the state
				// index minus m_tdif.Length.
				v.Range (j, j + n).Copy (new RC (m_psi[i]));
				j += n;
			}
		}

		/// <summary>
		/// PF0
		/// </summary>
		/// <param name="pf0">The stationary part of the initial covariance matrix</param>
		public void Pf0 (SubMatrix pf0)
		{
			if (m_tvar != 0.0)
			{
				// Trend-Cycle
				int n = m_tpsi.Length;
				int p = m_tdif.Length;
				// first column
				for (int i = 0; i < n; ++i) pf0[p + i, p] = m_tacgf[i];
				// remaining lower triangle
				for (int i = 0; i < n - 1; ++i)
				{
					// Fills the lower triangle by the ARMA recursion P[i+1,j+1] = P[i,j] -
					// psi_i*psi_j*var, starting from the autocovariance column.
					pf0[p + i + 1, p + i + 1] = pf0[p + i, p + i] - m_tpsi[i]*m_tpsi[i]*m_tvar;
					for (int j = 0; j < i; ++j)
						pf0[p + i + 1, p + j + 1] = pf0[p + i, p + j] - m_tpsi[i]*m_tpsi[j]*m_tvar;
				}
				// finally symmetrize
				SymmetricMatrix.FromLower (pf0.Extract(p, p + n, p, p + n));
			}
			
			for (int i = 0, m = m_tr; i < m_ncmps; ++i)
			{
				int n = m_r[i];
				Matrix stf0 = new Matrix (n, n);
				SsfArima.stVar (stf0.SubMatrix(), m_stpsi[i], m_stacgf[i], m_var[i]);
				Matrix kksi = new Matrix (n, n);
				SsfArima.Ksi (kksi.SubMatrix(), m_dif[i]);
				// The stationary covariance is mapped into the component block through the Ksi
				// transform of its differencing polynomial.
				SymmetricMatrix.QuadraticFormT (stf0.SubMatrix(), kksi.SubMatrix(), pf0.Extract (m, m + n, m, m + n));
				m += n;
			}
		}

		/// <summary>
		/// PI0
		/// </summary>
		/// <param name="pi0">The diffuse part of the initial covariance matrix</param>
		public void Pi0 (SubMatrix pi0)
		{
			// The diffuse part is B*B', where B has one column per diffuse direction, DTot columns
			// in total.
			Matrix pstb = new Matrix (m_dim, DTot());
			DiffuseConstraints(pstb.SubMatrix());
			SymmetricMatrix.XXt (pstb.SubMatrix(), pi0);
		}
		
		/// <summary>
		/// Computes the matrix of the linear constraints for the diffuse part
		/// of the initial covariance matrix
		/// </summary>
		/// <param name="b">The constraints matrix</param>
		public void DiffuseConstraints (SubMatrix b)
		{
			// trend cycle
			RC v = b.Diagonal ();
			// Each trend differencing state gets its own diffuse direction.
			v.Range (0, m_tdif.Length).Set (1.0);
			int i, u, j, k;
			for (i = 0, u = m_tr, j = m_tdif.Length; i < m_ncmps; ++i)
			{
				int n = m_r[i];
				// A component with differencing of degree k contributes k diffuse columns; a
				// stationary component, with k = 0, contributes none.
				k = m_dif[i].Length - 1;
				if (k > 0)
				{
					SsfArima.B0 (b.Extract (u, u + n, j, j + k), m_dif[i]);
					j += k;
				}
				u += n;
			}
		}

		#endregion
		
		#region Ssf Interface

		
		/// <summary>
		/// Indicates whether the model is time invariant
		/// </summary>
		public bool IsTimeInvariant
		{
			get { return true; }
		}

		/// <summary>
		/// Indicates whether the transition equation is time invariant
		/// </summary>
		public bool IsTransitionEquationTimeInvariant
		{
			get { return true;}
		}

		/// <summary>
		/// Indicates whether Q is time invariant
		/// </summary>
		public bool IsTransitionResidualTimeInvariant
		{
			get { return true; }
		}
		
		/// <summary>
		/// Indicates whether the measurement equation is time invariant
		/// </summary>
		public bool IsMeasurementEquationTimeInvariant
		{
			get { return true; }
		}
		/// <summary>
		/// Indicates whether the ssf has R
		/// </summary>
		public bool HasR
		{
			get { return true; }
		}

		/// <summary>
		/// Indicates whether the ssf has a residual control matrix
		/// </summary>
		public bool HasW
		{
			get { return true; }
		}
		
		/// <summary>
		/// Gets the length of the state vector
		/// </summary>
		public int StateDim
		{
			get { return m_dim; }
		}
		
		/// <summary>
		/// Number of rows of the diffuse block of the initial covariance matrix
		/// </summary>
		public int NonStationaryDim
		{
			get { return DTot(); }
		}

		/// <summary>
		/// Gets the number of residuals in the transition equation at a specific time point
		/// </summary>
		public int TransitionResCount
		{
			// Equals the number of states that R selects.
			get {return m_dim - m_tdif.Length; }
		}
		
		/// <summary>
		/// Gets the number of transition residuals
		/// </summary>
		public int TransitionResDim
		{
			// Counts a trend column only when the trend variance is nonzero, matching the
			// columns that W fills.
			get { return m_tvar != 0.0 ? m_ncmps + 1 : m_ncmps; }
		}

		/// <summary>
		/// Indicates whether the state-space model has transition residuals at a specific
		/// time point.
		/// </summary>
		/// <param name="pos">The time point</param>
		/// <returns>True if HasW(pos) OR HasQ(pos)</returns>
		public bool HasTransitionRes(int pos)
		{
			return true;
		}

		/// <summary>
		/// Is this model valid?
		/// </summary>
		public bool IsValid
		{
			get { return m_ucm != null; }
		}
		
		/// <summary>
		/// Is this model diffuse?
		/// </summary>
		public bool IsDiffuse
		{
			get { return DTot() > 0; }
		}

		/// <summary>
		/// T x^T where T is the transition matrix
		/// </summary>
		/// <param name="pos">Time</param>
		/// <param name="x">RC of length state dimension</param>
		/// <returns>x^T</returns>
		public void TX(int pos, RC x)
		{
			// block 1
			int tdegree = m_tdif.Length;
			double u = x[0];
			int i;
			for (i = 1; i < tdegree; ++i) u -= x[i]*m_tdif[i];
			if (m_tvar != 0.0) u += x[tdegree];
			// Shifts the trend differencing states down, so that the updated trend value goes into
			// x[1].
			if (tdegree > 2) x.Range (1, tdegree).FShift (RC.ShiftOption.Zero);
			x[1] = u;

			// block1-m_ncmps
			if (m_tvar != 0.0)
			{
				int n = m_tpsi.Length;
				int k = tdegree;
				RC v = x.Range (k, k + n);
				// The new last element is minus the AR combination of the block; the other
				// elements move up by one.
				double w = m_tPhi.DotReverse (v);
				v.BShift (RC.ShiftOption.None);
				v[n - 1] = - w;
			}
			
			for (int j = 0, m = m_tr; j < m_ncmps; ++j)
			{
				int n = m_r[j];
				RC v = x.Range (m, m + n);
				double w = m_Phi[j].DotReverse (v);
				v.BShift (RC.ShiftOption.None);
				v[n - 1] = - w;
				m += n;
			}
		}

		/// <summary>
		/// T V T^T where T is the transition matrix
		/// </summary>
		/// <param name="pos">Time</param>
		/// <param name="vm">Covariance matrix of the state vetor</param>
		/// <returns>T v T^T</returns>
		public void TVT(int pos, SubMatrix vm)
		{
			// Applies T to every column and then to every row, which gives T*V*T' in place.
			RCIterator ii = vm.Columns();
			do
			{
				TX(pos, ii.Current);
			} while(ii.Next());
			ii = vm.Rows();
			do
			{
				TX(pos, ii.Current);
			} while(ii.Next());
		}

		/// <summary>
		/// x^T T where T is the transition matrix
		/// </summary>
		/// <param name="pos">Time</param>
		/// <param name="x">RC of length state dimension</param>
		/// <returns>x^T</returns>
		public void XT(int pos, RC x)
		{
			int tdegree = m_tdif.Length;
			double tau = x[1];
			// block 1
			x.Add(0, tau);
			int i;
			// Applies x'T for the trend block using the pre-update value of x[1], saved in tau.
			for (i = 1; i < tdegree - 1; ++i) x[i] = x[i + 1] - m_tdif[i]*tau;
			x[tdegree - 1] = - m_tdif[tdegree - 1]*tau;
			// block1-m_ncmps
			if (m_tvar != 0.0)
			{
				// second part of the trend block
				int n = m_tpsi.Length;
				int j = tdegree;
				RC v = x.Range (j, j + n);
				double k = -v[n - 1];
				v.FShift (RC.ShiftOption.None); // shifted right by one
				v[0] = 0.0;
				if (k != 0.0) for (i = 1; i < m_tphi.Length; i++)
				{
					if (m_tphi[i] != 0.0) v.Add (n - i, k*m_tphi[i]);
				}
				// The trend stationary block feeds x[1] in T, so its first element receives tau.
				v.Add(0, tau);
			}
			
			for (int j = 0, m = m_tr; j < m_ncmps; ++j)
			{
				int n = m_r[j];
				RC v = x.Range (m, m + n);
				double k = -v[n - 1];
				v.FShift (RC.ShiftOption.None); // shifted right by one
				v[0] = 0.0;
				if (k != 0.0) for (i = 1; i < m_phi[j].Length; i++)
				{
					if (m_phi[j][i] != 0.0) v.Add (n - i, k*m_phi[j][i]);
				}
				m += n;
			}
		}
		


		/// <summary>
		/// Clone this
		/// </summary>
		/// <returns>Cloned model</returns>
		public object Clone()
		{
			return new SsfUCArimaWithMean (this);
		}
		
		#endregion Ssf Interface

		#region Private internal
		
		private int m_sacmp = 1;
		
		/// <summary>
		/// Returns the (internal) dimension of the diffuse part.
		/// </summary>
		/// <returns>The dimension of the diffuse part</returns>
		private int DTot()
		{
			int r = m_tdif.Length;
			// Each component's differencing polynomial includes the leading 1, hence the Length -
			// 1.
			for (int i = 0; i < m_ncmps; ++i) r += m_dif[i].Length - 1;
			
			return r;
		}
		#endregion
		
		#region Private fields
		
		private UCModel m_ucm;
		
		// --- Trend parameters ---
		private int m_tr;
		private double m_tvar;
		private double[] m_tdif;
		private double[] m_tphi;
		private double[] m_tacgf;
		private double[] m_tpsi;
		private RC m_tPhi;
		// --- Individual model parameters ---
		
		/// <summary>
		/// Number of non-zero components
		/// </summary>
		private int m_ncmps;

		/// <summary>
		/// Dimension of the state-space representation
		/// </summary>
		private int m_dim;

	    /// <summary>
		/// Non-stationary AR (differencing) coefficients for the (i+1)-th non-trivial component
		/// </summary>
		private double[][] m_dif;

		private double[][] m_phi;

		/// <summary>
		/// Psi-weights of the ARMA model for the (i+1)-th non-trivial component
		/// </summary>
		private double[][] m_psi;

		/// <summary>
		/// stacgf(i) : Autocovariances of the stationary part for the (i+1)-th non-trivial component
		/// </summary>
		private double[][] m_stacgf;

		/// <summary>
		/// Psi-weights of the stationary part for the (i+1)-th non-trivial component
		/// </summary>
		private double[][] m_stpsi;

		/// <summary>
		/// Variance of the white noise for the (i+1)-th non-trivial component
		/// </summary>
		private double[] m_var;
		
		/// <summary>
		/// Dimension of component i
		/// </summary>
		private int[] m_r;

		private RC[] m_Phi;
		#endregion
		#region Private temporary fields

		private RC m_rtmp;
		private RC m_ctmp;
		#endregion
	}
}
