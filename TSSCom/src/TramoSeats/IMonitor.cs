/*
 * Declares the COM-visible monitor contract: preprocessing or full TramoSeats processing of a
 * series under a specification, updating a specification from an estimated RegArima model, and
 * deriving new specifications under an estimation policy.
 */
using System.Runtime.InteropServices;

using CylaTec;
using SID = CylaTec.SeasonalAdjustment.TramoSeats;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace TSSCom.TramoSeats
{
  #region Interfaces
  [ComVisible(true)]
  public interface IMonitor
  {
    IRegSArimaEstimation PreProcess(ITSData data, ISpecification spec);
    ITramoSeatsResults Process(ITSData data, ISpecification spec);
    ISpecification Update(ISpecification spec, IRegSArimaModel regarima);
    ISpecification NewSpecification(ISpecification def, ISpecification spec, ITSDomain frozen, CylaTec.SeasonalAdjustment.EstimationPolicyType policy);
  }
  #endregion //Interfaces
}
