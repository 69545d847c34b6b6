using CylaTec.SeasonalAdjustment.X13;

namespace PrileRix.X13
{
    /// <summary>
    /// SpecChanged - 
    /// </summary>
    public delegate void SpecChanged(Specification newspec);
}
