/*
 * Information levels from None 0 to All 5, with UserDefined at -1 below None in ordering
 * comparisons.
 */
namespace CylaTec.TimeSeries.SimpleTS.Series
{
    public enum TSInformationType
    {
        UserDefined = -1,
        None = 0,
        Definition = 1,
        MetaData = 2,
        BaseInformation = 3,
        Data = 4,
        All = 5
    }
}
