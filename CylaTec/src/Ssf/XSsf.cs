/*
 * Extends an inner state-space model with one constant state per column of X. The state holds m_r
 * entries: the inner model's m_mr states first, then the coefficients. Each method lets the inner
 * model fill the top-left block and fills the coefficient block itself, with an identity
 * transition, row pos of X in the measurement and an identity diffuse initial variance. m_tmp is a
 * scratch vector that L and VpZdZ overwrite on each call. Copies clone the inner model but share
 * X.
 */
using System;
using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Ssf
{
	public partial class XSsf<S>:ISsf, ISsfBase, ICloneable where S:class,ISsf
	{
		private int m_mr;
		private int m_r;
		private S m_ssf;
		/// <summary>
		/// One row per position and one column per coefficient; the matrix is referenced, not
		/// copied.
		/// </summary>
		private SubMatrix m_X;
		private RC m_tmp;

		public XSsf(S ssf, SubMatrix X)
		{
			m_ssf=(S)ssf.Clone();
			m_X=X;
			m_mr=ssf.StateDim;
			// An inner dimension of 3 and 2 columns in X give m_r of 5.
			m_r=m_mr+X.ColumnsCount;
			m_tmp=new RC(m_r);
		}

		public XSsf(XSsf<S> essf)
		{
			m_ssf=(S)essf.m_ssf.Clone();
			m_X=essf.m_X;
			m_r=essf.m_r;
			m_mr=essf.m_mr;
			m_tmp=new RC(m_r);
		}
		
		public S Ssf
		{
			get
			{
				return m_ssf;
			}
		}

		public int FinalPosition
		{
			get
			{
				return m_X.RowsCount;
			}
		}
		
		public SubMatrix X
		{
			get
			{
				return m_X;
			}
		}
		
		#region ISsf Members
		
		/// <summary>
		/// With m_mr 3 and m_r 5, x[3] and x[4] receive X[pos,0] and X[pos,1].
		/// </summary>
		public void Z(int pos, RC x)
		{
			this.m_ssf.Z(pos, x.Range(0, this.m_mr));
			RC v=x.Range(this.m_mr, this.m_r);
			v.Copy(this.m_X.Row(pos));
		}

		/// <summary>
		/// Stores ZX of column i in x[i], walking the columns with an iterator.
		/// </summary>
		public void ZM(int pos, SubMatrix m, RC x)
		{
			RCIterator mi=m.Columns();
			for(int i=0; i<m.ColumnsCount; i++)
			{
				x[i]=ZX(pos,mi.Current);
				mi.Next();
			}
		}

		/// <summary>
		/// lm is first set to T, then each column j loses z_j times k, giving T - k z'; columns
		/// with a zero z_j are skipped.
		/// </summary>
		public void L(int pos, RC k, SubMatrix lm)
		{
			this.T(pos,lm);
			this.Z(pos,this.m_tmp);
			RCIterator v=lm.Columns();
			do
			{
				double a=this.m_tmp[v.Position];
				if (a!=0)
				{
					v.Current.AddAY(-a, k);
				}
			}while(v.Next());
		}

		/// <summary>
		/// Adds d z z' to vm column by column, skipping columns where d times z_j is zero.
		/// </summary>
		public void VpZdZ(int pos, SubMatrix vm, double d)
		{
			this.Z(pos,this.m_tmp);
			RCIterator i=vm.Columns();
			do
			{
				double a=d*this.m_tmp[i.Position];
				if (a!=0)
				{
					i.Current.AddAY(a, this.m_tmp);
				}
			}while(i.Next());
		}

		public void XpZd(int pos, RC x, double d)
		{
			RC a=x.Range(0, this.m_mr);
			this.m_ssf.XpZd(pos, a, d);
			RC b=x.Range(this.m_mr, this.m_r);
			RC c=this.m_X.Row(pos);
			// The coefficient part adds d times row pos of X, which is the matching part of z.
			b.AddAY(d, c);
		}

		public void T(int pos,SubMatrix tr)
		{
			// Cleared first so the off-diagonal blocks stay zero; coefficients neither feed nor
			// receive the inner dynamics.
			tr.Set(0);
			this.m_ssf.T(pos,tr.Extract(0, this.m_mr, 0, this.m_mr));
			RC i=tr.Extract(this.m_mr, this.m_r, this.m_mr, this.m_r).Diagonal();
			i.Set(1);
		}

		public void Q(int pos, SubMatrix qm)
		{
			this.m_ssf.Q(pos, qm);
		}

		public void FullQ(int pos, SubMatrix qm)
		{
			this.m_ssf.FullQ(pos, qm.Extract(0, this.m_mr, 0, this.m_mr));
		}

		/// <summary>
		/// HasR is always true here, so when the inner model has no R, the identity selection over
		/// its m_mr states is written out explicitly.
		/// </summary>
		public void R(int pos, SubArray<int> rv)
		{
			if (this.m_ssf.HasR)
			{
				this.m_ssf.R(pos, rv);
			}
			else
			{
				for(int i=0; i<this.m_mr; i++)
				{
					rv[i] = i;
				}
			}
		}

		public void W(int pos, SubMatrix wv)
		{
			this.m_ssf.W(pos, wv);
		}

		/// <summary>
		/// Only the inner block is written; the rest of pf0 is left as the caller gave it.
		/// </summary>
		public void Pf0(SubMatrix pf0)
		{
			this.m_ssf.Pf0(pf0.Extract(0, this.m_mr, 0, this.m_mr));
		}

		/// <summary>
		/// The identity coefficient block starts each coefficient fully diffuse and uncorrelated
		/// with the others.
		/// </summary>
		public void Pi0(SubMatrix pi0)
		{
			pi0.Set(0);
			this.m_ssf.Pi0(pi0.Extract(0, this.m_mr, 0, this.m_mr));
			RC i=pi0.Extract(this.m_mr, this.m_r, this.m_mr, this.m_r).Diagonal();
			i.Set(1);
		}

		/// <summary>
		/// b has q plus X.ColumnsCount columns: the inner constraints in the first q, then one unit
		/// column per coefficient. With m_mr 3, q 1 and two coefficients, b[3,1] and b[4,2] are 1.
		/// </summary>
		public void DiffuseConstraints(SubMatrix b)
		{
			b.Set(0);
			int q=this.m_ssf.NonStationaryDim;
			if (q>0)
			{
				this.m_ssf.DiffuseConstraints(b.Extract(0, this.m_mr, 0, q));
			}
			RC i=b.Extract(this.m_mr, this.m_r, q, q+this.m_X.ColumnsCount).Diagonal();
			i.Set(1);
		}

		/// <summary>
		/// False because the measurement rows come from X and change with pos.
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
				return this.m_ssf.IsTransitionEquationTimeInvariant;
			}
		}

		public bool IsTransitionResidualTimeInvariant
		{
			get 
			{
				return this.m_ssf.IsTransitionResidualTimeInvariant;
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
				return this.m_ssf.HasW;
			}
		}

		public int StateDim
		{
			get
			{
				return this.m_r;
			}
		}

		public int NonStationaryDim
		{
			get
			{
				return this.m_ssf.NonStationaryDim+this.m_X.ColumnsCount;
			}
		}
		
		public int TransitionResCount
		{
			get
			{
				return this.m_ssf.TransitionResCount;
			}
		}

		public int TransitionResDim
		{
			get
			{
				return this.m_ssf.TransitionResDim;
			}
		}

		public bool HasTransitionRes(int pos)
		{
			return this.m_ssf.HasTransitionRes(pos);
		}

		public bool IsValid
		{
			get 
			{
				return this.m_ssf.IsValid;
			}
		}

		public bool IsDiffuse
		{
			get 
			{
				return true;
			}
		}

		/// <summary>
		/// Coefficient states pass through unchanged, since their transition block is the identity.
		/// </summary>
		public void TX(int pos, RC x)
		{
			this.m_ssf.TX(pos, x.Range(0, this.m_mr));
		}

		/// <summary>
		/// Computes T V T' by blocks, and the coefficient block stays as it is. The inner block is
		/// handled by the inner model. Each column of the upper-right block is multiplied by the
		/// inner T and copied into the matching row of the lower-left block, which keeps V
		/// symmetric.
		/// </summary>
		public void TVT(int pos, SubMatrix vm)
		{
			this.m_ssf.TVT(pos, vm.Extract(0, this.m_mr, 0, this.m_mr));
			SubMatrix m=vm.Extract(0, this.m_mr, this.m_mr, this.m_r);
			SubMatrix tm=vm.Extract(this.m_mr, this.m_r, 0, this.m_mr);
			RCIterator im=m.Columns();
			RCIterator itm=tm.Rows();
			do
			{
				this.m_ssf.TX(pos, im.Current);
				RC itr=itm.Current;
				itr.Copy(im.Current);
			}while(im.Next()&&itm.Next());
		}

		/// <summary>
		/// x' T likewise changes only the inner part.
		/// </summary>
		public void XT(int pos, RC x)
		{
			this.m_ssf.XT(pos, x.Range(0, this.m_mr));
		}

		public object Clone()
		{
			return new XSsf<S>(this);
		}
		#endregion
	}
}
