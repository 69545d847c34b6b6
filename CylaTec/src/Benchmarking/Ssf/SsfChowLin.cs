/*
 * Builds a time-varying two-state model. State 1 follows an AR(1) with coefficient ro and a
 * unit-variance shock, and state 0 accumulates state 1 over the earlier positions of the current
 * period of length m_c. The measurement adds both states except at a period's first position, so
 * at the last position it equals the period total. Methods such as TX, TVT and XT apply these
 * matrices in place without building them. The nested Mapper exposes ro as the only parameter and
 * keeps it inside (-1, 1).
 */
using System;
using CylaTec.Data;
using CylaTec.Maths.LinearFilters;
using CylaTec.Maths.Matrices;
using CylaTec.Maths.RealFunctions;
using CylaTec.Ssf;
using CylaTec.Ssf.ExtendedSsf;

namespace CylaTec.Benchmarking.Ssf
{
	/// <summary>
	/// Summary description for SsfChowLin.
	/// </summary>
	public class SsfChowLin : BaseDisaggregation, ISsf, ICloneable
	{

		double m_ro;
		
		#region Ctor
		public SsfChowLin() : base()
		{
		}

		public SsfChowLin(int conv) : base(conv)
		{
		}

		public SsfChowLin(SsfChowLin expander) :  base(expander)
		{
			m_ro = expander.m_ro;
		}
		#region ISsf Members

		public void Z(int pos, RC z)
		{
			// At a period start the cumulator has just been reset, so only the AR state is loaded;
			// elsewhere the loading is (1, 1).
			z[1] = 1;
			if (pos % m_c == 0)
			{
				z[0] = 0;
			}
			else
			{
				z[0] = 1;
			}
		}

		public double ZX(int pos, RC x)
		{
			double val;
			if (pos % m_c == 0)
			{
				val = x[1];
			}
			else
			{
				val = x[0] + x[1];
			}
			return val;
		}

		public void ZM(int pos, SubMatrix m, RC x)
		{
			// Computes Z times m by taking row 1 and, away from period starts, adding row 0.
			x.Copy(m.Row(1));
			if (pos % m_c != 0)
			{
				x.Add(m.Row(0));
			}
		}

		public double ZVZ(int pos, SubMatrix vm)
		{
			double val;
			if (pos % m_c == 0)
			{
				val = vm[1, 1];
			}
			else
			{
				val = vm[0, 0] + vm[1, 1] + 2 * vm[0, 1];
			}
			return val;
		}

		public void L(int pos, RC k, SubMatrix lm)
		{
			// Each branch is that position's transition minus k times the loading row; e.g.
			// mid-period, T=[[1,1],[0,ro]] and Z=[1,1] give [[1-k0, 1-k0],[-k1, ro-k1]].
			if ((pos + 1) % m_c == 0) // period
			{
				lm[0, 0] = -k[0];

				lm[0, 1] = -k[0];
				lm[1, 0] = -k[1];
				lm[1, 1] = m_ro - k[1];
			}
			else if (pos % m_c == 0) // begining of period
			{
				lm[0, 0] = 0;

				lm[0, 1] = 1 - k[0];
				lm[1, 0] = 0;
				lm[1, 1] = m_ro - k[1];
			}
			else
			{
				lm[0, 0] = 1 - k[0];

				lm[0, 1] = 1 - k[0];
				lm[1, 0] = -k[1];
				lm[1, 1] = m_ro - k[1];
			}
		}

		public void VpZdZ(int pos, SubMatrix vm, double d)
		{
			// Adds Z'dZ, which at a period start touches only cell (1,1) and elsewhere, with
			// Z=[1,1], puts d in every cell.
			if (pos % m_c == 0)
			{
				vm.Add(1, 1, d);
			}
			else
			{
				vm.Add(d);
			}
		}

		public void XpZd(int pos, RC x, double d)
		{
			x.Add(1, d);
			if (pos % m_c != 0)
			{
				x.Add(0, d);
			}
		}

		public void T(int pos, SubMatrix tr)
		{
			// Trace with m_c=3: position 0 copies the AR state into the cumulator, position 1 adds
			// it, and position 2 resets the cumulator, so the measurement at position 2 is the sum
			// of x1 at positions 0, 1 and 2.
			tr.Set(0);
			tr[1,1] = m_ro;
			if (((pos + 1) % m_c) != 0)
			{
				tr[0,1] = 1;
				if (pos % m_c != 0)
				{
					tr[0, 0] = 1;
				}
			}
		}

		public void Q(int pos, SubMatrix qm)
		{
			// The single shock has unit variance, and R routes it to state 1.
			qm[0, 0] = 1;
		}

		public void FullQ(int pos, SubMatrix qm)
		{
			qm[0,0]=0;
			qm[0,1]=0;
			qm[1,0]=0;
			qm[1,1]=1;
		}

		public void R(int pos, SubArray<int> rv)
		{
			rv[0] = 1;
		}

		public void W(int pos, SubMatrix wv)
		{
		}

		public void Pf0(SubMatrix pf0)
		{
			pf0[0, 0] = 0;
			pf0[0, 1] = 0;
			pf0[1, 0] = 0;
			// Stationary variance of the AR state, e.g. ro=0.5 gives 4/3. The cumulator starts at
			// zero with no variance. This needs |ro|<1, which IsValid checks.
			pf0[1, 1] = 1d/(1-m_ro*m_ro);
		}

		public void Pi0(SubMatrix pi0)
		{
			pi0.Set(0);
		}

		public void DiffuseConstraints(SubMatrix b)
		{
			b.Set(0);
		}

		public bool IsTimeInvariant
		{
			get { return false; }
		}

		#endregion

		#region IMultiSsf Members

		public bool IsTransitionEquationTimeInvariant
		{
			get { return false; }
		}

		public bool IsTransitionResidualTimeInvariant
		{
			get { return true; }
		}

		public bool IsMeasurementEquationTimeInvariant
		{
			get { return false; }
		}

		public bool HasR
		{
			get { return true; }
		}

		public bool HasW
		{
			get { return false; }
		}

		public int StateDim
		{
			get { return 2; }
		}

		public int NonStationaryDim
		{
			get { return 0; }
		}

		public int TransitionResCount
		{
			get { return 1; }
		}

		public int TransitionResDim
		{
			get { return 1; }
		}

		public bool HasTransitionRes(int pos)
		{
			return true;
		}

		#endregion

		#region ISsfData Members

		public bool IsValid
		{
			get
			{
				return (Math.Abs(m_ro)<1);
			}
		}

		public bool IsDiffuse
		{
			get { return false; }
		}

		#endregion

		#region IFilterable Members

		public void TX(int pos, RC x)
		{

			// x0 is updated from the old x1 before x1 is scaled by ro; scaling first would feed
			// the scaled value into the cumulator.
			if ((pos+1)%m_c ==0)
			{
				x[0] = 0;
			}
			else if (pos % m_c == 0)
			{
				x[0] = x[1];
			}
			else
			{
				x.Add(0, x[1]);
			}
			x.Mul(1, m_ro);
		}

		public void TVT(int pos, SubMatrix vm)
		{
			if ((pos + 1) % m_c == 0) // period
			{
				vm[0, 0] = 0;

				vm[0, 1] = 0;
				vm[1, 0] = 0;
			}
			else if (pos % m_c == 0) // beginning of period
			{
				// Computes T V T' in place, so cells are read before they are overwritten; at a
				// period start the new V00 is the old V11 and the covariance becomes ro times V11.
				double cell = vm[1, 1];

				vm[0,0]=cell;
				cell *= m_ro;
				vm[0,1]=cell;
				vm[1,0]=cell;
			}
			else
			{
				double cell11 = vm[1,1];
				double cell01 = vm[0,1];
				// Mid-period the new V00 is V00 + 2 V01 + V11, the variance of x0 + x1, and the
				// covariance uses the saved pre-update values.
				vm.Add(0,0 , 2*cell01+cell11); // add 2 elements and one
				double cell = m_ro * (cell01+cell11);
				vm[0,1] = cell;
				vm[1,0] = cell;
			}
			vm.Mul(1, 1, m_ro*m_ro);

		}

		public void XT(int pos, RC x)
		{
			// Row vector times T: at a period end x0 drops out, otherwise the new x1 is x0 +
			// ro*x1, and at a period start x0 is then cleared.
			if ((pos + 1) % m_c == 0) // period
			{
				x[0]=0;
				x.Mul(1, m_ro);
			}
			else if (pos % m_c == 0) // beginning of period
			{
				x[1] *= m_ro;
				x[1] += x[0];
				x[0] = 0;
			}
			else
			{
				x[1] *= m_ro;
				x[1] += x[0];
			}
		}

		#endregion

		#region ICloneble Members

		public object Clone()
		{
			return new SsfChowLin(this);
		}

		#endregion
		#endregion
		#region Public
		public double Ro
		{
			get { return m_ro; }
			set { m_ro = value; }
		}

		#endregion

		#region Private

		public class Mapper : IParametricMapper<SsfChowLin>, IParametersDomain
		{
			public const double BOUND = 0.999999;
			public const double EPS = 5e-7;

			#region IParametricMapper<SsfChowLin> Members

			IRParametersSet IParametricMapper<SsfChowLin>.Map(SsfChowLin t)
			{
				return new SingleParameter(t.Ro);
			}

			bool IParametricMapper<SsfChowLin>.Map(IRParametersSet p, SsfChowLin t)
			{
				if (p.Count != 1)
				{
					return false;
				}
				t.Ro = p[0];
				return true;
			}

			#endregion

			#region IParametersDomain Members

			/// <summary>
			/// Values at or beyond either bound are written back as that bound, e.g. 1.2 becomes
			/// 0.999999 and the result is Changed.
			/// </summary>
			ParamValidation IParametersDomain.Validate(IRWParametersSet ioparams)
			{
				double newRo = ioparams[0];
				ParamValidation val = ParamValidation.Valid;
				if (newRo <= -BOUND)
				{
					newRo = -BOUND;
					ioparams[0] = newRo;
					val = ParamValidation.Changed;
				} 
				else if (newRo >= BOUND)
				{
					newRo = BOUND;
					ioparams[0] = newRo;
					val = ParamValidation.Changed;
				}
				return val;
			}

			bool IParametersDomain.CheckBoundaries(IRParametersSet inparams)
			{
				double newRo = inparams[0];
				// The check is strict, so a value equal to a bound fails here even though Validate
				// produces it.
				return newRo > - BOUND && newRo < BOUND;
			}

			double IParametersDomain.Epsilon(IRParametersSet inparams, int idx)
			{
				return EPS;
			}

			int IParametersDomain.Dim
			{
				get { return 1; }
			}

			double IParametersDomain.LBound(int idx)
			{
				return - BOUND;
			}

			double IParametersDomain.UBound(int idx)
			{
				return BOUND;
			}

			#endregion
		}

		#endregion
	}
}
