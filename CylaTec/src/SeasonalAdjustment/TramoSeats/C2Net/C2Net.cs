/*
 * Collects parameters, outliers, interventions, regression variables and calendar data in managed
 * lists and dictionaries, then pushes all of them into the native ctrslib.dll when Set is called.
 * The Add, Remove and Set* methods only record values and make no native call. Set sends, in this
 * order, scalar integer parameters, scalar doubles, integer arrays, double arrays, outliers,
 * interventions, variables and the calendar. A native setter that returns zero raises
 * TramoSeatsException naming the parameter. None of the native functions takes a handle, so Set
 * has no way to name a target for the values.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using CylaTec.TimeSeries.SimpleTS;

using log4net;

namespace CylaTec.SeasonalAdjustment.TramoSeats.C2Net {
    /// <summary>
    /// One intervention is sent as a single AddIntervention call carrying Delta, DeltaS, D1DS and
    /// Effect. It is followed by one AddSequence call for each entry in Sequences.
    /// </summary>
    internal class XIntervention {
        internal class XSequence {
            /// <summary>
            /// Pos is the index of the first observation, and length is how many observations the
            /// sequence covers.
            /// </summary>
            internal readonly int pos, length;
            internal XSequence(int pos, int length) {
                this.pos = pos;
                this.length = length;
            }
        }

        internal readonly List<XSequence> Sequences = new List<XSequence>();
        internal double Delta, DeltaS;
        internal bool D1DS;
        internal RegEffect Effect;

        internal void Add(int pos, int length) {
            Sequences.Add(new XSequence(pos, length));
        }
    }

    /// <summary>
    /// Start and End select the slice Data[Start..End) only when Start &lt; End. Otherwise the
    /// whole array is sent, which includes the default 0 and 0.
    /// </summary>
    internal class XVar {
        internal double[] Data;
        internal int Start, End;
        internal string Name;
        internal RegEffect Effect;
    }

    /// <summary>
    /// Data holds one array per calendar variable. Set sends the length of the first array as the
    /// length of every variable.
    /// </summary>
    internal class XCalendar {
        internal double[][] Data;
        internal string Name;
    }

    /// <summary>
    /// Provides methods and object to specify all the necessary parameters of the program.
    /// </summary>
    internal class Spec {
        List<XOutlier> m_outliers = new List<XOutlier>();
        List<XIntervention> m_interventions = new List<XIntervention>();
        List<XVar> m_vars = new List<XVar>();
        XCalendar m_calendar;
        /// <summary>
        /// The enum keys are cast to int and used as native parameter codes.
        /// </summary>
        Dictionary<IParam, int> m_iparam = new Dictionary<IParam, int>();
        Dictionary<DParam, double> m_dparam = new Dictionary<DParam, double>();
        Dictionary<IParams, int[]> m_iparams = new Dictionary<IParams, int[]>();
        Dictionary<DParams, double[]> m_dparams = new Dictionary<DParams, double[]>();

        #region Private Dll Imports
        [DllImport("ctrslib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int SetIParam(int code, int value);

        [DllImport("ctrslib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern double SetDParam(int code, double value);

        [DllImport("ctrslib.dll", CallingConvention = CallingConvention.Cdecl)]
        unsafe private static extern int SetIParams(int code, int* values, int length);

        [DllImport("ctrslib.dll", CallingConvention = CallingConvention.Cdecl)]
        unsafe private static extern double SetDParams(int code, double* values, int length);

        [DllImport("ctrslib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int AddIntervention(double delta, double deltas, int id1ds, int regeffect);

        [DllImport("ctrslib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void AddSequence(int ivar, int ipos, int ilen);

        [DllImport("ctrslib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void AddOutlier(int pos, int code);

        [DllImport("ctrslib.dll", CallingConvention = CallingConvention.Cdecl)]
        unsafe private static extern void AddVariable(double* data, int len, sbyte* name, int regeffect);

        [DllImport("ctrslib.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SetCalendar(int nvars, int len);

        [DllImport("ctrslib.dll", CallingConvention = CallingConvention.Cdecl)]
        unsafe private static extern void SetCalendarData(int idx, double* data);
        #endregion
        #region Internal Interface
        internal void AddVar(XVar var) { m_vars.Add(var); }
        internal void AddOutlier(int pos, OutlierType code) { m_outliers.Add(new XOutlier(pos, code)); }
        internal void AddIntervention(XIntervention intervention) { m_interventions.Add(intervention); }
        internal void SetCalendar(XCalendar calendar) { m_calendar = calendar; }

        internal void Remove(IParam p) { m_iparam.Remove(p); }
        internal void Remove(IParams p) { m_iparams.Remove(p); }
        internal void Remove(DParam p) { m_dparam.Remove(p); }
        internal void Remove(DParams p) { m_dparams.Remove(p); }
        /// <summary>
        /// Indexer assignment replaces an earlier value for the same key, so the last value wins.
        /// Outliers, interventions and variables are kept in lists instead, so duplicates of those
        /// are all sent.
        /// </summary>
        internal void Add(IParam p, int val) { m_iparam[p] = val; }
        internal void Add(DParam p, double val) { m_dparam[p] = val; }
        internal void Add(IParams p, int[] val) { m_iparams[p] = val; }
        internal void Add(DParams p, double[] val) { m_dparams[p] = val; }

        /// <summary>
        /// Every parameter is sent before any outlier or intervention. Where an outlier's
        /// interventions get their delta, TC outliers read DELTATC from m_dparam.
        /// </summary>
        internal unsafe void Set() {
            foreach (KeyValuePair<IParam, int> item in m_iparam) {
                // A zero return is taken as a rejection of the value. The exception message is the
                // enum member's name.
                if (SetIParam((int)item.Key, item.Value) == 0)
                    throw new TramoSeatsException(item.Key.ToString());
            }
            foreach (KeyValuePair<DParam, double> item in m_dparam) {
                // The return is compared exactly to 0.0, so only an exact zero counts as a
                // failure.
                if (SetDParam((int)item.Key, item.Value) == 0.0)
                    throw new TramoSeatsException(item.Key.ToString());
            }
            foreach (KeyValuePair<IParams, int[]> item in m_iparams) {
                // Fixed pins the array so the garbage collector cannot move it while native code
                // reads through the pointer.
                fixed (int* arr = item.Value) {
                    if (SetIParams((int)item.Key, arr, item.Value.Length) == 0)
                        throw new TramoSeatsException(item.Key.ToString());
                }
            }
            foreach (KeyValuePair<DParams, double[]> item in m_dparams) {
                fixed (double* arr = item.Value) {
                    if (SetDParams((int)item.Key, arr, item.Value.Length) == 0.0)
                        throw new TramoSeatsException(item.Key.ToString());
                }
            }
            int itip;
            bool ao = false;
            // If IATIP is missing or zero, outliers go through AddOutlier. If it is nonzero, each
            // outlier is rewritten as an intervention instead.
            if (m_iparam.TryGetValue(IParam.IATIP, out itip) && itip != 0) {
                ao = true;
            }
            if (ao) {
                foreach (XOutlier item in m_outliers) {
                    SetIntervention(item);
                }
            } else {
                foreach (XOutlier item in m_outliers) {
                    AddOutlier(item.pos, (int)item.type);
                }
            }
            foreach (XIntervention item in m_interventions) {
                SetIntervention(item);
            }
            int cnt = 0;
            foreach (XVar item in m_vars) {
                // A variable with null Data is skipped and does not advance the counter used for
                // default names.
                if (item.Data == null) continue;
                string name = item.Name;
                // The counter advances only for unnamed variables. For example, names null, "x",
                // null are sent as series1, x, series2.
                if (name == null) name = "series" + ++cnt;
                // Each char is cast to sbyte and a zero terminator follows, so the buffer is
                // name.Length + 1 bytes. Non-ASCII characters are truncated.
                sbyte[] nm = new sbyte[name.Length + 1];
                for (int i = 0; i < name.Length; i++) nm[i] = (sbyte)name[i];
                fixed (sbyte* nmPtr = nm)
                fixed (double* ptr = item.Data) {
                    // Example: Start 2 and End 10 pass a pointer to element 2 with length 8.
                    if (item.Start < item.End) {
                        AddVariable(ptr + item.Start, item.End - item.Start, nmPtr, (int)item.Effect);
                    } else {
                        AddVariable(ptr, item.Data.Length, nmPtr, (int)item.Effect);
                    }
                }
            }
            if (m_calendar != null && m_calendar.Data != null) {
                int nvar = m_calendar.Data.Length;
                // An empty outer array skips the calendar entirely, and the first row supplies the
                // length for all rows.
                if (nvar > 0) {
                    int len = m_calendar.Data[0].Length;
                    SetCalendar(nvar, len);
                    for (int i = 0; i < nvar; i++) {
                        // Each row is pinned only for its own call, and native code receives no
                        // per-row length.
                        fixed (double* ptr = m_calendar.Data[i])
                            SetCalendarData(i, ptr);
                    }
                }
            }
        }
        #endregion
        #region Private Helper Methods
        private void SetIntervention(XIntervention intervention) {
            // The index returned by native code links the following AddSequence calls to this
            // intervention.
            int pos = AddIntervention(intervention.Delta, intervention.DeltaS, intervention.D1DS ? 1 : 0, (int)intervention.Effect);
            foreach (XIntervention.XSequence x in intervention.Sequences) {
                AddSequence(pos, x.pos, x.length);
            }
        }

        /// <summary>
        /// Maps an outlier type to an intervention over a single observation. AO uses delta 0 with
        /// the irregular effect, LS uses delta 1 with the trend effect, and TC uses the DELTATC
        /// delta with the irregular effect. Any other type matches no case and sends nothing.
        /// </summary>
        private void SetIntervention(XOutlier outlier) {
            int pos = 0;
            switch (outlier.type) {
                case OutlierType.AO:
                    pos = AddIntervention(0, 0, 0, (int)RegEffect.IRREGULAR);
                    AddSequence(pos, outlier.pos, 1);
                    break;
                case OutlierType.LS:
                    pos = AddIntervention(1, 0, 0, (int)RegEffect.TREND);
                    AddSequence(pos, outlier.pos, 1);
                    break;
                case OutlierType.TC:
                    double delta;
                    // When DELTATC was never added, 0.7 is used.
                    if (!m_dparam.TryGetValue(DParam.DELTATC, out delta)) delta = 0.7;
                    pos = AddIntervention(delta, 0, 0, (int)RegEffect.IRREGULAR);
                    AddSequence(pos, outlier.pos, 1);
                    break;
            }
        }

        private class XOutlier {
            internal readonly int pos;
            internal readonly OutlierType type;

            internal XOutlier(int pos, OutlierType type) {
                this.pos = pos;
                this.type = type;
            }

            /// <summary>
            /// Builds the same AO, LS and TC mapping as a managed XIntervention with one
            /// single-point sequence. Tcrate supplies the TC delta, and any other type returns
            /// null.
            /// </summary>
            internal XIntervention Convert(double tcrate) {
                XIntervention intervention = new XIntervention();
                intervention.Add(pos, 1);
                switch (type) {
                    case OutlierType.AO:
                        intervention.Effect = RegEffect.IRREGULAR;
                        break;
                    case OutlierType.LS:
                        intervention.Effect = RegEffect.TREND; intervention.Delta = 1.0;
                        break;
                    case OutlierType.TC:
                        intervention.Delta = tcrate; intervention.Effect = RegEffect.IRREGULAR;
                        break;
                    default:
                        return null;
                }
                return intervention;
            }
        }
        #endregion
    }
}
