using System;
using CylaTec.Data;

namespace CylaTec.Ssf
{
	/// <summary>
	/// A general residuals saving / storage class that may or may not save
	/// residual coefficients.
	/// </summary>
	/// <remarks>
	/// This class can be useful for in-sample forecasts. Despite the name it is
	/// not a full-fledged <see cref="IFilteringResults"/> implementation, but it
	/// used in those implementations to store residuals and in-sample forecast errors.
	/// </remarks>
	public class FilteredData
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public FilteredData()
		{
			m_bA = false;
		}

		/// <summary>
		/// Constructor that allows to specify whether residual coefficients are to
		/// be calculated and stored.
		/// </summary>
		/// <param name="hasA">Indicator if residuals coefficients are to be stored.</param>
		public FilteredData(bool hasA)
		{
			m_bA = hasA;
		}

		/// <summary>
		/// Clear the results object.
		/// </summary>
		public void Clear()
		{
			m_e = null;
			m_A = null;
			m_std = null;
			m_n = 0;
		}

		/// <summary>
		/// Close this results object.
		/// </summary>
		/// <remarks>
		/// This method does not do anything - calling it is un-necessary.
		/// </remarks>
		public void Close()
		{
		}
		
		/// <summary>
		/// Get or set a boolean indicating if residual coefficients are to be kept.
		/// </summary>
		public Boolean IsSavingA
		{
			get
			{
				return m_bA;
			}
			set
			{
				m_bA = value;
			}
		}

		/// <summary>
		/// Save one observation made by the filter.
		/// </summary>
		/// <param name="t">The time index of the observation.</param>
		/// <param name="state">The state variable containing the results.</param>
		public void Save( int t, BaseOrdinaryState state )
		{
			if ( state.IsMissing )
			{
				m_e[t] = Double.NaN;
				m_std[t]= Double.NaN;
			}
			else
			{
				m_e[t] = state.e;
				if ( state.f != 0.0 )
					m_std[t] = Math.Sqrt( state.f );
				else
					m_std[t] = 0.0;
			}
			if ( m_bA )
				m_A.Save(t, state.A);

			// m_n only grows to t+1 when t is at or below the current count; a gap beyond it
			// leaves the count unchanged.
			if ( m_n >= t )
				m_n = t+1;
		}

		/// <summary>
		/// Save one observation made by the filter.
		/// </summary>
		/// <param name="t">The time index of the observation</param>
		/// <param name="state">The diffuse state variable containing the results.</param>
		/// <remarks>
		/// For non-diffuse states (i.e. <c>fi = 0</c>) a regular prediction error and
		/// its variance is stored. If the state is diffuse, the standard deviation is
		/// set to <c>Double.PositiveInfinity</c>.
		/// </remarks>
		public void Save( int t, DiffuseState state)
		{
			if (state.IsMissing)
			{
				m_e[t] = Double.NaN;
				m_std[t]= Double.NaN;
			}
			else
			{
				m_e[t] = state.e;
				if ( state.fi == 0.0 )
					m_std[t] = Math.Sqrt( state.f );
				else
					m_std[t] = Double.PositiveInfinity;
			}
			if ( m_bA )
				m_A.Save(t, state.A);

			if ( m_n >= t )
				m_n = t+1;
		}

		/// <summary>
		/// Initialize the results object.
		/// </summary>
		public void Init( int dim, int n )
		{
			// Storage is rounded up by CalcSize, so array lengths may exceed the count.
			n = RCStorage.CalcSize(n);

			Clear();
			m_e = new double[n];
			m_std = new double[n];
			if ( m_bA )
				m_A = new RCStorage(dim, n);
		}

		/// <summary>
		/// Re-size the results object so that, it can store more observations.
		/// </summary>
		/// <param name="n">The requested minimum size.</param>
		public void CheckSize( int n )
		{
			// Requires Init first; m_e must not be null.
			if ( n <= m_e.Length )
				return;

			n = RCStorage.CalcSize( n );

			double[] e = new double[RCStorage.CalcSize(n)];
			Array.Copy( m_e, e, m_e.Length );
			m_e = e;
			
			e = new double[RCStorage.CalcSize(n)];
			Array.Copy( m_std, e, m_std.Length );
			m_std = e;

			if ( m_bA )
				m_A.Resize(n);
		}

		/// <summary>
		/// Get prediction error for observation at time index <c>t</c>.
		/// </summary>
		public double E(int t)
		{
			return m_e[t];
		}

		/// <summary>
		/// Get standard deviation of prediction error for observation at time index <c>t</c>.
		/// </summary>
		public double Std(int t)
		{
			return m_std[t];
		}

		/// <summary>
		/// Get residual coefficient at time index <c>t</c>.
		/// </summary>
		public RC A(int t)
		{
			if ( m_A == null )
				return new RC();
			return m_A.RC(t);
		}

		/// <summary>
		/// Get filtered data.
		/// </summary>
		/// <param name="studentized">Indicator for transforming data to standard normal scale.</param>
		/// <param name="clean">Indicator to remove un-filled values ( those not exclusively initialized as <c>NaN</c>).</param>
		/// <returns>An array of residuals from the filtered data.</returns>
		/// <remarks>
		/// Parameter <c>studentized</c> allows to distinguish between standardized data
		/// (<c>studentized = false</c> where residuals from
		/// the time series models are not adjusted for autocorrelations) and
		/// studentized data (<c>studentized == true</c>). Studentized data
		/// serves to check for the independece of the observations and the presence of
		/// autocorrelations. Studentized data is defined as adjusted prediction
		/// errors corresponding to the series of standardized innovations.
		/// </remarks>
		public double[] Data(bool studentized, bool clean)
		{
			if ( m_e == null )
				return null;

			int count = Count;
			int ocount = ObsCount();

			// When nothing is missing or cleaning is not asked, the first Count entries are returned.
			if ( count == ocount || ! clean )
			{
				if ( ! studentized )
				{
					double[] raw = new double[count];
					Array.Copy( m_e, raw, count );
					return raw;
				}

				double[] res = new double[count];
				for ( int i = 0; i < count; i++ ) 
				{
					if ( !double.IsNaN(m_e[i]) && !double.IsInfinity(m_std[i]) && !double.IsNaN(m_std[i]))
						res[i] = m_e[i] / m_std[i];
					else
						res[i] = double.NaN;
				}
				return res;
			}
			
			double[] ret = new double[ocount];

			if ( ! studentized )
			{
				int i = 0, j = 0;
				// Walks until ocount valid values are found; valid means the error is not NaN and
				// the standard deviation is finite.
				while ( j < ocount )
				{
					if ( !double.IsNaN(m_e[i]) && !double.IsInfinity(m_std[i]) && !double.IsNaN(m_std[i]))
						ret[j++] = m_e[i];
					i++;
				}
				return ret;
			}
			else
			{
				int i = 0, j = 0;
				while ( j < ocount )
				{
					if ( !double.IsNaN(m_e[i]) && !double.IsInfinity(m_std[i]) && !double.IsNaN(m_std[i]))
						ret[j++] = m_e[i] / m_std[i];
					i++;
				}
				return ret;
			}
		}

		/// <summary>
		/// Get the count of observations in the data, including non-observed ones (<c>NaN</c> values).
		/// </summary>
		public int Count
		{
			get
			{
				return m_n;
			}
		}
		
		/// <summary>
		/// Get the count of actually-observed observations in the data.
		/// </summary>
		public int ObsCount()
		{
			if ( m_e == null )
				return 0;

			int ocount = 0;
			for ( int i = 0; i < m_n; i++ )
			{
				if ( !double.IsNaN(m_e[i]) && !double.IsInfinity(m_std[i]) && !double.IsNaN(m_std[i]))
					ocount++;
			}
			return ocount;
		}

		// DATA
		internal RCStorage		m_A;
		internal double[]		m_std;
		internal double[]		m_e;
		internal bool			m_bA;

		private int				m_n;
	}
}
