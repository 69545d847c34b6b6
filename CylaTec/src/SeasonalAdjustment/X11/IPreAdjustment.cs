/*
 * Contract for a pre-adjustment step; Run takes no arguments, so the series it works on is
 * supplied through Data beforehand.
 */
namespace CylaTec.SeasonalAdjustment.X11
{
    public interface IPreAdjustment
    {
        X11Series Data { get; set; }

        X11Series Run();
    }
}
