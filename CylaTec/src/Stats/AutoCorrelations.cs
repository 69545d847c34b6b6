using System;
using System.Collections.Generic;
using System.Linq;
using CylaTec.DStats;
using CylaTec.Data;

namespace CylaTec.Stats
{
	/// <summary>
	/// A class that will calculate simple auto-correlations. This class will allow you to calculate
	/// auto-correlation coefficients for the given data.
	/// </summary>
	/// <remarks>
	/// <para>
	/// This class relies on the following assumptions is made that the data set is stationary.
	/// </para>
	/// </remarks>
	public class AutoCorrelations
		: BasicStatistics
	{
		/// <summary>
		/// Lag counts are rounded up to multiples of this step so that small increases in the
		/// requested lag do not force a recalculation.
		/// </summary>
		static int g_atom = 4;
		double[] m_auto, m_pauto, m_pc;
		bool m_bmean;
		int m_kmax;

		/// <summary>
		/// Constructor. Takes a series of observations.
		/// </summary>
		/// <param name="data">
		/// The set of values to use for the calculations. This must be stationary
		/// and indexed by time.
		/// </param>
		public AutoCorrelations(double[] data)
			: base(data)
		{
			InitStats();
		}
		/// <summary>
		/// Constructor. Takes a series of observations.
		/// </summary>
		/// <param name="data">
		/// The set of values to use for the calculations. This must be stationary
		/// and indexed by time.
		/// </param>
		public AutoCorrelations(IDataSet data)
			: base(data)
		{
			InitStats();
		}

		///<summary>
		///Initialises the data to use for this set of statistics.
		///This will recalculate all non-zero lag auto correlations.
		///</summary>
		///<param name="data"></param>
		public override void Init(IDataSet data)
		{
			base.Init(data);
			// New data invalidates the cached AC, PAC and coefficient arrays; they are rebuilt
			// lazily on the next access.
			m_auto = null;
			m_pauto = null;
			m_pc = null;
		}
		/// <summary>
		/// Determines whether the mean should be added to make the AC curves start at zero.
		/// </summary>
		/// <remarks>
		/// Different standards that come from different fields will have different ways of
		/// calculating a list of Auto Correlation. Some require that the mean be subtracted
		/// from each series of values, while others do not require this operation.
		/// </remarks>
		public bool IsCorrectedForMean
		{
			get { return m_bmean; }
			set { 
				// Changing the mean correction changes every AC value, so all the caches are
				// dropped.
				m_bmean = value;
				m_auto = null;
				m_pauto = null;
				m_pc = null;
			}
		}
		/// <summary>
		/// Sets the maximum number of AC lags to compute.
		/// </summary>
		public int KMax {
			get { return m_kmax; }
			// The stored value is rounded up by NextK and may end up different from the value
			// assigned.
			set { m_kmax = NextK(value); }
		}

		/// <summary>
		/// This gets the auto-correlation (AC) for a particular order. In effect this calculates the
		/// correlation coefficient between the dependant variable at time t and the independant varaible
		/// from time t-<paramref name="order"/>.
		/// </summary>
		/// <param name="order">The order (lag) at which the auto correlation is to be calculated</param>
		/// <returns>The auto-correlation value of that order.</returns>
		public double AutoCorrelation(int order)
		{
			if (order == 0) return 1.0;
			// Asking for a lag beyond KMax raises KMax and recomputes the whole AC array.
			checkac(order);
			// m_auto holds lags 1 to KMax at indices 0 to KMax-1.
			return m_auto[order-1];
		}
		/// <summary>
		/// The partial auto-correlation (AC) for a particular order.
		/// </summary>
		/// <param name="order">The order at which the PAC is required.</param>
		/// <returns>The partial auto-correlation value of that order.</returns>
		public double PartialAutoCorrelation(int order)
		{
			if (order == 0) return 1.0;
			checkpac(order);
			return m_pauto[order-1];
		}
		/// <summary>
		/// The set of all auto correlations from 1 to <see cref="KMax"/>.
		/// </summary>
		public double[] AC { get {
			// The AC array may be longer than KMax after an earlier larger request, so only the
			// first KMax entries are copied.
			checkac(m_kmax);
			double[] ac = new double[m_kmax];
			Array.Copy(m_auto, ac, m_kmax);
			return ac;
		} }
		/// <summary>
		/// The set of all partial auto correlations from 1 to <see cref="KMax"/>.
		/// </summary>
		public double[] PAC { get {
			checkpac(m_kmax);
			double[] ac = new double[m_kmax];
			Array.Copy(m_pauto, ac, m_kmax);
			return ac;
		} }
		/// <summary>
		/// Gets the set of PAC coefficient which is an indication of the auto-correlation
		/// regression indexed by which <see cref="PartialAutoCorrelation">PAC</see> is the square. This 
		/// parameter will usually not be required.
		/// </summary>
		public double[] PACCoefficients { get {
			checkpac(m_kmax);
			// Returns the internal array itself, not a copy.
			return m_pc;
		} }

		/// <summary>
		/// Returns the Durbin Watson statistic Sum^n ( (ut - u(t-1) )^2 ) / Sum^n ( ut^2 ) that simply
		/// determines a test for whether there is a u(t-1) factor involved.
		/// </summary>
		public double DurbinWatson
		{
			get
			{
				double ret = 0.0;
				int lim = m_data.Length;
				// NOTE: This starts at index 1
				for (int i = 1; i < lim; i++)
				{
					double xt = m_data[i];
					double xt1 = m_data[i - 1];
					if (!double.IsNaN(xt) && !double.IsNaN(xt1))
					{
						ret += (xt-xt1)*(xt-xt1);
					}
				}
				// The denominator SumSquare comes from the base statistics; NaN neighbours are
				// skipped in the numerator only.
				return ret / SumSquare;
			}
		}

		private void checkac(int order)
		{
			if (order == 0) return;
			if (m_auto == null || m_auto.Length < order)
			{
				// The cache is rebuilt for at least the requested order, rounded up to the next
				// step.
				if (m_kmax < order)
					m_kmax = NextK(order);
				CalcAutoCorrelations();
			}
		}
		private void checkpac(int order)
		{
			if (order == 0) return;
			if (m_pauto == null || m_pauto.Length < order)
			{
				// PAC is derived from AC, so the AC values must cover the order before PAC is
				// computed.
				checkac(order);
				CalcPartialAutoCorrelations();
			}
		}
		/// <summary>
		/// Finds k as a multiple of the class variable (<c>g_atom</c>).
		/// </summary>
		/// <param name="k"></param>
		/// <returns></returns>
		public int NextK(int k)
		{
			// Find the current smallest
			if (k <= 1) k = g_atom;
			// Rounds up to a multiple of g_atom: k = 5 gives ((5-1)/4 + 1) * 4 = 8, and k = 8
			// stays 8.
			int ret = ((k-1) / g_atom);
			ret = (ret + 1)* g_atom;
			// Caps the lag at three quarters of the data length; with 10 points, a request of 12
			// becomes 7.
			int nmax = (m_data.Length*3)/4; // 75% Max
			if (ret > nmax)
				ret = nmax;
			return ret;
		}

		// Functions
		protected void Recalc()
		{
			CalcAutoCorrelations();
			CalcPartialAutoCorrelations();
		}
		protected void CalcAutoCorrelations()
		{
			m_auto = new double[m_kmax];
			if (m_bmean)
			{
				// We need to remove the mean from each variable.
				double[] vars = new double[m_data.Length];
				m_data.CopyTo(vars, 0);
				int lim = m_data.Length;
				int count = 0;
				for (int i = 0; i < lim; i++)
				{
					if (!Double.IsNaN(vars[i])) count++;
				}
				// The mean is m_sx divided by the number of non-missing entries, and NaN entries
				// are left as NaN in the copy.
				double mean = m_sx / count;
				for (int i = 0; i < lim; i++)
				{
					if (!Double.IsNaN(vars[i]))
					{
						vars[i] -= mean;
					}
				}
				m_auto = CalcAC(m_kmax, vars);
			}
			else
				m_auto = CalcAC(m_kmax, m_data);
		}
		protected void CalcPartialAutoCorrelations()
		{
			m_pc = new double[m_auto.Length];
			m_pauto = CalcPAC(m_auto, m_pc);
		}

		private static double Cov(double[] x, double[] y, int t)
		{
			if (t < 0)
				return Cov(y, x, -t);
			double ret = 0.0;
			int lim = x.Length;
			for (int i = t; i < lim; i++)
			{
				double valX = x[i - t];
				double valY = y[i];
				if (!Double.IsNaN(valX) && !Double.IsNaN(valY))
				{
					ret += x[i - t] * y[i];
				}
			}
			// Divides by the full length rather than the number of summed pairs, which is the
			// biased estimator, and NaN pairs still count in the divisor.
			return ret / lim;
		}

		/// <summary>
		/// Calculates the covariance for the k-tuple measure which starts at sx and ends at sx + n.
		/// Ndata will be the denominator of that sum.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="sx"></param>
		/// <param name="y"></param>
		/// <param name="sy"></param>
		/// <param name="n"></param>
		/// <param name="ndata"></param>
		/// <returns></returns>
		public static double CalcCov( double[] x, int sx, double[] y, int sy, int n, int ndata)
		{
			double cov = 0.0;
			for (int t = 0; t < n; t++)
			{
				double vx = x[t + sx];
				double vy = y[t + sy];
				if (!Double.IsNaN(vx) && !Double.IsNaN(vy))
				{
					cov += vx * vy;
				}
			}
			return cov / ndata;
		}
		/// <summary>
		/// Calculates the variance of the data starting from sx for n items.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="sx"></param>
		/// <param name="n"></param>
		/// <returns></returns>
		public static double CalcVar( double[] x, int sx, int n)
		{
			double var = 0.0;
			for (int t = 0; t < n; t++)
			{
				double vx = x[t + sx];
				if (!Double.IsNaN(vx))
				{
					var += vx * vx;
				}
			}
			return var / n;
		}

		/// <summary>
		/// Calculates the covariance between the dependant and the independant time:
		/// E(x_t x_t-k).
		/// </summary>
		/// <param name="k"></param>
		/// <param name="data"></param>
		/// <returns></returns>
		public static double Cov(int k, double[] data)
		{
			return Cov(data, data, k);
		}

		/// <summary>
		/// Calculates the auto correlation array for the given data.
		/// </summary>
		/// <param name="k">The maximal lag which to calculate. Must be less than the number of
		/// items in the <paramref name="data"/> array.</param>
		/// <param name="data">The set of data points in time-order which form a stationary data set.</param>
		/// <returns>An array of lenght <paramref name="k"/>.</returns>
		public static double[] CalcAC(int k, double[] data)
		{
			double[] ret = new double[k];
			// The lag-0 covariance acts as the variance; an all-zero series makes every ratio NaN.
			double var = Cov(0, data);
			for (int i = 0; i < k ; i++)
			{
				ret[i] = Cov(i+1, data) / var;
			}
			return ret;
		}

		/// <summary>
		/// Calculates the partial auto correlations for the given data.
		/// </summary>
		/// <param name="ac"></param>
		/// <returns></returns>
		public static double[] CalcPAC(double[] ac)
		{
			double[] coeff = new double[ac.Length];
			return CalcPAC(ac, coeff);
		}

		/// <summary>
		/// Calculates the partial auto correlations for the given data.
		/// </summary>
		/// <param name="ac">Array of autocorrelations.</param>
		/// <param name="coeff">Receives the PAC coefficients.</param>
		/// <returns>The array of partial autocorrelations.</returns>
		public static double[] CalcPAC(double[] ac, double[] coeff)
		{
			// a_11 = r_1 (from regression coefficients).
			// r_1 = beta * r0 + epsi
			// Partial auto correlations correspond to the coefficients of these
			// regressions
			int lim = ac.Length;
			double[] pacs = new double[lim];
			double[] coeffLess1 = new double[lim];
			// The first PAC equals the first AC.
			pacs[0] = coeff[0] = ac[0];
			for (int k = 2; k <= lim; k++)
			{
				double num = 0.0, den = 0.0;
				for (int j = 1; j <= k-1; j++)
				{
					double phikjlocal = coeff[j-1];
					num += ac[k-j-1] * phikjlocal;
					den += ac[j-1] * phikjlocal;
				}
				// Durbin-Levinson step: phi_kk = (r_k - sum phi_{k-1,j} r_{k-j}) / (1 - sum
				// phi_{k-1,j} r_j).
				pacs[k-1] = coeff[k-1] = (ac[k-1]-num)/(1-den);

				// Set local array to proper values.
				for (int j = 0; j < k; j++)
				{
					// Snapshots the previous coefficients before the in-place update overwrites
					// them.
					coeffLess1[j] = coeff[j];
				}

				for (int j = 1; j <= k-1; j++)
				{
					// phi_{k,j} = phi_{k-1,j} - phi_kk * phi_{k-1,k-j}.
					coeff[j-1] = coeffLess1[j-1] - coeffLess1[k-1]* coeffLess1[k-j-1];
				}
			}
			return pacs;
		}
	}
}
