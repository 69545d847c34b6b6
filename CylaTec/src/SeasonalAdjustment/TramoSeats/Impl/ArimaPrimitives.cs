/*
 * Contracts for TRAMO-SEATS estimation results. A regression model estimation yields linearized,
 * interpolated and forecast series, plus regression effects for each domain and component. A bias
 * corrector processes a decomposition and returns corrected component series. Enums name the
 * components estimation method and the internal component kinds.
 */
using CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Analysis;

namespace CylaTec.SeasonalAdjustment.TramoSeats.Impl
{
    public interface IRegModelEstimation
    {
        TSData LinearizedSeries { get; }
        TSData InterpolatedSeries { get; }
        TSData Forecasts { get; }

        TSData RegressionEffects(TSDomain domain, ComponentType cmpType);
    }

    public enum ComponentsEstimationMethod { WienerKolmogorov, Kalman }

    public interface IBiasCorrector
    {
        bool Process(Decomposition decomposition);
        TSData CorrectedSeries(ComponentType type, ComponentInformation info);
    }

    enum CmpType{ TrendCycle, Seasonal, Transitory, Irregular, SeasonallyAdjusted, TransitoryIrregular}
}
