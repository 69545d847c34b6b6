/*
 * Shared constants inherited by the spec classes, including the sentinels NOTSET and DNOTST that
 * mark integer and double fields not yet set.
 */
using System;

#region using X-12.Net namespaces
#endregion

namespace CylaTec.SeasonalAdjustment.X12.C2Net
{
    class BaseSpec
    {
        internal const double NOVALUE = -99999.0;
        internal const double DNOTST = -999.0;
        internal const Int32 NOTSET = -32767;
        internal const Int32 FOR_TRUE = -1;
        internal const Int32 FOR_FALSE = 0;
        internal const Int32 PLEN = 720;
        internal const Int32 PUREG = 52;
    }
}
