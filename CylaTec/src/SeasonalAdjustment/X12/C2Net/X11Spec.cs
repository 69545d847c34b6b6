/*
 * Supplies X-11 options to CX12Lib.dll through a callback. The static constructor registers
 * getx11param_impl with the library. When the library invokes it, the method reads the X11
 * settings of Monitor.Instance.Spec and the frequency of Monitor.Instance.Series, and writes them
 * through the pointers it receives. Those monitor values must be set before the library asks for
 * parameters; pointers the method does not write keep whatever the library put there.
 */
using System.Runtime.InteropServices;

using CylaTec.Utilities;

namespace CylaTec.SeasonalAdjustment.X12.C2Net
{
    internal class X11Spec : BaseSpec
    {
        internal DecompositionMode mode;
        internal double lsigma = 1.5;
        internal double usigma = 2.5;
        internal LORSAVAN.SeasonalFilter[] lter = null;
        internal int trendma;

        internal LORSAVAN.CalendarSigma ksdev = LORSAVAN.CalendarSigma.None;

        internal bool true7 = false;

        private unsafe delegate void getx11param(
		    int* Muladd,
            int* Psuadd,
		    double* Sigml,
		    double* Sigmu,
		    int *Lterm,
		    int *Lter,
		    int *Ktcopt,
            char* Ttlvec, int len_Ttlvec,
		    int* Notc,
		    int* Kfulsm,
		    int* Imad,
            int* Savfct,
		    double* Tic,
		    int* Ksdev,
		    int* Keastr,
		    double* Thtapr,
		    int* Finhol,
		    int* Finao,
		    int* Finls,
		    int* Fintc,
		    int* Finusr,
		    int* Shrtsf,
		    int* Csigvc,
		    int* Prt1ps,
		    int* Axsame,
		    int* Noxfct,
            int* Tru7hn);

        /// <summary>
        /// Holding the delegate in a static field keeps it reachable for as long as the library may
        /// call it.
        /// </summary>
        private static unsafe getx11param getx11param_cb = new getx11param(getx11param_impl);

        [DllImport("CX12Lib.dll", CallingConvention=CallingConvention.StdCall)]
        private static extern unsafe void GETX11PARAMcb([In] getx11param fn);

        private static unsafe void getx11param_impl(
		    int* Muladd,
            int* Psuadd,
		    double* Sigml,
		    double* Sigmu,
		    int *Lterm,
		    int *Lter,
		    int *Ktcopt,
            char* Ttlvec, int len_Ttlvec,
		    int* Notc,
		    int* Kfulsm,
		    int* Imad,
            int* Savfct,
		    double* Tic,
		    int* Ksdev,
		    int* Keastr,
		    double* Thtapr,
		    int* Finhol,
		    int* Finao,
		    int* Finls,
		    int* Fintc,
		    int* Finusr,
		    int* Shrtsf,
		    int* Csigvc,
		    int* Prt1ps,
		    int* Axsame,
		    int* Noxfct,
            int* Tru7hn)
        {
            int sp = Monitor.Instance.Series.Frequency;
            X11Spec spec = Monitor.Instance.Spec.X11;

            // Mode codes handed to the library: additive 1, log-additive 2, multiplicative 0,
            // anything else NOTSET.
            switch (spec.mode)
            {
                case DecompositionMode.Additive:
                    *Muladd = 1;
                    break;
                case DecompositionMode.LogAdditive:
                    *Muladd = 2;
                    break;
                case DecompositionMode.Multiplicative:
                    *Muladd = 0;
                    break;
                default:
                    *Muladd = NOTSET;
                    break;
            }
            *Sigml = spec.lsigma;
            *Sigmu = spec.usigma;
            *Keastr = 0;
            // With no filters, Lterm and Lter are left as received. A single filter is copied into
            // all sp slots, for example 12 for monthly data. A longer array is copied slot by
            // slot, and Lterm takes the value Lter[0] held on entry, read before the loop
            // overwrites it. Lter must hold at least sp or lter.Length entries.
            if (spec.lter != null)
            {
                if (spec.lter.Length == 1)
                {
                    *Lterm = (int)spec.lter[0];
                    for (int i=0; i<sp; i++) 
                    {
                        Lter[i] = *Lterm;
                    }
                }
                else
                {
                    *Lterm = *Lter;
                    for (int i=0; i<spec.lter.Length; i++) 
                    {
                        Lter[i] = (int)spec.lter[i];
                    }
                }
            }
            *Ktcopt = spec.trendma;
            *Savfct = 1;
            *Ksdev = (int)spec.ksdev;
            *Tru7hn = (spec.true7?-1:0);
            *Savfct = -1;
        }

        /// <summary>
        /// Runs once before X11Spec is first used, so the callback is registered before any X11
        /// parameters can be requested through it.
        /// </summary>
        static unsafe X11Spec()
        {
            GETX11PARAMcb(getx11param_cb);
        }
    }
}
