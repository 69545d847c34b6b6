/*
 * Defines a one-dimensional random walk in which Z and T are both 1. The matrix products therefore
 * reduce to reading or adding to the single entry, and the T-based methods leave their arguments
 * unchanged. The one setting, a diffuse or a fixed start, switches Pf0, Pi0, the diffuse
 * constraints, NonStationaryDim and IsDiffuse together.
 */
namespace CylaTec.Ssf.Impl {
	/// <summary>
	/// Single-state random walk x(t+1) = x(t) + e(t), where Var e = 1. The observation is the
	/// state itself. The initial state is diffuse, or zero (the first state has variance 1)
	/// with UseZeroInitialization.
	/// </summary>
	public class RW : ISsf, ISsfBase, System.ICloneable {
		#region Construction
		public RW() {
		}
		public RW(RW ssf) {
			m_zeroinit = ssf.m_zeroinit;
		}
		#endregion

		#region Parameters support
		public bool UseZeroInitialization {
			get { return m_zeroinit; }
			set { m_zeroinit = value; }
		}
		#endregion

		#region ISsf Members
		public void Z(int pos, CylaTec.Data.RC x) {
			x[0] = 1;
		}
		public double ZX(int pos, CylaTec.Data.RC x) {
			return x[0];
		}
		public void ZM(int pos, CylaTec.Maths.Matrices.SubMatrix m, CylaTec.Data.RC x) {
			x[0] = m[0, 0];
		}
		public double ZVZ(int pos, CylaTec.Maths.Matrices.SubMatrix vm) {
			return vm[0, 0];
		}
		public void L(int pos, CylaTec.Data.RC k, CylaTec.Maths.Matrices.SubMatrix lm) {
			// L = T - K Z = 1 - k.
			lm[0, 0] = 1 - k[0];
		}
		public void VpZdZ(int pos, CylaTec.Maths.Matrices.SubMatrix vm, double d) {
			// Z' d Z with Z = 1 is just d, so d is added to the single entry.
			vm.Add(d);
		}
		public void XpZd(int pos, CylaTec.Data.RC x, double d) {
			x.Add(d);
		}
		public void T(int pos, CylaTec.Maths.Matrices.SubMatrix tr) {
			tr[0, 0] = 1;
		}
		public void Q(int pos, CylaTec.Maths.Matrices.SubMatrix qm) {
			qm[0, 0] = 1;
		}
		public void FullQ(int pos, CylaTec.Maths.Matrices.SubMatrix qm) {
			qm[0, 0] = 1;
		}
		public void R(int pos, CylaTec.Data.SubArray<int> rv) {
			// The single residual drives state 0.
			rv[0] = 0;
		}
		public void W(int pos, CylaTec.Maths.Matrices.SubMatrix wv) {
		}
		public void Pf0(CylaTec.Maths.Matrices.SubMatrix pf0) {
			// Exactly one of Pf0 and Pi0 is 1: zero initialization gives a finite start variance
			// of 1, and the diffuse case an infinite one.
			pf0[0, 0] = m_zeroinit ? 1 : 0;
		}
		public void Pi0(CylaTec.Maths.Matrices.SubMatrix pi0) {
			pi0[0, 0] = m_zeroinit ? 0 : 1;
		}
		public void DiffuseConstraints(CylaTec.Maths.Matrices.SubMatrix b) {
			// There is no diffuse constraint with a fixed start, which matches NonStationaryDim 0.
			if (!m_zeroinit)
				b[0, 0] = 1;
		}

		public bool IsTimeInvariant {
			get { return true; }
		}
		public bool IsTransitionEquationTimeInvariant {
			get { return true; }
		}
		public bool IsTransitionResidualTimeInvariant {
			get { return true; }
		}
		public bool IsMeasurementEquationTimeInvariant {
			get { return true; }
		}
		public bool HasR {
			get { return true; }
		}
		public bool HasW {
			get { return false; }
		}
		public int StateDim {
			get { return 1; }
		}
		public int NonStationaryDim {
			get { return m_zeroinit ? 0 : 1; }
		}
		public int TransitionResCount {
			get { return 1; }
		}
		public int TransitionResDim {
			get { return 1; }
		}
		public bool HasTransitionRes(int pos) {
			return true;
		}
		public bool IsValid {
			get { return true; }
		}
		public bool IsDiffuse {
			get { return !m_zeroinit; }
		}
		#endregion

		#region ISsfBase Members
		/// <summary>
		/// T is 1, so the vectors and matrices passed to TX, TVT and XT stay unchanged.
		/// </summary>
		public void TX(int pos, CylaTec.Data.RC x) {
		}
		public void TVT(int pos, CylaTec.Maths.Matrices.SubMatrix vm) {
		}
		public void XT(int pos, CylaTec.Data.RC x) {
		}
		#endregion

		#region ICloneable
		public object Clone() {
			// Copies only the initialization flag, which is the whole state of the model.
			return new RW(this);
		}
		#endregion

		#region Members
		private bool m_zeroinit;
		#endregion
	}
}
