/*
 * Combines the final Wiener-Kolmogorov estimator of a selected component with its revision error
 * at a given lag to describe a preliminary estimate: weights, autocovariances, frequency response
 * and filter preparation. Filters and covariance functions are built lazily by init and cached in
 * two tiers: those depending on the selection, reset by clear, and those depending on the lag,
 * reset by pclear. Public members call init first and return 0, a zero complex value or null when
 * no estimators are set or building fails.
 */
using System;
using CylaTec;
using CylaTec.Arima;
using CylaTec.Maths;
using CylaTec.Maths.LinearFilters;

namespace CylaTec.UCArima
{
	/// <summary>
	/// This is some additional information for preliminary WK estimates
	/// </summary>
	public class WKPreliminaryEstimatorProperties
	{
		private InfiniteWKEstimators m_wk;

		private int m_cmp;
		private int m_lag;
		/// <summary>
		/// m_wcmp is the final estimator filter, m_wrev the revision filter built in init.
		/// </summary>
		private RFilter m_wcmp, m_wrev;
		private LinearModel m_stcmp, m_strev;
		private ACGF m_acgfcmp, m_acgfrev;
		private CCGF m_ccgf;
		/// <summary>
		/// Passed to FinalStationaryEstimator and then multiplied into the revision numerator, so
		/// both stationary models are built with the same filter.
		/// </summary>
		private BFilter m_ur = null;
		private bool m_signal = true;

		#region Constructors

		public WKPreliminaryEstimatorProperties() {}

		public WKPreliminaryEstimatorProperties(InfiniteWKEstimators wk)
		{
			m_wk = wk;
		}
		#endregion


		#region Selectors/Properties
		public InfiniteWKEstimators WKEstimators{
			get { return m_wk;}
			set { m_wk = value; clear(); }
		}
		public UCModel Model {
			get { return m_wk.UCModel;}
			set { m_wk.UCModel = value; clear(); }
		}
		public int SelectedComponent {
			get { return m_cmp;}
		}
		public bool IsSignalSelected{
			get { return m_signal; }
		}
		public int Lag{
			get { return m_lag;}
			set{ 
				// Only the lag-dependent objects are rebuilt, and only when the lag actually
				// changes.
				if (m_lag != value) {
					m_lag = value;
					pclear();
				}
			}
		}

		public bool IsValid{
			get { return init();}
		}
		#endregion


		/// <summary>
		/// Selectors
		/// </summary>
		public void Select(int cmp, bool signal){
			if (cmp != m_cmp || signal != m_signal) { m_cmp = cmp; m_signal = signal;clear();}
		}

		public double Weight(int idx)
		{
			if (!init()) return 0;
			// The revision filter is read lag+1 positions back; e.g. lag 0 and idx 3 combine
			// component weight 3 with revision weight 2, subtracted when the signal flag is set,
			// added otherwise.
			if (m_signal)
				return m_wcmp.Weight(idx) - m_wrev.Weight(idx-m_lag-1);
			else
				return m_wcmp.Weight(idx) + m_wrev.Weight(idx-m_lag-1);			
		}
		
		public double StationaryAutoCovariance(int order)
		{
			if (!init()) return 0;
			int lag = m_lag+1;
			// Sum of the two stationary autocovariances, then cross-covariances at order-lag and
			// -order-lag are removed or added according to the signal flag.
			double tau = m_acgfcmp[order]+m_acgfrev[order];
			if (m_signal)
				tau -= (m_ccgf[order-lag] + m_ccgf[-order-lag]);
			else
				tau += (m_ccgf[order-lag] + m_ccgf[-order-lag]);
			return tau;
		}

		/// <summary>
		/// The frequency response T(w)
		/// </summary>		
		public Complex FrequencyResponse(double frequency)
		{
			if (!init()) return Complex.Cart(0,0);
			// The revision response is delayed by e^{i w (lag+1)}; negating it when the signal
			// flag is off turns the subtraction into an addition.
			double lw = frequency*(1+m_lag);
			Complex et = Complex.Cart(Math.Cos(lw),Math.Sin(lw));
			if (!m_signal)
				et = -et;
			return m_wcmp.FrequencyResponse(frequency) - et*m_wrev.FrequencyResponse(frequency);			
		}

		public void Prepare(int from, int to)
		{
			if (init()) {
				m_wcmp.Prepare(from,to);
				// The revision filter is prepared over the same range shifted back by lag+1.
				m_wrev.Prepare(from-m_lag-1,to-m_lag-1);
			}
		}


		public BFilter DifferencingFilter{
			get {
				if (!init()) return null;
				return  m_ur;			
			}
		}

		public CCGF CCGF{
			get {
				if (!init()) return null;
				return  m_ccgf;			
			}
		}

		public ACGF StCmpACGF{
			get {
				if (!init()) return null;
				return  m_acgfcmp;			
			}
		}
		public ACGF CRevACGF{
			get {
				if (!init()) return null;
				return  m_acgfrev;			
			}
		}
		private void clear()
		{
			m_wcmp = null;
			m_stcmp = null;
			m_acgfcmp = null;
			m_ur = null;
			pclear();
		}
		private void pclear()
		{
			m_wrev = null;
			m_strev = null;
			m_acgfrev = null;
			m_ccgf = null;
		}

		private bool init()
		{
			if (m_wk == null) return false;
			// m_ccgf is built last, so a non-null value means every cached object is ready.
			if (m_ccgf != null) return true;
			try
			{
				IArimaModel arma = m_wk.UCModel.Model;
				InfiniteWKEstimator cmpest = m_wk.FinalEstimator(m_cmp,m_signal);
				// After pclear or a failed revision build, the component objects survive and only
				// the revision part is rebuilt.
				if (m_wcmp == null) 
				{
					m_wcmp = cmpest.Filter;
					m_ur = new BFilter(0);
					m_stcmp = m_wk.FinalStationaryEstimator(m_cmp,m_signal,m_ur);
					m_acgfcmp = m_stcmp.ACGF;
				}
				if (m_wrev == null) 
				{
					LinearModel rev = m_wk.RevisionError(m_cmp,m_lag);
					RFFilter revfilt = ((RFilter) rev.Filter).RFFilter;
					m_wrev = new RFilter(
						(FFilter)revfilt.Numerator * arma.AR,arma.MA,(FFilter)revfilt.Denominator);
					RFilter stev = new RFilter(m_ur*(FFilter)revfilt.Numerator,new BFilter(0),(FFilter)revfilt.Denominator);
					m_strev = new LinearModel(stev,rev.InnovationVariance);
					m_acgfrev = m_strev.ACGF;
					// Cross-covariance of the stationary revision model with the stationary
					// component estimator.
					m_ccgf = new CCGF(m_strev,m_stcmp);
				}
				return true;
			}
			catch (BaseException)
			{
				// A BaseException from the estimators leaves the object invalid instead of
				// propagating.
				return false;
			}
		}
	}

}
