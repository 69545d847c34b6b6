/*
 * Records, for each time index of a filter run, the prediction error variance f, a missing flag,
 * and optionally C vectors, L vectors or P matrices. Prepare allocates storage through Init on the
 * first call and only grows it through CheckSize afterwards, until Close clears the open flag.
 * Process then replays the filter with the stored variances and C vectors to recompute prediction
 * errors into a FilteredData, so it needs the same state space model and a completed run that
 * saved f, missing flags and C.
 */
using System;
using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Ssf
{
	/// <summary>
	/// An IFilteringResults implementation that stores the variance of the filter
	/// outputs over the filtering run.
	/// </summary>
	public class VarianceFilter : IFilteringResults, IFastFilteringResults
	{
		public VarianceFilter()
		{
			m_bP = false;
			m_bC = false;
			m_bL = false;
		}

		public VarianceFilter(bool hasC)
		{
			m_bP = false;
			m_bC = hasC;
			m_bL = false;
		}

		public virtual void Clear()
		{
			m_n = 0;
			m_dim = 0;
			m_P = null;
			m_C = null;
			m_L = null;
			m_f = null;
			m_nd = null;
			m_open = false;
		}

		/// <summary>
		/// P and L storage exclude each other: turning one on turns the other off, and Init
		/// allocates at most one of them.
		/// </summary>
		public Boolean IsSavingP
		{
			get
			{
				return m_bP;
			}
			set
			{
				m_bP = value;
				if ( m_bP )
					m_bL = false;
			}
		}
		public Boolean IsSavingC
		{
			get
			{
				return m_bC;
			}
			set
			{
				m_bC = value;
			}
		}
		public Boolean IsSavingL
		{
			get
			{
				return m_bL;
			}
			set
			{
				m_bL = value;
				if ( m_bL )
					m_bP = false;
			}
		}

		public virtual void Prepare(ISsf ssf, ISsfData data)
		{
			if ( ! m_open )
				Init(ssf, data.Count);
			else
				CheckSize(data.Count);
		}

		protected void Init(ISsf ssf, int n)
		{
			Clear();
			
			// Clear above reset m_open, so it is set only after old storage has been dropped; m_n
			// keeps the requested count n, separate from the array capacity given by
			// RCStorage.CalcSize.
			m_open = true;
			m_ssf = ssf;
			m_dim = ssf.StateDim;
			m_n = n;
			m_f = new double[RCStorage.CalcSize(n)];
			m_nd = new bool[RCStorage.CalcSize(n)];

			if ( m_bC )
				m_C = new RCStorage(m_dim, m_n);
			if ( m_bL )
				m_L = new RCStorage(m_dim, m_n);
			else if ( m_bP )
				m_P = new MatrixStorage(m_dim, m_n);
		}

		protected void CheckSize(int n)
		{
			// Storage never shrinks; a smaller n keeps the larger arrays.
			if ( m_n >= n )
			{
				m_n = n;
				return;
			}

			m_n = n;

			if ( m_f.Length >= n )
				return;

			// Existing values are copied into the front of the larger arrays; new slots start as
			// 0.0 and false.
			int ns = RCStorage.CalcSize(n);

			double[] tmp = new double[ns];

			Array.Copy(m_f, tmp, m_f.Length);

			m_f = tmp;

			bool[] nd = new bool[ns];

			Array.Copy(m_nd, nd, m_nd.Length);

			m_nd = nd;

			if ( m_bC )
				m_C.Resize(ns);
			if ( m_bL )
				m_L.Resize(ns);
			else if ( m_bP )
				m_P.Resize(ns);
		}

		/// <summary>
		/// Only this overload records the missing flag and P; the FastState overload stores f, C
		/// and L instead.
		/// </summary>
		public void Save( int t, State state )
		{
			m_f[t] = state.f;
			m_nd[t] = state.IsMissing;
			if ( m_bC )
				m_C.Save(t, state.C);
			if ( m_bP )
				m_P.Save(t, state.P);
		}

		public void Close()
		{
			m_open = false;
		}

		public void Save(int t, FastState state)
		{
			m_f[t] = state.f;
			if ( m_bC )
				m_C.Save(t, state.C);
			if ( m_bL )
				m_L.Save(t, state.L);
		}

		public double F(int t)
		{
			return m_f[t];
		}

		public bool IsMissing(int t)
		{
			return m_nd[t];
		}

		public SubMatrix P(int t)
		{
			if ( m_P == null )
				return null;

			return m_P.Matrix(t);
		}

		public RC C(int t)
		{
			if ( m_C == null )
				return new RC();

			return m_C.RC(t);
		}

		public RC L(int t)
		{
			if ( m_L == null )
				return new RC();

			return m_L.RC(t);
		}

		public int StateDim
		{
			get
			{
				return m_dim;
			}
		}

		public int Size
		{
			get
			{
				return m_n;
			}
		}

		/// <summary>
		/// Steps t from startpos to m_n-2: computes e = data[t] - Z·a, stores e (and a copy of a
		/// when fdata keeps A), applies the transition, then for observed points adds
		/// (e/f[t])·C(t). The final index only gets its error and state, with no update. data and
		/// fdata must hold at least m_n entries.
		/// </summary>
		public virtual void Process(FilteredData fdata, int startpos, double[] data, double[] initialstate)
		{
			RC a = new RC(m_dim);
			if ( initialstate != null )
				a.Copy(new RC(initialstate));
			
			int end = m_n - 1;
			
			double e = 0.0;
			for ( int t = startpos; t < end; t++ )
			{
				e = data[t] - m_ssf.ZX(t, a);

				fdata.m_e[t] = e;
				
				if ( fdata.m_bA )
				{
					RC x = fdata.A(t);
					x.Copy(a);
				}

				m_ssf.TX(t, a);
				if ( ! m_nd[t] )
				{
					double v = e / m_f[t];
					a.AddAY(v, C(t));
				}
			}

			e = data[end] - m_ssf.ZX(end, a);

			fdata.m_e[end] = e;
			if ( fdata.m_bA )
				fdata.A(end).Copy(a);
		}

		public bool IsOpen
		{
			get
			{
				return m_open;
			}
		}

		// DATA
		internal ISsf			m_ssf;
		internal MatrixStorage	m_P;
		internal RCStorage		m_C;
		internal RCStorage		m_L;
		internal double[]		m_f;
		internal bool[]			m_nd;

		internal int			m_n;
		internal int			m_dim;

		internal bool			m_bC;
		internal bool			m_bP;
		internal bool			m_bL;
		internal bool			m_open;
	}
}
