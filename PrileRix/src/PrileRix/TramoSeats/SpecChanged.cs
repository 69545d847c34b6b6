using CylaTec.SeasonalAdjustment.TramoSeats;

namespace PrileRix.TramoSeats
{
    /// <summary>
    /// SpecChanged - 
    /// </summary>
    public delegate void SpecChanged(Specification newspec);
}
