/*
 * Read-only view of a regression's Matrix, its response array Y and the resulting
 * CalendarRegression.
 */
#region Using directives

using CylaTec.Maths.Matrices;

#endregion

namespace CylaTec.SeasonalAdjustment.X11
{
    public interface IXRegression
    {
        Matrix RegressionMatrix { get; }
        double[] Y { get; }
        CalendarRegression Result { get;}
    }
}
