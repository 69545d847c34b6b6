/*
 * Collects series delivered through pointer callbacks and turns them into a Decomposition.
 * rentryStoch and rentryFinal are called per entry code and copy each buffer into the forecast
 * arrays or into a per-component slot of m_cmps. Final results use the same slots as the
 * stochastic ones. Load must run after the callbacks. It anchors each array at the domain start
 * and adds trend and seasonal as they are. It then merges transitory and irregular into one
 * irregular and builds the seasonally adjusted series from trend and irregular, multiplicatively
 * or additively depending on mul.
 */
using System;
using System.Xml.Serialization;

using CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Utilities;
using CylaTec.TimeSeries;

namespace CylaTec.SeasonalAdjustment.TramoSeats.C2Net
{
	/// <summary>
	/// Summary description for Components.
	/// </summary>
	class Components
	{
		// results series
		double[]		m_fcast=null;							// forecasts
		double[]		m_efcast=null;							// forecasts std
		// decomposistion series
		double[][]		m_cmps=new Double[(int)Cmp.length][];	// components
		
		// construction
		internal Components()
		{
		}

		//
		// call back functions
		//
		internal unsafe bool rentryStoch(EntryCode code,double* buffer, int size)
		{
			// Each handled code copies size values from the buffer into a new array; the return
			// value tells the caller whether the code was recognised.
			switch (code)
			{
				case EntryCode.StochTrend: // trend
					m_cmps[(int)Cmp.Trend] = Results.Copy(buffer, size);
					break;
				case EntryCode.StochSeas: // total seasonality
					m_cmps[(int)Cmp.Seas] = Results.Copy(buffer, size);
					break;
				case EntryCode.StochTrans: // transitory
					m_cmps[(int)Cmp.Transitory] = Results.Copy(buffer, size);
					break;
				case EntryCode.StochIrr: // irregular
					m_cmps[(int)Cmp.Irregular] = Results.Copy(buffer, size);
					break;
				case EntryCode.StochSA: // sa
					m_cmps[(int)Cmp.SA] = Results.Copy(buffer, size);
					break;
				case EntryCode.SeatsStochForecast: // forecasts
					m_fcast = Results.Copy(buffer, size);
					break;
				case EntryCode.SeatsStochSEForecast: // forecasts std
					m_efcast = Results.Copy(buffer, size);
					break;
				default:
					return false;
			}
			
			return true;
		}

		internal unsafe bool rentryFinal(int sz, int nf, EntryCode code , double* buffer, int size)
		{
			// Final values and their forecasts go into the same component array, with values at
			// offset 0 and forecasts at offset sz, and sz + nf passed as the array length. For
			// example sz 120 and nf 24 give length 144, with forecasts from index 120.
			int length = sz + nf;
			
			switch(code)
			{
				case EntryCode.FinalTrend: // trend
					// Writes into the same slot that rentryStoch fills for the trend, so Load sees
					// whichever series was stored last.
					Results.Copy(ref m_cmps[(int)Cmp.Trend],buffer,0,size,length);
					break;
				case EntryCode.FinalSeas: // total seasonality 
					Results.Copy(ref m_cmps[(int)Cmp.Seas],buffer,0,size,length);
					break;
				case EntryCode.FinalTrans: // transitory
					Results.Copy(ref m_cmps[(int)Cmp.Transitory],buffer,0,size,length);
					break;
				case EntryCode.FinalIrr: // irregular
					Results.Copy(ref m_cmps[(int)Cmp.Irregular],buffer,0,size,length);
					break;
				case EntryCode.FinalSA: // sa
					Results.Copy(ref m_cmps[(int)Cmp.SA],buffer,0,size,length);
					break;
				case EntryCode.FinalTrendForecast: // forecasts
					Results.Copy(ref m_cmps[(int)Cmp.Trend],buffer,sz,size,length);
					break;
				case EntryCode.FinalSeasForecast: // forecasts
					Results.Copy(ref m_cmps[(int)Cmp.Seas],buffer,sz,size,length);
					break;
				case EntryCode.FinalTransForecast: // forecasts
					Results.Copy(ref m_cmps[(int)Cmp.Transitory],buffer,sz,size,length);
					break;
				case EntryCode.FinalIrrForecast: // forecasts
					Results.Copy(ref m_cmps[(int)Cmp.Irregular],buffer,sz,size,length);
					break;
				case EntryCode.FinalSAForecast: // forecasts
					Results.Copy(ref m_cmps[(int)Cmp.SA],buffer,sz,size,length);
					break;
				case EntryCode.TramoForecast: // forecasts
					m_fcast = Results.Copy(buffer, size);
					break;
				case EntryCode.TramoForecastSE: // forecasts std
					m_efcast = Results.Copy(buffer, size);
					return false;
				default:
					return false;
			}

			return true;
		}
		//
		// properties
		//
		// forecast
		internal double[] Forecast{get {return m_fcast;}}
		internal double[] EForecast{get {return m_efcast;}}
		// components
		internal double[] CmpSeries(Cmp cmp){return m_cmps[(int)cmp];}

		// fill the decomposition object
		internal void Load(TSDomain domain, Decomposition decomposition, Double cbase, bool mul)
		{
			TSPeriod start = domain.Start;
			// end is the first period after the sample and anchors all forecasts; the forecast
			// domain built from it covers two years, e.g. 24 periods for monthly data.
			TSPeriod end = start + domain.Length;
			
			// forecast domain
			TSDomain fdomain = new TSDomain(end, 2*domain.Frequency);
			
			// forecasts
			double[] values = Forecast;
			if (values != null)
			{ // log(1+fct)
				TSData fcast = new TSData(end, values);
				// In the multiplicative case the forecasts are exponentiated, while the standard
				// errors below are added without transformation.
				if (mul) fcast.Values.Exp();
				decomposition.AddSeries(fcast, ComponentType.Series, ComponentInformation.Forecast);
			}
			
			values = EForecast;
			if (values != null)
			{ // se(log(1+fct))
				TSData efcast = new TSData(end, values);
				decomposition.AddSeries(efcast, ComponentType.Series, ComponentInformation.StdevForecast);
			}

			// components
			TSData trend = null,seas = null,transitory = null,irregular = null;
			// trend
			values = CmpSeries(Cmp.Trend);
			if (values != null)
			{ // log(1+trend)
				trend = new TSData(start, values);
				// FitToDomain cuts the array back to the sample; when the array is longer than the
				// sample, the extra values are added as a second, forecast series over the
				// two-year forecast domain.
				decomposition.AddSeries(trend.FitToDomain(domain), ComponentType.Trend, ComponentInformation.Value);
				// add the forecast ?
				if (values.Length > domain.Length)
					decomposition.AddSeries(trend.FitToDomain(fdomain), ComponentType.Trend , ComponentInformation.Forecast);
			}
			// seasonal
			values = CmpSeries(Cmp.Seas);
			if (values != null)
			{ // seasonal
				TSData sa = new TSData(start, values);
				if (mul)
				{
					// Rescales the seasonal factors from a base of 100 to cbase; e.g. cbase 1
					// multiplies by 0.01, so a factor of 103 becomes 1.03.
					if (cbase != 100) sa.Values.Mul(cbase/100);
				}
				decomposition.AddSeries(sa.FitToDomain(domain), ComponentType.Seasonal, ComponentInformation.Value);
				// add the forecast ?
				if (values.Length > domain.Length)
					decomposition.AddSeries(sa.FitToDomain(fdomain), ComponentType.Seasonal , ComponentInformation.Forecast);
			}
			// transitory 
			values = CmpSeries(Cmp.Transitory);
			if (values != null)
			{ // trans
				// Transitory and irregular are never added on their own; they are only used
				// combined below.
				transitory = new TSData(start, values);
				
			}
			// irr
			values = CmpSeries(Cmp.Irregular);
			if (values != null)
			{ // irr
				irregular = new TSData(start, values);
			}
			if (values == null) values = CmpSeries(Cmp.Transitory);
			// make the product of transitory and irregular (all seasonality left
			if (mul)
			{ // mul case
				// product of irregular and transitory
				TSData irr = Mul(transitory,irregular);

				// values holds the irregular array here, or the transitory array when the
				// irregular is missing; the forecast length test below uses it.
				if (irr != null)
				{
					// Mul leaves the product on a base of 1, and this puts it on base cbase; e.g.
					// 101 and 99 give 0.9999, which becomes 99.99 with cbase 100.
					if (cbase != 1.0) irr.Values.Mul(cbase);
					 decomposition.AddSeries(irr.FitToDomain(domain), ComponentType.Irregular , ComponentInformation.Value);
					// add the forecast ?
					if (values.Length > domain.Length)
						decomposition.AddSeries(irr.FitToDomain(fdomain), ComponentType.Irregular , ComponentInformation.Forecast);
				}
				// product of sa and irr (is sa because seasonality has been taken away)
				TSData sa = Prod(trend,irr);
				if (sa != null)
				{
					// Dividing by cbase offsets the scaling of the irregular, so SA is the trend
					// times the base-1 irregular; e.g. trend 200 with irregular 99.99 and cbase
					// 100 gives 199.98.
					if (cbase != 1.0) sa.Values.Mul(1/cbase);
					decomposition.AddSeries(sa.FitToDomain(domain), ComponentType.SeasonallyAdjusted, ComponentInformation.Value);
					// add the forecast ?
					if (values.Length > domain.Length)
						decomposition.AddSeries(sa.FitToDomain(fdomain), ComponentType.SeasonallyAdjusted, ComponentInformation.Forecast);
				}
			}
			else
			{ // additive case
				// add transitory and irregular
				TSData irr = Add(transitory , irregular);
				if (irr != null)
				{
					decomposition.AddSeries(irr.FitToDomain(domain), ComponentType.Irregular, ComponentInformation.Value);
					// add the forecast ?
					if (values.Length > domain.Length)
						decomposition.AddSeries(irr.FitToDomain(fdomain), ComponentType.Irregular , ComponentInformation.Forecast);
				}
				
				// Additive SA is trend plus the combined irregular, e.g. 100 and 2 give 102; with
				// no trend it is the irregular alone, and with no irregular the trend alone.
				TSData sa = Add(trend, irr);
				if (sa != null)
				{
					decomposition.AddSeries(sa.FitToDomain(domain), ComponentType.SeasonallyAdjusted, ComponentInformation.Value);
					// add the forecast ?
					if (values.Length > domain.Length)
						decomposition.AddSeries(sa.FitToDomain(fdomain), ComponentType.SeasonallyAdjusted, ComponentInformation.Forecast);
				}
			}
		}

		/// <summary>
		/// Returns whichever operand exists, the sum when both do, and null when neither does.
		/// </summary>
		static private  TSData Add(TSData l, TSData r)
		{
			if (l == null && r == null) return null;
			if (l == null) return r;
			if (r == null) return l;
			return l+r;
		}

		/// <summary>
		/// Treats the operands as values on a base of 100, scaling each present one by 0.01 before
		/// multiplying. A single operand is returned as a ratio on its own; e.g. 102 alone gives
		/// 1.02.
		/// </summary>
		static private TSData Mul(TSData l,TSData r)
		{
			if (l == null && r == null) return null;
			if (l == null) {r.Values.Mul(0.01);return r;}
			if (r == null) {l.Values.Mul(0.01);return l;}
			r.Values.Mul(0.01);l.Values.Mul(0.01);
			return l*r;
		} 

		/// <summary>
		/// Like Add but multiplying, with no rescaling; a missing operand leaves the other as the
		/// result.
		/// </summary>
		static private TSData Prod(TSData l,TSData r)
		{
			if (l == null && r == null) return null;
			if (l == null) return r;
			if (r == null) return l;
			return l*r;
		}
	}
}
