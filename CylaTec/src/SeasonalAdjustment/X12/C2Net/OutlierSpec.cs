/*
 * Supplies X12 outlier-detection settings to the native CX12Lib.dll through a callback that the
 * library calls when it needs them. The static constructor registers the callback once. Each call
 * then reads the outlier settings of Monitor.Instance.Spec, so that spec must be set before the
 * library asks.
 */
using System.Runtime.InteropServices;

namespace CylaTec.SeasonalAdjustment.X12.C2Net {
    internal class OutlierSpec : BaseSpec {


        internal bool enabled;

        internal bool ao;
        internal bool ls;
        internal bool tc;
        internal bool add1 = true;
        internal double critvl;
        internal int lsrun;

        internal int begy;
        internal int begp;



        internal int endy;
        internal int endp;

        unsafe delegate void getotlrmparam( int* Ltstao, int* Ltstls, int* Ltsttc, int* Ladd1, double* Critvl, int* Lsrun, int* Begtst, int* Endtst, int* f_int2, double* x12Tcalfa );
        [DllImport( "CX12Lib.dll", EntryPoint = "GETOTLRMPARAMcb", CallingConvention = CallingConvention.StdCall )]
        extern static private void GETOTLRMPARAMcb( getotlrmparam fn );
        static private unsafe void getotlrmparam_impl( int* Ltstao, int* Ltstls, int* Ltsttc, int* Ladd1, double* Critvl, int* Lsrun, int* Begtst, int* Endtst, int* f_int2, double* x12Tcalfa ) {
            OutlierSpec m_ols = Monitor.Instance.Spec.Outliers;
            // When outlier detection is disabled, the native parameters are left as the library
            // passed them. Otherwise each flag is written as -1 for true and 0 for false.
            if( !m_ols.enabled )
                return;

            *Ltstao = m_ols.ao ? -1 : 0;
            *Ltstls = m_ols.ls ? -1 : 0;
            *Ltsttc = m_ols.tc ? -1 : 0;
            *Ladd1 = m_ols.add1 ? -1 : 0;

            // The same critical value fills all three slots of Critvl.
            for( int l = 0; l < 3; ++l )
                Critvl[l] = m_ols.critvl;

            *Lsrun = m_ols.lsrun;

            *Begtst = m_ols.begy;
            *(Begtst + 1) = m_ols.begp;

            *Endtst = m_ols.endy;
            *(Endtst + 1) = m_ols.endp;
        }
        static unsafe OutlierSpec() {
            getotlrmparam_cb = new getotlrmparam( getotlrmparam_impl );
            GETOTLRMPARAMcb( getotlrmparam_cb );
        }

        /// <summary>
        /// Kept in a static field so the delegate handed to native code stays reachable and is not
        /// garbage collected.
        /// </summary>
        static private getotlrmparam getotlrmparam_cb;
    }
}
