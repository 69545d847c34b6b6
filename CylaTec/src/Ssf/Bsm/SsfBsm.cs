using System;
using CylaTec.Data;
using CylaTec.Maths.Matrices;
using CylaTec.Utilities;

namespace CylaTec.Ssf.Bsm
{
	/// <summary>
	/// State space form of a basic structural model.
	/// </summary>
	public class SsfBsm : Specification, ISsf, ISsfBase
	{		
		// looses special properties because of the salar product!
		private bool m_btr = true;
		protected int[] m_cmps;

		protected CylaTec.Maths.Matrices.Matrix m_tsvar;

		private static Matrix g_VTS2;
		private static Matrix g_VTS3;
		private static Matrix g_VTS4;
		private static Matrix g_VTS6;
		private static Matrix g_VTS12;

		// default to non fixed
		private BsmComponent m_pFixed = BsmComponent.Undefined;
		/// <summary>
		/// 
		/// </summary>
		protected int m_freq = 1;
		/// <summary>
		/// Constructor, build the indexes of the components
		/// </summary>
		public SsfBsm()
		{
			CalcCmpsIndexes(); 
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="bsm"></param>
		public SsfBsm(SsfBsm bsm) : base(bsm)
		{
			// The component index array and the trigonometric matrix are shared with the source,
			// not copied.
			m_cmps = bsm.m_cmps;
			m_freq = bsm.m_freq;
			m_pFixed = bsm.m_pFixed;
			m_btr = bsm.m_btr;
			m_tsvar = bsm.m_tsvar;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="spec"></param>
		/// <param name="freq"></param>
		public SsfBsm(Specification spec, int freq) : base(spec)
		{
			m_freq = freq;
			// Frequency 1 cannot carry a seasonal component, so it is switched off and its
			// variance cleared.
			if (freq == 1)
			{
				m_seasVar = 0.0;
				m_seasUsed = false;
			}
		}
		/// <summary>
		/// Member selecting or returning the frequency of the time series
		/// </summary>
		public int Frequency
		{
			get { return m_freq; }
			set
			{
				m_freq = value;
				if (m_freq == 1)
				{
					m_seasVar = 0.0;
					m_seasUsed = false;
					CalcCmpsIndexes();
				}
			}
		}

		#region ICloneable Membres

		/// <summary>
		/// Returns a deep clone
		/// </summary>
		/// <returns>A deep clone of this instance</returns>
		public override object Clone()
		{
			return new SsfBsm(this);
		}

		#endregion

		/// <summary>
		/// The process noise variance-covariance matrix, useful for
		/// the incremental algorithm
		/// </summary>
		/// <param name="q">the variance-covariance matrix (symmetric) must
		/// be the good size, a null seasonal component is to be seen as a
		/// zero variance</param>
		public void Q(SubMatrix q)
		{
			q.Set(0.0);
			int pos = 0;
			// order matters: n, l, s and seas

			if (m_nUsed && m_nVar != 0.0)
			{
				// Only components with a nonzero variance get a row, so Q is packed; its layout
				// must match R and TransitionResDim.
				q[pos, pos] = m_nVar;
				pos += 1;
			}
			if (m_lUsed && m_lVar != 0.0)
			{
				q[pos, pos] = m_lVar;
				pos += 1;
			}
			if (m_sUsed && m_sVar != 0.0)
			{
				q[pos, pos] = m_sVar;
				pos += 1;
			}
			if (m_seasUsed && m_seasVar != 0.0)
			{
				if(m_seasmodel == BsmSeasonalModel.Dummy
					|| m_seasmodel == BsmSeasonalModel.Crude)
				{
					// Dummy and Crude seasonals take one scalar disturbance, in contrast to the
					// full (freq-1) block used by the other models.
					q[pos, pos] = m_seasVar;
				}
				else
				{
					InitQSeas(
						q.Extract(pos, pos + m_freq -1, pos, pos + m_freq -1),
						m_seasVar);
				}
			}
		}

		void ISsfBase.FullQ(int pos, 
			CylaTec.Maths.Matrices.SubMatrix q)
		{
			FullQ(q);
		}

		/// <summary>
		/// The complete version of Q
		/// </summary>
		/// <param name="q">the matrix must be the full size,
		/// it can have a null diagonal</param>
		public void FullQ(SubMatrix q)
		{
			q.Set(0.0);
			int pos = 0;

			if (m_nUsed)
			{
				if (m_nVar != 0.0)
				{
					q[pos, pos] = m_nVar;
				}
				pos += 1;
			}
			if (m_lUsed)
			{
				if (m_lVar != 0.0)
				{
					q[pos , pos] = m_lVar;
				}
				pos += 1;
			}
			if (m_sUsed)
			{	
				if(m_sVar != 0.0)
				{
					q[pos, pos] = m_sVar;
				}
				pos += 1;
			}
			// Unlike the noise, level and slope parts above, the seasonal block is skipped
			// entirely when its variance is zero.
			if (m_seasUsed && m_seasVar != 0.0)
			{
				InitQSeas(
					q.Extract(pos, pos + m_freq -1, pos, pos + m_freq -1),
					m_seasVar);
			}
		}

		/// <summary>
		/// Computes W, same thing as Q-d^2 tTt'
		/// </summary>
		/// <param name="w"></param>
		public void W(SubMatrix w)
		{
			// for acceleration purpose we don't use the T matrix,
			// I hope this function won't be used often.
			if (m_seasmodel == BsmSeasonalModel.Crude)
			{
				int pos = 0;

				if (m_nUsed && m_nVar != 0.0)
				{
					w[pos, pos] = 1.0;
					pos++;
				}
				if (m_lUsed && m_lVar != 0.0)
				{
					w[pos, pos] = 1.0;
					pos++;
				}
				if (m_sUsed && m_sVar != 0.0)
				{	
					w[pos, pos] = 1.0;
					pos++;
				}
				if (m_seasUsed && m_seasVar != 0.0)
				{
					for(int i = 0; i < m_freq -1; i++)
					{
						// In the Crude model one seasonal disturbance loads every seasonal state
						// element, all through column pos.
						w[pos + i, pos] = 1.0;
					}
				}
			}
		}

		/// <summary>
		/// "Off-diag" model. The transition matrix
		/// </summary>
		/// <param name="tr">matrix to be filled, may be larger than the
		/// transition matrix ( as in a larger model with several
		/// components). </param>
		public void T(SubMatrix tr)
		{			
			tr.Set(0.0);
			// run-time variables			
			int pos = 0;

			if (m_nUsed)
			{
				// The noise state has a zero row in T, so it does not persist from one period to
				// the next.
				pos++;
			}

			if (m_lUsed)
			{
				tr[pos, pos] = 1.0;
				if (m_sUsed)
				{
					// Level carries the slope forward: level(t+1) = level(t) + slope(t).
					tr[pos, pos + 1] = 1.0;
					pos++;
					tr[pos, pos] = 1.0;
				}
				pos ++;
			}

			if (m_seasUsed)
			{
				// The seasonal block is (freq-1)x(freq-1), so it needs freq of at least 2; IsValid
				// rejects a seasonal part with freq 1.
				SubMatrix seasTr = tr.Extract(pos, pos + m_freq - 1, pos, pos + m_freq-1);
				// must acces the last row

				RC seasLastRow= seasTr.Row(m_freq-2);
				seasLastRow.Set(- 1.0);
				seasTr.SubDiagonal(1).Set(1.0);
			}			
		}
			
		/// <summary>
		/// Sets Z, the design vector
		/// </summary>
		/// <param name="z">A row or column (or a sub-matrix),
		/// properly sized (the state dim).</param>
		public void Z(RC z)
		{
			z.Set(0.0);
			int pos = 0;
			if (m_nUsed)
			{
				z[pos++] = 1.0;
			}

			if (m_lUsed)
			{
				z[pos++] = 1.0;
				if (m_sUsed)
				{
					// theslope is in the state not in the measurment!
					++pos;
				}
			}
			if (m_seasUsed)
			{
				// Only the first seasonal element enters the measurement; the others are lagged
				// copies.
				z[pos] = 1.0;
			}
		}

		/// <summary>
		/// Sets up the constraints mx.
		/// Is valid only if the model is incomplete ( the sum of incomplete seasonal 
		/// components is forced to zero).
		/// </summary>
		/// <param name="p">The available constraints.</param>
		public void DiffuseConstraints(SubMatrix p)
		{
			int dim = StateDim;
			// The noise state is skipped: it gets a finite start from Pf0, and every other state
			// element is diffuse.
			int start = m_nUsed ? 1 : 0;
			int end = dim;
			for(int pos = 0, idx = start; idx < end; idx++, pos++)
			{
				p[idx,pos] = 1.0;
			}
		}
		/// <summary>
		/// Initialisation of Pi pour les composantes de la SsfBsm.Pi wnoise
		/// </summary>
		/// <param name="pi"></param>
		public void Pi0(SubMatrix pi)
		{
			int dim = StateDim;
			int end = dim;
			int i = m_nUsed ? 1 : 0;
			while (i < end)
			{
				pi[i, i] = 1.0;
				i++;
			}			
		}
		/// <summary>
		/// initialisation of Pi for the wnoise, the matrix is left invariant
		/// if there is no wnoise component
		/// </summary>
		/// <param name="pi"></param>
		public void Pf0(SubMatrix pi)
		{
			if (m_nUsed)
			{
				// The noise element starts with its own variance, not a diffuse one.
				pi[0, 0] = m_nVar;
			}
		}

		/// <summary>
		/// A diffuse state has some infinite diagonal in the
		/// Kalmnan covariance matrix
		/// </summary>
		/// <value></value>
		public bool IsDiffuse
		{
			get { return IsValid; }
		}
		/// <summary>
		/// The state vector dimension
		/// </summary>
		public int StateDim
		{
			get
			{
				int dim = 0;
				if (m_nUsed)
				{
					dim++;
				}
				if(m_lUsed)
				{
					dim++;
				}
				if (m_sUsed)
				{
					dim++;
				}
				if(m_seasUsed)
				{
					dim += m_freq-1;
				}
				return dim;
			}
		}
		/// <summary>
		/// 
		/// </summary>
		/// <value></value>
		public bool HasR
		{
			get
			{
				if (m_nUsed && m_nVar == 0.0)
				{
					return true;
				}
				if (m_lUsed && m_lVar == 0.0)
				{
					return true;
				}
				if (m_sUsed && m_sVar == 0.0)
				{
					return true;
				}
				// The Dummy seasonal always needs R, because its disturbance reaches only the last
				// seasonal state element.
				if (m_seasUsed 
					&& (m_seasVar == 0.0 
					|| m_seasmodel == BsmSeasonalModel.Dummy))
				{
					return true;
				}
				return false;
			}
		}
		/// <summary>
		/// Sets the the positions of the state residuals which suffer from a null variance.
		/// </summary>
		/// <param name="rv"></param>
		public void R(SubArray<int> rv)
		{
			int pos = 0;
			int i = 0;
			if (m_nUsed)
			{
				if (m_nVar != 0.0)
				{
					rv[pos++] = i;
				}
				i++;
			}
			if (m_lUsed)
			{
				if (m_lVar != 0.0)
				{
					rv[pos++] = i;
				}
				i++;
				if (m_sUsed)
				{
					if (m_sVar != 0.0)
					{
						rv[pos++] = i;
					}
					i++;
				}				
			}
			if (m_seasUsed && m_seasVar != 0.0)
			{
				if (m_seasmodel == BsmSeasonalModel.Dummy)
				{
					// For the Dummy model the single disturbance sits at the last seasonal state
					// index, i + freq - 2.
					rv[pos] = i + m_freq - 2;
				}
				else
				{
					for (int idx = 1; idx < m_freq; idx++)
					{
						rv[pos++] = i++;
					}
				}
			}
		}
	
		/// <summary>
		/// Indicates if there is a W, which will trigger specific calls
		/// </summary>
		public bool HasW
		{
			get
			{
				return m_seasUsed 
					&& m_seasVar != 0.0 
					&& m_seasmodel == BsmSeasonalModel.Crude;
			}
		}
		/// <summary>
		/// Checks if the three matrices used are time invariant
		/// </summary>
		public bool IsTimeInvariant
		{
			get { return true; }
		}

		/// <summary>
		/// 
		/// </summary>
		public bool IsTransitionResidualTimeInvariant
		{
			get { return true; }
		}
		/// <summary>
		/// 
		/// </summary>
		public bool IsTransitionEquationTimeInvariant
		{
			get { return true; }
		}
		/// <summary>
		/// 
		/// </summary>
		public bool IsMeasurementEquationTimeInvariant
		{
			get { return true; }
		}

		// specific functions
		/// <summary>
		/// Indicates if the Specification is valid for
		/// a stochastic TrendCycle model (Harrison-Stevens)
		/// an incomplete seasonal model is not valid
		/// </summary>
		/// <value></value>
		public bool IsValid
		{
			get 
			{ 
				if (m_freq == 1 && m_seasUsed)
				{
					return false;
				}
				return m_lUsed || m_seasUsed || m_nUsed;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <value></value>
		public int TransitionResCount
		{
			get
			{
				int res = 0;
				if (m_seasUsed && m_seasVar != 0.0)
				{
					if (m_seasmodel == BsmSeasonalModel.Dummy)
					{
						res++;
					}
					else
					{
						res += m_freq - 1;
					}
				}
				if (m_nUsed && m_nVar != 0.0)
				{
					res++;
				}
				if (m_lUsed && m_lVar != 0.0)
				{
					res++;
				}
				if (m_sUsed && m_sVar != 0.0)
				{
					res++;
				}
				return res;
			}
		}
		/// <summary>
		/// The space used for the disturbance
		/// It is a little bit different from transitionResCount
		/// because we have to distinguish the dummy model from zero Var.
		/// </summary>
		/// <value></value>
		public int TransitionResDim
		{
			get
			{
				int dim = 0;
				if (m_seasUsed && m_seasVar != 0.0)
				{
					// Dummy and Crude share one disturbance dimension, while TransitionResCount
					// counts Crude as freq-1.
					if (m_seasmodel == BsmSeasonalModel.Dummy
						|| m_seasmodel == BsmSeasonalModel.Crude)
					{
						++dim;
					}
					else
					{
						dim += m_freq - 1;
					}
				}
				if (m_nUsed && m_nVar != 0.0)
				{
					++dim;
				}
				if (m_lUsed && m_lVar != 0.0)
				{
					++dim;
				}
				if (m_sUsed && m_sVar != 0.0)
				{
					++dim;
				}
				return dim;
			}
		}

		/// <summary>
		/// Resturns the number of state components with a diagonal (infinite)
		/// matrix Pi0
		/// </summary>
		/// <value></value>
		public int NonStationaryDim
		{
			get
			{
				int dim = 0;
				if (m_lUsed)
				{
					dim++;
				}
				if (m_sUsed)
				{
					dim++;
				}

				if (m_seasUsed)
				{
					dim += m_freq - 1;
				}
				return dim;
			}
		}

		/// <summary>
		/// In place transformation of the given array
		/// </summary>
		/// <param name="x"></param>
		public void TX(double[] x)
		{
			int pos = 0;			
			if (m_nUsed)
			{
				x[0] = 0.0;
				pos++;
			}
			if (m_lUsed)
			{
				if (m_sUsed)
				{
					x[pos] += x[pos + 1];
					pos += 2;
				}
				else
				{
					pos++;
				}
			}
			if (m_seasUsed)
			{
				double seasSum = x[pos];
				// The loop shifts elements pos+1..pos+freq-2 down by one while adding them up, so
				// the sum must start with x[pos] before that element is overwritten.
				for(int i = pos + 1; i < pos + m_freq -1; i++)
				{
					seasSum += x[i];
					x[i-1] = x[i];
				}
				// do not forget to compute the last seasonal component
				// before erasing the first!

				x[pos + m_freq -2] = -seasSum;
			}
		}
		/// <summary>
		/// In place transformation of the given array
		/// </summary>
		/// <param name="x"></param>
		public void TX(RC x)
		{
			int pos = 0;			
			if (m_nUsed)
			{
				x[0] = 0.0;
				pos++;
			}
			if (m_lUsed)
			{
				if (m_sUsed)
				{
					x[pos] += x[pos + 1];
					pos += 2;
				}
				else
				{
					pos++;
				}
			}
			if (m_seasUsed)
			{
				RC aseas = x.Extract(pos,m_freq -1,1);
				aseas.BShift(RC.ShiftOption.NegSum);
			}
		}
		/// <summary>
		/// Returns Z'x, that is the prediction of this element
		/// </summary>
		/// <param name="xin"></param>
		/// <returns></returns>
		public double ZX(double[] xin)
		{
			if(m_cmps == null)
			{
				CalcCmpsIndexes();
			}
			int n = m_cmps.Length;
			// Assumes at least one of noise, level or seasonal is used; otherwise m_cmps is empty
			// and indexing element 0 throws.
			double zx = xin[m_cmps[0]];
			for(int i = 1; i < n; i++)
			{
				zx += xin[m_cmps[i]];
			}
			return zx;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="xin"></param>
		/// <returns></returns>
		public double ZX(RC xin)
		{
			if(m_cmps == null)
			{
				CalcCmpsIndexes();
			}
			int n = m_cmps.Length;
			double zx = xin[m_cmps[0]];
			for(int i = 1; i < n; i++)
			{
				zx += xin[m_cmps[i]];
			}
			return zx;
		}

		/// <summary>
		/// Sets V = TVT', V being any full matrix (symmetric)
		/// </summary>
		/// <param name="V"></param>
		public void TVT(SubMatrix V)
		{
			// TX is applied to the columns first and then to the rows, giving T V T'; this relies
			// on V being symmetric.
			RCIterator ri = V.Columns();
			do
			{
				TX(ri.Current);
			}while(ri.Next());
			ri = V.Rows();
			do
			{
				TX(ri.Current);
			}while(ri.Next());
		}

		/// <summary>
		/// Calculates t' M t, where M is a symetric sub-matrix of the proper size,
		/// of course.
		/// </summary>
		/// <param name="V"></param>
		public double ZVZ(SubMatrix V)
		{
			double val = 0.0;
			if (m_cmps == null)
			{
				CalcCmpsIndexes();
			}
			int dim = m_cmps.Length;
			for (int i = 0; i < dim; i++)
			{
				val += V[m_cmps[i], m_cmps[i]];
				for (int j = 0; j < i; j++)
				{
					// Each off-diagonal pair is visited once with j < i, so its value is doubled;
					// V must be symmetric.
					val += 2.0 * V[m_cmps[i], m_cmps[j]];
				}
			}
			return val;
		}

		/// <summary>
		/// Reverse state transformation.
		/// </summary>
		/// <param name="xin"></param>
		public void XT(RC xin)
		{
			int pos = 0;
			double x;
			if (m_nUsed)
			{
				xin[0] = 0.0;
				pos++;
			}
			if (m_lUsed)
			{
				if (m_sUsed)
				{
					// Adds level into slope, the transpose of TX, where slope is added into level;
					// T' is applied here, not T.
					xin[pos + 1] += xin[pos];
					pos += 2;
				}
				else
				{
					pos++;
				}
			}
			if (m_seasUsed)
			{
				// Inverse of the seasonal shift in TX: with freq 4 and (b,c,d) the result is (-d,
				// b-d, c-d).
				int end = pos + m_freq - 2;
				x = xin[end];
				for(int i = end; i > pos; i--)
				{
					xin[i] = xin[i-1] - x;
				}
				xin[pos] = -x;
			}
		}

		/// <summary>
		/// Computes V += tt' d, usefull for the variance
		/// </summary>
		/// <param name="V"></param>
		/// <param name="d"></param>
		public void VpZdZ(SubMatrix V, double d)
		{
			if (m_cmps == null)
			{
				CalcCmpsIndexes();
			}
			int dim = m_cmps.Length;
			for (int i = 0; i < dim; i++)
			{
				for (int j = 0; j < dim; j++)
				{
					V.Add(m_cmps[i], m_cmps[j], d);
				}
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="x"></param>
		/// <param name="d"></param>
		public void XpZd(RC x, double d)
		{
			if (m_cmps == null)
			{
				CalcCmpsIndexes();
			}
			int dim = m_cmps.Length;
			for (int i = 0; i < dim; i++)
			{
				x[m_cmps[i]] += d;
			}
		}

		/// <summary>
		/// Kalman gain matrix
		/// </summary>
		/// <param name="k"></param>
		/// <param name="l"></param>
		public void L(RC k, SubMatrix l)
		{
			// L = T - k t'
			T(l);
			if (m_cmps == null)
			{
				CalcCmpsIndexes();
			}
			int dim = m_cmps.Length;
			for(int i = 0; i < dim; i++)
			{
				// L = T - k z': k is subtracted from every column where z holds a one.
				l.Column(m_cmps[i]).Sub(k);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public int CmpsCount
		{
			get
			{
				int n = 0;
				if (m_nUsed)
				{
					n++;
				}
				if (m_lUsed)
				{
					n++;
					if (m_sUsed)
					{
						++n;
					}
				}
				if (m_seasUsed)
				{
					n++;
				}
				return n;
			}
		}

		/// <summary>
		/// Know which components are used
		/// </summary>
		public BsmComponent[] Components
		{
			get
			{
				BsmComponent[] cmpts = new BsmComponent[CmpsCount];
				int n = 0;
				if (m_nUsed)
				{
					cmpts[n++] = BsmComponent.Noise;
				}
				if (m_lUsed)
				{
					cmpts[n++] = BsmComponent.Level;
					if (m_sUsed)
					{
						cmpts[n++] = BsmComponent.Slope;
					}
				}
				if (m_seasUsed)
				{
					cmpts[n] = BsmComponent.Seas;
				}
				return cmpts;
			}
		}

		/// <summary>
		/// Get the positions of the used state elements
		/// </summary>
		public int[] CmpPositions
		{
			get
			{
				int[] cmpts = new int[CmpsCount];
				int n = 0;
				int p = 0;
				if (m_nUsed)
				{
					cmpts[n++] = p++;
				}
				if (m_lUsed)
				{
					cmpts[n++] = p++;
					if (m_sUsed)
					{
						cmpts[n++] = p++;
					}
				}
				if (m_seasUsed)
				{
					cmpts[n] = p;
				}
				return cmpts;
			}
		}
		/// <summary>
		/// 
		/// </summary>
		protected override void UpdateStructure()
		{
			CalcCmpsIndexes();
		}
		/// <summary>
		/// Calculates the indexes of the used components
		/// </summary>
		protected void CalcCmpsIndexes()
		{
			int n = 0;
			if (m_nUsed)
			{
				++n;
			}
			if (m_lUsed)
			{
				++n;
			}
			if (m_seasUsed)
			{
				++n;
			}
			// m_cmps lists only state positions that Z reads: noise, level and the first seasonal
			// element; the slope position is skipped but still moves p forward.
			m_cmps = new int[n];
			n = 0;
			int p = 0;
			if (m_nUsed)
			{
				m_cmps[n++] = p++;
			}
			if (m_lUsed)
			{
				m_cmps[n++] = p++;
			}
			if(m_sUsed)
			{
				p++;
			}
			if (m_seasUsed)
			{
				m_cmps[n] = p;
			}
		}

		/// <summary>
		/// This is the number of free parameters in the model.
		/// </summary>
		public int ParametersCount
		{
			get 
			{
				// we remove one if fixed...
				int np = 0;
				if (this._hasLevel())
				{
					np += 1;
				}
				if (this._hasSlope())
				{
					np += 1;
				}
				if (this._hasSeas())
				{
					np += 1;
				}
				if (this._hasNoise())
				{
					np += 1;
				}
				return np;
			}
		}
		/// <summary>
		/// 
		/// </summary>
		public BsmComponent FixedComponent
		{
			get
			{
				return m_pFixed;
			}
			set
			{
				if (value != m_pFixed)
				{
					switch(value)
					{
						case BsmComponent.Level:
							if (_hasLevel())
							{
								// Every variance is divided by the chosen one, so that variance
								// becomes 1 and drops out of the free parameters; a zero variance
								// fails _hasX and is never picked.
								ScaleVariances(1.0 / m_lVar);
								m_pFixed = value;
							}
							break;
						case BsmComponent.Slope:
							if (_hasSlope())
							{
								ScaleVariances(1.0 / m_sVar);
								m_pFixed = value;
							}
							break;
						case BsmComponent.Seas:
							if (_hasSeas())
							{
								ScaleVariances(1.0 / m_seasVar);
								m_pFixed = value;
							}
							break;
						case BsmComponent.Noise:
							if (_hasNoise())
							{
								ScaleVariances(1.0 / m_nVar);
								m_pFixed = value;
							}
							break;
						case BsmComponent.Undefined:
							m_pFixed = value;
							break;
					}
				}
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public bool FixMaxVariance(double val)
		{
			double maxVar = GetMaxVariance(ref m_pFixed);
			if (maxVar != val)
			{
				// Rescales so that the largest variance equals val; a zero maximum would make this
				// division infinite.
				ScaleVariances(val / maxVar);
				UpdateStructure();
				return true;
			}
			return false;
		}
		/// <summary>
		/// 
		/// </summary>
		public double this[int idx]
		{
		    get
			{
				// Parameter order is level, slope, seasonal, then noise, counting only free ones;
				// any index past these maps to the noise variance.
				if(_hasLevel())
				{
					if (idx == 0)
					{
						return outparam(m_lVar);
					}
					idx--;
				}
				if (_hasSlope())
				{
					if (idx == 0)
					{
						return outparam(m_sVar);
					}
					--idx;
				}
				if (_hasSeas() && idx == 0)
				{
					return outparam(m_seasVar);
				}
				return outparam(m_nVar);
			}
		    set
			{
				if(_hasLevel())
				{
					if (idx == 0)
					{
						// With m_btr the optimiser value is a standard deviation and gets squared,
						// so the stored variance is never negative.
						m_lVar = inparam(value);
						return;
					}
					idx--;
				}
				if (_hasSlope())
				{
					if (idx == 0)
					{
						m_sVar = inparam(value);
						return;
					}
					--idx;
				}
				if (_hasSeas() && idx == 0)
				{
					m_seasVar = inparam(value);
					return;
				}
				m_nVar = inparam(value);
			}
		}
		
		/// <summary>
		/// </summary>
		protected void InitQSeas(SubMatrix Q, double var)
		{
			if (m_seasmodel == BsmSeasonalModel.Dummy)
			{
				Q[Q.RowsCount-1, Q.ColumnsCount-1] = var;
			}
			else if (m_seasmodel == BsmSeasonalModel.Crude)
			{
				Q.Set(var);
			}
			else if (m_seasmodel == BsmSeasonalModel.HarrisonStevens)
			{
				// Harrison-Stevens block: var*(1 - 1/freq) on the diagonal and -var/freq off it;
				// with freq 4 and var 1 that is 0.75 and -0.25.
				double offdiag = var/(double)m_freq;
				Q.Set(-offdiag);
				Q.Diagonal().Add(var);
			}
			else	// it must be a trigonometric model
			{
				// descides the suitable method and builds the temp matrix
				InitTSVar();
				Q.Copy(m_tsvar.SubMatrix());
				Q.Mul(var);
			}
			// Each branch fills the full block, so mirroring the lower half leaves Q symmetric.
			SymmetricMatrix.FromLower(Q);
		}

		/// <summary>
		/// Initialises a trendcycle or clasic seasonal model variance matrix,
		/// from the lower part.
		/// </summary>
		/// <param name="freq">The time series frequency</param>
		/// <param name="sm">The seasonal model</param>
		/// <param name="Q">The variance matrix</param>
		public static void InitQSeas(int freq, BsmSeasonalModel sm, SubMatrix Q)
		{
			if (sm == BsmSeasonalModel.Dummy)
			{
				Q.Set(0.0);
				Q[freq-2, freq-2] = 1.0;
			}
			else if (sm == BsmSeasonalModel.Crude)
			{
				Q.Set(1.0);
			}
			else if (sm == BsmSeasonalModel.HarrisonStevens)
			{
				double offdiag = 1.0/(double)freq;
				Q.Set(-offdiag);
				Q.Diagonal().Add(1.0);
			}
			else	// it must be a trigonometric model
			{
				Q.Copy(tsVar(freq).SubMatrix());
			}
		}

		/// <summary>
		/// Returns the variance matrix of a trigonometric model (see _tsvar)
		/// for the 12,6,4,3,2 frequencies it cache the result, for speed
		/// </summary>
		/// <param name="freq"></param>
		/// <returns></returns>
		public static Matrix tsVar(int freq)
		{
			// Frequencies 2, 3, 4, 6 and 12 are cached in static fields; without a lock,
			// concurrent first calls may each compute the matrix.
			if (freq == 12)
			{
				if (g_VTS12 == null)
				{
					g_VTS12 = _tsvar(12);
				}
				return g_VTS12;
			}
			if (freq == 4)
			{
				if (g_VTS4 == null)
				{
					g_VTS4 = _tsvar(4);
				}
				return g_VTS4;
			}
			if (freq == 2)
			{
				if (g_VTS2 == null)
				{
					g_VTS2 = _tsvar(2);
				}
				return g_VTS2;
			}
			if (freq == 3)
			{
				if (g_VTS3 == null)
				{
					g_VTS3 = _tsvar(3);
				}
				return g_VTS3;
			}
			if (freq == 6)
			{
				if (g_VTS6 == null)
				{
					g_VTS6 = _tsvar(6);
				}
				return g_VTS6;
			}
			return _tsvar(freq);
		}
		
		/// <summary>
		/// Very important remark, the roles rows and columns have been swaped,
		/// the result is finally transposed
		/// </summary>
		/// <param name="freq"></param>
		/// <returns></returns>
		private static Matrix _tsvar(int freq)
		{
			try
			{
				int vcolLen = freq - 1;
				Matrix xt = new Matrix(vcolLen, freq);
				RC diag = xt.Diagonal();
				diag.Set(1.0);
				xt.Column(vcolLen).Set(-1.0);
				// cs = xt*xt' is (freq-1)x(freq-1); decomposing it and solving against xt gives
				// the factor that maps the freq seasonal effects onto the freq-1 state elements.
				Matrix cs = SymmetricMatrix.XXt(xt);
				Householder h = new Householder(false);
				h.Decompose(cs);
				Matrix befact = h.Solve(xt);
				/* the inverse matrix has been built */
				/* the 2pi multiples will be in the columns */
				Matrix xi = new Matrix(freq, vcolLen);
				for(int i = 0; i < freq; i++)
				{
					// Angle for season i+1 of freq: 2*pi*(i+1)/freq; with freq 4 and i 0 this is
					// pi/2, so column pair j uses cos and sin of (j+1)*pi/2.
					double pi2 = Math.PI * 2.0 * (i + 1)/(double)freq;
					for(int j = 0; j < vcolLen/2; j++)
					{
						xi[i,2*j] = Math.Cos((j+1)*pi2);
						xi[i,2*j+1] = Math.Sin((j+1)*pi2);
					}
					// An even frequency leaves an odd count of freq-1 columns, so the last column
					// takes the Nyquist cosine at harmonic freq/2, which has no sine partner; with
					// freq 4 this is cos(2*pi*(i+1)/2), alternating -1 and +1.
					if ((vcolLen)%2==1)
					{
						xi[i, vcolLen-1] = Math.Cos((freq/2)*pi2);
					}
				}
				// The result is (freq-1)x(freq-1) and symmetric; callers copy it into the seasonal
				// block of Q and scale it by the seasonal variance.
				return SymmetricMatrix.XXt(befact*xi);
			}
			catch(MatrixException)
			{
				// A singular decomposition yields null, and tsVar then caches nothing for that
				// frequency, so the next call computes it again.
				return null;
			}
		}

		/// <summary>
		/// Very important remark, the roles rows and columns have been swaped,
		/// the result is finally transposed
		/// </summary>
		/// <param name="freq"></param>
		/// <param name="O"></param>
		private static void svar(int freq, SubMatrix O)
		{
			try
			{
				int vcolLen = freq - 1;
				/* the 2pi multiples will be in the columns */
				Matrix xi = new Matrix(freq, vcolLen);
				for(int i = 0; i < freq; i++)
				{
					double pi2 = Math.PI * 2.0 * (i + 1)/(double)freq;
					for(int j = 0; j < vcolLen/2; j++)
					{
						xi[i,2*j] = Math.Cos((j+1)*pi2);
						xi[i,2*j+1] = Math.Sin((j+1)*pi2);
					}
					if ((vcolLen)%2==1)
					{
						xi[i, vcolLen-1] = Math.Cos((freq/2)*pi2);
					}
				}
				SymmetricMatrix.XXt(xi.SubMatrix(), O);
			}
			catch(MatrixException)
			{
			}
		}

		/// <summary>
		/// Inits the static matrix used to calulate the variance matrix of
		/// the freq- trigonometric seasonal model
		/// </summary>
		protected void InitTSVar()
		{
			// The cache counts only when its row count still fits the current freq; a frequency
			// change forces a new lookup.
			if (m_tsvar != null && m_tsvar.RowsCount == m_freq - 1)
			{
				// do not care, use cache
				return;
			}
			m_tsvar = tsVar(m_freq);
		}
		/// <summary>
		/// Just an internal method, used to swich from the variance to
		/// the optimisation parameter.
		/// </summary>
		/// <param name="d"></param>
		/// <returns></returns>
		private double inparam(double d)
		{
			return m_btr ? d*d : d;
		}
		/// <summary>
		/// Just an internal method, used to swich from the variance to
		/// the optimisation parameter.
		/// </summary>
		/// <param name="d"></param>
		/// <returns></returns>
		private double outparam(double d)
		{
			return m_btr ? Math.Sqrt(d) : d;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		private bool _hasLevel()
		{
			// A component with zero variance, or the fixed one, is not a free parameter.
			return HasLevel && m_lVar != 0.0 && !(m_pFixed == BsmComponent.Level);
		}
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		private bool _hasSlope()
		{
			return HasSlope && m_sVar != 0.0 && !(m_pFixed == BsmComponent.Slope);

		}
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		private bool _hasSeas()
		{
			return HasSeas && m_seasVar != 0.0 && !(m_pFixed == BsmComponent.Seas);
		}
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		private bool _hasNoise()
		{
			return HasNoise && m_nVar != 0.0 && !(m_pFixed == BsmComponent.Noise);
		}
		#region ISsf Members

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="x"></param>
		void ISsf.Z(int pos, RC x)
		{
			Z(x);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="x"></param>
		/// <returns></returns>
		double ISsf.ZX(int pos, RC x)
		{
			return ZX(x);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="m"></param>
		/// <param name="x"></param>
		void ISsf.ZM(int pos, SubMatrix m, RC x)
		{
			RCIterator ri = m.Columns();
			int i = 0;
			do
			{
				x[i++] = ZX(ri.Current);
			}while(ri.Next());
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="vm"></param>
		/// <returns></returns>
		double ISsf.ZVZ(int pos, SubMatrix vm)
		{
			return ZVZ(vm);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="k"></param>
		/// <param name="lm"></param>
		void ISsf.L(int pos, RC k, SubMatrix lm)
		{
			L(k, lm);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="vm"></param>
		/// <param name="d"></param>
		void ISsf.VpZdZ(int pos, SubMatrix vm, double d)
		{
			VpZdZ(vm, d);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="x"></param>
		/// <param name="d"></param>
		void ISsf.XpZd(int pos, RC x, double d)
		{
			XpZd(x, d);
		}

		#endregion

		#region ISsfBase Membres

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="tr"></param>
		void ISsfBase.T(int pos, SubMatrix tr)
		{
			T(tr);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="qm"></param>
		void ISsfBase.Q(int pos, SubMatrix qm)
		{
			Q(qm);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="rv"></param>
		void ISsfBase.R(int pos, SubArray<int> rv)
		{
			R(rv);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="wv"></param>
		void ISsfBase.W(int pos, SubMatrix wv)
		{
			W(wv);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pos"></param>
		/// <returns></returns>
		bool ISsfBase.HasTransitionRes(int pos)
		{
			return true;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="x"></param>
		void ISsfBase.TX(int pos, RC x)
		{
			TX(x);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="vm"></param>
		void ISsfBase.TVT(int pos, SubMatrix vm)
		{
			TVT(vm);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="x"></param>
		void ISsfBase.XT(int pos, RC x)
		{
			XT(x);
		}

		#endregion
	}
}
