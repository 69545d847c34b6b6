/*
 * Contract for correcting an X11Series against a weights series; XBar is a settable double
 * alongside it.
 */
#region Using directives


#endregion

namespace CylaTec.SeasonalAdjustment.X11
{
    /// <summary>
    /// Implementations are handed both the data and the weights at each Correct call, so they do
    /// not need to keep the series between calls.
    /// </summary>
    public interface IOutlierCorrector
    {
        X11Series Correct(X11Series data, X11Series weights);
        double XBar { get; set; }
    }
}
