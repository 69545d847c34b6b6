using System;
using System.Linq;

using CylaTec;
using CylaTec.UCArima;
using CylaTec.Maths;
using CylaTec.Maths.Matrices;
using CylaTec.Maths.Polynomials;
using CylaTec.Maths.LinearFilters;
using CylaTec.Data;
using CylaTec.Ssf;
using CylaTec.Arima;

namespace CylaTec.Ssf.Impl
{
	/// <summary>
	/// Converts an UCModel to a SSF object.
	/// </summary>
	public class SsfUCArima : ISsf
	{
		// Time series components
		UCModel m_ucm;
		/// <summary>
		/// Counts only non-null UCModel components; every per-component array below is indexed by
		/// this compact count, not by the UCModel index.
		/// </summary>
		int m_ncmps;
		int m_dim;
		double[][] m_dif;
		double[][] m_phi;
		double[][] m_psi;
		double[][] m_stacgf;
		double[][] m_stpsi;
		/// <summary>
		/// m_rtmp and m_ctmp are scratch buffers of length m_dim used by _tvt.
		/// </summary>
		double[] m_var, m_rtmp, m_ctmp;
		// Seasonally adjusted time series components - model component indices of relevant components
		// in the data structures,
		// extra indexing should always be avoided wherever possible, but carry on for completeness
		int m_sacmp = 1;
		// Model component dimensions
		int[] m_r;
		/// <summary>
		/// Views of m_phi without the leading coefficient, used for dot products against a
		/// component's state block.
		/// </summary>
		RC[] m_Phi;

		#region Construction

		/// <summary>
		/// Default constructor
		/// </summary>
		public SsfUCArima()
		{
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="ssf"></param>
		public SsfUCArima(SsfUCArima ssf)
		{
			m_ucm = (UCModel)ssf.m_ucm.Clone();
			// The coefficient arrays are shared with the source and only the model is cloned; the
			// scratch buffers are fresh so that copies do not overwrite each other's workspace.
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
			m_rtmp = new double[m_dim];
			m_ctmp= new double[m_dim];
			m_sacmp = ssf.m_sacmp;
		}
	
		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="ucm"></param>
		public SsfUCArima(UCModel ucm)
		{
			m_ucm = (UCModel)ucm.Clone();
			InitModel();
		}

		#endregion

		/// <summary>
		/// ucm accessor.
		/// </summary>
		public UCModel UCModel { get { return m_ucm; } }
		/// <summary>
		/// Gets the position of the cmp in the state vector.
		/// Returns -1 if not present.
		/// </summary>
		/// <param name="cmp"></param>
		/// <returns></returns>
		public int CmpPos(int cmp)
		{
			// The component index is a UCModel index; null components take no space in the state
			// vector, so they are skipped when accumulating offsets.
			if (cmp >= m_ucm.ComponentsCount || m_ucm.Component(cmp).IsNull)
				return -1;
			int pos = 0, cpos = 0, i = 0;
			for (; i < cmp; i++)
			{
				if (!m_ucm.Component(i).IsNull)
					pos += m_r[cpos++];
			}
			return pos;
		}
		/// <summary>
		/// Gets the dimension of the component
		/// </summary>
		/// <param name="cmp"></param>
		public int CmpDim(int cmp)
		{
			if (cmp >= m_ucm.ComponentsCount || m_ucm.Component(cmp).IsNull)
				return 0;
			int i = 0, pos = 0;
			for (; i < cmp; i++)
			{
				if (!m_ucm.Component(i).IsNull)
					pos ++;
			}
			// pos is the compact index of cmp among the non-null components.
			return m_r[pos];
		}
		/// <summary>
		/// Sets <c>Z'</c>
		/// </summary>
		public void Z(int pos, RC x)
		{
			x.Set(0.0);
			int i = 0, lim = m_ncmps, pj;
			for (pj = 0; i < lim; i++) {
				// Each component is observed only through the first element of its block; blocks
				// are laid out back to back, m_r[i] wide.
				x[pj] = 1.0;
				pj += m_r[i];
			}
		}
		/// <summary>
		/// Sets <c>Z'</c>
		/// </summary>
		public void ZSA(int pos, RC x)
		{
			x.Set(0.0);
			int i = 0, lim = m_ncmps, pj;
			for (pj = 0; i < lim; i++)
			{
				// m_sacmp is a compact component index, and the component it names is excluded
				// from the seasonally adjusted measurement.
				if (i != m_sacmp)
				x[pj] = 1.0;
				pj += m_r[i];
			}
		}
		/// <summary>
		/// Calculates <c>Z'x_j</c> where x_j is the internal dynamic
		/// component of the state vector.
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="x"></param>
		/// <returns></returns>
		public double ZX(int pos, RC x)
		{
			double ret = 0.0;
			int i = 0, lim = m_ncmps, pj;
			for (pj = 0; i < lim; i++)
			{
				ret += x[pj];
				pj += m_r[i];
			}
			return ret;
		}
		/// <summary>
		/// Calculates <c>Z'x_j</c> where x_j is the internal dynamic
		/// component of the state vector.
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="x"></param>
		/// <returns></returns>
		public double ZSAX(int pos, RC x)
		{
			double ret = 0.0;
			int i = 0, lim = m_ncmps, pj;
			for (pj = 0; i < lim; i++)
			{
				if (m_sacmp != i)
					ret += x[pj];
				pj += m_r[i];
			}
			return ret;
		}
		/// <summary>
		/// Sets <c>Z'M</c>
		/// </summary>
		public void ZM(int pos, SubMatrix m, RC x)
		{
			// Row 0 is the first element of component 0; the loop then adds the first row of each
			// following block.
			x.Copy(m.Row(0));
			int i = 1, lim = m_ncmps, pj;
			for (pj = m_r[0]; i < lim; i++)
			{
				x.Add(m.Row(pj));
				pj += m_r[i];
			}
		}
		/// <summary>
		/// Sets <c>Z'M</c>
		/// </summary>
		public void ZSAM(int pos, SubMatrix m, RC x)
		{
			// When the excluded component is the first one, its row 0 must not seed the sum.
			if (m_sacmp != 0)
				x.Copy(m.Row(0)); else x.Set(0.0);
			int i = 1, lim = m_ncmps, pj;
			for (pj = m_r[0]; i < lim; i++) {
				if (i != m_sacmp)
					x.Add(m.Row(pj));
				pj += m_r[i];
			}
		}
		/// <summary>
		/// Calculates <c>Z'VZ</c>
		/// </summary>
		public double ZVZ(int pos, SubMatrix vm)
		{
			double ret = 0.0;
			int i = 0, lim = m_ncmps, pi, pj;
			for (pi = 0; i < lim; i++)
			{
				// Sums the variances of the first block elements and twice their lower cross
				// terms, giving Z'VZ for Z with a 1 at each block start.
				ret += vm[pi, pi];
				double row = 0.0;
				int j = 0;
				for (pj = 0; j < i; j++)
				{
					row += vm[pi, pj];
					pj += m_r[j];
				}
				ret += 2 * row;
				pi += m_r[i];
			}
			return ret;
		}
		/// <summary>
		/// Calculates <c>Z'VZ</c>
		/// </summary>
		public double ZSAVZSA(int pos, SubMatrix vm)
		{
			double ret = 0.0;
			int i = 0, lim = m_ncmps, pi, pj;
			for (pi = 0; i < lim; i++)
			{
				if (i != m_sacmp) {
					ret += vm[pi, pi];
					double row = 0.0;
					int j = 0;
					for (pj = 0; j < i; j++)
					{
						if (j != m_sacmp)
							row += vm[pi, pj];
						pj += m_r[j];
					}
					ret += 2 * row;
				}
				pi += m_r[i];
			}
			return ret;
		}
		/// <summary>
		/// Sets <c>L = T - K Z'</c>
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="k"></param>
		/// <param name="lm"></param>
		public void L(int pos, RC k, SubMatrix lm)
		{
			// Starts from T and subtracts k from each column where Z has a 1.
			T(pos, lm);
			int i = 0, lim = m_ncmps, j;
			for (j = 0; i < lim; i++)
			{
				// - K Z'
				lm.Column(j).Sub(k);
				j += m_r[i];
			}
		}
		/// <summary>
		/// Sets <c>L = T - K Z'</c>
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="k"></param>
		/// <param name="lm"></param>
		public void LSA(int pos, RC k, SubMatrix lm)
		{
			T(pos, lm);
			int i = 0, lim = m_ncmps, j;
			for (j = 0; i < lim; i++)
			{
				// - K Z'
				if (i != m_sacmp)
					lm.Column(j).Sub(k);
				j += m_r[i];
			}
		}
		/// <summary>
		/// Sets <c>VM + Z p Z'</c>
		/// </summary>
		public void VpZdZ(int pos, SubMatrix vm, double d)
		{
			int i = 0, lim = m_ncmps, pj, pl, j;
			for (pj = 0; i < lim; i++)
			{
				j = 0;
				for (pl = 0; j <= i; j++)
				{
					// The diagonal position is added only once.
					vm.Add(pj, pl, d); // Symmetric
					if (pj != pl)
						vm.Add(pl, pj, d);
					pl += m_r[j];
				}
				pj += m_r[i];
			}
		}
		/// <summary>
		/// Sets <c>VM + Z p Z'</c>
		/// </summary>
		public void VpZSAdZSA(int pos, SubMatrix vm, double d)
		{
			int i = 0, lim = m_ncmps, pj, pl, j;
			for (pj = 0; i < lim; i++)
			{
				j = 0;
				if (i != m_sacmp) {
				// j is reset to 0 above, so excluded rows skip the inner loop without breaking the
				// column offsets.
				for (pl = 0; j <= i; j++)
				{
					if (j != m_sacmp) {
						vm.Add(pj, pl, d); // Symmetric
						if (pj != pl)
							vm.Add(pl, pj, d);
					}
					pl += m_r[j];
				}
				}
				pj += m_r[i];
			}
		}
		/// <summary>
		/// Sets <c>x + Z d</c>
		/// </summary>
		public void XpZd(int pos, RC x, double d)
		{
			int i = 0, lim = m_ncmps, pj;
			for (pj = 0; i < lim; i++)
			{
				x.Add(pj, d);
				pj += m_r[i];
			}
		}
		/// <summary>
		/// Sets <c>x + Z d</c>
		/// </summary>
		public void XpZSAd(int pos, RC x, double d)
		{
			int i = 0, lim = m_ncmps, pj;
			for (pj = 0; i < lim; i++)
			{
				if (i != m_sacmp)
					x.Add(pj, d);
				pj += m_r[i];
			}
		}
		/// <summary>
		/// Sets <c>T</c>
		/// </summary>
		public void T(int pos, SubMatrix tr)
		{
			tr.Set(0.0);
			int i = 0, lim = m_ncmps, pj, j;
			for (pj = 0; i < lim; i++)
			{
				int dim = m_r[i];
				// pk is one past the end of the block; its last row holds the negated AR
				// coefficients, giving the companion form.
				int pk = pj + dim;
				// First column part.
				for (j = 1; j < dim; j++)
				{
					// 1's on the sup diagonal.
					tr[pj + j - 1, pj + j] = 1.0;
				}
				// Last row of the block: the negated phi polynomial.
				double[] phi = m_phi[i];
				double phival;
				for (j = 1; j < phi.Length; j++)
				{
					phival = phi[j];
					// Column pk-j takes -phi[j], so phi[1] lands in the last column. This relies
					// on the AR order not exceeding r.
					tr[pk - 1, pk - j] = -phival;
				}
				pj += dim;
			}
		}
		/// <summary>
		/// Sets <c>Q</c>
		/// </summary>
		public void Q(int pos, SubMatrix qm)
		{
			// Only the diagonal of per-component innovation variances is written.
			qm.Diagonal().Copy(new RC(m_var));
		}
		/// <summary>
		/// Sets <c>Q</c>
		/// </summary>
		public void FullQ(int pos, SubMatrix qm)
		{
			// Create empty array
			qm.Set(0);
			// ARIMA psi parameters converted to multipliers of the variance
			int i = 0, lim = m_ncmps, pj, j, k;
			for (pj = 0; i < lim; i++)
			{
				int lim2 = m_r[i];
				for (j = 0; j < lim2; j++)
				{
					for (k = 0; k <= j; k++)
						qm[pj + j, pj + k] = m_psi[i][j] * m_psi[i][k] * m_var[i];
				}
				pj += lim2;
			}
			// Fill the upper triangle from the lower one
			SymmetricMatrix.FromLower(qm);
		}
		/// <summary>
		/// Sets <c>R</c>
		/// </summary>
		public void R(int pos, SubArray<int> rv)
		{
		}
		/// <summary>
		/// Sets <c>W</c>
		/// </summary>
		public void W(int pos, SubMatrix wv)
		{
			int i = 0, lim = m_ncmps, r, j;
			RC psi;
			for (j = 0; i < lim; i++)
			{
				r = m_r[i];
				// Column i of W is the compact component index; there is one innovation per
				// non-null component.
				psi = wv.Column(i);
				psi.Range(j, j + r).Copy(new RC(m_psi[i]));
				j += r;
			}
		}
		/// <summary>
		/// Initial covariance matrix.
		/// </summary>
		public void Pf0(SubMatrix pf0)
		{
			int i = 0, lim = m_ncmps, r, j;
			for (j = 0; i < lim; i++) {
				r = m_r[i];
				// Calculate both VSQV and K
				Matrix rvar = new Matrix(r, r);
				// The stationary covariance of the block is computed and then mapped through Ksi
				// built from the differencing polynomial.
				SsfArima.stVar(rvar.SubMatrix(), m_stpsi[i], m_stacgf[i], m_var[i]);
				Matrix rksi = new Matrix(r, r);
				SsfArima.Ksi(rksi.SubMatrix(), m_dif[i]);
				SymmetricMatrix.QuadraticFormT(rvar.SubMatrix(), rksi.SubMatrix(), pf0.Extract(j, j + r, j, j + r));
				j += r;
			}
		}

		/// <summary>
		/// V B
		/// </summary>
		/// <param name="pi0"></param>
		public void Pi0(SubMatrix pi0)
		{
			// Create an empty dim x D matrix (D = sum of ds)
			Matrix VB = new Matrix(m_dim, DTot());
			// i here represents the state dimension position.
			int i = 0, lim = m_ncmps, j;
			int dim,d, pos2 = 0;
			for (j = 0; i < lim; i++)
			{
				dim = m_r[i];
				// d is the differencing order of the component, equal to the polynomial length
				// minus 1.
				d = m_dif[i].Length - 1;
				
				if (d > 0)
				{
					// Each diffuse block occupies its own d columns; pos2 advances only when d >
					// 0.
					SsfArima.B0(VB.SubMatrix(j, j + dim, pos2, pos2+d), m_dif[i]);
					pos2 += d;
				}

				j += dim;
			}
			// And finally caculate VBB'V' and set it to selected position in V
			SymmetricMatrix.XXt(VB.SubMatrix(), pi0);
		}

		/// <summary>
		/// The B part of K.
		/// </summary>
		public void DiffuseConstraints(SubMatrix B)
		{
			int i = 0, lim = m_ncmps, j;
			int d, dim, posd;
			for (j = 0, posd = 0; i < lim; i++)
			{
				dim = m_r[i];
				d = m_dif[i].Length - 1;
				if (d > 0)
				{
					SsfArima.B0(B.Extract(j, j + dim, posd, posd+d), m_dif[i]);
					posd += d;
				}
				j += dim;
			}
		}
		/// <summary>
		/// Constant <c>Z</c>
		/// </summary>
		public bool IsTimeInvariant { get { return true; } }
		/// <summary>
		/// Constant <c>T</c>
		/// </summary>
		public bool IsTransitionEquationTimeInvariant { get { return true; } }
		/// <summary>
		/// Constant <c>T</c>
		/// </summary>
		public bool IsTransitionResidualTimeInvariant { get { return true; } }
		/// <summary>
		/// Constant <c>Z</c>
		/// </summary>
		public bool IsMeasurementEquationTimeInvariant { get { return true; } }
		/// <summary>
		/// Always false
		/// </summary>
		public bool HasR { get { return false; } }
		/// <summary>
		/// Always true
		/// </summary>
		public bool HasW { get { return true; } }
		/// <summary>
		/// Set in <see cref="InitModel()"/>
		/// </summary>
		public int StateDim { get { return m_dim; } }
		/// <summary>
		/// <see cref="DTot"/>
		/// </summary>
		public int NonStationaryDim { get { return DTot(); } }
		/// <summary>
		/// <see cref="m_dim"/>
		/// </summary>
		public int TransitionResCount { get { return m_dim; } }
		/// <summary>
		/// <see cref="m_ncmps"/>
		/// </summary>
		public int TransitionResDim { get { return m_ncmps; } }
		/// <summary>
		/// Always true
		/// </summary>
		/// <param name="pos"></param>
		/// <returns></returns>
		public bool HasTransitionRes(int pos)
		{
			return true;
		}
		/// <summary>
		/// Is valid if a model is set.
		/// </summary>
		public bool IsValid { get { return m_ucm != null; } }
		/// <summary>
		/// Yes if <c>D > 0</c>
		/// </summary>
		public bool IsDiffuse { get { return DTot() > 0; } }
		/// <summary>
		/// Operate
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="x"></param>
		public void TX(int pos, RC x)
		{
			int i = 0, lim = m_ncmps, j;
			for (j = 0; i < lim; i++)
			{
				int r = m_r[i];
				RC subx = x.Range(j, j + r);
				// New last element is -sum phi_j x_{r-j}; the shift moves every element up by one,
				// as T does.
				double dot = m_Phi[i].DotReverse(subx);
				subx.BShift(RC.ShiftOption.None);
				subx[r - 1] = -dot;
				j += r;
			}
		}
		/// <summary>
		/// operate TVT'
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="vm"></param>
		public void TVT(int pos, SubMatrix vm)
		{
			int i = 0, lim = m_ncmps, j;
			int r;
			int pci;
			for (j = 0; i < lim; i++)
			{
				r= m_r[i];
				// Diagonal block first, then the cross blocks with the earlier components,
				// mirrored to keep vm symmetric.
				_tvt(i, vm.Extract(j, j + r, j, j + r));
				int l = 0;
				for (pci = 0; l < i; l++)
				{
					int r2 = m_r[l];
					SubMatrix cols = vm.Extract(j, j + r, pci, pci + r2);
					_tvt(i, l, cols);
					SubMatrix rows = vm.Extract(pci, pci + r2, j, j + r);
					// The upper block is the transpose of the lower one, which is written through
					// cols.
					rows.Copy(cols.Transpose());
					pci += r2;
				}

				j += r;
			}
		}
		private void _tvt(int cmp, SubMatrix v)
		{
			int r = m_r[cmp];
			double[] phi = m_phi[cmp];
			// Wraps the shared scratch buffer, so _tvt is not reentrant on one instance.
			RC t = new RC(m_rtmp, 0, r, 1);
			t.Set(0);
			RCIterator it = v.Columns();
			it.End();
			int j;
			for (j = 1; j < phi.Length; j++)
			{
				t.AddAY(-phi[j], it.Current);
				it.Previous();
			}

			double vtt = -m_Phi[cmp].DotReverse(t);
			// After the shift the interior holds T applied on both sides; only the last row and
			// column remain to be set.
			v.Shift(-1);
			t.BShift(RC.ShiftOption.None);
			t[r-1] = vtt;
			{
				RC col = v.Column(r-1);
				col.Copy(t);
			}
			v.Row(r-1).Copy(t);
		}
		private void _tvt(int r, int c, SubMatrix v)
		{
			int dr = m_r[r];
			int dc = m_r[c];
			double[] phir = m_phi[r];
			double[] phic = m_phi[c];

			RC row = new RC(m_rtmp, 0, dc, 1);
			RC col = new RC(m_ctmp, 0, dr, 1);
			row.Set(0);
			col.Set(0);
			RCIterator it = v.Columns();
			it.End();
			int j;
			for (j = 1; j < phic.Length; j++)
			{
				col.AddAY(-phic[j], it.Current);
				it.Previous();
			}

			RCIterator rit = v.Rows();
			rit.End();
			for (j = 1; j < phir.Length; j++)
			{
				row.AddAY(-phir[j], rit.Current);
				rit.Previous();
			}

			double vtt = -m_Phi[c].DotReverse(row);
			v.Shift(-1);
			row.BShift(RC.ShiftOption.None);
			int dr_1 = dr - 1;
			// The cross block is dr by dc, so the last row takes length dc and the last column
			// takes length dr.
			row[dc-1] = vtt;
			col.BShift(RC.ShiftOption.None);
			col[dr_1] = vtt;
			RC colv = v.Column(dc-1);
			colv.Copy(col);
			v.Row(dr_1).Copy(row);
		}
		/// <summary>
		/// operate X'T
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="x"></param>
		public void XT(int pos, RC x)
		{
			int i = 0, lim = m_ncmps, j, pos2;
			int r;
			for (pos2 = 0; i < lim; i++)
			{
				r = m_r[i];
				RC subx = x.Range(pos2, pos2 + r);
				// The last element feeds the AR row of T; after the forward shift it is spread
				// back as phi-weighted additions.
				double val = -subx[r-1];
				double[] phi = m_phi[i];
				subx.FShift(RC.ShiftOption.None);
				subx[0] = 0;
				// Skips the AR loop when the last element is zero, because every addition would be
				// zero.
				if (val != 0) {
				for (j = 1; j < phi.Length; j++)
				{
					if (phi[j] != 0.0)
						subx.Add(r-j, val * phi[j]);
				}
				}
				pos2 += r;
			}
		}
		
		/// <summary>
		/// Clone operator.
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			return new SsfUCArima(this);
		}
		/// <summary>
		/// The component index of the seasonally adjusted series.
		/// </summary>
		public int SAComponent { get { return m_sacmp; } set { m_sacmp = value; } }
		#region Model Init
		void InitModel()
		{
			m_ncmps = 0;
			m_dim = 0;
			int cmp;
			// The first pass counts the non-null components so that the arrays can be sized before
			// they are filled.
			for (cmp = 0; cmp < m_ucm.ComponentsCount; cmp++)
			{
				// Find non-nulls.
				if (!m_ucm.Component(cmp).IsNull)
					m_ncmps ++;
			}
			m_dif = new double[m_ncmps][];
			m_phi = new double[m_ncmps][];
			m_Phi = new RC[m_ncmps];
			m_psi = new double[m_ncmps][];
			m_r = new int[m_ncmps];
			m_stacgf = new double[m_ncmps][];
			m_stpsi = new double[m_ncmps][];
			m_var = new double[m_ncmps];
			int p = 0;
			for (cmp = 0; cmp < m_ucm.ComponentsCount; cmp++)
			{
				// Find non-nulls.
				if (!m_ucm.Component(cmp).IsNull)
					InitModel(p++, cmp);
			}
			// The scratch buffers are sized only after m_dim has been summed by InitModel(i, cmp).
			m_rtmp = new double[m_dim];
			m_ctmp = new double[m_dim];
		}
		// Extract ARMA components
		void InitModel(int i, int cmp)
		{
			IArimaModel model = m_ucm.Component(cmp);
			m_var[i] = model.InnovationVariance;
			BFilter filtPhi = model.NonStationaryAR;
			m_dif[i] = filtPhi.Coefficients;
			m_phi[i] = model.AR.Coefficients;
			m_Phi[i] = new RC(m_phi[i], 1, m_phi[i].Length, 1);
			double[] theta = model.MA.Coefficients;
			// MA and AR extend up to same order
			m_r[i] = Math.Max(m_phi[i].Length - 1, theta.Length);
			m_dim += m_r[i];
			// Psi weights are defined as Phi^-1 Theta: we find the expansion
			m_psi[i] = RationalFunction.Promote(theta, m_phi[i]).Coefficients(m_r[i]);
			// Stationary AR
			double[] stphi = model.StationaryAR.Coefficients;
			// ACGF
			m_stacgf[i] = ACGF.Promote(theta, stphi, m_var[i]).Coefficients(m_r[i]);
			// Expansion of ratio of AR_s into MA_s
			m_stpsi[i] = RationalFunction.Promote(theta, stphi).Coefficients(m_r[i]);
		}
		int DTot()
		{
			int i = 0, lim = m_ncmps, tot = 0;
			for (; i < lim; i++)
				tot += m_dif[i].Length - 1;
			return tot;
		}
#endregion
	}
}
