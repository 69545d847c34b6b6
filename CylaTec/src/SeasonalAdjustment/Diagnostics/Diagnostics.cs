/*
 * Outcome enum for identifiable seasonality, plus an internal struct that pairs a value with a
 * position.
 */
namespace CylaTec.SeasonalAdjustment.Diagnostics
{
    public enum IdentifiableSeasonality { None, ProbablyNone, Present };

    internal struct KWItem
    {
        internal double val;
        internal int pos;
    }
}
