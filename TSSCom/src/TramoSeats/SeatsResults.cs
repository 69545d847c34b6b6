/*
 * Wraps the library's Seats decomposition results for COM clients. Each requested component, the
 * Seats model and the stochastic decomposition are returned as TSSCom wrapper objects. Components
 * are looked up by name in the results' model table.
 */
namespace TSSCom.TramoSeats
{
  using System.Runtime.InteropServices;
  using CylaTec.Arima;
  using CylaTec.SArima;
  using CylaTec.SeasonalAdjustment.TramoSeats;
  using CylaTec.TimeSeries.SimpleTS.Regression;
  using SID = CylaTec.SeasonalAdjustment.TramoSeats;

  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.None)]
  [ComDefaultInterface(typeof(ISeatsResults))]
  public class SeatsResults : ISeatsResults
  {
    private SID.SeatsResults m_instance;
    /// <summary>
    /// Initializes a new instance of the SeatsResults class.
    /// </summary>
    public SeatsResults(SID.SeatsResults rslts)
    {
      m_instance = rslts;
    }

    /// <summary>
    /// Any value outside the four named cases, including irregular, maps to "irregular".
    /// </summary>
    private string Name(SeatsComponent cmp)
    {
      switch (cmp)
      {
        case SeatsComponent.trend: return "trend";
        case SeatsComponent.sa: return "sa";
        case SeatsComponent.seasonal: return "seasonal";
        case SeatsComponent.transitory: return "transitory";
        default: return "irregular";
      }
    }

    TSSCom.IArimaModel ISeatsResults.Component(SeatsComponent cmp)
    {
      string name = Name(cmp);
      CylaTec.Arima.ArimaModel model;
      // A component with no model under that name yields null rather than an error.
      if (m_instance.Models.TryGetValue(name, out model))
        return new TSSCom.ArimaModel(model, name);
      return null;
    }

    ISArimaModel ISeatsResults.Model
    {
      get { return new TSSCom.SArimaModel(m_instance.SArima); }
    }

    IDecomposition ISeatsResults.StochasticDecomposition
    {
      get
      {
        // Null when the results hold no decomposition.
        if (null != m_instance.Decomposition)
          return new TSSCom.Decomposition(m_instance.Decomposition);
        return null;
      }
    }
  }
}
