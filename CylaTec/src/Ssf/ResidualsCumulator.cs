using System;
using CylaTec.Eco.Likelihood;
using CylaTec.Data;

namespace CylaTec.Ssf
{
	/// <summary>
	/// Accumulates the log-determinant and the sum of squared standardized prediction errors
	/// and serves as a base class for results keeping track of the prediction error decomposition.
	/// </summary>
	/// <remarks>
	/// This class only deals with results coming from the prediction error decomposition.
	/// It does not do any saving except of the determinant and sum of squared errors.
	/// </remarks>
	public class ResidualsCumulator
	{
		private double m_ssqerr = 0.0;
		private int m_n = 0;
		private Determinant m_det = new Determinant();

		/// <summary>
		/// Default constructor.
		/// </summary>
		public ResidualsCumulator()
		{
		}

		/// <summary>
		/// Add data to results.
		/// </summary>
		public virtual void Add(double e, double var)
		{
			// Each prediction variance adds to the log-determinant and to the standardized sum of
			// squares; a zero variance divides by zero.
			m_det.Add(var);
			m_ssqerr += e*e/var;
			m_n++;
		}

		/// <summary>
		/// Get calculated log-determinant.
		/// </summary>
		public double LogDeterminant
		{
			get
			{
				return m_det.LogDeterminant;
			}
		}

		/// <summary>
		/// Get sum of squared prediction errors.
		/// </summary>
		/// <remarks>
		/// This statistic doesn't include terms for unobserved compoents
		/// that were non-stationary with <c>P(0|0) = infinity</c>.
		/// </remarks>
		public double SsqErr
		{
			get
			{
				return m_ssqerr;
			}
		}

		/// <summary>
		/// Get number of prediction errors in the sum of squared prediction errors.
		/// </summary>
		/// <remarks>
		/// This statistic doesn't include terms for unobserved compoents
		/// that were non-stationary with <c>P(0|0) = infinity</c>.
		/// </remarks>
		public int ObsCount
		{
			get
			{
				return m_n;
			}
		}

		/// <summary>
		/// Clear the results object.
		/// </summary>
		public virtual void Clear()
		{
			m_ssqerr = 0;
			m_det.Clear();
			m_n = 0;
		}
	}

	/// <summary>
	/// This results implementation is derived from <see cref="ResidualsCumulator"/> and serves
	/// as a base class for results keeping track of the prediction error decomposition.
	/// </summary>
	/// <remarks>
	/// This class only deals with results coming from the prediction error decomposition.
	/// It does not do any saving except of the determinant, sum of squared errors, and residuals.
	/// Residuals are the non-studentized forecast errors that can be used for residual analysis.
	/// </remarks>
	public class PredictionErrorDecomposition : ResidualsCumulator, IFilteringResults, IFastFilteringResults, IFastArrayFilteringResults, IArrayFilteringResults
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="bres">Indicates that residuals should be saved.</param>
		public PredictionErrorDecomposition(bool bres)
		{
			m_bres = bres;
		}

		/// <summary>
		/// Prepare the results.
		/// </summary>
		public virtual void Prepare(ISsf ssf, ISsfData data)
		{
			Clear();
			
			if ( m_bres )
			{
				m_res = new double[ data.Count ];
				// Unfilled positions stay NaN so Residuals(true) can drop them.
				for(int i = 0; i < m_res.Length; i++) m_res[i] = Double.NaN;
			}
			else
			{
				m_res = null;
			}
		}

		/// <summary>
		/// Save datum at index <c>t</c>.
		/// </summary>
		public void Save(int t, State state)
		{
			if ( ! state.IsMissing )
			{
				Add(state.e,state.f);

				if ( m_bres )
				{
					CheckSize( t );
					m_res[t] = state.e / Math.Sqrt(state.f);
				}
			}
		}

		/// <summary>
		/// Finalize work.
		/// </summary>
		public void Close()
		{
		}

		/// <summary>
		/// Save datum at index <c>t</c>.
		/// </summary>
		public void Save(int t, FastState state)
		{
			// Unlike the State overload, there is no missing check here; every call adds to the
			// totals.
			Add(state.e, state.f);

			if ( m_bres )
			{
				CheckSize( t );
				m_res[t] = state.e / Math.Sqrt(state.f);
			}
		}

		/// <summary>
		/// Save datum at index <c>t</c>.
		/// </summary>
		public void Save(int t, FastArrayState state)
		{
			// r is a standard deviation, so its square is the variance used in the totals.
			Add(state.e, state.r * state.r);

			if ( m_bres )
			{
				CheckSize( t );
				m_res[t] = state.e / state.r;
			}

		}

		/// <summary>
		/// Save datum at index <c>t</c>.
		/// </summary>
		public void Save(int t, ArrayState state)
		{
			if ( ! state.IsMissing )
			{
				Add(state.e,state.r * state.r);

				if ( m_bres )
				{
					CheckSize( t );
					m_res[t] = state.e / state.r;
				}
			}

		}


		/// <summary>
		/// Get or set boolean indicating that residuals should be saved.
		/// </summary>
		public bool HasResiduals
		{
			get
			{
				return m_bres;
			}
			set
			{
				m_bres = value;
			}
		}


		/// <summary>
		/// Get array of residuals.
		/// </summary>
		/// <param name="bClean">Indicator if <c>NaN</c>'s are to be eliminated.</param>
		/// <remarks>
		/// If boolean flag <c>bClean</c> is <c>False</c>, then the data is
		/// returned as is, if <c>bClean</c> is <c>True</c> the <c>NaN</c>'s are removed.
		/// </remarks>
		public double[] Residuals(bool bClean)
		{
			if ( m_res == null )
				return null;
			
			if ( ! bClean )
				return m_res;

			int rem = 0;

			int i;
			for ( i = 0; i < m_res.Length; i++ )
				if ( ! double.IsNaN(m_res[i]) )
					rem++;

			//nothing to be done
			if ( rem == m_res.Length )
				return m_res;
			
			double[] nonan = new double[rem];

			int j = 0, k = 0;
			for ( ; j < m_res.Length; j++ )
				if ( ! double.IsNaN(m_res[j]) )
					nonan[k++] = m_res[j];

			return nonan;
		}

		protected void CheckSize(int pos)
		{
			if ( m_res != null && pos < m_res.Length )
				return;

			// Growth to CalcSize(pos+1) makes room for index pos; new slots are filled with NaN.
			double[] res2 = new double[RCStorage.CalcSize(pos+1)];

			int oldln = 0;
			if ( m_res != null )
			{
				oldln = m_res.Length;
				Array.Copy(m_res, res2, m_res.Length);
			}

			for ( int i = oldln; i < res2.Length; i++ )
				res2[i] = double.NaN;

			m_res = res2;
		}

		// DATA
		private double[] m_res;
		private bool m_bres;
	}

	/// <summary>
	/// This results implementation is derived from
	/// <see cref="PredictionErrorDecomposition">PredictionErrorDecomposition</see> and
	/// <see cref="IDiffuseFilteringResults"/> and serves
	/// as a base class for results keeping track of the prediction error decomposition.
	/// </summary>
	/// <remarks>
	/// This results class not only filters a model, but also keeps track of
	/// all the diffuse prediction error decomposition results.
	/// </remarks>
	public class DiffusePredictionErrorDecomposition : PredictionErrorDecomposition, IDiffuseFilteringResults, IFilteringResults
	{
		private int m_nd;
		private Determinant m_ddet = new Determinant();
		private bool m_diffuse;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="bres">Indicates that residuals should be saved.</param>
		public DiffusePredictionErrorDecomposition(bool bres)
			: base(bres)
		{
		}

		/// <summary>
		/// Prepare the results object for usage.
		/// </summary>
		public void PrepareDiffuse(ISsf ssf, ISsfData data)
		{
			m_ddet.Clear();
			m_nd = 0;
			m_diffuse = false;
			// Sizes the residuals for at least the nonstationary dimension before the diffuse
			// steps.
			CheckSize( ssf.NonStationaryDim );
		}

		/// <summary>
		/// Save datum at index <c>t</c>.
		/// </summary>
		public void Save(int t, DiffuseState state)
		{
			if ( ! state.IsMissing )
			{
				// A positive diffuse variance adds to the diffuse determinant only; other steps
				// are handled as ordinary ones.
				if ( state.fi > 0.0 )
				{
					m_nd++;
					m_ddet.Add( state.fi );
				}
				else
				{
					base.Save( t, (State)state );
				}
			}
		}

		/// <summary>
		/// Finalize work.
		/// </summary>
		public void CloseDiffuse()
		{
			m_diffuse = true;
		}

		/// <summary>
		/// Get log-determinant of diffuse prior.
		/// </summary>
		public double DiffuseLogDeterminant
		{
			get
			{
				return m_ddet.LogDeterminant;
			}
		}

		/// <summary>
		/// Get number of non-stationary unobserved components.
		/// </summary>
		public int DiffuseCount
		{
			get
			{
				return m_nd;
			}
		}

		/// <summary>
		/// Prepare work and resize residuals array if needed.
		/// </summary>
		public override void Prepare(ISsf ssf, ISsfData data)
		{
			// After the diffuse phase, Prepare only grows the residuals so diffuse results are
			// kept and not cleared.
			if ( m_diffuse )
				CheckSize(data.Count);
			else
				base.Prepare (ssf, data);
		}

	}


}
