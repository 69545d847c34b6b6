/*
 * Builds a stationary ARMA model as a state-space form with no diffuse part. The model is cloned
 * and checked for stationarity and a nonzero innovation variance. InitModel then derives the state
 * dimension, psi weights and autocovariances that Pf0 and the nested initializers read. Pf0 fills
 * the initial state covariance from those values, while FastInitializer starts the fast filters
 * directly from the autocovariances with no diffuse step. Mapper lets an optimizer work on the
 * wrapped model's parameters, rebuilding the form through the Model setter each time a parameter
 * set is applied.
 */
using System;
using CylaTec.Arima;
using CylaTec.Maths.Matrices;
using CylaTec.Maths.Polynomials;
using CylaTec.Data;
using log4net;
using CylaTec.Maths.RealFunctions;


namespace CylaTec.Ssf.Impl
{
	public class SsfArma : SsfBaseArima
	{
		/// <summary>
		/// Autocovariances of the model, truncated to m_dim values; entry 0 is the first state's
		/// variance.
		/// </summary>
		internal double[] m_acgf;

		public SsfArma():base()
		{
		}

		public SsfArma(IArimaModel arima):base()
		{
			m_model = (IArimaModel) arima.Clone();
			InitModel();
		}

		public SsfArma(SsfArma ssf):base(ssf)
		{
			// The array is shared by reference with the source, so neither copy may change it in
			// place.
			this.m_acgf = ssf.m_acgf;
		}

		public override IArimaModel Model
		{
			set
			{
				if (!value.IsStationary)
				{
					throw new SsfException("arima_st");
				}
				// Stores a clone so later changes to the caller's object cannot bypass InitModel.
				m_model = (IArimaModel) value.Clone();
				InitModel();
			}
			get
			{
				return m_model;
			}
		}

		public override Object Clone()
		{
			return new SsfArma(this);
		}

		public override bool IsDiffuse
		{
			get
			{
				return false;
			}
		}

		public override int NonStationaryDim
		{
			get
			{
				return 0;
			}
		}

		public override void DiffuseConstraints(SubMatrix pm)
		{
		}

		public override void Pi0(SubMatrix pm)
		{
		}

		/// <summary>
		/// Only the lower triangle is computed. Column 0 is the autocovariances, and each later
		/// entry comes from its upper-left neighbour minus a psi product times the innovation
		/// variance. For m_dim 2: P[0,0]=g0, P[1,0]=g1, P[1,1]=g0-psi0²·vx.
		/// </summary>
		public override void Pf0(SubMatrix pm)
		{
			int i;
			for (i = 0; i < m_dim; i++)
			{
				pm[i, 0] = m_acgf[i];
			}
			double vx = m_model.InnovationVariance;
			for (int j = 0; j < m_dim - 1; j++)
			{
				pm[j + 1, j + 1] = pm[j, j] - m_psi[j] * m_psi[j] * vx;
				for (int k = 0; k < j; k++)
				{
					pm[j + 1, k + 1] = pm[j, k] - m_psi[j] * m_psi[k] * vx;
				}
			}
			// Mirrors the lower triangle into the upper one.
			SymmetricMatrix.FromLower(pm);
		}

		protected override void InitModel()
		{
			if (!m_model.IsStationary)
			{
				throw new SsfException("arima_st");
			}
			double a = m_model.InnovationVariance;
			if (a == 0.0)
			{
				throw new SsfException("stoch_err");
			}
			//init Phi
			m_phi = m_model.AR.Coefficients;
			m_Phi = new RC(m_phi, 1, m_phi.Length, 1);
			//init Psi
			double[] b = m_model.MA.Coefficients;
			// For example, an AR array of length 3 and an MA array of length 2 give max(2, 2) = 2.
			m_dim = System.Math.Max((m_phi.Length - 1), b.Length);
			m_psi = RationalFunction.Promote(b, m_phi).Coefficients(m_dim);
			// Both psi and the autocovariances are cut to m_dim coefficients, matching the loops
			// in Pf0.
			m_acgf = ACGF.Promote(b, m_phi, a).Coefficients(m_dim);
			m_tmp = new double[m_dim];
		}

		public class FastInitializer:IFastInitializer<SsfArma>, IFastArrayInitializer<SsfArma>
		{
			public FastInitializer()
				: base()
			{
			}

			int IFastInitializer<SsfArma>.Initialize(SsfArma ssf, ISsfData data, FastState state, IFastFilteringResults rslts)
			{
				// No diffuse step: f is the first autocovariance, and C and L both start as the
				// transition applied to a copy of the autocovariances. A is set only when the data
				// supplies an initial state. Returning 0 reports that no diffuse periods were
				// used.
				double f = ssf.m_acgf[0];
				CylaTec.Data.RC aed = new RC((double [])ssf.m_acgf.Clone());
				ssf.TX(aed);
				double[] a = data.InitialState;
				if (a != null)
				{
					state.A.Copy(new RC(a));
				}
				state.f = f;
				state.C.Copy(aed);
				state.L.Copy(aed);
				return 0;
			}

			int IFastArrayInitializer<SsfArma>.Initialize(SsfArma ssf, ISsfData data, FastArrayState state, IFastArrayFilteringResults rslts)
			{
				// Array form of the same start: r is the square root of the first autocovariance,
				// and K and L are the transformed autocovariances divided by r.
				double r = System.Math.Sqrt(ssf.m_acgf[0]);
				CylaTec.Data.RC aed = new RC((double[])ssf.m_acgf.Clone());
				ssf.TX(aed);
				double[] a = data.InitialState;
				if (a != null)
				{
					state.A.Copy(new RC(a));
				}
				
				state.r = r;
				aed.Mul(1.0/r);
				state.K.Copy(aed);
				state.L.Copy(aed);
				return 0;
			}
		}

		public class Mapper<S>:IParametricMapper<SsfArma>, IParametersDomain where S:IArimaModel
		{
			public readonly IParametricMapper<S> InternalMapper;

			public Mapper(IParametricMapper<S> mapper)
			{
				InternalMapper = mapper;
			}

			public IRParametersSet Map(SsfArma t)
			{
				// The cast throws if the stored model is not of type S.
				return InternalMapper.Map((S)t.Model);
			}

			/// <summary>
			/// Returns false when the inner mapping fails; the model is replaced only on
			/// success.
			/// </summary>
			public bool Map(IRParametersSet p, SsfArma t)
			{
				// Assigning through the Model setter re-runs InitModel, which throws SsfException
				// if the mapped model is not stationary.
				S mdl = (S)t.Model.Clone();
				if (InternalMapper.Map(p, mdl))
				{
					t.Model = mdl;
					return true;
				}
				return false;
			}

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
				get
				{
					return InternalMapper.Dim;
				}
			}

            public double LBound(int idx)
			{
				return InternalMapper.LBound(idx);
			}

            public double UBound(int idx)
			{
				return InternalMapper.UBound(idx);
			}
		}
	}
}
