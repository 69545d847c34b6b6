/*
 * Kinds of difference a diagnostics analysis can report: absolute or relative, and
 * period-to-period or annual, as difference or growth.
 */
namespace CylaTec.TimeSeries.SimpleTS.Analysis
{
    public enum DiagnosticsInfo
    {
        AbsoluteDifference = 0,
        RelativeDifference = 1,
        PeriodToPeriodGrowthDifference = 2,
        PeriodToPeriodDifference = 3,
        AnnualGrowthDifference = 4,
        AnnualDifference = 5
    }
}
