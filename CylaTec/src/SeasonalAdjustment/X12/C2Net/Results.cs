/*
 * Receives results that the native cx12lib library pushes through three callbacks, and stores them
 * in one shared Results object. The static constructor hands the native side delegates for double
 * arrays, integer arrays and series slices. CallBack must then install a fresh instance in
 * g_current before the native run calls back, and can clear it afterwards. Arrays are offered by
 * code to the outliers, ARIMA and regression holders in that order, and any code none of them
 * accepts reaches this class's own rentry.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using System.Runtime.InteropServices.ComTypes;

namespace CylaTec.SeasonalAdjustment.X12.C2Net
{
    internal class Results
    {
        [DllImport("cx12lib.dll", EntryPoint = "TODEMETRAcb", CallingConvention = CallingConvention.StdCall)]
        static extern void TODEMETRAcb(todemetra fn);

        [DllImport("cx12lib.dll", EntryPoint = "TODEMETRAIcb", CallingConvention = CallingConvention.StdCall)]
        static extern void TODEMETRAIcb(todemetrai fn);

        [DllImport("cx12lib.dll", EntryPoint = "LSDEMETRAcb", CallingConvention = CallingConvention.StdCall)]
        static extern void LSDEMETRAcb(lsdemetra fn);

        /// <summary>
        /// Kept in static fields so the delegates stay reachable while the native library may call
        /// through the pointers made from them; a collected delegate would leave it holding a
        /// dangling function pointer.
        /// </summary>
        static lsdemetra lsdemetracb;
        static todemetra todemetracb;
        static todemetrai todemetraicb;

        /// <summary>
        /// Maps native series codes to the names used as keys in m_series; loadts falls back to the
        /// decimal text of any code not listed.
        /// </summary>
        static Dictionary<int, string> g_dic
            = new Dictionary<int, string>();


        /// <summary>
        /// Every callback writes into this one process-wide instance, so only one run can be
        /// collected at a time, and it must be non-null whenever the native library calls back.
        /// </summary>
        static Results g_current;

        /// <summary>
        /// Runs once, before the first use of Results, so the callbacks are registered with the
        /// native library a single time.
        /// </summary>
        unsafe static Results()
        {
            lsdemetracb = new lsdemetra(loadts);
            todemetracb = new todemetra(load);
            todemetraicb = new todemetrai(loadi);

            LSDEMETRAcb(lsdemetracb);
            TODEMETRAcb(todemetracb);
            TODEMETRAIcb(todemetraicb);


            g_dic.Add(1002, "A1");
            g_dic.Add(123, "A1a");
            g_dic.Add(1014, "A2");
            g_dic.Add(1029, "A6");
            g_dic.Add(1030, "A7");
            g_dic.Add(1025, "A8");
            g_dic.Add(1026, "A8ao");
            g_dic.Add(1027, "A8ls");
            g_dic.Add(1028, "A8tc");
            g_dic.Add(1031, "A9");
            g_dic.Add(1010, "B1");
            g_dic.Add(1087, "C1");
            g_dic.Add(1088, "D1");
            g_dic.Add(1089, "E1");
            g_dic.Add(1091, "B2");
            g_dic.Add(1092, "C2");
            g_dic.Add(1093, "D2");
            g_dic.Add(1094, "E2");
            g_dic.Add(1095, "B3");
            g_dic.Add(1096, "E3");
            g_dic.Add(1097, "B4");
            g_dic.Add(1098, "C4");
            g_dic.Add(1099, "D4");
            g_dic.Add(1100, "B5");
            g_dic.Add(1101, "C5");
            g_dic.Add(1102, "D5");
            g_dic.Add(1103, "E5");
            g_dic.Add(1105, "B6");
            g_dic.Add(1106, "C6");
            g_dic.Add(1107, "D6");
            g_dic.Add(1108, "E6");
            g_dic.Add(1110, "B7");
            g_dic.Add(1111, "C7");
            g_dic.Add(1112, "D7");
            g_dic.Add(1115, "B8");
            g_dic.Add(1116, "D8");
            g_dic.Add(1120, "B9");
            g_dic.Add(1121, "C9");
            g_dic.Add(1122, "D9");
            g_dic.Add(1123, "B10");
            g_dic.Add(1124, "C10");
            g_dic.Add(1125, "D10");
            g_dic.Add(1130, "B11");
            g_dic.Add(1131, "C11");
            g_dic.Add(1132, "D11");
            g_dic.Add(1134, "E11");
            g_dic.Add(1135, "D12");
            g_dic.Add(1136, "D12u");
            g_dic.Add(1139, "B13");
            g_dic.Add(1140, "C13");
            g_dic.Add(1141, "D13");
            g_dic.Add(1143, "D13u");
            g_dic.Add(1144, "B17");
            g_dic.Add(1145, "C17");
            g_dic.Add(1146, "B20");
            g_dic.Add(1147, "C20");
            g_dic.Add(1150, "D16");
            g_dic.Add(1153, "D18");
            g_dic.Add(1176, "D11a");
            g_dic.Add(1177, "D12a");



        }

        /// <summary>
        /// Each holder's rentry returns true when it consumed the code, which ends the chain, so a
        /// code taken by the outliers never reaches the ARIMA, regression or local handlers.
        /// </summary>
        private unsafe static void load(double* buffer, int size, int code)
        {
            X12Code c = (X12Code)code;

            // Codes of this kind are dropped without being offered to any holder.
            if (c == X12Code.PDLKHD)
                return;
            if (g_current.m_outliers.rentry(buffer, size, c))
                return;
            if (g_current.m_arima.rentry(buffer, size, c))
                return;
            if (g_current.m_regs.rentry(buffer, size, c))
                return;
            g_current.rentry(buffer, size, c);


        }

        private unsafe static void loadi(int* buffer, int size, int code)
        {
            X12Code c = (X12Code)code;
            // There is no return after this, so the same buffer is still offered to the holders
            // below; a first value of 1 marks the run as log-transformed.
            if (c == X12Code.PDTRAN)
                g_current.m_log = (*buffer) == 1;
            if (g_current.m_outliers.rentry(buffer, size, c))
                return;
            if (g_current.m_arima.rentry(buffer, size, c))
                return;
            if (g_current.m_regs.rentry(buffer, size, c))
                return;
            g_current.rentry(buffer, size, c);

        }

        /// <summary>
        /// Copies the slice buffer[beg..end) and files it under its mapped name; for example, beg =
        /// 2 and end = 5 copy buffer[2], buffer[3] and buffer[4] into a three-value array.
        /// </summary>
        private unsafe static void loadts(double* buffer, int beg, int end, int code)
         {
            string s;
            if (!g_dic.TryGetValue(code, out s))
                s=  code.ToString();


            double[] d = new double[end - beg];
            for (int i = beg; i < end; ++i)
                d[i - beg] = buffer[i];

            TSPeriod p = g_current.m_domain.Start;

            // This series is placed to begin right after the domain's last period instead of at
            // beg.
            if (s == "A1a")
            {
                g_current.m_series.Add(s, new TSData(p + g_current.m_domain.Length,
                    d, false));
                return;
            }

            // The first slice received under a name is kept, and later ones with that name do not
            // replace it; its start is the domain start shifted by beg - p.Position.
            if(!g_current.m_series.ContainsKey(s))
                g_current.m_series.Add(s, new TSData(p + (beg - p.Position), d, false));

            if (g_current.m_preprocess)
            {
                // With preprocessing on, these two series carry Frequency extra values after end,
                // stored as a separate series with an "a" suffix; for a monthly domain that is
                // buffer[end] through buffer[end + 11], placed Length periods after the domain
                // start.
                if (s == "D16" || s == "D10")
                {
                    s += "a";
                     d = new double[g_current.m_domain.Frequency];
                   
                    for (int i = 0; i < d.Length; ++i)
                        d[i] = buffer[end + i];

                    p.Move(g_current.m_domain.Length);
                    if (!g_current.m_series.ContainsKey(s))
                        g_current.m_series.Add(s, new TSData(p, d, false));

                }
            }
            // Entries exactly equal to 1e17 in these arrays, and to -999 in D9, are replaced by
            // NaN.
            if (s == "B4" || s == "B9")
            {
               
                clean(d, 1e17);
               
                return;
             }
            else if (s == "D9")
            {
               
                clean(d, -999);
               
            }
        }

        /// <summary>
        /// Works in place and compares exactly, so values merely close to p are kept.
        /// </summary>
        static void clean(double[] data,double p)
        {
            for (int i = 0; i < data.Length; ++i)
                if (data[i] == p)
                    data[i] = double.NaN;
        }

        internal static Results Current()
        {
            return g_current;
        }

        /// <summary>
        /// With fn true, g_current is replaced by an empty Results for the given domain, so data
        /// from an earlier run is not mixed in; with fn false, the current instance is dropped.
        /// </summary>
        internal static void CallBack(TSDomain domain, bool fn,bool preprocess)
        {
            if (fn)
            {

                g_current = new Results(domain, preprocess);
            }
            else
                g_current = null;

        }

        Dictionary<string, TSData> m_series = new Dictionary<string, TSData>();


        /// <summary>
        /// Each instance gets its own empty outliers, ARIMA and regression holders, which the
        /// callbacks dispatch into.
        /// </summary>
        private Results(TSDomain domain, bool preprocess)
        {
            m_preprocess = preprocess;
            m_domain = domain;

            m_outliers = new Outliers();
            m_arima = new Arima();
            m_regs = new Regression();

        }

        bool m_preprocess;



        TSDomain m_domain;
        bool m_log;



        Outliers m_outliers;
        Arima m_arima;
        Regression m_regs;
        double[] m_qstats;
        int m_hfilter;
        int m_xfilter;
        // unsafe is necessary for the function pointer
        unsafe delegate void lsdemetra(double* buffer, int beg, int end, int code);
        unsafe delegate void todemetra(double* buffer, int size, int code);
        unsafe delegate void todemetrai(int* buffer, int size, int code);

        /// <summary>
        /// Only PDMQ is taken here, copying size values into the array exposed as MStats; any other
        /// code returns false and is otherwise ignored.
        /// </summary>
        unsafe internal bool rentry(double* buffer, int size, X12Code code)
        {
            switch (code)
            {


                case X12Code.PDMQ:
                    m_qstats = new double[size];
                    for (int i = 0; i < m_qstats.Length; ++i)
                        m_qstats[i] = buffer[i];
                    return true;

            }
            return false;
        }

        /// <summary>
        /// Only PDXFLT is taken; it returns true even when size is not 2, and in that case both
        /// filter values stay unchanged.
        /// </summary>
        unsafe internal bool rentry(int* buffer, int size, X12Code code)
        {

            switch (code)
            {
                case X12Code.PDXFLT:
                    if (size == 2)
                    {
                        m_hfilter = *buffer;
                        int i = *(buffer + 1);
                        // The first integer is stored as is and read through Henderson; the second
                        // is translated, with 1 giving 3, 2 giving 5, 3 giving 9 and any other
                        // value 0, read through SeasonalFilter.
                        switch (i)
                        {
                            case 1:
                                m_xfilter = 3;
                                break;
                            case 2:
                                m_xfilter = 5;
                                break;
                            case 3:
                                m_xfilter = 9;
                                break;
                            default:
                               m_xfilter = 0;
                                break;
                        }
                    }
                        return true;
                  }
            return false;
        }

        internal Regression Regression
        {
            get { return m_regs; }
        }

        internal Arima Arima
        {
            get { return m_arima; }
        }

        internal Outliers Outliers
        {
            get { return m_outliers; }
        }

        internal bool IsLogTransformed
        {
            get { return m_log; }
        }

        internal Dictionary<string, TSData> Series
        {
            get { return m_series; }
        }

        internal double[] MStats
        {
            get { return m_qstats; }
        }

        internal int Henderson
        {
            get { return m_hfilter; }
        }

        internal int SeasonalFilter
        {
            get { return m_xfilter; }
        }
    }
}
