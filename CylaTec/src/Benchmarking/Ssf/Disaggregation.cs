/*
 * Extends a wrapped state-space form with one extra state at index 0 that accumulates the signal
 * within blocks of m_c periods, so the last observation of each block equals the block's total.
 * Each method splits its vector or matrix into row and column 0 for that state and the rest for
 * the wrapped form, which is cloned on construction and owned here. The position modulo m_c
 * decides whether the accumulator is reset, carried or observed.
 */
using CylaTec.Ssf;
using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Benchmarking.Ssf
{
	/// <summary>
	/// Provide a class that modifies an existing signal and adds an observation corresponding to the sum of a
	/// given number of signal values
	/// </summary>
	public partial class Disaggregation<S> : BaseDisaggregation, ISsf where S : class, ISsf
	{
		S m_ssf;

		public Disaggregation(int conv, S ssf) : base(conv)
		{
			m_ssf = (S)ssf.Clone();
		}

		public Disaggregation(Disaggregation<S> expander) : base(expander)
		{
			m_ssf = (S)expander.m_ssf.Clone();
		}

		// not part of ssf interface
		public S InternalSsf
		{
			get
			{
				return m_ssf;
			}
		}

		/// <summary>
		/// The accumulator is not observed at a block start, where it is zero; elsewhere the
		/// measurement is the earlier block sum plus the current signal. With m_c 4, the value at
		/// position 3 is the sum of positions 0 to 3.
		/// </summary>
		public void Z(int pos, RC z)
		{
			if ((pos%m_c) == 0)
				z[0] = 0;
			else
				z[0] = 1.0;
			m_ssf.Z(pos, z.Drop(1, 0));
		}

		/// <summary>
		/// Builds L = T − K·Z for the extended form: column 0 and row 0 follow from the
		/// accumulator's entries in T and Z, and f is the factor applied to the wrapped Z in row 0.
		/// </summary>
		public void L(int pos, RC k, SubMatrix lm)
		{
			SubMatrix m1 = lm.Extract(1, lm.RowsCount, 1, lm.ColumnsCount);
			m_ssf.L(pos, k.Drop(1,0), m1);

			RC q1 = lm.Column(0);
			q1.Set(0);
			double f = -k[0];
			if ((pos%m_c) != 0)
			{
				if (((pos+1)%m_c) != 0) 
				{
					q1[0] = 1.0;
				}
				q1.Sub(k);
			}
			if (((pos+1)%m_c) != 0)
			{
				f += 1.0;
			}
			RC q2 = lm.Row(0).Drop(1,0);
			q2.Set(0);
			m_ssf.XpZd(pos, q2, f);
		}

		public void VpZdZ(int pos, SubMatrix vm, double d)
		{
			SubMatrix m1 = vm.Extract(1, vm.RowsCount, 1, vm.ColumnsCount);
			m_ssf.VpZdZ(pos, m1, d);
			if ((pos % m_c) != 0)
			{
				vm.Add(0, 0, d);
				m_ssf.XpZd(pos, vm.Column(0).Drop(1,0), d);
				m_ssf.XpZd(pos, vm.Row(0).Drop(1,0), d);
			}
		}
		
		/// <summary>
		/// implements x = x+zd
		/// </summary>
		public void XpZd(int pos, RC x, double d)
		{
			m_ssf.XpZd(pos, x.Drop(1, 0), d);
			if ((pos % m_c) != 0) 
				x.Add(0, d);
		}

		/// <summary>
		/// Row 0 carries the accumulator forward: it adds the current signal and keeps its old
		/// value except at a block start, and it is zeroed when the next position starts a block.
		/// </summary>
		public void T(int pos, SubMatrix tr)
		{
			tr.Column(0).Set(0);
			m_ssf.T(pos, tr.Extract(1, tr.RowsCount, 1, tr.ColumnsCount));
			if (((pos+1)%m_c) != 0) 
			{
				m_ssf.Z(pos, tr.Row(0).Drop(1,0));
				if ((pos%m_c) != 0) 
					tr[0, 0] = 1;
			}
			else 
			{
				tr.Row(0).Set(0);
			}
		}

		public void Q(int pos, SubMatrix qm)
		{
			m_ssf.Q(pos, qm);
		}

		public void FullQ(int pos, SubMatrix qm)
		{
			qm.Row(0).Set(0);
			qm.Column(0).Set(0);
			m_ssf.FullQ(pos, qm.Extract(1, qm.RowsCount, 1, qm.ColumnsCount));
		}

		/// <summary>
		/// Residual indices are shifted by one because the accumulator occupies index 0.
		/// </summary>
		public void R(int pos, SubArray<int> rv)
		{
			if (m_ssf.HasR) 
			{
				m_ssf.R(pos, rv);
				for (int i=0; i<rv.Length; ++i) 
					rv[i] = rv[i]+1;
			} 
			else 
			{
				int sd = m_ssf.StateDim;
				for( int j = 0;j < sd;j++ )
					rv[j]=j+1;
			}
		}

		public void W(int pos, SubMatrix wv)
		{
			m_ssf.W(pos, wv);
		}

		/// <summary>
		/// The accumulator starts at zero with no variance, so its row and column are cleared here,
		/// in Pi0 and in FullQ.
		/// </summary>
		public void Pf0(SubMatrix pf0)
		{
			pf0.Row(0).Set(0);
			pf0.Column(0).Set(0);
			m_ssf.Pf0(pf0.Extract(1, pf0.RowsCount, 1, pf0.ColumnsCount));
		}

		public void Pi0(SubMatrix pi0)
		{
			pi0.Row(0).Set(0);
			pi0.Column(0).Set(0);
			m_ssf.Pi0(pi0.Extract(1, pi0.RowsCount, 1, pi0.ColumnsCount));
		}

		public void DiffuseConstraints(SubMatrix b)
		{
			b.Row(0).Set(0);
			m_ssf.DiffuseConstraints(b.Extract(1, b.RowsCount, 0, b.ColumnsCount));
		}

		/// <summary>
		/// Z and T depend on the position within a block, so the form is never time invariant.
		/// </summary>
		public bool IsTimeInvariant
		{
			get
			{
				return false;
			}
		}

		public bool IsTransitionEquationTimeInvariant
		{
			get
			{
				return false;
			}
		}

		public bool IsTransitionResidualTimeInvariant
		{
			get
			{
				return m_ssf.IsTransitionResidualTimeInvariant;
			}
		}

		public bool IsMeasurementEquationTimeInvariant
		{
			get
			{
				return false;
			}
		}

		public bool HasR
		{
			get
			{
				return true;
			}
		}

		public bool HasW
		{
			get
			{
				return m_ssf.HasW;
			}
		}

		public int StateDim
		{
			get
			{
				return m_ssf.StateDim+1;
			}
		}

		public int NonStationaryDim
		{
			get
			{
				return m_ssf.NonStationaryDim;
			}
		}

		public int TransitionResCount
		{
			get
			{
				return m_ssf.TransitionResCount;
			}
		}

		public int TransitionResDim
		{
			get
			{
				return m_ssf.TransitionResDim;
			}
		}

		public bool HasTransitionRes(int pos)
		{
			return m_ssf.HasTransitionRes(pos);
		}

		public bool IsValid
		{
			get
			{
				return m_ssf.IsValid;
			}
		}

		public bool IsDiffuse
		{
			get
			{
				return m_ssf.IsDiffuse;
			}
		}

		/// <summary>
		/// The wrapped Z·x is taken before the wrapped TX changes x, because the accumulator update
		/// needs the state at pos.
		/// </summary>
		public void TX(int pos, RC x)
		{
			RC m1 = x.Drop(1, 0);
			if (((pos+1)%m_c) != 0) 
			{
				double z = m_ssf.ZX(pos, m1);
				if ((pos%m_c) != 0) 
					x.Add(0, z);
				else 
					x[0] = z;
			} 
			else 
			{
				x[0] = 0.0;
			}
			m_ssf.TX(pos, m1);
		}

		public void TVT(int pos, SubMatrix vm)
		{
			SubMatrix m1 = vm.Extract(1, vm.RowsCount, 1, vm.ColumnsCount);
			if ((pos%m_c) == 0) 
			{
				RC p1 = vm.Row(0).Drop(1,0);
				m_ssf.ZM(pos, m1, p1);
				vm[0, 0] = m_ssf.ZX(pos, p1);
				m_ssf.TX(pos, p1);

				RC p2 = vm.Column(0).Drop(1, 0);
				p2.Copy(p1);
			} 
			else if (((pos+1)%m_c) != 0) 
			{
				RC p1 = vm.Row(0).Drop(1,0);
				double z = m_ssf.ZX(pos, p1);
				m_ssf.ZM(pos, m1, p1);
				vm.Add(0, 0, z*2 + m_ssf.ZX(pos, p1));
				m_ssf.TX(pos, p1);

				RC p2 = vm.Column(0).Drop(1,0);
				m_ssf.TX(pos, p2);
				p2.Add(p1);

				p1.Copy(p2);
			} 
			else 
			{
				vm.Row(0).Set(0);
				vm.Column(0).Set(0);
			}
			m_ssf.TVT(pos, m1);
		}

		public void XT(int pos, RC x)
		{
			RC m1 = x.Drop(1,0);
			m_ssf.XT(pos, m1);
			if (((pos+1)%m_c) != 0) 
			{
				m_ssf.XpZd(pos, m1, x[0]);
				if ((pos%m_c) == 0) 
					x[0] = 0;
			} 
			else 
			{
				x[0] = 0;
			}
		}

		public object Clone()
		{
			return new Disaggregation<S>(this);
		}
	}
}
