/*
 * Clonable core shared by ISsf and IMSsf: position-indexed operations taking caller-supplied
 * SubMatrix or RC arguments, initial matrices, dimension counts and time-invariance flags. The
 * transition side lives here, while measurement methods are left to the derived interfaces.
 */
using System;
using CylaTec.Maths.Matrices;
using CylaTec.Data;

namespace CylaTec.Ssf
{
	public interface ISsfBase: ICloneable
	{
		void T(int pos, SubMatrix tr);
		void Q(int pos, SubMatrix qm);
		void FullQ(int pos, SubMatrix qm);
		void R(int pos, SubArray<int> rv);
		void W(int pos, SubMatrix wv);

		/// <summary>
		/// Pf0, Pi0 and DiffuseConstraints take no position argument, unlike the methods above, so
		/// they do not vary with time.
		/// </summary>
		void Pf0(SubMatrix pf0);
		void Pi0(SubMatrix pf0);
		void DiffuseConstraints(SubMatrix b);

		/// <summary>
		/// The overall IsTimeInvariant flag sits beside separate flags for the transition equation,
		/// the transition residual and the measurement equation.
		/// </summary>
		bool IsTimeInvariant { get; }
		bool IsTransitionEquationTimeInvariant { get; }
		bool IsTransitionResidualTimeInvariant { get; }
		bool IsMeasurementEquationTimeInvariant { get; }

		bool HasR { get; }
		bool HasW { get; }

		int StateDim { get; }
		int NonStationaryDim { get; }

		int TransitionResCount { get; }
		int TransitionResDim { get; }

		bool HasTransitionRes(int pos);

		bool IsValid { get; }
		bool IsDiffuse { get; }

		void TX(int pos, RC x);
		void TVT(int pos, SubMatrix vm);
		void XT(int pos, RC x);
	}
}
