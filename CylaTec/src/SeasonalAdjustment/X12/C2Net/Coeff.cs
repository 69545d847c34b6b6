/*
 * Plain value holders: Coeff keeps an estimate with its standard error and t-statistic, and
 * Missing keeps the position, estimated value and standard error of one observation.
 */
namespace CylaTec.SeasonalAdjustment.X12.C2Net
{
    internal struct Coeff
    {
        internal double val;
        internal double se;
        internal double tstat;

        internal Coeff(double v, double e, double t)
        {
            val = v;
            se = e;
            tstat = t;
        }
    }

    internal struct Missing
    {
        internal double val;
        internal double se;
        internal int pos;

        internal Missing(int pos, double val, double se)
        {
            this.pos = pos;
            this.val = val;
            this.se = se;
        }
    }
}
