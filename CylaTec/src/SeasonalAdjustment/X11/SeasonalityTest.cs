/*
 * Declares ISR_VALUE, a three-level code with ISR_NONE as the zero default, and ISeasonalityTest,
 * whose Check evaluates an X11Series into a SeasonalityTestResult.
 */
#region Using directives
#endregion

namespace CylaTec.SeasonalAdjustment.X11
{
    public enum ISR_VALUE
    { 
        ISR_NONE = 0,
        ISR_PROBNONE = 1,
        ISR_IDENT = 2
    }

    public interface ISeasonalityTest
    {
        SeasonalityTestResult Check(X11Series xs);
    }
}
