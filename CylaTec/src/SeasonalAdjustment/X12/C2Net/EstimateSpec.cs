/*
 * Registers a native callback that, when called, copies the estimation settings of the current
 * monitor spec into the caller's pointers. Registration runs once, in the static constructor.
 */
using System.Runtime.InteropServices;

namespace CylaTec.SeasonalAdjustment.X12.C2Net
{
    class EstimateSpec : BaseSpec
    {

        unsafe delegate void gettestmparam(int* Mxitr, int* Mxnlit, double* X12Tol, int* Lextar, int* Lextma, int* Outest);
        /// <summary>
        /// Held in a static field so the delegate stays reachable while native code keeps its
        /// function pointer.
        /// </summary>
        static gettestmparam gettestmparam_cb;

        [DllImport("CX12Lib.dll", CallingConvention = CallingConvention.StdCall)]
        static extern void GETTESTMPARAMcb(gettestmparam fn);

        internal bool used;
        internal int Mxiter;
        internal double tol;
        internal bool exar, exma;
        static unsafe void gettestmparam_impl(int* Mxitr, int* Mxnlit, double* X12Tol, int* Lextar, int* Lextma, int* Outest)
        {
            Spec _spec = Monitor.Instance.Spec;
            EstimateSpec est = _spec.Estimate;
            // An unused spec leaves every output unchanged; Mxnlit and Outest are never written.
            // Flags are passed as -1 for true, 0 for false.
            if (!est.used) return;
            *Mxitr = est.Mxiter;
            *X12Tol = est.tol;
            *Lextar = (est.exar) ? -1 : 0;
            *Lextma = (est.exma) ? -1 : 0;
        }

        static unsafe EstimateSpec()
        {
            gettestmparam_cb = new gettestmparam(gettestmparam_impl);
            GETTESTMPARAMcb(gettestmparam_cb);
        }
    }
}
