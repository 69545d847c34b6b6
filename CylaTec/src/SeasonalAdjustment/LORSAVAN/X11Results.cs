using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.SeasonalAdjustment.LORSAVAN
{
    public class X11Results
    {
        public Dictionary<string, TSData> ATables = new Dictionary<string, TSData>();
        public Dictionary<string, TSData> BTables = new Dictionary<string, TSData>();
        public Dictionary<string, TSData> CTables = new Dictionary<string, TSData>();
        public Dictionary<string, TSData> DTables = new Dictionary<string, TSData>();
        public Dictionary<string, TSData> ETables = new Dictionary<string, TSData>();

        static List<SASeriesInfo> g_a;
        static List<SASeriesInfo> g_b;
        static List<SASeriesInfo> g_c;
        static List<SASeriesInfo> g_d;
        static List<SASeriesInfo> g_e;
        public static IList<SASeriesInfo> A { get { return g_a.AsReadOnly(); } }
        public static IList<SASeriesInfo> B { get { return g_b.AsReadOnly(); } }
        public static IList<SASeriesInfo> C { get { return g_c.AsReadOnly(); } }
        public static IList<SASeriesInfo> D { get { return g_d.AsReadOnly(); } }
        public static IList<SASeriesInfo> E { get { return g_e.AsReadOnly(); } }
        /// <summary>
        /// Looks up a table description by name in the D, E, C and B catalogues, in that order; A
        /// tables are never searched. On failure rslt carries the name with undefined types.
        /// </summary>
        public static bool Search(string name, out SASeriesInfo rslt)
        {
            rslt = new SASeriesInfo(name, "", SAComponentType.Undefined, CylaTec.TimeSeries.SimpleTS.Data.ComponentInformation.Undefined);
            foreach (SASeriesInfo str in g_d)
            {
                if (str.Name == name)
                {
                    rslt = str;
                    return true;
                }
            }
            foreach (SASeriesInfo str in g_e)
            {
                if (str.Name == name)
                {
                    rslt = str;
                    return true;
                }
            }
            foreach (SASeriesInfo str in g_c)
            {
                if (str.Name == name)
                {
                    rslt = str;
                    return true;
                }
            }
            foreach (SASeriesInfo str in g_b)
            {
                if (str.Name == name)
                {
                    rslt = str;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Catalogues of the output tables for each X-11 stage, built once per process. Names must
        /// stay unique across B to E, since Search returns the first match.
        /// </summary>
        static X11Results()
        {
            g_a = new List<SASeriesInfo>();
            g_b = new List<SASeriesInfo>();
            g_c = new List<SASeriesInfo>();
            g_d = new List<SASeriesInfo>();
            g_e = new List<SASeriesInfo>();
            SASeriesInfo d5 = new SASeriesInfo("A1", SAComponentType.Y);
            g_a.Add(d5);
            SASeriesInfo d6 = new SASeriesInfo("A1a", SAComponentType.Y, ComponentInformation.Forecast);
            g_a.Add(d6);
            SASeriesInfo d7 = new SASeriesInfo("A2", SAComponentType.CAL);
            g_a.Add(d7);
            SASeriesInfo d8 = new SASeriesInfo("A6", SAComponentType.CAL);
            g_a.Add(d8);
            SASeriesInfo d9 = new SASeriesInfo("A7", SAComponentType.CAL);
            g_a.Add(d9);
            SASeriesInfo d10 = new SASeriesInfo("A8", SAComponentType.OTOT);
            g_a.Add(d10);
            SASeriesInfo d11 = new SASeriesInfo("A8ao", SAComponentType.OI);
            g_a.Add(d11);
            SASeriesInfo d12 = new SASeriesInfo("A8ls", SAComponentType.OT);
            g_a.Add(d12);
            SASeriesInfo d13 = new SASeriesInfo("A8tc", SAComponentType.OI);
            g_a.Add(d13);
            SASeriesInfo d14 = new SASeriesInfo("A9", SAComponentType.REGY);
            g_a.Add(d14);
            SASeriesInfo d15 = new SASeriesInfo("B1", SAComponentType.Y);
            g_b.Add(d15);
            SASeriesInfo d16 = new SASeriesInfo("B2", SAComponentType.T);
            g_b.Add(d16);
            SASeriesInfo d17 = new SASeriesInfo("B3", SAComponentType.SI);
            g_b.Add(d17);
            SASeriesInfo d18 = new SASeriesInfo("B4", SAComponentType.OI);
            g_b.Add(d18);
            SASeriesInfo d19 = new SASeriesInfo("B5", SAComponentType.S);
            g_b.Add(d19);
            SASeriesInfo d20 = new SASeriesInfo("B6", SAComponentType.SA);
            g_b.Add(d20);
            SASeriesInfo d21 = new SASeriesInfo("B7", SAComponentType.T);
            g_b.Add(d21);
            SASeriesInfo d22 = new SASeriesInfo("B8", SAComponentType.SI);
            g_b.Add(d22);
            SASeriesInfo d23 = new SASeriesInfo("B9", SAComponentType.OI);
            g_b.Add(d23);
            SASeriesInfo d24 = new SASeriesInfo("B10", SAComponentType.S);
            g_b.Add(d24);
            SASeriesInfo d25 = new SASeriesInfo("B11", SAComponentType.SA);
            g_b.Add(d25);
            SASeriesInfo d26 = new SASeriesInfo("B13", SAComponentType.I);
            g_b.Add(d26);
            SASeriesInfo d27 = new SASeriesInfo("B17", SAComponentType.OI);
            g_b.Add(d27);
            SASeriesInfo d28 = new SASeriesInfo("B19", SAComponentType.Y);
            g_b.Add(d28);
            SASeriesInfo d29 = new SASeriesInfo("B20", SAComponentType.OI);
            g_b.Add(d29);
            SASeriesInfo d30 = new SASeriesInfo("C1", SAComponentType.Y);
            g_c.Add(d30);
            SASeriesInfo d31 = new SASeriesInfo("C2", SAComponentType.T);
            g_c.Add(d31);
            SASeriesInfo d32 = new SASeriesInfo("C4", SAComponentType.SI);
            g_c.Add(d32);
            SASeriesInfo d33 = new SASeriesInfo("C5", SAComponentType.S);
            g_c.Add(d33);
            SASeriesInfo d34 = new SASeriesInfo("C6", SAComponentType.SA);
            g_c.Add(d34);
            SASeriesInfo d35 = new SASeriesInfo("C7", SAComponentType.T);
            g_c.Add(d35);
            SASeriesInfo d36 = new SASeriesInfo("C9", SAComponentType.SI);
            g_c.Add(d36);
            SASeriesInfo d37 = new SASeriesInfo("C10", SAComponentType.S);
            g_c.Add(d37);
            SASeriesInfo d38 = new SASeriesInfo("C11", SAComponentType.SA);
            g_c.Add(d38);
            SASeriesInfo d39 = new SASeriesInfo("C13", SAComponentType.I);
            g_c.Add(d39);
            SASeriesInfo d40 = new SASeriesInfo("C19", SAComponentType.Y);
            g_c.Add(d40);
            SASeriesInfo d41 = new SASeriesInfo("C20", SAComponentType.OI);
            g_c.Add(d41);
            SASeriesInfo d42 = new SASeriesInfo("D1", "original series modified for outliers, trading day and prior factors", SAComponentType.Y);
            g_d.Add(d42);
            SASeriesInfo d43 = new SASeriesInfo("D2", "preliminary trend-cycle", SAComponentType.T);
            g_d.Add(d43);
            SASeriesInfo d44 = new SASeriesInfo("D4", "modified SI-ratios (differences)", SAComponentType.SI);
            g_d.Add(d44);
            SASeriesInfo d45 = new SASeriesInfo("D5", "preliminary seasonal factors", SAComponentType.S);
            g_d.Add(d45);
            SASeriesInfo d46 = new SASeriesInfo("D6", "preliminary seasonally adjusted series", SAComponentType.SA);
            g_d.Add(d46);
            SASeriesInfo d47 = new SASeriesInfo("D7", "preliminary trend-cycle", SAComponentType.T);
            g_d.Add(d47);
            SASeriesInfo d48 = new SASeriesInfo("D8", "final unmodified SI-ratios", SAComponentType.SI);
            g_d.Add(d48);
            SASeriesInfo d49 = new SASeriesInfo("D9", "final replacement values for extreme si-ratios (differences)", SAComponentType.OI);
            g_d.Add(d49);
            SASeriesInfo d50 = new SASeriesInfo("D10", "final seasonal factors", SAComponentType.S);
            g_d.Add(d50);
            SASeriesInfo d51 = new SASeriesInfo("D10a", "final seasonal factors, forecasts", SAComponentType.S, ComponentInformation.Forecast);
            g_d.Add(d51);
            SASeriesInfo d52 = new SASeriesInfo("D10u", "seasonal factors", SAComponentType.S);
            g_d.Add(d52);
            SASeriesInfo d53 = new SASeriesInfo("D11", "final seasonally adjusted series", SAComponentType.SA);
            g_d.Add(d53);
            SASeriesInfo d54 = new SASeriesInfo("D11a", "seasonally adjusted series, forecasts", SAComponentType.SA, ComponentInformation.Forecast);
            g_d.Add(d54);
            SASeriesInfo d55 = new SASeriesInfo("D11u", "seasonally adjusted series", SAComponentType.SA);
            g_d.Add(d55);
            SASeriesInfo d56 = new SASeriesInfo("D12", "final trend-cycle", SAComponentType.T);
            g_d.Add(d56);
            SASeriesInfo d57 = new SASeriesInfo("D12a", "trend-cycle", SAComponentType.T, ComponentInformation.Forecast);
            g_d.Add(d57);
            SASeriesInfo d58 = new SASeriesInfo("D12u", "trend-cycle", SAComponentType.T);
            g_d.Add(d58);
            SASeriesInfo d59 = new SASeriesInfo("D13", "final irregular component", SAComponentType.I);
            g_d.Add(d59);
            SASeriesInfo d60 = new SASeriesInfo("D13u", "irregular component", SAComponentType.I);
            g_d.Add(d60);
            SASeriesInfo d61 = new SASeriesInfo("D16", "combined seasonal and trading day factors", SAComponentType.CS);
            g_d.Add(d61);
            SASeriesInfo d62 = new SASeriesInfo("D16a", "combined seasonal and trading day factors", SAComponentType.CS, ComponentInformation.Forecast);
            g_d.Add(d62);
            SASeriesInfo d63 = new SASeriesInfo("D18", "combined holiday and trading day factors", SAComponentType.CAL);
            g_d.Add(d63);
            SASeriesInfo d64 = new SASeriesInfo("E1", SAComponentType.Y);
            g_e.Add(d64);
            SASeriesInfo d65 = new SASeriesInfo("E2", SAComponentType.SA);
            g_e.Add(d65);
            SASeriesInfo d66 = new SASeriesInfo("E3", SAComponentType.I);
            g_e.Add(d66);
            SASeriesInfo d67 = new SASeriesInfo("E11", SAComponentType.SA);
            g_e.Add(d67);
        }

        /// <summary>
        /// Filter lengths used for the run; not set by this class.
        /// </summary>
        public int HendersonFilter;
        public int SeasonalFilter;
    }
}
