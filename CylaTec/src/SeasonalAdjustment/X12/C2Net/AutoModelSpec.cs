using System.Runtime.InteropServices;

namespace CylaTec.SeasonalAdjustment.X12.C2Net
{
    /// <summary>
    /// Supplies the automatic model identification settings to the native engine, which pulls
    /// them through a registered callback. When the spec is disabled, the buffers are left
    /// untouched and the engine does not search a model.
    /// </summary>
    internal class AutoModelSpec : BaseSpec
    {
        internal bool enabled;
        /// <summary>
        /// Regular and seasonal differencing orders (null: chosen by the engine)
        /// </summary>
        internal int[] diffam;
        internal bool exactdiff;
        /// <summary>
        /// Maximum regular and seasonal ARMA orders
        /// </summary>
        internal int[] maxorder = new int[] { 2, 1 };
        internal double cancel = 0.1;
        internal double ub1lim = 1.042;
        internal double ub2lim = 0.88;
        internal double ubfin = 1.05;
        internal double tsig = 1.0;
        internal double pcr = 0.95;
        internal bool laccdf;
        internal bool hrinit;
        internal bool lmixmd = true;
        internal bool lchkmu = true;

        private unsafe delegate void getautomdlparam(int* Lautom, int* Diffam, int* Exdiff,
            int* Maxord, double* Cancel, double* Ub1lim, double* Ub2lim, double* Ubfin,
            double* Tsig, double* Pcr, int* Laccdf, int* Hrinit, int* Lmixmd, int* Lchkmu);

        [DllImport("cx12lib.dll", EntryPoint = "GETAUTOMDLPARAMcb", CallingConvention = CallingConvention.StdCall)]
        private static extern void GETAUTOMDLPARAMcb(getautomdlparam fn);

        /// <summary>
        /// Held in a static field so the delegate stays reachable while native code keeps its
        /// pointer.
        /// </summary>
        private static getautomdlparam getautomdlparam_cb;

        /// <summary>
        /// Flags are written as -1 for true and 0 for false; missing orders as NOTSET.
        /// </summary>
        private static unsafe void getautomdlparam_impl(int* Lautom, int* Diffam, int* Exdiff,
            int* Maxord, double* Cancel, double* Ub1lim, double* Ub2lim, double* Ubfin,
            double* Tsig, double* Pcr, int* Laccdf, int* Hrinit, int* Lmixmd, int* Lchkmu)
        {
            AutoModelSpec spec = Monitor.Instance.Spec.AutoModel;
            *Lautom = spec.enabled ? FOR_TRUE : FOR_FALSE;
            if (!spec.enabled)
                return;
            for (int i = 0; i < 2; ++i)
            {
                Diffam[i] = spec.diffam != null ? spec.diffam[i] : NOTSET;
                Maxord[i] = spec.maxorder != null ? spec.maxorder[i] : NOTSET;
            }
            *Exdiff = spec.exactdiff ? FOR_TRUE : FOR_FALSE;
            *Cancel = spec.cancel;
            *Ub1lim = spec.ub1lim;
            *Ub2lim = spec.ub2lim;
            *Ubfin = spec.ubfin;
            *Tsig = spec.tsig;
            *Pcr = spec.pcr;
            *Laccdf = spec.laccdf ? FOR_TRUE : FOR_FALSE;
            *Hrinit = spec.hrinit ? FOR_TRUE : FOR_FALSE;
            *Lmixmd = spec.lmixmd ? FOR_TRUE : FOR_FALSE;
            *Lchkmu = spec.lchkmu ? FOR_TRUE : FOR_FALSE;
        }

        /// <summary>
        /// The callback is registered once, the first time the type is used.
        /// </summary>
        static unsafe AutoModelSpec()
        {
            getautomdlparam_cb = new getautomdlparam(getautomdlparam_impl);
            GETAUTOMDLPARAMcb(getautomdlparam_cb);
        }
    }
}
