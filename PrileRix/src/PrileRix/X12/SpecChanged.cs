using CylaTec.SeasonalAdjustment.X12;

namespace PrileRix.X12
{
    /// <summary>
    /// SpecChanged - 
    /// </summary>
    public delegate void SpecChanged(Specification newspec);
}
