/*
 * Declares conversion of a real-valued series into an integer-valued discrete series.
 */
namespace CylaTec.TimeSeries.SimpleTS.Data
{
    public interface IDiscreteTSTransformation
    {
        DiscreteTSData Transform(TSData s);
    }
}
