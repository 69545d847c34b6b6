namespace PrileRix
{
    /// <summary>
    /// Optional helper offered by a series control (see <see cref="ITSControl.Helper"/>); the
    /// controls of this library offer none.
    /// </summary>
    public interface ITSHelper
    {
    }
}
