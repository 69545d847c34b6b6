/*
 * Defines the state records used by state-space filtering. BaseState carries the vector A and the
 * scalar e, with a NaN e marking a missing observation. Subclasses add C and f, then P for the
 * full state, L for the fast state, fi, Ci and Pi for the diffuse state, or K and r for array
 * states. Copy constructors and Copy methods deep-clone vectors and matrices. Each Copy is
 * redeclared rather than overridden, so the one that runs depends on the static type of the
 * reference.
 */
using System;
using CylaTec.Arima;
using CylaTec.Maths.LinearFilters;
using CylaTec.Maths.Matrices;
using CylaTec.Data;

namespace CylaTec.Ssf
{
	public class BaseState
	{
		#region Constants
		public const double g_Zero = 1e-6;
		#endregion

		#region attributes
		public RC A;
		public double e;
		#endregion

		#region constructors
		protected BaseState()
		{}

		protected BaseState(int n)
		{
			A = new RC(n);
		}

		protected BaseState(BaseState state)
		{
			e = state.e;
			A = state.A.DeepClone();
		}
		#endregion

		public void Copy(BaseState state)
		{
			e = state.e;
			A = state.A.DeepClone();
		}

		#region props
		public bool IsMissing
		{
			get { return Double.IsNaN(e); }
		}
		#endregion
	}

	public class BaseOrdinaryState : BaseState
	{
		#region Attributes
		public RC C;
		public double f;
		#endregion

		#region constructors
		protected BaseOrdinaryState()
		{}

		/// <summary>
		/// When hasdata is false, A has length 0, while C is always sized n.
		/// </summary>
		protected BaseOrdinaryState(int n, bool hasdata)
			: base(hasdata ? n : 0)
		{
			C = new RC(n);
		}

		protected BaseOrdinaryState(BaseOrdinaryState state)
			: base(state)
		{
			C = state.C.DeepClone();
			f = state.f;
		}
		#endregion

		public void Copy(BaseOrdinaryState state)
		{
			base.Copy(state);
			C = state.C.DeepClone();
			f = state.f;
		}
	}

	public class State : BaseOrdinaryState
	{
		public Matrix P;

		#region constructors
		public State(int n, bool hasdata)
			: base(n, hasdata)
		{
			P = new Matrix(n, n);
		}

		public State(State state)
			: base(state)
		{
			P = new Matrix(state.P);
		}
		#endregion

		public void Copy(State state)
		{
			base.Copy(state);
			P = new Matrix(state.P);
		}
	}

	public class FastState : BaseOrdinaryState
	{
		public RC L;

		// constructors
		public FastState(int n, bool hasdata)
			: base(n, hasdata)
		{
			L = new RC(n);
		}

		public FastState(FastState state)
			: base(state)
		{
			L = state.L.DeepClone();
		}

		#region build fast state
		// create a FastState from a State
		public FastState(ISsf ssf, State state, int pos)
			: base(ssf.StateDim, true)
		{
			// Builds the fast state from a full state at position pos. It computes f = Z P Z', C =
			// T P Z', and the change of P, DD = T P T' + Q - P - C C'/f, which is then scaled by
			// -f.
			int n = ssf.StateDim;
			L = new RC(n);
			A.Copy(state.A);
			f = ssf.ZVZ(pos, state.P.SubMatrix());
			ssf.ZM(pos, state.P.SubMatrix(), C);
			ssf.TX(pos, C); // TC = T * C;
			Matrix P = state.P;
			Matrix PP = new Matrix(P);
			ssf.TVT(pos, PP.SubMatrix()); // TPT = T * P * T';
			Matrix Q = new Matrix(n, n);
			ssf.FullQ(pos, Q.SubMatrix());
			PP.Add(Q);
			PP.Sub(P); // DD = TPT + Q - P;
			int i, j;
			double temp;
			// Adds -C_i C_j / f to the diagonal and both triangles, which subtracts C C'/f from
			// DD.
			for (i = 0; i < n; i++)
			{
				temp = -C[i] / f;
				if (temp != 0)
				{
					PP.Add(i, i, temp * C[i]);
					for (j = 0; j < i; j++)
					{
						PP.Add(i, j, temp * C[j]);
						PP.Add(j, i, temp * C[j]);
					}
				}
			}
			PP.Mul(-f); // DD = -f*DD;
			// L is the column with the largest diagonal entry, scaled by one over the square root
			// of that entry. If no diagonal entry is positive, SsfException is raised.
			int maxrow = 0;
			double maxval = PP[0, 0];
			for (int r = 1; r < n; r++)
			{
				double val = PP[r, r];
				if (val > maxval)
				{
					maxrow = r;
					maxval = val;
				}
			}
			if (maxval <= 0)
				throw new SsfException("fastssf_err");
			L.Copy(PP.Column(maxrow));
			L.Mul(Math.Sqrt(1 / maxval));
		}
		#endregion

		#region implementation
		public void Copy(FastState state)
		{
			base.Copy(state);
			L = state.L.DeepClone();
		}
		#endregion
	}

	public class DiffuseState : State
	{
		public double fi;
		public RC Ci;
		public Matrix Pi;

		public DiffuseState(int n, bool hasdata)
			: base(n, hasdata)
		{
			Ci = new RC(n);
			Pi = new Matrix(n, n);
		}

		public DiffuseState(DiffuseState state)
			: base(state)
		{
			fi = state.fi;
			Ci = state.Ci.DeepClone();
			Pi = new Matrix(state.Pi);
		}

		#region implementation
		public void Copy(DiffuseState state)
		{
			base.Copy(state);
			fi = state.fi;
			Ci = state.Ci.DeepClone();
			Pi = new Matrix(state.Pi);
		}
		#endregion
	}

	public class BaseArrayState : BaseState
	{
		#region attributes
		public RC K;
		public double r;
		#endregion

		#region constructors
		protected BaseArrayState()
		{}

		/// <summary>
		/// As for ordinary states, hasdata false leaves A empty while K has length n.
		/// </summary>
		protected BaseArrayState(int n, bool hasdata)
			: base(hasdata? n : 0)
		{
			K = new RC(n);
		}

		protected BaseArrayState(BaseArrayState state)
			: base(state)
		{
			K = state.K.DeepClone();
			r = state.r;
		}
		#endregion

		public void Copy(BaseArrayState state)
		{
			base.Copy(state);
			K = state.K.DeepClone();
			r = state.r;
		}
	}
}
