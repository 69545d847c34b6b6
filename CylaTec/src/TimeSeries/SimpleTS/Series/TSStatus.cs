/*
 * Series validity with Undefined as the zero default, then Valid and Invalid.
 */
namespace CylaTec.TimeSeries.SimpleTS.Series
{
    public enum TSStatus
    {
        Undefined = 0,
        Valid = 1,
        Invalid = 2
    }
}
