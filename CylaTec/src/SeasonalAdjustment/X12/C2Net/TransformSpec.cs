/*
 * Supplies transform settings to the native CX12Lib through callbacks. The static constructor
 * registers both delegates with the library the first time the type is used. When the library
 * calls them, they read Priadj, Lam and Fcntyp from the TransformSpec held by
 * Monitor.Instance.Spec and write them through the pointers.
 */
using System;
using System.Runtime.InteropServices;

namespace CylaTec.SeasonalAdjustment.X12.C2Net
{
    #region class TransformSpec
    class TransformSpec : BaseSpec
    {
        #region Callbacks
        unsafe private delegate void getpriadj(Int32* Priadj);
        unsafe private delegate void getboxcox(double* X12Lam, Int32* Fcntyp);

        /// <summary>
        /// Static fields keep the delegates alive while the native library holds their function
        /// pointers.
        /// </summary>
        private static getpriadj getpriadj_cb;
        private static getboxcox getboxcox_cb;

        [DllImport("CX12Lib.dll", EntryPoint = "GETPRIADJcb", CallingConvention = CallingConvention.StdCall)]
        private static extern void GETPRIADJcb(getpriadj fn);

        [DllImport("CX12Lib.dll", EntryPoint = "GETBOXCOXcb", CallingConvention = CallingConvention.StdCall)]
        private static extern void GETBOXCOXcb(getboxcox fn);

        unsafe private static void getpriadj_impl(Int32* Priadj)
        {
            TransformSpec spec = Monitor.Instance.Spec.Transform;
            *Priadj = (Int32)spec.Priadj;
        }

        unsafe private static void getboxcox_impl(double* X12Lam, Int32* Fcntyp)
        {
            TransformSpec spec = Monitor.Instance.Spec.Transform;
            *Fcntyp = spec.Fcntyp;
            *X12Lam = spec.Lam;
        }

        unsafe static TransformSpec()
        {
            getpriadj_cb = new getpriadj(getpriadj_impl);
            GETPRIADJcb(getpriadj_cb);
            getboxcox_cb = new getboxcox(getboxcox_impl);
            GETBOXCOXcb(getboxcox_cb);
        }
        #endregion

        internal X12Priadj Priadj;
        /// <summary>
        /// Starts at the DNOTST and NOTSET sentinels until SetDefault or other code assigns values.
        /// </summary>
        internal double Lam = DNOTST;
        internal Int32 Fcntyp = NOTSET;
        /// <summary>
        /// Replaces the sentinels with Priadj None, lambda 1.0 and function type 4.
        /// </summary>
        internal void SetDefault()
        {
            Priadj = X12Priadj.None;
            Lam = 1.0;
            Fcntyp = 4;
        }
    }

    #endregion
}
