/*
 * Checks whether the final observation of a series fits the model estimated without it. Test
 * shortens the series by m_ndrop points and preprocesses it with the stored specification. It then
 * re-estimates the resulting RegArima model, forecasts the held-out points and returns the
 * standardized forecast error of the first one. Both the constructor and the Specification setter
 * tie the forecast count in the specification to m_ndrop.
 */
namespace TSSCom.TramoSeats
{
  using System.Runtime.InteropServices;
  using CylaTec;
  using CylaTec.SeasonalAdjustment.TramoSeats;
  using CylaTec.TimeSeries.SimpleTS.Regression;
  using SID = CylaTec.SeasonalAdjustment.TramoSeats;

  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.None)]
  [ComDefaultInterface(typeof(ICheckLast))]
  public class CheckLast : ICheckLast
  {
    // default specification
    private SID.Specification m_spec = new SID.Specification(SID.Specification.RSA5);
    // instance used to compute
    private SID.Monitor m_monitor = new SID.Monitor();
    // number of observations to drop
    private int m_ndrop = 1;

    public CheckLast()
    {
      // 1 prediction
      m_spec.Forecast = new SID.ForecastSpec();
      m_spec.Forecast.NPred = m_ndrop;
    }

    public ISpecification Specification
    {
      get { return new TSSCom.TramoSeats.Specification(m_spec); }
      set
      {
        // Forecast settings carried by the supplied specification are replaced, so the forecast
        // count stays equal to m_ndrop.
        m_spec = TSSCom.TramoSeats.Specification.Create(value);
        // 1 prediction
        m_spec.Forecast = new SID.ForecastSpec();
        m_spec.Forecast.NPred = m_ndrop;
      }
    }

    /// <summary>
    /// Test last observation
    /// </summary>
    /// <param name="s">series to test</param>
    /// <returns>Test value</returns>
    public double Test(ITSData s)
    {
      CylaTec.TimeSeries.SimpleTS.Data.TSData data = TSData.Create(s);
      if (null == data)
        throw new CylaTec.BaseException("Invalid series");

      CylaTec.TimeSeries.SimpleTS.Data.TSData dataPre = data.Drop(0, m_ndrop);

      // preprocess the shortened series
      SID.TramoResults pre = m_monitor.Preprocess(dataPre, m_spec);
      if (null == pre)
        throw new CylaTec.BaseException("Invalid processing");

      // transform last observations
      CylaTec.TimeSeries.SimpleTS.Data.TSData obs = data.Drop(dataPre.Length, 0);
      // The held-out points are passed through the model's transformation so they are compared on
      // the same scale as the preprocessed series.
      pre.RegArima.Y.Builder.Transform(obs, null);

      // do the estimation
      DefaultRegArimaEstimation<CylaTec.SArima.SArimaModel> m = new DefaultRegArimaEstimation<CylaTec.SArima.SArimaModel>();
      m.Estimate(
          pre.RegArima, pre.RegArima.StochasticComponent.Arima.ParametersCount, null);

      RegArimaForecast<CylaTec.SArima.SArimaModel> forecast = m.CalcForecast(m_ndrop);

      // Standardized error of the first held-out point: for example, observed 105, forecast 100
      // and standard deviation 2.5 give (105 - 100) / 2.5 = 2.0.
      return (obs[0] - forecast.Forecast(0, true)) / forecast.ForecastStdev(0, true);
    }
  }
}
