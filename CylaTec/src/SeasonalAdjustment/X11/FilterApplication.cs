/*
 * Enum naming how a filter is applied: over the series, by period or by year.
 */
namespace CylaTec.SeasonalAdjustment.X11
{   
    public enum FilterApplication
    {
        FA_Series, FA_Period, FA_PeriodFullYear, FA_Year, FA_YearFullYear
    }
}
