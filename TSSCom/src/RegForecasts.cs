/*
 * Gives COM a view of a library RegForecast: the count, single values and standard deviations by
 * index, and whole series of each. The transformed flag is forwarded unchanged on every call.
 * UseLogNormalCorrection is written into the wrapped object, so it affects every later read.
 */
using System.Runtime.InteropServices;

namespace TSSCom
{
	[ClassInterface(ClassInterfaceType.None), ComVisible(true), ComDefaultInterface(typeof(IRegForecasts))]
	public class RegForecasts : IRegForecasts
	{
		private CylaTec.TimeSeries.SimpleTS.Regression.RegForecast m_instance;
		public RegForecasts(CylaTec.TimeSeries.SimpleTS.Regression.RegForecast instance)
		{
			m_instance = instance;
		}
		#region IRegForecasts Members

		int IRegForecasts.Count
		{
			get { return m_instance.ForecastsCount; }
		}

		double IRegForecasts.Forecast(int idx, bool transformed)
		{
			// idx is passed through unchecked; its valid range is set by the library, and Count
			// gives the number of forecasts.
			return m_instance.Forecast(idx, transformed);
		}

		double IRegForecasts.ForecastStdev(int idx, bool transformed)
		{
			return m_instance.ForecastStdev(idx, transformed);
		}

		bool IRegForecasts.UseLogNormalCorrection
		{
			get { return m_instance.UseLogNormalCorrection; }
			set { m_instance.UseLogNormalCorrection = value; }
		}

		ITSData IRegForecasts.Forecasts(bool transformed)
		{
			// Null when the library returns no series; otherwise the series is wrapped for COM.
			CylaTec.TimeSeries.SimpleTS.Data.TSData data = m_instance.Forecast(transformed);
			if (data == null)
				return null;
			return new TSData(data);
		}

		ITSData IRegForecasts.ForecastsStdev(bool transformed)
		{
			CylaTec.TimeSeries.SimpleTS.Data.TSData data = m_instance.ForecastStdev(transformed);
			if (data == null)
				return null;
			return new TSData(data);
		}

		#endregion
	}
}
