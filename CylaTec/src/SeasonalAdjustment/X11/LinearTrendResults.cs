/*
 * Plain mutable struct of public fields for a linear trend result: A and B, their stdA and stdB
 * counterparts, and F.
 */
namespace CylaTec.SeasonalAdjustment.X11
{
    public struct LinearTrendResults
    { 
        public double B;
        public double A;
        public double stdB;
        public double stdA;
        public double F;
    }
}
