using System;
using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Ssf
{

	public class BaseDiffuseSmoother : BaseSmoother 
	{
		internal DiffuseFilteringResults m_frslts;

		internal int m_ndiffuse, m_enddiffuse;

		internal RC m_Ri, m_Ki, m_Z, m_tmp0, m_tmp1;
		internal double m_fi;

		internal Matrix m_N2, m_V, m_N1;

		protected BaseDiffuseSmoother()
		{
		}

		public DiffuseFilteringResults FilteringResults
		{
			get { return m_frslts; }
		}

		public int DiffuseCount
		{
			get { return m_ndiffuse; }
		}

		public int EndDiffusePosition
		{
			get { return m_enddiffuse; }
		}

		protected override void InitSmoother ()
		{
			base.InitSmoother ();

			m_ndiffuse = m_frslts.DiffuseCount;
			m_enddiffuse = m_frslts.EndDiffusePosition;

			m_tmp0 = new RC (m_r);

			if (m_bCalcVar)
				m_V = new Matrix (m_r, m_r);

			if (m_enddiffuse > 0)
			{
				m_Ki = new RC (m_r);

				if (m_data.HasData)
					m_Ri = new RC (m_r);

				if (m_bCalcVar)
				{
					m_N1 = new Matrix (m_r, m_r);
					m_N2 = new Matrix (m_r, m_r);
					m_Z = new RC (m_r);
					m_tmp1 = new RC (m_r);
				}
			}
		}

		/// <summary>
		/// During the diffuse period three matrices N, N1, N2 are carried; the branch depends on
		/// whether fi is non-zero at this position.
		/// </summary>
		protected virtual void IterateInitialN ()
		{
			if (m_bMissing)
				IterateInitialMissing ();
			else
			{
				// The named branches are inverted relative to DKInitializer: IterateInitialN0
				// handles a non-zero fi and IterateInitialN1 a zero fi.
				if (Math.Abs (m_fi) > 1e-6)
					IterateInitialN0 ();
				else
					IterateInitialN1 ();
			}

		}

		protected virtual void IterateInitialMissing()
		{
			// N2 (i) = T' N2 (i+1) T
			// N1 (i) = T' N1 (i+1) T
			// N (i) = T' N (i+1) T

			m_N2 = SymmetricMatrix.QuadraticForm (m_N2, m_T);
			m_N1 = SymmetricMatrix.QuadraticForm( m_N1, m_T);
			m_Nf = SymmetricMatrix.QuadraticForm( m_Nf, m_T);
		}

		protected virtual void IterateInitialN0 ()
		{
			// L (i+1) = T (i+1) (I - K (i+1) Z (i+1) )
			// N2 (i) = L' N2 (i+1) L + 
			//		( N (i+1) . K (i+1) K ' (i+1) - ft (i+1) / fi^2 (i+1) )
			//				Z (i+1) . Z (i+1)
			//		- T ' N1 (i+1) K (i+1) K' (i+1) N (i+1) . Z (i+1) Z'(i+1) T
			//		- T ' N (i+1) K (i+1) K' (i+1) N1 (i+1) . Z (i+1) Z'(i+1) T
			// N1 (i) = L' N1 (i+1) L - T ' N1 (i+1) K (i+1) K' (i+1) N (i+1) T
			//		- T ' N (i+1) K (i+1) K' (i+1) N1 (i+1) T
			// N (i) = L' N (i+1) L + ( N (i+1) . K (i+1) K ' (i+1) - ft (i+1) / ft2 (i+1) ) T' T.
			// with N1 (k) = 0 and N2 = 0 after N2 became singular

			// L (i+1) = T (i+1) (I - K (i+1) Z (i+1))
			m_ssf.L(m_pos, m_Ki, m_L.SubMatrix ());

			// N2 (i) = L' N2 (i+1) L + ( N (i+1) . K (i+1) K ' (i+1) - ft (i+1) / ft2 (i+1) ) Z (i+1) Z'(i+1)
			// - T ' N1 (i+1) K (i+1) K' (i+1) N (i+1) . Z (i+1) Z'(i+1) 
			// - T ' N (i+1) K (i+1) K' (i+1) N1 (i+1) . Z (i+1) Z'(i+1) 
			double d = SymmetricMatrix.QuadraticForm (m_Nf, m_Kf) - m_ff / (m_fi * m_fi);
			// Calcs L'N2L
			m_N2 = SymmetricMatrix.QuadraticForm (m_N2, m_L);

			// N2 (i) = L' N2 (i+1) L + ( N (i+1) . K (i+1) K ' (i+1) - ft (i+1) / fi^2 (i+1) )
			//		Z (i+1) . Z (i+1)
			//		- T ' N1 (i+1) K (i+1) K' (i+1) N (i+1) . Z (i+1) Z'(i+1)
			//		- T ' N (i+1) K (i+1) K' (i+1) N1 (i+1) . Z (i+1) Z'(i+1)
			m_tmp0.Product( m_Kf, m_N1.Columns() ); // Calcs T' N1 K
			m_tmp1.Product (m_tmp0, m_L.Columns ()); // Calcs (T' N1 K) L; Faster here cause m_N1 singular
			// Only the lower triangle is computed and mirrored; entries with a zero Z component
			// skip the d term, which keeps sparse Z cheap.
			for (int i = 0; i < m_r; ++i)
				for (int j = 0; j <= i; ++j)
				{
					double c = 0.0;
					double cz = m_Z[i], dz = m_Z[j];
					double ctz = m_tmp1[i], dtz = m_tmp1[j];

					if (cz != 0 && dz != 0)
						c = d*cz*dz - cz*dtz - dz*ctz;
					else 
					{
						if (cz != 0)
							c = -cz*dtz;
						else if (dz!= 0)
							c = -dz*ctz;
					}

					if (c != 0)
					{
						m_N2.Add (i, j, c);
						if (i != j)
							m_N2.Add (j, i, c);
					}
				}

			// N1 (i) = L' N1 (i+1) L - T ' N1 (i+1) K (i+1) K' (i+1) N (i+1) T
			// - T ' N (i+1) K (i+1) K' (i+1) N1 (i+1) T
			m_N1 = SymmetricMatrix.QuadraticForm (m_N1, m_L);
			m_tmp0.Product( m_Kf, m_Nf.Columns() ); // Calcs T' N K
			m_tmp1.Product (m_tmp0, m_L.Columns ()); // Calcs (T' N K) L
			for (int i = 0; i < m_r; ++i)
				for (int j = 0; j <= i; ++j)
				{
					double c = 0.0;
					double cz = m_Z[i], dz = m_Z[j];
					double ctz = m_tmp1[i], dtz = m_tmp1[j];

					if (cz != 0 && dz != 0)
						c = cz*dz/m_fi - cz*dtz - dz*ctz;
					else 
					{
						if (cz != 0)
							c = -cz*dtz;
						else if (dz!= 0)
							c = -dz*ctz;
					}

					if (c != 0)
					{
						m_N1.Add (i, j, c);
						if (i != j)
							m_N1.Add (j, i, c);
					}
				}

			// N (i) = L' N (i+1) L + ( N (i+1) . K (i+1) K ' (i+1) - ft (i+1) / fi^2 (i+1) ) Z (i+1) Z'(i+1).
			m_Nf = SymmetricMatrix.QuadraticForm (m_Nf, m_L);
			// No ordinary variance term is produced at a diffuse position with non-zero fi.
			m_cvar = 0;
		}

		protected virtual void IterateInitialN1()
		{
			// L (i+1) = T (i+1) (I - K (i+1) Z (i+1) )
			// N (i) = L' N (i+1) L + Z' Z / ft (i+1)
			// N1 (i) = T' N1 (i+1) T
			// N2 (i) = T' N2 (i+1) T

			m_ssf.L (m_pos, m_Kf, m_L.SubMatrix ());

			m_Nf = SymmetricMatrix.QuadraticForm (m_Nf, m_L);
			m_ssf.VpZdZ( m_pos, m_Nf.SubMatrix(), 1.0/m_ff);

			m_N1 = SymmetricMatrix.QuadraticForm( m_N1, m_T );
			m_N2 = SymmetricMatrix.QuadraticForm( m_N2, m_T ); 
		}

		protected virtual void IterateInitialR()
		{
			// rimod (i) = ( ri (i) - fi (i) ( ri' (i+1) ki (i) + rf' (i+1) kf (i) ) ) / fi (i)
			// rf (i) = rf (i+1) T' - rfmod (i) Z (i)

			if (Math.Abs (m_fi) > 1e-6)
			{
				if (!m_bMissing)
				{
					double d =
						(m_v - m_fi * (m_Ri.Dot(m_Ki) + m_Rf.Dot (m_Kf)))
						/ m_fi;

					m_ssf.XT (m_pos, m_Ri);
					m_ssf.XpZd (m_pos, m_Ri, d);
				}
				else
					m_ssf.XT (m_pos, m_Ri);

				if (!m_bMissing)
				{
					m_c = -m_Rf.Dot (m_Ki);
					m_ssf.XT (m_pos, m_Rf); // R = T R
					m_ssf.XpZd (m_pos, m_Rf, m_c); // R + c Z
				}
				else
				{
					m_c = 0.0;
					m_ssf.XT (m_pos, m_Rf);
				}
			}
			else
			{
				m_ssf.XT (m_pos, m_Ri);
				IterateR ();
			}
		}

		protected override void LoadInfo ()
		{
			m_bMissing = VarianceFilter.IsMissing (m_pos);
			m_ff = VarianceFilter.F (m_pos);

			if (!m_bMissing)
			{
				m_v = FilteredData.E (m_pos);

				m_Kf.Copy (VarianceFilter.C (m_pos));

				// After the diffuse period the gain is C/f as in the base class.
				if (m_pos >= m_enddiffuse)
					m_Kf.Mul (1.0 / m_ff);
				else
				{
					m_fi = m_frslts.VarianceFilter.Fi (m_pos);
					// A diffuse variance of at most 1e-6 counts as zero; K is then C/f, left
					// unscaled if f is also near zero.
					if (Math.Abs (m_fi) <= 1e-6)
					{
						m_fi = 0.0;
						if (Math.Abs (m_ff) > 1e-6)
							m_Kf.Mul (1.0 / m_ff);
					}
					else
					{
						m_Ki.Copy (m_frslts.VarianceFilter.Ci (m_pos));
						m_Ki.Mul (1.0 / m_fi);
						// Kf = (Cf - Ci*ft/fi) / fi
						m_Kf.AddAY (-m_ff, m_Ki);
						m_Kf.Mul (1.0 / m_fi);
					}
				}
			}
			else
				m_v = 0.0;
		}

		protected override void LoadModelInfo ()
		{
			base.LoadModelInfo ();

			if (m_pos < m_enddiffuse)
			{
				// m_Z is allocated only when variances are computed and a diffuse period exists;
				// otherwise it has length 0 and Z is not loaded.
				if (m_Z.Length > 0)
					m_ssf.Z (m_pos, m_Z);
			}
		}

		protected override void Clear ()
		{
			base.Clear ();
			m_frslts = null;
			m_Ri = new RC ();
			m_Ki = new RC ();
			m_Z = new RC ();
			m_tmp0 = new RC ();
			m_tmp1 = new RC ();
			m_N2 = null;
			m_V = null;
			m_N1 = null;
		}

		protected override FilteredData FilteredData
		{
			get {
				return m_frslts.FilteredData;
			} 
		}

		protected override VarianceFilter VarianceFilter
		{
			get {
				return m_frslts.VarianceFilter;
			}
		}
	}
}
