using System.Runtime.InteropServices;

namespace CylaTec.SeasonalAdjustment.X12.C2Net
{
    /// <summary>
    /// Supplies the number of forecasts and backcasts to the native engine through a registered
    /// callback. When the spec is not used, the engine keeps its own values (one year of
    /// forecasts).
    /// </summary>
    internal class ForecastSpec : BaseSpec
    {
        internal bool used;
        internal int maxlead;
        internal int maxback;

        private unsafe delegate void getforecastparam(int* Nfcst, int* Nbcst);

        [DllImport("cx12lib.dll", EntryPoint = "GETFORECASTPARAMcb", CallingConvention = CallingConvention.StdCall)]
        private static extern void GETFORECASTPARAMcb(getforecastparam fn);

        /// <summary>
        /// Held in a static field so the delegate stays reachable while native code keeps its
        /// pointer.
        /// </summary>
        private static getforecastparam getforecastparam_cb;

        private static unsafe void getforecastparam_impl(int* Nfcst, int* Nbcst)
        {
            ForecastSpec spec = Monitor.Instance.Spec.Forecast;
            if (!spec.used)
                return;
            *Nfcst = spec.maxlead;
            *Nbcst = spec.maxback;
        }

        static unsafe ForecastSpec()
        {
            getforecastparam_cb = new getforecastparam(getforecastparam_impl);
            GETFORECASTPARAMcb(getforecastparam_cb);
        }
    }
}
