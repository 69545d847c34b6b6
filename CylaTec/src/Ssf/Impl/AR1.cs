/*
 * Models a scalar first-order autoregression in state-space form: the state is multiplied by Ro
 * each step, gets a unit-variance shock and is observed directly with weight 1. The nested Mapper
 * exposes Ro as the single parameter an optimizer adjusts and keeps it near the interval (-BOUND,
 * BOUND). Initialization is never diffuse; the starting variance is 1 or the stationary variance,
 * chosen by UseZeroInitialization.
 */
namespace CylaTec.Ssf.Impl {
	public class AR1 : ISsf, ISsfBase, System.ICloneable {
		#region Mapping Class
		public class Mapper : CylaTec.Maths.RealFunctions.IParametricMapper<AR1>, CylaTec.Maths.RealFunctions.IParametersDomain {
			#region IParametricMapper Members
			CylaTec.Maths.RealFunctions.IRParametersSet CylaTec.Maths.RealFunctions.IParametricMapper<AR1>.Map(AR1 t) {
				return new CylaTec.Maths.RealFunctions.SingleParameter(t.Ro);
			}

			bool CylaTec.Maths.RealFunctions.IParametricMapper<AR1>.Map(CylaTec.Maths.RealFunctions.IRParametersSet p, AR1 t) {
				if (p.Count != 1)
					return false;
				t.Ro = p[0];
				return true;
			}
			#endregion

			#region IParametersDomain Members
			/// <summary>
			/// Clamps ro into [-BOUND, BOUND], writes the clamped value back into ioparams and
			/// reports Changed; for example 1.2 becomes 0.999999.
			/// </summary>
			CylaTec.Maths.RealFunctions.ParamValidation CylaTec.Maths.RealFunctions.IParametersDomain.Validate(CylaTec.Maths.RealFunctions.IRWParametersSet ioparams) {
				double ro = ioparams[0];
				CylaTec.Maths.RealFunctions.ParamValidation res = CylaTec.Maths.RealFunctions.ParamValidation.Valid;
				if (ro <= -BOUND) {
					ro = -BOUND;
					ioparams[0] = ro;
					res = CylaTec.Maths.RealFunctions.ParamValidation.Changed;
				} else if (ro >= BOUND) {
					ro = BOUND;
					ioparams[0] = ro;
					res = CylaTec.Maths.RealFunctions.ParamValidation.Changed;
				}
				return res;
			}

			/// <summary>
			/// Accepts ro only strictly inside the interval, so ±BOUND itself does not pass.
			/// </summary>
			bool CylaTec.Maths.RealFunctions.IParametersDomain.CheckBoundaries(CylaTec.Maths.RealFunctions.IRParametersSet inparams) {
				double ro = inparams[0];
				return ro > -BOUND && ro < BOUND;
			}

			/// <summary>
			/// Gives the same step, EPS / 2 = 5e-7, for the single parameter whatever its value.
			/// </summary>
			double CylaTec.Maths.RealFunctions.IParametersDomain.Epsilon(CylaTec.Maths.RealFunctions.IRParametersSet inparams, int idx) {
				return EPS / 2;
			}

			int CylaTec.Maths.RealFunctions.IParametersDomain.Dim {
				get { return 1; }
			}

			double CylaTec.Maths.RealFunctions.IParametersDomain.LBound(int idx) {
				return -BOUND;
			}

			double CylaTec.Maths.RealFunctions.IParametersDomain.UBound(int idx) {
				return BOUND;
			}
			public const double BOUND = 0.999999;
			public const double EPS = 0.000001;
			#endregion
		}
		#endregion

		#region Construction
		/// <summary>
		/// Leaves UseZeroInitialization false, so Pf0 uses the stationary variance.
		/// </summary>
		public AR1(double ro) {
			m_ro = ro;
		}
		public AR1(AR1 ssf) {
			m_zeroinit = ssf.m_zeroinit;
			m_ro = ssf.m_ro;
		}
		#endregion

		#region Parameters support

		public bool UseZeroInitialization {
			get { return m_zeroinit; }
			set { m_zeroinit = value; }
		}
		public double Ro {
			get { return m_ro; }
			set { m_ro = value; }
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
			// With T = Ro and Z = 1 this stores T - K·Z for the scalar gain k[0]; Ro 0.8 and gain
			// 0.3 give 0.5.
			lm[0, 0] = m_ro - k[0];
		}
		public void VpZdZ(int pos, CylaTec.Maths.Matrices.SubMatrix vm, double d) {
			vm.Add(d);
		}
		public void XpZd(int pos, CylaTec.Data.RC x, double d) {
			x.Add(d);
		}
		public void T(int pos, CylaTec.Maths.Matrices.SubMatrix tr) {
			tr[0, 0] = m_ro;
		}
		public void Q(int pos, CylaTec.Maths.Matrices.SubMatrix qm) {
			qm[0, 0] = 1;
		}
		public void FullQ(int pos, CylaTec.Maths.Matrices.SubMatrix qm) {
			qm[0, 0] = 1;
		}
		public void R(int pos, CylaTec.Data.SubArray<int> rv) {
			// The single shock enters state element 0.
			rv[0] = 0;
		}
		public void W(int pos, CylaTec.Maths.Matrices.SubMatrix wv) {
		}
		public void Pf0(CylaTec.Maths.Matrices.SubMatrix pf0) {
			// When set, the initial variance is the shock variance 1 rather than the stationary
			// value.
			if (m_zeroinit) {
				pf0[0, 0] = 1;
			} else {
				// Stationary variance of a unit-shock AR(1): Ro 0.5 gives 1 / 0.75 ≈ 1.333, and Ro
				// at BOUND gives about 500000.
				pf0[0, 0] = 1.0 / (1 - m_ro * m_ro);
			}
		}
		public void Pi0(CylaTec.Maths.Matrices.SubMatrix pi0) {
			// No diffuse part, matching NonStationaryDim of 0.
			pi0.Set(0);
		}
		public void DiffuseConstraints(CylaTec.Maths.Matrices.SubMatrix b) {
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
			get { return 0; }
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
			get { return false; }
		}
		#endregion

		#region ISsfBase Members
		// prediffuse update (x = TX)
		public void TX(int pos, CylaTec.Data.RC x) {
			x.Mul(m_ro);
		}
		// prediffuse update (vm = TVT)
		public void TVT(int pos, CylaTec.Maths.Matrices.SubMatrix vm) {
			// Scalar form of T V T': the variance is scaled by Ro squared.
			vm.Mul(m_ro * m_ro);
		}
		// diffuse update
		public void XT(int pos, CylaTec.Data.RC x) {
			x.Mul(m_ro);
		}
		#endregion

		#region ICloneable

		public object Clone() {
			return new AR1(this);
		}

		#endregion

		#region Members
		private bool m_zeroinit;
		private double m_ro;
		#endregion

	}
}
