using System;
using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Ssf
{
	/// <summary>
	/// This structure holds all results of a smoothing.
	/// </summary>
	public class SmoothingResults
	{
		#region internal members
		// number of the system components
		private int							m_r;
		// # of observations
		private int							m_n;
		// optional storage of smoothed values
		private RCStorage					m_a;
		// optional storage of variances
		private MatrixStorage				m_P;
		// observation/error
		private double[]					m_c;
		// observation variances
		private double[]					m_cvar;
		// flags
		private bool						m_bP;
		/// <summary>
		/// Smoothed states are stored by default and variances are not.
		/// </summary>
		private bool						m_bA = true;
		#endregion
		#region Constructors
		/// <summary>
		/// default constructor
		/// <code>
		/// SmoothingResults results = new SmoothingResults();
		/// </code>
		/// It inistialises the class with variance storage off and smoothed states storage on.
		/// </summary>
		public SmoothingResults()
		{
		}

		/// <summary>
		/// parameterized constructor (controlling) to switch on/off storage
		/// </summary>
		/// <param name="hasData">true to enable storage of the smoothed states</param>
		/// <param name="hasVar">true to enable storage of the variances</param>
		public SmoothingResults(bool hasData, bool hasVar)
		{
			m_bA = hasData;
			m_bP = hasVar;
		}
		#endregion
		#region properties
		/// <summary>
		/// returns set of smoothations
		/// </summary>
		public double[] Smoothations
		{
			get
			{
				return m_c;
			}
		}

		/// <summary>
		/// returns variance of smoothations
		/// </summary>
		public double[] SmoothationsVariance
		{
			get
			{
				return m_cvar;
			}
		}

		/// <summary>
		/// returns smoothed states
		/// </summary>
		public RCStorage SmoothedStates
		{
			get
			{
				return m_a;
			}
		}

		/// <summary>
		/// returns numbers of system components
		/// </summary>
		public int ComponentsCount
		{
			get
			{
				return m_r;
			}
		}

		/// <summary>
		/// enables or disables the internal storage of the smoothed states
		/// </summary>
		public bool SaveA
		{
			set
			{
				m_bA = value;
				// Changing a storage flag drops existing storage. Prepare must run again before
				// Save.
				Clear();
			}
			get
			{
				return m_bA;
			}
		}

		/// <summary>
		/// enables or disables the internal storage of the variance
		/// </summary>
		public bool SaveP
		{
			set
			{
				m_bP = value;
				Clear();
			}
			get
			{
				return m_bP;
			}
		}
		#endregion
		#region methods
		/// <summary>
		/// extracts ith smoothed state
		/// </summary>
		/// <param name="idx">index of smoothed state</param>
		/// <returns>vector of 'observations' for ith component</returns>
		public double[] Component(int idx)
		{
			// Returns null when state storage is off or not yet prepared.
			if (m_a == null)
			{
				return null;
			}
			double[] c = new double[m_n];
			for (int i=0;i<m_n;i++)
			{
				// Reads element idx of each stored state vector. idx must be below
				// ComponentsCount.
				c[i] = m_a.RC(i)[idx];
			}
			return c;
		}
		/// <summary>
		/// extracts the standard deviation of a smoothed ith state
		/// </summary>
		/// <param name="idx">index of a state</param>
		/// <returns>vector of standard deviations for ith component</returns>
		public double[] ComponentStdev(int idx)
		{
			if (m_P == null)
			{
				return null;
			}
			double[] c = new double[m_n];
			for (int i=0;i<m_n;i++)
			{
				// Square root of the diagonal. A negative variance from rounding gives NaN.
				c[i] = System.Math.Sqrt(m_P.Matrix(i)[idx, idx]);
			}
			return c;
		}
		/// <summary>
		/// extracts the variance of a smoothed ith state
		/// </summary>
		/// <param name="idx">index of a state</param>
		/// <returns>vector of variances for ith component</returns>
		public double[] ComponentVar(int idx)
		{
			if (m_P == null)
			{
				return null;
			}
			double[] c = new double[m_n];
			for (int i=0;i<m_n;i++)
			{
				c[i] = m_P.Matrix(i)[idx, idx];
			}
			return c;
		}
		/// <summary>
		/// extracts a covariance matrix element of a smoothed state
		/// </summary>
		/// <param name="i">row index</param>
		/// <param name="j">column index</param>
		/// <returns>Cov(a[i],a[j])</returns>
		public double[] ComponentCovar(int i, int j)
		{
			if (m_P == null)
			{
				return null;
			}
			double[] c = new double[m_n];
			for (int t=0;t<m_n;t++)
			{
				c[t] = m_P.Matrix(t)[i, j];
			}
			return c;
		}
		/// <summary>
		/// gets ith smoothed state
		/// </summary>
		/// <param name="idx">index into storage</param>
		/// <returns>ith state</returns>
		public RC A(int idx)
		{
			// No null check, unlike Component. This throws when states are not stored.
			return m_a.RC(idx);
		}
		/// <summary>
		/// returns covariance matrix associated with ith state
		/// </summary>
		/// <param name="idx">index into storage matrix</param>
		/// <returns>submatrix (ith submatrix of P)</returns>
		public SubMatrix P(int idx)
		{
			return m_P.Matrix(idx);
		}
		/// <summary>
		/// Extracts an smoothed function of the component weighted by Z
		/// </summary>
		/// <param name="idx">index into storage arrays</param>
		/// <param name="z">vector of length R.</param>
		/// <returns>sum z[j]*smoothedstate[i][j]; j=1,R.</returns>
		public double ZComponent(int idx, RC z)
		{
			return m_a.RC(idx).Dot(z);
		}
		/// <summary>
		/// returns variance of aggregating component
		/// </summary>
		/// <param name="idx">index into internal storage</param>
		/// <param name="z">weight vector</param>
		/// <returns>variance of aggregating component</returns>
		public double ZVariance(int idx, RC z)
		{
			return SymmetricMatrix.QuadraticForm( m_P.Matrix(idx), z );
		}
		/// <summary>
		/// returns a variance of the aggregating component (weighted with z) at all time points
		/// </summary>
		/// <param name="z">weight vector of length ComponentsCount</param>
		/// <returns>a variance vector. Null is returned if condition on Z is not satisfied or if array is not available</returns>
		public double[] ZVariance(RC z)
		{
			// A z whose only nonzero element is 1 reuses the single-component path. Other
			// weights take the full weighted path below.
			int nz = check(z);
			if (nz >= 0 && z[nz] == 1)
			{
				return ComponentVar(nz);
			}
			if (m_P == null)
			{
				return null;
			}
			// A z whose length differs from the state dimension gives null, not an exception.
			if (m_r != z.Length)
			{
				return null;
			}

			double[] zvar = new double[m_n];
			for (int i=0;i<m_n;i++)
			{
				zvar[i] = SymmetricMatrix.QuadraticForm(m_P.Matrix(i), z);
			}
			return zvar;
		}
		/// <summary>
		/// Extracts an smoothed function of the component weighted by Z
		/// </summary>
		/// <param name="z">vector of length R.</param>
		/// <returns>sum z[j]*smoothedstate[i][j]; j=1,R.</returns>
		public double[] ZComponent(RC z)
		{
			// Same shortcut as ZVariance: a single nonzero weight of 1 returns the raw component.
			// Other weights take the full weighted path below.
			int nz = check(z);
			if (nz >= 0 && z[nz] == 1)
			{
				return Component(nz);
			}
			if (m_a == null)
			{
				return null;
			}
			if (m_r != z.Length)
			{
				return null;
			}
			double[] zcmp = new double[m_n];
			for (int i=0;i<m_n;i++)
			{
				zcmp[i] = m_a.RC(i).Dot(z);
			}
			return zcmp;
		}
		/// <summary>
		/// checks whether z is trivial zero one row vector if yes returns its nonzeros index
		/// </summary>
		/// <param name="z"></param>
		/// <returns>index of the single non-zero element of z, or -1 if there is none or more than one</returns>
		private int check(RC z)
		{
			int nz = -1;

			for (int i=0;i<z.Length;i++)
			{
				// An all-zero z returns -1, so the full weighted path runs and gives zeros.
				if (z[i] != 0)
				{
					if (nz != -1)
					{
						return -1;
					}
					nz = i;
				}
			}
				
			return nz;
		}
		/// <summary>
		/// saves smoothations to an appropriate storage
		/// </summary>
		/// <param name="pos">position in array</param>
		/// <param name="a">vector of smoothations</param>
		/// <param name="p">error matrix</param>
		/// <param name="c">observed error</param>
		/// <param name="cvar">variance of the observed error</param>
		public void Save(int pos, RC a, Matrix p, double c, double cvar)
		{
			if (m_bA)
			{
				// Save needs Prepare first, because m_c and m_cvar are allocated there. pos must
				// be below n.
				m_a.Save(pos, a);
			}
			// A null covariance matrix is allowed and just skips variance storage for that
			// position.
			if (m_bP && p != null)
			{
				m_P.Save(pos, p);
			}
			m_c[pos] = c;
			m_cvar[pos] = cvar;
		}
		/// <summary>
		/// prepares internal storage
		/// </summary>
		/// <param name="n">size of the observations</param>
		/// <param name="r">dimension of state vector</param>
		public void Prepare(int n, int r)
		{
			m_n = n;
			m_r = r;
			// Drops the old storage first, so a flag switched off leaves null and not stale data.
			Clear();
			if (m_bA)
			{
				m_a = new RCStorage(m_r, m_n);
			}
			if (m_bP)
			{
				m_P = new MatrixStorage(m_r, m_n);
			}
			// Observation errors are always stored, whatever the flags.
			m_c = new double[n];
			m_cvar = new double[n];
		}
		/// <summary>
		/// clears all internal storage
		/// </summary>
		public void Clear()
		{
			// Clears only state and variance storage. m_c and m_cvar are kept.
			m_a = null;
			m_P = null;
		}
		#endregion
	}
}
