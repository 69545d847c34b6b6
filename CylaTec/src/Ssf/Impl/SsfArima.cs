/*
 * Builds the state-space form of an ARIMA model, together with its initial state and covariances.
 * From the model, InitModel derives the differencing coefficients, the full AR coefficients, the
 * state dimension, and the psi weights and autocovariances of the stationary part. The Model
 * setter reruns it on a clone of each new model. Pf0, Pi0 and DiffuseConstraints combine those
 * arrays through B0, Ksi and stVar into the stationary covariance and the diffuse part.
 * DiffuseInitializer instead starts the state from the first observations, and Mapper moves
 * parameter sets between an estimator and the wrapped model.
 */
using System;
using CylaTec.Arima;
using CylaTec.Maths.RealFunctions;
using CylaTec.Maths.Matrices;
using CylaTec.Maths.LinearFilters;
using CylaTec.Maths.Polynomials;
using CylaTec.Data;

namespace CylaTec.Ssf.Impl
{
	/// <summary>
	/// Represents an ssf that has an ARIMA model
	/// </summary>
	public class SsfArima : SsfBaseArima
	{
		public class DiffuseInitializer : ISsfInitializer<SsfArima> 
		{
			/// <summary>
			/// Constructor
			/// </summary>
			public DiffuseInitializer()
			{}

			public int Initialize(SsfArima ssf, ISsfData data, State state, IFilteringResults rslts)
			{
				// d is the differencing order. With no differencing, the covariance is the
				// stationary one from Pf0.
				int d = ssf.m_dif.Length-1;
				if(d == 0)
				{
					ssf.Pf0(state.P.SubMatrix());
				}
				else
				{
					CalcInitialState(ssf, state.A, data);
					int r = ssf.m_dim;
					Matrix stv = new Matrix(r,r);
					stVar(stv.SubMatrix(), ssf.m_stpsi, ssf.m_stacgf, ssf.m_model.InnovationVariance);
					Matrix ksi = new Matrix(r,r);
					Ksi(ksi.SubMatrix(), ssf.m_dif);
					// Same computation as Pf0, written directly into state.P.
					SymmetricMatrix.QuadraticFormT(stv.SubMatrix(), ksi.SubMatrix(), state.P.SubMatrix());
				}
				// The returned d equals the number of leading observations that CalcInitialState
				// reads.
				return d;
			}
			
			public void CalcInitialState(SsfArima ssf, RC a, ISsfData data)
			{
				int p = ssf.m_dim;
				int d = ssf.m_dif.Length-1;
				// C is the B0 construction extended by d rows. The top d rows are the identity,
				// and each lower row follows the differencing recursion.
				Matrix C = new Matrix(p+d,d);
				// initialization of regression values
				for (int i = 0; i < d; ++i) 
				{
					C[i,i] = 1;
					for (int j = d; j < d+p; ++j) 
					{
						double u = 0;
						for (int k = 1; k <= d; ++k) 
						{
							u -= ssf.m_dif[k]*C[j-k, i];
						}
						C[j, i] = u;
					}			
				}
				// C(g,w)'g(w) where g(w) are data
				for (int i = 0; i < p; ++i) 
				{
					double v = 0;
					for (int j = 0; j < d; ++j) 
					{
						v += C[i+d, j]*data[j];
					}
					a[i] = v;
				}
			}
		}

		#region Mapper
		public class Mapper<S> : IParametricMapper<SsfArima>, IParametersDomain
		  where S : IArimaModel
		{
			public readonly IParametricMapper<S> InternalMapper;

			public Mapper(IParametricMapper<S> mapper)
			{
				InternalMapper = mapper;
			}

			#region IParametricMapper<SsfArima> Members

			public IRParametersSet Map(SsfArima t)
			{
				// The wrapped model must be of type S, or the cast throws.
				return InternalMapper.Map((S)t.Model);
			}

			public bool Map(IRParametersSet p, SsfArima t)
			{
				// Works on a clone, so a failed mapping leaves t's model unchanged. On success,
				// the Model setter clones again and rebuilds the derived arrays.
				S m = (S)t.Model.Clone();
				if(InternalMapper.Map(p, m)) 
				{
					t.Model = m;
					return true;
				}
				return false;
			}

			#endregion

			#region IParametersDomain Members

			public ParamValidation Validate(IRWParametersSet ioparams)
			{
				return InternalMapper.Validate(ioparams);
			}

			public bool CheckBoundaries(IRParametersSet inparams)
			{
				return InternalMapper.CheckBoundaries(inparams);
			}

			public double Epsilon(IRParametersSet inparams, int idx)
			{
				return InternalMapper.Epsilon(inparams, idx);
			}

			public int Dim
			{
				get { return InternalMapper.Dim; }
			}

			public double LBound(int idx)
			{
				return InternalMapper.LBound(idx);
			}

			public double UBound(int idx)
			{
				return InternalMapper.UBound(idx);
			}
			#endregion
		}
		#endregion

		internal double[] m_dif;
		internal double[] m_stacgf;
		internal double[] m_stpsi;

		private static readonly double[] g_one = new double[] { 1 };

		public SsfArima(IArimaModel arima)
			: base(arima)
		{
			InitModel();
		}

		public SsfArima(SsfArima ssf)
			: base(ssf)
		{
			// The arrays are shared with the source. InitModel assigns new arrays rather than
			// editing them, so a later Model change on either object does not alter these arrays
			// in the other.
			m_dif = ssf.m_dif;
			m_stacgf = ssf.m_stacgf;
			m_stpsi = ssf.m_stpsi;
		}

		public override IArimaModel Model
		{
			get
			{
				return m_model;
			}
			set
			{
				// The model is cloned so that later edits to value do not reach this ssf, and
				// every derived array is rebuilt.
				m_model = (IArimaModel)value.Clone();
				InitModel();
			}
		}
		/// <summary>
		/// Clone this ssf arima
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			return new SsfArima(this);
		}

		public override bool IsDiffuse
		{
			get { 
				// The model is diffuse when there is at least one differencing coefficient beyond
				// the leading one.
				return m_dif.Length > 1; 
			}
		}

		#region Initial Values
		public override int NonStationaryDim
		{
			get { 
				return m_dif.Length-1; 
			}  
		}

		public override void Pf0(SubMatrix pm)
		{
			// stVar gives the stationary-part covariance and Ksi the lower-triangular weights of
			// 1/dif. The quadratic form combines the two into pm.
			Matrix stv = new Matrix(m_dim,m_dim);
			stVar(stv.SubMatrix(), m_stpsi, m_stacgf, m_model.InnovationVariance );
			Matrix ksi = new Matrix(m_dim,m_dim);
			Ksi(ksi.SubMatrix(), m_dif);
			SymmetricMatrix.QuadraticFormT(stv.SubMatrix(), ksi.SubMatrix(), pm);
		}


		public override void Pi0(SubMatrix pm)
		{
			// pm receives b0 times its transpose.
			Matrix b0 = new Matrix(m_dim, m_dif.Length-1);
  			B0(b0.SubMatrix(), m_dif);
  			SymmetricMatrix.XXt(b0.SubMatrix(), pm);
		}

		public override void DiffuseConstraints(SubMatrix pm)
		{
			int d = m_dif.Length-1;
			if (d == 0) 
			{
				return;
			}
			B0(pm, m_dif);
		}
		#endregion

		#region Array Init from parameters
		/// <summary>
		/// Init this model parameters
		/// </summary>
		protected override void InitModel()
		{
			double var = m_model.InnovationVariance;
			if (var == 0.0) 
			{
				// A zero innovation variance is rejected.
				throw new SsfException("stoch_err");
			}
			BFilter diff = m_model.NonStationaryAR;
			m_dif = diff.Coefficients;
			
			m_phi = m_model.AR.Coefficients;
			m_Phi = new RC(m_phi,1,m_phi.Length,1);

			double[] th = m_model.MA.Coefficients;
			// With MA coefficients of length q+1 and AR coefficients of length p+1, the dimension
			// is max(p, q+1). For an AR(1)-MA(1) model that is max(1, 2) = 2.
			m_dim = Math.Max(m_phi.Length-1,th.Length);
			// m_psi uses the full AR, while m_stacgf and m_stpsi use only the stationary AR part.
			// All three are truncated to m_dim terms.
			m_psi = Maths.Polynomials.RationalFunction.Promote( th, m_phi).Coefficients(m_dim);
			double[] sphi = m_model.StationaryAR.Coefficients;
			m_stacgf = ACGF.Promote(th, sphi, var).Coefficients(m_dim);
			m_stpsi  = Maths.Polynomials.RationalFunction.Promote( th, sphi).Coefficients(m_dim);
			m_tmp = new double[m_dim];
		}
		#endregion

		#region Ancillary functions
		internal static void B0(SubMatrix b, double[] d)
		{
			int ns = d.Length-1;
			if (ns == 0) 
			{
				return;
			}
			int nr = b.RowsCount;
			for (int j = 0; j < ns; ++j) 
			{
				// Example with d = [1, -1] and 3 rows: the single column is 1, 1, 1. With d = [1,
				// -2, 1], the columns start (1,0) and (0,1) and continue with -1 and 2 in row 2.
				b[j,j] = 1;
				for (int i = ns; i < nr; ++i) 
				{
					double tmp = 0;
					for (int k = 1; k <= ns; ++k) 
					{
						tmp -= d[k]*b[i-k,j];
					}
					b[i, j] = tmp;
				};
			}
		}

		internal static void Ksi(SubMatrix X, double[] dif)
		{
			int r = X.RowsCount;
			//g_one is the unit vector
			double[] psi = RationalFunction.Promote(g_one, dif).Coefficients(r);
  			for (int j = 0; j < r; ++j) 
			{
  				for (int k = 0; k <= j; ++k) 
				{
  					X[j, k] = psi[j-k];
				};
  			};
		}

		internal static void stVar(SubMatrix stV, double[] stpsi, double[] stacgf, double var)
		{
  			int r = stV.RowsCount;
  			for (int i = 0; i < r; ++i) 
			{
  				// The first column holds the autocovariances at lags 0 to r-1.
  				stV[i,0] = stacgf[i];
  			}
			for (int j = 0; j < r-1; ++j) 
			{
				// Each diagonal step removes one psi term: entry (j+1, j+1) is entry (j, j) minus
				// stpsi[j] squared times var. Off-diagonal entries follow the same pattern from
				// entry (j, i).
				stV[j+1, j+1] = stV[j,j] - stpsi[j]*stpsi[j]*var;
				for (int i = 0; i < j; ++i) 
				{
					stV[j+1, i+1] = stV[j,i] - stpsi[j]*stpsi[i]*var;
				}
			}
			// Only the lower triangle is filled above, so the upper triangle is copied from it.
			SymmetricMatrix.FromLower(stV);
		}

		#endregion
	}
}
