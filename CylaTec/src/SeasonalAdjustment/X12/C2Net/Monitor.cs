using System;
using System.Runtime.InteropServices;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.SeasonalAdjustment.X12.C2Net
{
    /// <summary>
    /// Single entry point to the native X-12 engine. The engine keeps one global state and reads
    /// the specification through callbacks that look at Instance.Spec and Instance.Series, so
    /// calls must not overlap (the caller locks Instance).
    /// </summary>
    class Monitor
    {
        /// <summary>
        /// Start and length of the series being processed, as the callbacks need them.
        /// </summary>
        internal class SeriesInfo
        {
            internal readonly int Frequency;
            internal readonly int Year;
            /// <summary>
            /// Zero-based position of the first observation in its year
            /// </summary>
            internal readonly int Start;
            internal readonly int Length;

            internal SeriesInfo(TSData series)
            {
                TSPeriod start = series.Start;
                Frequency = series.Frequency;
                Year = start.Year;
                Start = start.Position;
                Length = series.Length;
            }
        }

        internal static readonly Monitor Instance = new Monitor();

        internal string ErrorMsg;

        /// <summary>
        /// The specification of the current run (null outside Process)
        /// </summary>
        internal Spec Spec;

        /// <summary>
        /// The series of the current run (null outside Process)
        /// </summary>
        internal SeriesInfo Series;

        [DllImport("cx12lib.dll", EntryPoint = "CStart", CallingConvention = CallingConvention.Cdecl)]
        static extern int CStart(int length);
        [DllImport("cx12lib.dll", EntryPoint = "CRun", CallingConvention = CallingConvention.Cdecl)]
        static extern int CRun(int preprocess);
        [DllImport("cx12lib.dll", EntryPoint = "CEnd", CallingConvention = CallingConvention.Cdecl)]
        static extern int CEnd();
        [DllImport("cx12lib.dll", EntryPoint = "CError", CallingConvention = CallingConvention.Cdecl)]
        static extern unsafe sbyte* CError();
        [DllImport("cx12lib.dll", EntryPoint = "SetSeriesData", CallingConvention = CallingConvention.Cdecl)]
        unsafe static extern void SetData(double* data, int length);
        [DllImport("cx12lib.dll", EntryPoint = "SetSeriesStart", CallingConvention = CallingConvention.Cdecl)]
        static extern void SetStart(int freq, int year, int period);

        /// <summary>
        /// Runs the engine on the series with the given specification. Returns null on failure,
        /// with ErrorMsg set.
        /// </summary>
        internal Results Process(TSData series, Spec spec)
        {
            ErrorMsg = null;
            Spec = spec;
            Series = new SeriesInfo(series);
            try
            {
                if (CStart(series.Length) == 0)
                {
                    ErrorMsg = Error();
                    return null;
                }
                try
                {
                    // The series must be pushed after CStart and before running; the collector
                    // of the results must exist before the engine calls back.
                    Set(series);
                    Results.CallBack(series.Domain, true, spec.Preprocess);
                    if (CRun(spec.Preprocess ? 1 : 0) != 0)
                        return Results.Current();
                    ErrorMsg = Error();
                    return null;
                }
                finally
                {
                    Results.CallBack(null, false, false);
                    CEnd();
                }
            }
            catch (Exception x)
            {
                ErrorMsg = x.Message;
                return null;
            }
            finally
            {
                Spec = null;
                Series = null;
            }
        }

        /// <summary>
        /// Copies the native error text into a managed string.
        /// </summary>
        unsafe string Error()
        {
            sbyte* msg = CError();
            if (msg == null)
                return "X12 processing failed";
            return new string(msg);
        }

        unsafe void Set(TSData data)
        {
            TSPeriod start = data.Start;
            SetStart(start.Frequency, start.Year, start.Position);
            // The storage stays pinned only for the SetData call.
            fixed (double* ptr = data.Values.InternalStorage())
            {
                SetData(ptr, data.Length);
            }
        }
    }
}
