/*
 * Multivariate extension of ISsfBase with VarsCount variables. Most measurement methods mirror
 * ISsf with an extra variable index v, or v and w for cross terms, and HasZ takes the same pos and
 * v pair.
 */
using CylaTec.Maths.Matrices;
using CylaTec.Data;

namespace CylaTec.Ssf.Multivariate
{
    public interface IMSsf : ISsfBase
    {
        int VarsCount { get; }

        bool HasZ(int pos, int v);
        void Z(int pos, int v, RC z);
        double ZX(int pos, int v, RC x);
        void ZM(int pos, int v, SubMatrix m, RC x);
        double ZVZ(int pos, int v, int w, SubMatrix vm);

        void L(int pos, SubMatrix K, SubMatrix lm);

        void VpZdZ(int pos, int v, int w, SubMatrix vm, double d);
        void XpZd(int pos, int v, RC x, double d);

        /// <summary>
        /// These overloads drop the variable index and take SubMatrix arguments instead of single
        /// variables.
        /// </summary>
        void Z(int pos, SubMatrix zm);
        void ZVZ(int pos, SubMatrix v, SubMatrix zvz);
        void ZM(int pos, SubMatrix m, SubMatrix zm);
        void TM(int pos, SubMatrix M);
        void MT(int pos, SubMatrix M);
    }
}
