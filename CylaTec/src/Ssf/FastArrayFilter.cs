using System;
using CylaTec.Data;

namespace CylaTec.Ssf
{
	/// <summary>
	/// Filter for SSF using fast array initialization
	/// </summary>
	public class FastArrayFilter<F> where F : ISsf
	{
		int m_pos; // position
		int m_end; // end position
		int m_dim; // state dimension
		int m_ndiffuse;
		bool m_steady; // steady state
		FastArrayState m_state; // Kalman filter state
		IFastArrayInitializer<F> m_initializer;
		readonly UMatrix m_matrix = new UMatrix();
		F m_ssf;
		ISsfData m_data;
		double m_epsilon; // filter options

		/// <summary>
		/// Constructor.
		/// </summary>
		public FastArrayFilter()
		{
		}

		/// <summary>
		/// Gets or sets the initializer.
		/// </summary>
		/// <value>The initializer.</value>
		public IFastArrayInitializer<F> Initializer
		{
			get { return m_initializer; }
			set { m_initializer = value; }
		}

		/// <summary>
		/// Gets or sets the ssf.
		/// </summary>
		/// <value>The SSF.</value>
		public F Ssf
		{
			get { return m_ssf; }
			set { m_ssf = value; }
		}

		/// <summary>
		/// Processes the specified data.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="rslts">The RSLTS.</param>
		/// <returns></returns>
		public bool Process(ISsfData data, IFastArrayFilteringResults rslts)
		{
			if (m_ssf == null) return false;
			m_data = data;
			m_dim = m_ssf.StateDim;
			m_pos = 0;
			m_end = m_data.Count;
			// Initialization may move m_pos past the diffuse periods, so the loop starts at the
			// returned count.
			if (!Initialize(rslts))
				return false;

			if (rslts != null)
				rslts.Prepare(m_ssf, data);

			if (m_pos < m_end)
			{
				do
				{
					// The innovation uses the variance R from the previous triangularization, so
					// UpdateE must precede PreArray and the rotation.
					UpdateE();

					if (rslts != null)
						rslts.Save(m_pos,m_state);

					UpdateA();
					// m_steady is never set to true in the code shown, so the array update runs on
					// every step.
					if (!m_steady)
					{
						PreArray();

						if (!m_matrix.Triangularize())
							return false;
					} 
				} while (++m_pos < m_end);
			}
			if (rslts != null)
				rslts.Close();
			return true;
		}

		/// <summary>
		/// Gets the state.
		/// </summary>
		/// <value>The state.</value>
		public FastArrayState State { get { return m_state; } }

		#region private stuff
		bool Initialize(IFastArrayFilteringResults rslts)
		{
			m_state = new FastArrayState(m_dim, m_data.HasData);

			if (m_initializer != null)
				m_ndiffuse = m_initializer.Initialize(m_ssf, m_data, m_state, rslts);
			else
			{
				// The default initializer is used when none is set; a negative diffuse count fails
				// the whole process.
				IFastArrayInitializer<ISsf> initializer = new FastInitializer();
				// looks funny, but FastInitializer does not depend
				// on correct type - static initialization.
				m_ndiffuse = initializer.Initialize(m_ssf, m_data, m_state, rslts);
			}
			if (m_ndiffuse < 0) return false;

			// K and L alias the state buffers, so each rotation updates the state in place.
			m_matrix.K = m_state.K.Data;
			m_matrix.L = m_state.L.Data;
			m_pos = m_ndiffuse; // non diffuse starting position
			m_matrix.R = m_state.r;
			return true;
		}

		void PreArray()
		{
			RC c = new RC(m_matrix.L);
			m_matrix.Z = m_ssf.ZX(m_pos, c);
			m_ssf.TX(m_pos, c);
		}
		void UpdateE()
		{
			// calc e
			double y = m_data[m_pos];
			m_state.e = y - m_ssf.ZX(m_pos, m_state.A);
			m_state.r = m_matrix.R;
		}
		void UpdateA()
		{
			m_ssf.TX(m_pos, m_state.A);
			// The state moves by the gain times e/r, so r must be nonzero.
			double delta = m_state.e / m_state.r;
			m_state.A.AddAY(delta, m_state.K);
		}
		void checksteady()
		{
			m_steady = false;
			for (int i = 0; i < m_dim; ++i)
			{
				if (System.Math.Abs(m_matrix.L[i]) > m_epsilon) return;
			}
			m_steady = true;
		}

		#endregion //private stuff
	}
}
