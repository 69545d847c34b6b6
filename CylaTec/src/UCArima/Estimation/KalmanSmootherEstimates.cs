/*
 * Splits a series into unobserved components with a Kalman smoother run over a state-space form of
 * the UC model, and forecasts the series and each component. Changing the model, the data, the
 * mean-correction flag or the scale factor, or raising the forecast count, empties every cached
 * result through Clear. Each getter that finds its cache empty runs Calc. Calc picks the plain
 * form or the with-mean form, pads the data with NaN for the forecast horizon, and stores smoothed
 * values and standard deviations scaled by Ser. Z gives each component's state loading, and the
 * noise forecast deviations are derived from it.
 */
using Ssf = CylaTec.Ssf;
using Arima = CylaTec.Arima;
using Data = CylaTec.Data ;
using Maths = CylaTec.Maths ;


namespace CylaTec.UCArima.Estimation
{
	/// <summary>
	/// A class for estimates of components based on Kalman Smoother.
	/// </summary>
	public class KalmanSmootherEstimates : IMMSEEstimates
	{
		/// <summary>
		/// UCModel
		/// </summary>
		public UCModel UCModel {
			get {
				return m_ucm ;
			}
			set {
				// The model is cloned, so later edits to the caller's object do not reach the
				// cached results.
				m_ucm = (UCModel)value.Clone() ;
				Clear() ;
			}
		}
		/// <summary>
		/// mean correction
		/// </summary>
		public bool MeanCorrection {
			get {
				return m_meancorrection ;
			}
			set {
				if(value != m_meancorrection)
				{
					m_meancorrection = value ;
					Clear() ;
				}
			}
		}
		/// <summary>
		/// Data
		/// </summary>
		public double[] Data {
			get {
				return m_data ;
			}
			set {
				m_data = (double[])value.Clone() ;
				Clear() ;
			}
		}

		/// <summary>
		/// Ser
		/// </summary>
		public double Ser { 
			get {
				return m_ser ;
			}
			set {
				// Only a real change drops the cache, so setting the same factor again costs no
				// recomputation.
				if(value != m_ser)
				{
					m_ser = value ;
					Clear() ;
				}
			}
		}

		/// <summary>
		/// Estimates
		/// </summary>
		/// <param name="cmp">component</param>
		/// <param name="signal">signal/noise</param>
		/// <returns>estimates</returns>
		public double[] Estimates(int cmp , bool signal)
		{
			if(m_cmp == null)
				Calc() ;
			// Null results come from a missing model or data, a failed smoothing, or a component
			// that is null in the model.
			if(m_cmp == null || m_cmp[cmp] == null)
				return null ;
			// The smoothed arrays also hold the forecast horizon after the data, so only the first
			// m_data.Length points are copied. With 10 observations and 3 forecasts the arrays
			// have 13 entries.
			double[] cmpi = new double[m_data.Length];
			if(signal)
			{
				for(int i = 0 ; i < cmpi.Length ; i++)
					cmpi[i] = m_cmp[cmp][i] ;
			}
			else
			{
				for(int i = 0 ; i < cmpi.Length ; i++)
					cmpi[i] = m_data[i] - m_cmp[cmp][i];
			}
			return cmpi ;
		}

		/// <summary>
		/// Stdev of Estimates
		/// </summary>
		/// <param name="cmp">component</param>
		/// <returns>estimates</returns>
		public double[] StdevEstimates(int cmp)
		{
			if(m_ecmp == null)
				Calc() ;
			if(m_ecmp == null || m_ecmp[cmp] == null)
				return null ;
			int n = m_data.Length ;
			double[] cmpi = new double[n];
			for(int i = 0 ; i < n; i++)
				cmpi[i] = m_ecmp[cmp][i]  ;
			
			return cmpi ;
		}
		/// <summary>
		/// Smoothing results
		/// </summary>
		public Ssf.SmoothingResults SmoothingResults {
			get {
				if(m_srslts == null)
					Calc() ;
				return m_srslts ;
			}
		}
		/// <summary>
		/// ForecastsCount
		/// </summary>
		public int ForecastsCount {
			get {
				return m_nf ;
			}
			set {
				// Only growth clears the cache, because the cached arrays already cover the old
				// horizon, and a smaller count just reads fewer of them.
				if(value > m_nf)
				{
					Clear() ;
				}
				m_nf = value ;
			}
		}
		/// <summary>
		/// Forecasts
		/// </summary>
		/// <param name="cmp">component</param>
		/// <param name="signal">signal/noise</param>
		/// <returns>forecasts</returns>
		public double[] Forecasts(int cmp , bool signal)
		{
			if(m_nf <= 0)
				return null ;
			if(m_cmp == null)
				Calc() ;
			if(m_cmp == null || m_cmp[cmp] == null)
				return null ;
			double[] cmpi = new double[m_nf];
			if(signal)
			{
				for(int i = 0 ; i < m_nf ; i++)
					cmpi[i] = m_cmp[cmp][i + m_data.Length] ;
			}
			else
			{
				for(int i = 0 ; i < m_nf ; i++)
					cmpi[i] = m_fcast[i] - m_cmp[cmp][i + m_data.Length];
			}
			return cmpi ;
		}

		/// <summary>
		/// Stdev of Forecasts
		/// </summary>
		/// <param name="cmp">component</param>
		/// <param name="signal">signal/noise</param>
		/// <returns>forecasts</returns>
		public double[] StdevForecasts(int cmp , bool signal)
		{
			if(m_nf <= 0)
				return null ;
			if(m_cmp == null)
				Calc() ;
			if(m_ecmp == null || m_ecmp[cmp] == null)
				return null ;
			if(signal)
			{
				double[] cmpi = new double[m_nf];
				for(int i = 0 ; i < m_nf ; i++)
					cmpi[i] = m_ecmp[cmp][i + m_data.Length] ;
				return cmpi ;
			}
			// For noise, the stored m_efn values are used rather than a difference of deviations,
			// because they come from the variance of the combined loading (all minus component).
			return m_efn[cmp] ;
		}
		/// <summary>
		/// Forecasts of series
		/// </summary>
		public double[] SeriesForecasts {
			get {
				if(m_cmp == null)
					Calc() ;
				return m_fcast ;
			}
		}
		
		/// <summary>
		/// Stedev Forecasts of series
		/// </summary>
		public double[] SeriesStdevForecasts {
			get {
				if(m_cmp == null)
					Calc() ;
				return m_efcast ;
			}
		}

		/// <summary>
		/// Z vector for a given comp
		/// </summary>
		/// <param name="cmp">number of comp</param>
		/// <param name="z">On output contains Z vector</param>
		/// <returns>success</returns>
		public bool Z(int cmp , Data.RC z)
		{
			if(m_ssf == null)
				Calc() ;
			if(m_ssf == null)
				return false ;
			// The caller supplies z sized to the state dimension, and it is zeroed so only this
			// component's positions are set.
			z.Set(0.0) ;
			// In the with-mean form the trend (component 0) fills the first m_tlength states and
			// is loaded through m_zt, and the later components start after it.
			if(m_meancorrection)
			{
				if(m_zt == null)
					CalcZT() ;
				if(cmp == 0)
				{
					for(int i = 0 ; i < m_zt.Length ; i++)
						z[i] = m_zt[i] ;
					return true ;
				}
				else
				{
					if(UCModel.Component(cmp).IsNull)
						return false ;
					// Each non-null component before cmp takes max(AR count, MA count + 1) states.
					// With a trend block of 5 and component 1 having AR 2 and MA 1, component 2
					// starts at 5 + 2 = 7.
					int i = m_tlength ;
					int j ;
					for(j = 1 ; j < cmp ; j++)
					{
						Arima.IArimaModel cmpm = m_ucm.Component(j) ;
						if(!cmpm.IsNull)
						{
							i += System.Math.Max(cmpm.ARCount , cmpm.MACount + 1) ;
						}
					}
					z[i] = 1.0 ;
					return true ;
				}
			}
			else
			{
				if(UCModel.Component(cmp).IsNull)
					return false ;
				int i = 0 ;
				int j ;
				for(j = 0 ; j < cmp ; j++)
				{
					Arima.IArimaModel cmpm = m_ucm.Component(j) ;
					if(!cmpm.IsNull)
					{
						i += System.Math.Max(cmpm.ARCount , cmpm.MACount + 1) ;
					}
				}
				z[i] = 1.0 ;
				return true ;
			}
		}

		/// <summary>
		/// Ssf
		/// </summary>
		public Ssf.ISsf Ssf {
			get {
				if(m_ssf == null)
					Calc() ;
				return m_ssf ;
			}
		}

		private void Clear()
		{
			m_ssf = null ;
			m_srslts = null ;
			m_cmp = null ;
			m_ecmp = null ;
			m_efn = null ;
			m_fcast = null ;
			m_efcast = null ;
			m_zt = null ;
			// A length of 1 matches the single-entry m_zt that CalcZT builds for a null trend.
			m_tlength = 1 ;
		}

		private void CalcWithoutMean()
		{
			int i , j , k ;
			int n = m_ucm.ComponentsCount ;
			Ssf.Impl.SsfUCArima ssf = new Ssf.Impl.SsfUCArima(m_ucm) ;
			m_srslts = new Ssf.SmoothingResults() ;
			// Saving covariances and computing variances both come before Process, and the stdev
			// and ZVariance reads below depend on them.
			m_srslts.SaveP = true ;
			Ssf.Smoother smoother = new Ssf.Smoother() ;
			// Padding the horizon with NaN makes the smoother treat those points as missing, so
			// their smoothed values serve as forecasts.
			double[] data = new double[m_data.Length + m_nf] ;
			System.Array.Copy(m_data , data , m_data.Length) ;
			for(i = m_data.Length ; i < data.Length ; i++)
				data[i] = double.NaN ;
			Ssf.SsfData sdata = new Ssf.SsfData(data , null) ;
			
			smoother.CalcVar = true ;
			smoother.Ssf = ssf ;
			// m_ssf is set before smoothing, so the Z calls below find it non-null and do not run
			// Calc again.
			m_ssf = ssf ;
			if(smoother.Process(sdata , m_srslts))
			{
				m_cmp = new double[n][] ;
				m_ecmp = new double[n][] ;
				for(i = 0 ; i < n ; i++)
				{
					if(!m_ucm.Component(i).IsNull)
					{
						// CmpPos maps a model component to the state index the smoother reports it
						// under.
						k = ssf.CmpPos(i) ;
						m_cmp[i] = m_srslts.Component(k) ;
						m_ecmp[i] = m_srslts.ComponentStdev(k) ;
						for(j = 0 ; j < m_ecmp[i].Length ; j++)
							m_ecmp[i][j] *= m_ser ;
					}
				}
				if(m_nf > 0)
				{
					m_efn = new double[n][] ;
					Data.RC zAll = new Data.RC(ssf.StateDim) ;
					// The loading at time 0 adds up all components, so it gives the series
					// forecast and its deviation.
					ssf.Z(0 , zAll) ;
					m_fcast = new double[m_nf] ;
					m_efcast = new double[m_nf] ;
					m_efn = new double[n][] ;
					for(j = 0 ; j < m_nf ; j++)
					{
						m_fcast[j] = m_srslts.ZComponent(m_data.Length + j , zAll) ;
						m_efcast[j] = m_ser *
							System.Math.Sqrt(m_srslts.ZVariance(m_data.Length + j , zAll)) ;
					}
					Data.RC z = new Data.RC(ssf.StateDim) ;
					
					for(i = 0 ; i < n ; i++)
					{
						if(Z(i , z))
						{
							m_efn[i] = new double[m_nf] ;
							// Negating z and adding zAll gives the loading of series minus
							// component i, whose variance is the noise forecast variance.
							z.Chs() ;
							z.Add(zAll) ;
							for(j = 0 ; j < m_nf ; j++)
							{
								m_efn[i][j] = m_ser *
									System.Math.Sqrt(m_srslts.ZVariance(m_data.Length + j , z)) ;
							}
						}
					}
						
					
				}
			}
			else
				m_srslts = null ;
		}

		private void CalcWithMean()
		{
			int i , j , k ;
			int n = m_ucm.ComponentsCount ;
			
			CylaTec.Ssf.Impl.SsfUCArimaWithMean ssf =
				(CylaTec.Ssf.Impl.SsfUCArimaWithMean)CylaTec.Ssf.Impl.SsfUCArimaWithMean.Build(m_ucm) ;
			m_srslts = new Ssf.SmoothingResults() ;
			m_srslts.SaveP = true ;
			Ssf.Smoother smoother = new Ssf.Smoother() ;
			double[] data = new double[m_data.Length + m_nf] ;
			System.Array.Copy(m_data , data , m_data.Length) ;
			for(i = m_data.Length ; i < data.Length ; i++)
				data[i] = double.NaN ;
			Ssf.SsfData sdata = new Ssf.SsfData(data , null) ;
			
			smoother.CalcVar = true ;
			smoother.Ssf = ssf ;
			m_ssf = ssf ;
			if(smoother.Process(sdata , m_srslts))
			{
				m_cmp = new double[n][] ;
				m_ecmp = new double[n][] ;
				// m_zt and m_tlength must exist before Z(0) and before k is set, because both rely
				// on them.
				if(m_zt == null)
					CalcZT() ;
				Data.RC z = new Data.RC(ssf.StateDim) ;
				// trend :
				Z(0 , z) ;
				// The trend is read through its m_zt loading over its whole state block, not as a
				// single state.
				m_cmp[0] = m_srslts.ZComponent(z) ;
				m_ecmp[0] = m_srslts.ZVariance(z) ;
				for(i = 0 ; i < m_ecmp[0].Length ; i++)
					m_ecmp[0][i] = m_ser * System.Math.Sqrt(m_ecmp[0][i]) ;
				j = 1 ;
				k = m_tlength ;
				for( ; j < n ; j++)
				{
					Arima.IArimaModel cmpm = m_ucm.Component(j) ;
					if(!cmpm.IsNull)
					{
						m_cmp[j] = m_srslts.Component(k) ;
						m_ecmp[j] = m_srslts.ComponentStdev(k) ;
						
						for(int l = 0 ; l < m_ecmp[j].Length ; l++)
							m_ecmp[j][l] *= m_ser ;
					
						// k advances by the same block size that Z uses, so the components line up
						// with their loadings.
						k += System.Math.Max(cmpm.ARCount , cmpm.MACount + 1) ;
					}
				}
				if(m_nf > 0)
				{
					m_efn = new double[n][] ;
					// z, which held the trend loading, is overwritten with the full observation
					// loading.
					ssf.Z(0 , z) ;
					m_fcast = new double[m_nf] ;
					m_efcast = new double[m_nf] ;
					m_efn = new double[n][] ;
					for(j = 0 ; j < m_nf ; j++)
					{
						m_fcast[j] = m_srslts.ZComponent(m_data.Length + j , z) ;
						m_efcast[j] = m_ser *
							System.Math.Sqrt(m_srslts.ZVariance(m_data.Length + j , z)) ;
					}



					Data.RC zj = new Data.RC(ssf.StateDim) ;
					

					// The loop starts at 0, so the trend's noise deviations also use the m_zt
					// loading.
					for(j = 0 ; j < n ; j++)
					{
						if(Z(j , zj))
						{
							m_efn[j] = new double[m_nf] ;
							zj.Chs() ;
							zj.Add(z) ;
							for(i = 0 ; i < m_nf ; i++)
							{
								m_efn[j][i] = m_ser *
									System.Math.Sqrt(m_srslts.ZVariance(m_data.Length + i , zj)) ;
							}
						}
					}
				}
			}
			else
				m_srslts = null ;
		}

		private void Calc()
		{
			// Without data or a model the caches stay null, and every getter then returns null or
			// false.
			if(m_data == null || m_ucm == null)
				return ;
			if(m_meancorrection)
				CalcWithMean() ;
			else
				CalcWithoutMean() ;
		}
		private void CalcZT()
		{
			Maths.LinearFilters.BFilter nsAR;
			int i , j ;
			int n ;
			Arima.ArimaModel argm = m_ucm.Component(0) ;
			if(!argm.IsNull)
			{
				nsAR = argm.NonStationaryAR ;
				// With nsAR.Length 3, m_zt is [1, -w(-1), -w(-2), 1], where w is a weight of the
				// nonstationary AR filter.
				m_zt = new double[1 + nsAR.Length] ;
				m_zt[0] = 1 ;
				n = nsAR.Length ;
				for(j = 1 ; j < nsAR.Length ; j ++)
				{
					m_zt[j] = -nsAR.Weight(-j) ;
				}
				m_zt[n] = 1.0 ;
				// The trend block size adds the nonstationary length to max(stationary AR count,
				// MA count + 1). For example 3 + max(0, 2) = 5.
				m_tlength = n + System.Math.Max(argm.StationaryARCount ,argm. MACount + 1) ;
			}
			else
				m_zt = new double [] {1.0} ;
		}
		
		private UCModel m_ucm ;
		/// <summary>
		/// The number of periods forecast after the data.
		/// </summary>
		private int m_nf ;
		private double[] m_data ;
		private bool m_meancorrection ;
		private Ssf.ISsf m_ssf ;
		private Ssf.SmoothingResults m_srslts ;
		/// <summary>
		/// Smoothed values per component over the data plus the forecast horizon, with a null entry
		/// for null components.
		/// </summary>
		private double[][] m_cmp ;
		private double[][] m_ecmp ;
		/// <summary>
		/// Noise forecast deviations per component, filled only when forecasts are requested.
		/// </summary>
		private double[][] m_efn ;
		private double[] m_fcast ;
		private double[] m_efcast ;
		/// <summary>
		/// The trend's observation loading, used only in the with-mean form.
		/// </summary>
		private double[] m_zt ;
		private int m_tlength ;
		/// <summary>
		/// The factor applied to every standard deviation, 1 unless set.
		/// </summary>
		private double m_ser = 1.0;

	}

}
