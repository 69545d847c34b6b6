/*
 * Runs one TRAMO-SEATS estimation through the native ctrslib library and returns its Results.
 * Process opens a native session with the series length, sends the start period and the values,
 * applies the spec and sets up the result callback, then runs either the full model or only the
 * preprocessing. It always closes the session in the finally block. ErrorMsg carries the native or
 * managed error text of a failed run on the shared Instance.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using CylaTec.SeasonalAdjustment.LORSAVAN;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.SeasonalAdjustment.TramoSeats.C2Net
{
    class Monitor
    {
        internal static readonly Monitor Instance = new Monitor();

        /// <summary>
        /// Set to null at the start of each run that passes CStart; a run refused by CStart leaves
        /// the previous message in place.
        /// </summary>
        internal string ErrorMsg;

        [DllImport("ctrslib.dll", EntryPoint = "CStart", CallingConvention = CallingConvention.Cdecl)]
        static extern int CStart(int length);
        [DllImport("ctrslib.dll", EntryPoint = "CRun", CallingConvention = CallingConvention.Cdecl)]
        static extern int CRun();
        [DllImport("ctrslib.dll", EntryPoint = "CPreprocess", CallingConvention = CallingConvention.Cdecl)]
        static extern int CPreprocess();
        [DllImport("ctrslib.dll", EntryPoint = "CEnd", CallingConvention = CallingConvention.Cdecl)]
        static extern int CEnd();
        [DllImport("ctrslib.dll", EntryPoint = "CError", CallingConvention = CallingConvention.Cdecl)]
        static extern unsafe sbyte* CError();
        [DllImport("ctrslib.dll", EntryPoint = "SetSeriesData", CallingConvention = CallingConvention.Cdecl)]
        unsafe static extern void SetData(double* data, int length);
        [DllImport("ctrslib.dll", EntryPoint = "SetSeriesStart", CallingConvention = CallingConvention.Cdecl)]
        unsafe static extern void SetStart(int freq, int year, int period);

        /// <summary>
        /// The order matters: CStart opens the session, data and spec are pushed before CRun or
        /// CPreprocess, and CEnd is reached only once CStart has succeeded. A zero from CStart
        /// returns null at once.
        /// </summary>
        internal Results Process(TSData series, Spec spec, bool all)
        {
            int lengthwarn = CStart(series.Length);
            if (lengthwarn == 0) return null;
            Set(series);
            spec.Set();
            Results.All(all);
            // Callback receives the series length and twice the frequency; it is switched off
            // again with zeros in the finally block.
            Results.CallBack(series.Length, 2 * series.Frequency, true);
            ErrorMsg = null;

        try
        {
            if (all)
            {
                // A non-zero return from the native call means success; on zero the native error
                // text is fetched.
                if (CRun() != 0)
                    return Results.Current();
            }
            else if (CPreprocess() != 0)
                return Results.Current();
            ErrorMsg = Error();
            return null;
        }
        catch (Exception x)
        {
            ErrorMsg = x.Message;
            return null;
        }
        finally
        {
            Results.CallBack(0, 0, false);
            CEnd();
        }
        }
        /// <summary>
        /// Converts the native null-terminated byte string into a managed string.
        /// </summary>
        unsafe string Error()
        {
            return new string(CError());
        }

        unsafe void Set(TSData data)
        {
            TSPeriod start = data.Start;
            SetStart(start.Frequency, start.Year, start.Position);
            // The backing array stays pinned only for the duration of the SetData call.
            fixed (double* ptr = data.Values.InternalStorage())
            {
                SetData(ptr, data.Length);
            }
        }
    }
}
