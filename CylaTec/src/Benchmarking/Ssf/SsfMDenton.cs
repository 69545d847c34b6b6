using System;
using CylaTec.Data;
using CylaTec.Maths.Matrices;
using CylaTec.Ssf;
using CylaTec.Ssf.Multivariate;
using System.Collections.Generic;
using System.Linq;


namespace CylaTec.Benchmarking.Ssf
{
	/// <summary>
	/// Implements state space form of one or several denton type benchmarking model
	/// in disaggregation mode
	/// </summary>
	public class SsfMDenton : AbstractMSsf
	{
		/// <summary>
		/// Each series takes two state slots: slot 2v holds the running cumulator and 2v+1 the
		/// disaggregated value, so the state dimension is 2 * m_nvars.
		/// </summary>
		int m_nvars;
		double[][] m_w;
		Constraint[] m_constraints;
		/// <summary>
		/// Periods per low-frequency observation; a period pos closes a low-frequency block when
		/// (pos + 1) % m_c == 0. For example, with m_c = 4, pos 3, 7 and 11 close blocks.
		/// </summary>
		int m_c=4;
		/// <summary>
		/// When weights is null, m_w stays null, m_nvars stays 0 and every weight is taken as 1.
		/// Each weights[v] must be indexable by every pos the filter visits.
		/// </summary>
		public SsfMDenton(int c, IList<double[]> weights)
		{
			m_c = c;
			if (weights != null)
			{
				m_w = weights.ToArray();
				m_nvars = weights.Count;
			}
		}

		public SsfMDenton(int c, int nvars)
		{
			m_c = c;
			m_nvars = nvars;
		}

		public SsfMDenton(SsfMDenton ssf)
		{
			m_c = ssf.m_c;
			// The constraints and weight arrays are shared with the source, not copied.
			m_constraints = ssf.m_constraints;
			m_nvars = ssf.m_nvars;
			m_w=ssf.m_w;
		}


		#region IMSsf Members

		public int ConversionFactor
		{
			get { return m_c; }
			set { m_c = value; }
		}

		public void SetConstraints(IEnumerable<Constraint> cnt)
		{
			// Must be called before VarsCount or IsValid is read, since both dereference
			// m_constraints.
			m_constraints = cnt.ToArray();
		}

		public override int VarsCount
		{
			// The first m_nvars measurements are the per-series aggregation equations; the
			// remaining ones are the cross-series constraints.
			get { return m_constraints.Length+m_nvars; }
		}

		public override bool HasZ(int pos, int v)
		{
			// Series measurements exist only on block-closing periods, while constraint
			// measurements exist on every period.
			bool isquarterly = ((pos + 1) % m_c == 0);//last qter
			if (v < m_nvars)
				// is this time aritmetic or quartrely
				return isquarterly;
			// not of those is not
			return true;
		}

		public override void Z(int pos, int v, RC z)
		{
			z.Set(0);
			if (v < m_nvars) //normal disag constr
			{
				int ld = 2 * v; // logical disaggregation is double
				if ((pos + 1) % m_c == 0)
				{
					// On a closing period the measurement is the cumulator plus the weighted
					// current value, which gives the block total.
					z[ld] = 1;
				}
				z[ld + 1] = weight(pos, v); // disagg
			}
			else
			{
				int superv = v - m_nvars; // superior variable (suberior)
				// variables making up the superior variable
				Constraint cnt = m_constraints[superv];
				for (int j = 0; j < cnt.Index.Length; j++)
				{
					int subv = cnt.Index[j]; // varible making up superior variable
					int lsubv = 2 * subv; // logical position of variable
					// A constraint combines only the value slots (odd indices) of its member
					// series, scaled by the constraint weight and the series weight.
					z[lsubv + 1] = mweight(pos, subv, cnt.Weights[j]);
				}
			}
		}

		public override void ZM(int pos, int v, SubMatrix m, RC x)
		{
			if (v < m_nvars)
			{
				int ld = 2 * v; // logical disaggregation is double
				if ((pos + 1) % m_c == 0)
				{
					x.Copy(m.Row(ld));
				}
				x.AddAY(weight(pos, v), m.Row(ld + 1));
			}
			else
			{
				x.Set(0);
				int superv = v - m_nvars; // superior variable (suberior)
				// variables making up the superior variable
				Constraint cnt = m_constraints[superv];
				for (int j = 0; j < cnt.Index.Length; j++)
				{
					int subv = cnt.Index[j]; // varible making up superior variable
					int lsubv = 2 * subv; // logical position of variable
					x.AddAY(mweight(pos, subv, cnt.Weights[j]), m.Row(lsubv + 1));
				}
			}
		}

		public override double ZX(int pos, int v, RC x)
		{
			if (v < m_nvars) //normal disag constr
			{
				int ld = 2 * v; // logical disaggregation is double
				double r = ((pos + 1) % m_c == 0) ? x[ld] : 0;
				// This equals weight(pos, v) * x[ld + 1].
				r += mweight(pos, v, x[ld + 1]); // disagg
				return r;
			}
			else
			{
				int superv = v - m_nvars; // superior variable (suberior)
				// variables making up the superior variable
				Constraint cnt = m_constraints[superv];
				double sum = 0;
				for (int j = 0; j < cnt.Index.Length; j++)
				{
					int subv = cnt.Index[j]; // varible making up superior variable
					int lsubv = 2 * subv; // logical position of variable
					sum += mweight(pos, subv, x[lsubv + 1] * cnt.Weights[j]);
				}
				return sum;
			}
		}

		public override double ZVZ(int pos, int v, int w, SubMatrix vm)
		{
			// The swap makes v <= w. Series indices are lower than constraint indices, so only
			// three cases remain: series/series, series/constraint and constraint/constraint.
			if (w < v)
			{
				int x = v;
				v = w;
				w = x;
			}
			int lv = 2 * v; // logical position of v
			int lw = 2 * w; // logical position of w
			if (w < m_nvars)
			{
				double v1 = weight(pos, v);
				double v2 = weight(pos, w);
				double r = v1 * vm[lv + 1, lw + 1] * v2;
				if ((pos + 1) % m_c == 0)
				{
					r += vm[lv, lw];
					r += v1 * vm[lv + 1, lw];
					r += v2 * vm[lv, lw + 1];
				}
				return r;
			}
			else if (v < m_nvars)
			{
				int wsuv = w - m_nvars; // superior variable (suberior)
				// variables making up the superior variable
				Constraint cnt = m_constraints[wsuv];
				double v1 = weight(pos, v); // disagg of v
				double r = 0;
				for (int j = 0; j < cnt.Index.Length; j++)
				{
					int svw = cnt.Index[j]; // varible making up superior variable
					int lsvw = 2 * svw; // logical position of variable
					double cntFactor = cnt.Weights[j];// weight of subvariable  
					double v2 = weight(pos, svw); //  disagg of svw
					// The constraint measurement has no cumulator term, so only the cumulator of v
					// can contribute, and only on a closing period.
					double x = v1 * vm[lv + 1, lsvw + 1] * v2;
					if ((pos + 1) % m_c == 0)
					{
						x += v2 * vm[lv, lsvw + 1];
					}
					r += x * cntFactor;
				}
				return r;

			}
			else // v is greater than m_nvars
			{
				v -= m_nvars; // v is now superior variable
				w -= m_nvars;  // w is now a superior variable
				Constraint cntv = m_constraints[v];
				Constraint cntw = m_constraints[w];
				double r = 0;
				for (int sv = 0; sv < cntv.Index.Length; sv++) // loop over v's constraint partners
				{
					int svv = cntv.Index[sv];
					int lsvv = 2 * svv;
					double vWeight = mweight(pos, svv, cntv.Weights[sv]);
					for (int sw = 0; sw < cntw.Index.Length; sw++) // loop over w's constraint partners
					{
						int svw = cntw.Index[sw];
						int lsvw = 2 * svw;
						double wWeight = mweight(pos, svw, cntw.Weights[sw]);
						r += vWeight * vm[lsvv + 1, lsvw + 1] * wWeight;
					}
				}
				return r;

			}
		}

		public override void L(int pos, SubMatrix K, SubMatrix lm)
		{
			// L = T - K Z is built by filling T and then subtracting K times the Z row of each
			// variable.
			T(pos, lm);
			for (int j = 0; j < VarsCount; j++)
			{
				RCIterator iter = lm.Rows();
				do
				{
					double v = -K[iter.Position, j];
					XpZd(pos, j, iter.Current, v);
				} while (iter.Next());
			}
		}

		public override void VpZdZ(int pos, int v, int w, SubMatrix vm, double d)
		{
			if (w < v) // swap
			{
				int x = v;
				v = w;
				w = x;
			}
			int lv = 2 * v; // logical position of v
			int lw = 2 * w; // logical position of w
			if (w < m_nvars)
			{
				double v1 = weight(pos, v);
				double v2 = weight(pos, w);
				vm.Add(lv + 1, lw + 1, v1 * d * v2);
				if ((pos + 1) % m_c == 0)
				{
					vm.Add(lv, lw, d);
					vm.Add(lv, lw + 1, d * v2);
					vm.Add(lv + 1, lw, d * v1);
				}
			}
			else if (v < m_nvars)
			{
				int wsuv = w - m_nvars; // superior variable (suberior)
				// variables making up the superior variable
				Constraint cnt = m_constraints[wsuv];
				double v1 = weight(pos, v); // disagg of v
				for (int j = 0; j < cnt.Index.Length; j++)
				{
					int svw = cnt.Index[j]; // varible making up superior variable
					int lsvw = 2 * svw; // logical position of variable
					double cntFactor = cnt.Weights[j];// weight of subvariable  
					double v2 = weight(pos, svw); //  disagg of svw
					double fctv1 = cntFactor * d;
					vm.Add(lv + 1, lsvw + 1, v1 * fctv1 * v2);
					if ((pos + 1) % m_c == 0)
					{
						vm.Add(lv, lsvw + 1, fctv1 * v2);
					}
				}
			}
			else
			{
				v -= m_nvars;// v is now a superior variable
				w -= m_nvars; // w is now a superior variable
				Constraint cntv = m_constraints[v];
				Constraint cntw = m_constraints[w];
				for (int sv = 0; sv < cntv.Index.Length; sv++) // loop over v's constraint partners
				{
					int svv = cntv.Index[sv];
					int lsvv = 2 * svv;
					double vWeight = mweight(pos, svv, cntv.Weights[sv]);
					for (int sw = 0; sw < cntw.Index.Length; sw++) // loop over w's constraint partners
					{
						int svw = cntw.Index[sw];
						int lsvw = 2 * svw;
						double wWeight = mweight(pos, svw, cntw.Weights[sw]);
						vm.Add(lsvv + 1, lsvw + 1, d * vWeight * wWeight);
					}
				}
			}
		}

		public override void XpZd(int pos, int v, RC x, double d)
		{
			if (v < m_nvars)
			{
				int lv = 2 * v; // logical position of v
				x.Add(lv + 1, mweight(pos, v, d));
				if ((pos + 1) % m_c == 0)
				{
					x.Add(lv, d);
				}
			}
			else
			{
				v -= m_nvars; // v is a superior variable
				// variables making up the superior variable
				Constraint cnt = m_constraints[v];
				for (int j = 0; j < cnt.Index.Length; j++)
				{
					int sv = cnt.Index[j]; // varible making up superior variable
					int lsv = 2 * sv; // logical position of variable
					x.Add(lsv + 1, mweight(pos, sv, cnt.Weights[j] * d));
				}
			}
		}

		public override void T(int pos, SubMatrix tr)
		{
			tr.Set(0);
			// On a closing period the cumulator row stays zero, so the next block starts empty. On
			// the first period of a block the cumulator only takes the weighted value and does not
			// carry over the old sum.
			for (int j = 0; j < 2 * m_nvars; j += 2)
			{
				tr[j + 1, j + 1] = 1;
				if ((pos + 1) % m_c != 0)
				{
					tr[j, j + 1] = weight(pos, j / 2);
					if (pos % m_c != 0)
					{
						tr[j, j] = 1;
					}
				}
			}
		}

		public override void Q(int pos, SubMatrix qm)
		{
		    qm.Set(0);
			// Q is indexed in residual space, one unit-variance shock per series. FullQ places the
			// same shocks on the value slots in state space.
			qm.Diagonal().Set(1);
		}

		public override void FullQ(int pos, SubMatrix qm)
		{
            qm.Set(0);
            for (int j = 1; j < 2 * m_nvars; j += 2)
                qm[j, j] = 1;
		}

		public override void R(int pos, SubArray<int> rv)
		{

			int k = 0;
			int j = 1;
			while (k < m_nvars)
			{
				// Residual k drives state 2k+1, which is the value slot of series k.
				rv[k] = j;
				k++;
				j += 2;
			}
		}

		public override void W(int pos, SubMatrix wv)
		{

		}

		public override void Pf0(SubMatrix pf0)
		{
		}

		public override void Pi0(SubMatrix pi0)
		{
            pi0.Set(0);
            for (int j = 1; j < 2 * m_nvars; j += 2)
            {
                // Only the value slots are diffuse. The cumulators start at zero.
                pi0[j, j] = 1;
            }
		}

		public override void DiffuseConstraints(SubMatrix b)
		{
            b.Set(0);
            int j = 1;
            int v = 0;
            while (j < 2 * m_nvars)
            {
                b[j, v] = 1;
                j += 2;
                v++;
            }
		}
		public override bool IsTimeInvariant
		{
			get { return false; }
		}

		public override bool IsTransitionEquationTimeInvariant
		{
			get { return false; }
		}

		public override bool IsTransitionResidualTimeInvariant
		{
			get { return true; }
		}

		public override bool IsMeasurementEquationTimeInvariant
		{
			get { return false; }
		}

		public override bool HasR
		{
			get { return true; }
		}

		public override bool HasW
		{
			get { return false; }
		}

		public override int StateDim
		{
			get
			{
				return m_nvars * 2;
			}
		}

		public override int NonStationaryDim
		{
			get { return m_nvars; }
		}

		public override int TransitionResCount
		{
			get { return m_nvars; }
		}

		public override int TransitionResDim
		{
			get { return m_nvars; }
		}

		public override bool HasTransitionRes(int pos)
		{
			return true;
		}
		public override bool IsValid
		{
			// This throws if SetConstraints was never called, because m_constraints is then null.
			get { return m_nvars > 0 && m_constraints.Length > 0; }
		}

		public override bool IsDiffuse
		{
			get { return true; }
		}

		public override void TX(int pos, RC x)
		{

			int i = 0;
			int j = 0;
			while (i < m_nvars)
			{
				if ((pos + 1) % m_c != 0)
				{
					// The value is read before x[j] is overwritten. TX applies the same rules as T
					// in place.
					double v = x[j + 1];
					if (pos % m_c == 0)
					{
						x[j] = mweight(pos, i, v);
					}
					else
					{
						x.Add(j, mweight(pos, i, v));
					}
				}
				else
				{
					x[j] = 0;
				}
				i++;
				j += 2;
			}
		}

		public override void XT(int pos, RC x)
		{

			int i = 0;
			int j = 0;
			while (i < m_nvars)
			{
				if ((pos + 1) % m_c != 0)
				{
					// The cumulator is added to the value slot before it is cleared; swapping
					// these steps would lose the contribution. This is the transpose of the T
					// rule.
					x.Add(j + 1, mweight(pos, i, x[j]));
					if (pos % m_c == 0)
					{
						x[j] = 0;
					}
				}
				else
				{
					x[j] = 0;
				}
				i++;
				j += 2;
			}
		}

		#endregion

		#region ICloneable Members

		public override object Clone()
		{
			return new SsfMDenton(this);
		}

		#endregion

		#region private_methods

		// returns the weight for observation pos and variable (timeseries) v
		// or 1 when no weights are defined
		private double weight(int pos, int v)
		{
			if (m_w != null)
				return m_w[v][pos];
			return 1;
		}

		// multiplies marix m depending on it's poisition in the composite weight matrix
		private double mweight(int pos, int v, double m)
		{
			if (m_w != null)
				return (m_w[v][pos] * m);
			return m;
		}

		// multiplies marix m twice depending on the its position in the weight matrix
		private double mweight2(int pos, int v, double m)
		{
			if (m_w == null)
				return m;
			double w = m_w[v][pos];
			return (w * w * m);
		}



		#endregion

	}
}
