/*
 * Registers a native callback once, when the type is first used, and fills the native library's
 * model arrays from the ArimaSpec held by Monitor.Instance.Spec.Arima whenever the library calls
 * back. The caller sets the orders, seasonal period and optional parameter arrays on that shared
 * spec before the native code asks. The callback then writes the model description, the
 * differencing counts, the maximum lags, the model boundaries, the parameter values, flags and
 * lags, and the operator table with its titles.
 */
using System.Text;
using System.Runtime.InteropServices;


namespace CylaTec.SeasonalAdjustment.X12.C2Net
{
    /// <summary>
    /// Passes the ARIMA order, parameters and operator layout to the native library when it asks
    /// for them.
    /// </summary>
    internal class ArimaSpec : BaseSpec
    {
        /// <summary>
        /// Receives the managed callback and keeps it for later calls from the native side.
        /// </summary>
        [DllImport("CX12Lib.dll", EntryPoint = "GETARMAPARAMcb", CallingConvention = CallingConvention.StdCall)]
        static extern void GETARMAPARAMcb(getarmaparam fn);

        static getarmaparam getarmaparam_cb;

        /// <summary>
        /// Nonseasonal AR, differencing and MA orders; each one is a count of coefficients and a
        /// lag at factor 1.
        /// </summary>
        internal int p;
        internal int d;
        internal int q;

        /// <summary>
        /// Seasonal orders; their lags are multiplied by s when the maximum lags are computed.
        /// </summary>
        internal int bp;
        internal int bd;
        internal int bq;

        /// <summary>
        /// Seasonal period; the seasonal bracket in the description appears only when it is above
        /// 1.
        /// </summary>
        internal int s;

        /// <summary>
        /// Copied one element at a time into the native buffer; when null, nothing is written to
        /// Arimap.
        /// </summary>
        internal double[] arimap;

        internal bool[] arimaf;

        internal int[] arimal;

        /// <summary>
        /// When false, the callback returns before writing any output, not even Nmdl.
        /// </summary>
        internal bool enabled = true;


        /// <summary>
        /// The delegate stays in a static field so its native function pointer remains valid.
        /// </summary>
        unsafe static ArimaSpec()
        {
            getarmaparam_cb = new getarmaparam(getarmaparam_impl);
            GETARMAPARAMcb(getarmaparam_cb);
        }

        /// <summary>
        /// Titles are copied as single bytes with no terminator; Oprptr gives each title's 1-based
        /// start.
        /// </summary>
        const string D_STR = "Nonseasonal Difference";
                const string Q_STR = "Nonseasonal MA";
                const string P_STR = "Nonseasonal AR";
                const string BD_STR = "Seasonal Difference";
                const string BQ_STR = "Seasonal MA";
                const string BP_STR = "Seasonal AR";

       private unsafe delegate void getarmaparam(double* Arimap, int* Arimaf,
            int* Arimal, int* Opr, int* Nopr, int* Mdl, int* Nmdl,
            int* Mxarlg, int* Mxdflg, int* Mxmalg, int* Nnsedf, int* Nseadf,
            int* Lseadf, sbyte* Mdldsn, int mdldsnlen, int* Nmddcr,
            sbyte* Oprttl, int Oprttllen, int* Oprptr, int* Noprtl,
            int* Oprfac, sbyte* Mdlttl, int Mdlttl_len, int* Nmdlcr);

     /// <summary>
     /// Fills the native model arrays for a single model. For example, with (0 1 1)(0 1 1) and
     /// s=12, Mdldsn becomes "(0 1 1)(0 1 1)" and the maximum difference and MA lags are 1+12=13
     /// each.
     /// </summary>
     static unsafe void getarmaparam_impl(double* Arimap, int* Arimaf,
            int* Arimal, int* Opr, int* Nopr, int* Mdl, int* Nmdl,
            int* Mxarlg, int* Mxdflg, int* Mxmalg, int* Nnsedf, int* Nseadf,
            int* Lseadf, sbyte* Mdldsn, int mdldsnlen, int* Nmddcr,
            sbyte* Oprttl, int Oprttllen, int* Oprptr, int* Noprtl,
            int* Oprfac, sbyte* Mdlttl, int Mdlttl_len, int* Nmdlcr)
        {
            // The spec is read from the shared monitor, not from this instance, so it must be in
            // place there before the native call.
            ArimaSpec spec = Monitor.Instance.Spec.Arima;

            if (!spec.enabled)
                return;

            *Nmdl = 1; // we model just one model
            StringBuilder sb = new StringBuilder();

            sb.Append('(').Append(spec.p).Append(' ').Append(spec.d).Append(' ').Append(spec.q).Append(')');
            if (spec.s > 1)
                sb.Append('(').Append(spec.bp).Append(' ').Append(spec.bd).Append(' ').Append(spec.bq).Append(')');

            string str = sb.ToString();
            // Written without a terminator; Nmddcr gives the native side the length instead.
            for (int i = 0; i < str.Length; ++i)
                Mdldsn[i] = (sbyte)str[i];

            *Nmddcr = str.Length;
            *Nnsedf = spec.d;
            *Nseadf = spec.bd;
            // Lseadf is written only when there is seasonal differencing and is left as it was
            // otherwise.
            if (spec.bd > 0)
                *Lseadf = -1;
            *Mxarlg = spec.p + spec.bp * spec.s;
            *Mxdflg = spec.d + spec.bd * spec.s;
            *Mxmalg = spec.q + spec.bq * spec.s;

            *Mdl = 1;
            // Mdl holds 1-based operator boundaries: differences, then AR, then MA. For the
            // airline model, count goes 1, 2, 3 so Mdl[1]=3; with no AR Mdl[2]=3; then 4, 5 so
            // Mdl[3]=5, giving 1, 3, 3, 5.
            int index = 1;
            int count = 1;
            if (spec.d > 0)
                ++count;
            if (spec.bd > 0)
                ++count;
            Mdl[index++] = count;
            if (spec.p > 0)
                ++count;
            if (spec.bp > 0)
                ++count;
            Mdl[index++] = count;
            if (spec.q > 0)
                ++count;
            if (spec.bq > 0)
                ++count;
            Mdl[index] = count;

            if (spec.arimap != null)
                for (int i = 0; i < spec.arimap.Length; ++i)
                    Arimap[i] = spec.arimap[i];
            // A fixed-parameter flag is passed as -1 for true and 0 for false.
            if (spec.arimaf != null)
                for (int i = 0; i < spec.arimaf.Length; ++i)
                    Arimaf[i] = spec.arimaf[i] ? -1 : 0;
            if (spec.arimal != null)
                for (int i = 0; i < spec.arimal.Length; ++i)
                    Arimal[i] = spec.arimal[i];
            // Operators are written in the order d, bd, p, bp, q, bq. Opr records where each one's
            // coefficients start, Oprptr where each title starts in Oprttl, and Oprfac holds the
            // lag factor (1 or s). For the airline example, Opr is 1, 2, 3, 4, 5 and Nopr is 5,
            // one more than the four operators.
            int opridx = 0;
            *Oprptr = 1;
            // offset is the number of written operators plus one, pos is the 1-based start of the
            // next operator's coefficients, and n counts title bytes written so far.
            int offset = 1;
            int pos = 1;
            int n = 0;
            Opr[opridx] = 1;
            if (spec.d > 0)
            {
                // Oprfac is written at the current index before it advances, while Oprptr and Opr
                // are written at the new index to mark where the next operator starts.
                Oprfac[opridx++] = 1;

                for (int i = 0; i < D_STR.Length; ++i)
                    Oprttl[n++] = (sbyte)D_STR[i];
                Oprptr[opridx] = n + 1;
                ++offset;
                // pos advances by the order, so an operator of order d takes d coefficient slots.
                pos += spec.d;
                Opr[opridx] = pos;

            }
            // The remaining blocks follow the same steps in the fixed order. Seasonal operators
            // use factor s. For the airline model, Oprptr[1] is 23, one past the 22 bytes of the
            // first title.
            if (spec.bd > 0)
            {
                Oprfac[opridx++] = spec.s;
                for (int i = 0; i < BD_STR.Length; ++i)
                    Oprttl[n++] = (sbyte)BD_STR[i];
                Oprptr[opridx] = n + 1;
                ++offset;
                pos += spec.bd;
                Opr[opridx] = pos;

            }
            if (spec.p > 0)
            {
                Oprfac[opridx++] = 1;
                for (int i = 0; i < P_STR.Length; ++i)
                    Oprttl[n++] = (sbyte)P_STR[i];
                Oprptr[opridx] = n + 1;
                ++offset;
                pos += spec.p;
                Opr[opridx] = pos;
            }
            if (spec.bp > 0)
            {
                Oprfac[opridx++] = spec.s;

                for (int i = 0; i < BP_STR.Length; ++i)
                    Oprttl[n++] = (sbyte)BP_STR[i];
                Oprptr[opridx] = n + 1;
                ++offset;
                pos += spec.bp;
                Opr[opridx] = pos;
            }
            if (spec.q > 0)
            {
                Oprfac[opridx++] = 1;
                for (int i = 0; i < Q_STR.Length; ++i)
                    Oprttl[n++] = (sbyte)Q_STR[i];
                Oprptr[opridx] = n + 1;
                ++offset;
                pos += spec.q;
                Opr[opridx] = pos;
            }
            if (spec.bq > 0)
            {
                Oprfac[opridx++] = spec.s;
                for (int i = 0; i < BQ_STR.Length; ++i)
                    Oprttl[n++] = (sbyte)BQ_STR[i];
                Oprptr[opridx] = n + 1;
                // After the last block, offset is copied to both Nopr and Noprtl.
                ++offset;
                pos += spec.bq;
                Opr[opridx] = pos;
            }

            *Nopr = *Noprtl = offset;
        }
    }
}
