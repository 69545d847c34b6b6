using System;
using CylaTec.Maths.Matrices;
using CylaTec.Data;

namespace CylaTec.Ssf.Multivariate
{
    /// <summary>
    /// Partial implementation of IMSsf: the matrix forms of the measurement equations and the
    /// products with T are built from the per-variable members and from TX / XT.
    /// </summary>
    public abstract class AbstractMSsf : IMSsf
    {
        #region IMSsf (per variable)
        public abstract int VarsCount { get; }
        public abstract bool HasZ(int pos, int v);
        public abstract void Z(int pos, int v, RC z);
        public abstract double ZX(int pos, int v, RC x);
        public abstract void ZM(int pos, int v, SubMatrix m, RC x);
        public abstract double ZVZ(int pos, int v, int w, SubMatrix vm);
        public abstract void L(int pos, SubMatrix K, SubMatrix lm);
        public abstract void VpZdZ(int pos, int v, int w, SubMatrix vm, double d);
        public abstract void XpZd(int pos, int v, RC x, double d);
        #endregion

        #region IMSsf (matrix forms)
        /// <summary>
        /// Row v of zm is Z(v); rows of variables without measurement are zero.
        /// </summary>
        public virtual void Z(int pos, SubMatrix zm)
        {
            int nv = VarsCount;
            for (int v = 0; v < nv; ++v)
            {
                RC row = zm.Row(v);
                row.Set(0);
                if (HasZ(pos, v))
                    Z(pos, v, row);
            }
        }

        /// <summary>
        /// zvz[v, w] = Z(v) V Z(w)'
        /// </summary>
        public virtual void ZVZ(int pos, SubMatrix vm, SubMatrix zvz)
        {
            int nv = VarsCount;
            for (int v = 0; v < nv; ++v)
            {
                bool hv = HasZ(pos, v);
                for (int w = 0; w <= v; ++w)
                {
                    double s = 0;
                    if (hv && HasZ(pos, w))
                        s = ZVZ(pos, v, w, vm);
                    zvz[v, w] = s;
                    if (v != w)
                        zvz[w, v] = s;
                }
            }
        }

        /// <summary>
        /// Row v of zm is Z(v) M
        /// </summary>
        public virtual void ZM(int pos, SubMatrix m, SubMatrix zm)
        {
            int nv = VarsCount;
            for (int v = 0; v < nv; ++v)
            {
                RC row = zm.Row(v);
                row.Set(0);
                if (HasZ(pos, v))
                    ZM(pos, v, m, row);
            }
        }

        /// <summary>
        /// M = T M (T applied to each column)
        /// </summary>
        public virtual void TM(int pos, SubMatrix M)
        {
            RCIterator cols = M.Columns();
            do
            {
                TX(pos, cols.Current);
            }
            while (cols.Next());
        }

        /// <summary>
        /// M = M T (each row multiplied by T)
        /// </summary>
        public virtual void MT(int pos, SubMatrix M)
        {
            RCIterator rows = M.Rows();
            do
            {
                XT(pos, rows.Current);
            }
            while (rows.Next());
        }
        #endregion

        #region ISsfBase
        public abstract void T(int pos, SubMatrix tr);
        public abstract void Q(int pos, SubMatrix qm);
        public abstract void FullQ(int pos, SubMatrix qm);
        public abstract void R(int pos, SubArray<int> rv);
        public abstract void W(int pos, SubMatrix wv);

        public abstract void Pf0(SubMatrix pf0);
        public abstract void Pi0(SubMatrix pi0);
        public abstract void DiffuseConstraints(SubMatrix b);

        public abstract bool IsTimeInvariant { get; }
        public abstract bool IsTransitionEquationTimeInvariant { get; }
        public abstract bool IsTransitionResidualTimeInvariant { get; }
        public abstract bool IsMeasurementEquationTimeInvariant { get; }

        public abstract bool HasR { get; }
        public abstract bool HasW { get; }

        public abstract int StateDim { get; }
        public abstract int NonStationaryDim { get; }

        public abstract int TransitionResCount { get; }
        public abstract int TransitionResDim { get; }

        public abstract bool HasTransitionRes(int pos);

        public abstract bool IsValid { get; }
        public abstract bool IsDiffuse { get; }

        public abstract void TX(int pos, RC x);
        public abstract void XT(int pos, RC x);

        /// <summary>
        /// V = T V T' (T applied to the columns, then to the rows)
        /// </summary>
        public virtual void TVT(int pos, SubMatrix vm)
        {
            TM(pos, vm);
            RCIterator rows = vm.Rows();
            do
            {
                TX(pos, rows.Current);
            }
            while (rows.Next());
        }

        public abstract object Clone();
        #endregion
    }
}
