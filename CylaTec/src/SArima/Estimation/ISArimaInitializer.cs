/*
 * Produces an SArimaModel starting point from a regression-ARIMA model.
 */
using CylaTec.Arima.Estimation;

namespace CylaTec.SArima.Estimation
{
    public interface ISArimaInitializer
    {
        SArimaModel Initialize(RegArimaModel<SArimaModel> regs);
    }
}
