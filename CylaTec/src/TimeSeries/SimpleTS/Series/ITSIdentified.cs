/*
 * Contract for objects that expose a TSMoniker.
 */
namespace CylaTec.TimeSeries.SimpleTS.Series
{
    public interface ITSIdentified
    {
        TSMoniker Moniker { get; }
    }
}
