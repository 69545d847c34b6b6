/*
 * Read-only and read-write indexed parameter sets; they are separate interfaces, and neither
 * extends the other.
 */
namespace CylaTec.Maths.RealFunctions
{
    public interface IRParametersSet
    {
        int Count { get; }
        double this[int idx] { get; }
    }

    public interface IRWParametersSet
    {
        int Count { get; }
        double this[int idx] { get; set; }
    }
}
