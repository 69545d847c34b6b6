/*
 * Asynchronous mode codes: None 0, Once 1 and Dynamic 99.
 */
namespace CylaTec.TimeSeries.SimpleTS.Series
{
    public enum TSAsyncMode
    {
        None = 0,
        Once = 1,
        Dynamic = 99
    }
}
