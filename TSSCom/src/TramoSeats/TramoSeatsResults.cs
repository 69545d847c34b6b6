/*
 * Exposes combined TramoSeats results to COM clients. It gives access to the preprocessing
 * estimation, the optional Seats results and the final decomposition, and checks whether Seats
 * kept the preprocessing model. Every property builds a new wrapper on each read around the held
 * library object.
 */
namespace TSSCom.TramoSeats
{
  using System.Runtime.InteropServices;
  using CylaTec.Arima;
  using CylaTec.SArima;
  using CylaTec.SeasonalAdjustment.TramoSeats;
  using CylaTec.TimeSeries.SimpleTS.Regression;

  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.None)]
  [ComDefaultInterface(typeof(ITramoSeatsResults))]
  public class TramoSeatsResults : ITramoSeatsResults
  {
    private CylaTec.SeasonalAdjustment.TramoSeats.TramoSeatsResults m_instance;
    /// <summary>
    /// Initializes a new instance of the TramoSeatsResults class.
    /// </summary>
    public TramoSeatsResults(CylaTec.SeasonalAdjustment.TramoSeats.TramoSeatsResults rslts)
    {
      m_instance = rslts;
    }

    IRegSArimaEstimation ITramoSeatsResults.TramoResults
    {
      // Unlike the other properties, this one has no null branch of its own.
      get { return new RegSArimaPreprocessing(m_instance.PreProcessing); }
    }

    ISeatsResults ITramoSeatsResults.SeatsResults
    {
      get
      {
        // Null when the results contain no Seats part.
        if (null != m_instance.Seats)
          return new TSSCom.TramoSeats.SeatsResults(m_instance.Seats);
        return null;
      }
    }

    /// <summary>
    /// Compares the Seats model with the preprocessing model at tolerance 1e-4. False when Seats
    /// was not run.
    /// </summary>
    bool ITramoSeatsResults.SameModels
    {
      get
      {
        if (null != m_instance.Seats)
          return CylaTec.Arima.ArimaModel.Same(m_instance.Seats.SArima, m_instance.PreProcessing.RegArima.StochasticComponent.Arima, 1e-4);
        return false;
      }
    }

    IDecomposition ITramoSeatsResults.Decomposition
    {
      get
      {
        // Null when no decomposition is present, so callers must check before use.
        if (null != m_instance.Decomposition)
          return new TSSCom.Decomposition(m_instance.Decomposition);
        return null;
      }
    }
  }
}
