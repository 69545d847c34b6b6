/*
 * Describes the output of an X-11 style seasonal adjustment. Each instance keeps the computed
 * series of one run in five name-keyed dictionaries, one per table stage A to E. The class also
 * holds a static catalogue of every known table name, with its component type, an optional
 * description and a forecast flag. The static constructor fills these catalogues before any static
 * member is first used. The read-only properties expose them, and Search maps a table name back to
 * its catalogue entry.
 */
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.SeasonalAdjustment.LORSAVAN
{
    public class X11Results
    {
        /// <summary>
        /// Each stage's tables sit in their own dictionary, which starts empty and is not filled
        /// here, so a lookup must use the dictionary that matches the name's letter prefix.
        /// </summary>
        public Dictionary<string, TSData> ATables = new Dictionary<string, TSData>();
        public Dictionary<string, TSData> BTables = new Dictionary<string, TSData>();
        public Dictionary<string, TSData> CTables = new Dictionary<string, TSData>();
        public Dictionary<string, TSData> DTables = new Dictionary<string, TSData>();
        public Dictionary<string, TSData> ETables = new Dictionary<string, TSData>();

        /// <summary>
        /// These static lists are shared by every instance. The static constructor assigns them
        /// before the first static access, so the properties and Search never see null.
        /// </summary>
        static List<SASeriesInfo> g_a;
        static List<SASeriesInfo> g_b;
        static List<SASeriesInfo> g_c;
        static List<SASeriesInfo> g_d;
        static List<SASeriesInfo> g_e;
        /// <summary>
        /// AsReadOnly wraps the shared list rather than copying it, so callers cannot add or remove
        /// catalogue entries. They still receive the same SASeriesInfo objects.
        /// </summary>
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
            // An out parameter must be assigned on every path, so the placeholder is built first.
            // It has an empty description and Undefined for both component type and component
            // information, and it survives only when no loop finds a match.
            rslt = new SASeriesInfo(name, "", SAComponentType.Undefined, CylaTec.TimeSeries.SimpleTS.Data.ComponentInformation.Undefined);
            // The lists are scanned in order, D, E, C, then B, and the first equal Name wins.
            // Because the comparison is ordinal and case-sensitive, "D11" matches the D11 entry
            // but "d11" matches nothing.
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
            // Reached only when no list holds the name. Catalogued A names also end here; for
            // example, Search("A1", out r) returns false although A1 exists in A.
            return false;
        }
        /// <summary>
        /// Catalogues of the output tables for each X-11 stage, built once per process. Names must
        /// stay unique across B to E, since Search returns the first match.
        /// </summary>
        static X11Results()
        {
            // All five lists are created before any Add call. Within each list, entries keep
            // insertion order, and that order is what the properties expose and what Search scans.
            g_a = new List<SASeriesInfo>();
            g_b = new List<SASeriesInfo>();
            g_c = new List<SASeriesInfo>();
            g_d = new List<SASeriesInfo>();
            g_e = new List<SASeriesInfo>();
            // A entries use the short constructor, so they carry no description. Only A1a is
            // flagged as a forecast.
            g_a.Add(new SASeriesInfo("A1", SAComponentType.Y));
            g_a.Add(new SASeriesInfo("A1a", SAComponentType.Y, ComponentInformation.Forecast));
            g_a.Add(new SASeriesInfo("A2", SAComponentType.CAL));
            g_a.Add(new SASeriesInfo("A6", SAComponentType.CAL));
            g_a.Add(new SASeriesInfo("A7", SAComponentType.CAL));
            g_a.Add(new SASeriesInfo("A8", SAComponentType.OTOT));
            g_a.Add(new SASeriesInfo("A8ao", SAComponentType.OI));
            g_a.Add(new SASeriesInfo("A8ls", SAComponentType.OT));
            g_a.Add(new SASeriesInfo("A8tc", SAComponentType.OI));
            g_a.Add(new SASeriesInfo("A9", SAComponentType.REGY));
            // The B catalogue holds 15 tables. The type sequence Y, T, SI, OI, S, SA is listed
            // twice, for B1 to B6 and again for B7 to B11.
            g_b.Add(new SASeriesInfo("B1", SAComponentType.Y));
            g_b.Add(new SASeriesInfo("B2", SAComponentType.T));
            g_b.Add(new SASeriesInfo("B3", SAComponentType.SI));
            g_b.Add(new SASeriesInfo("B4", SAComponentType.OI));
            g_b.Add(new SASeriesInfo("B5", SAComponentType.S));
            g_b.Add(new SASeriesInfo("B6", SAComponentType.SA));
            g_b.Add(new SASeriesInfo("B7", SAComponentType.T));
            g_b.Add(new SASeriesInfo("B8", SAComponentType.SI));
            g_b.Add(new SASeriesInfo("B9", SAComponentType.OI));
            g_b.Add(new SASeriesInfo("B10", SAComponentType.S));
            g_b.Add(new SASeriesInfo("B11", SAComponentType.SA));
            g_b.Add(new SASeriesInfo("B13", SAComponentType.I));
            g_b.Add(new SASeriesInfo("B17", SAComponentType.OI));
            g_b.Add(new SASeriesInfo("B19", SAComponentType.Y));
            g_b.Add(new SASeriesInfo("B20", SAComponentType.OI));
            // The C entries repeat the B layout but have no OI table between the SI and S tables.
            g_c.Add(new SASeriesInfo("C1", SAComponentType.Y));
            g_c.Add(new SASeriesInfo("C2", SAComponentType.T));
            g_c.Add(new SASeriesInfo("C4", SAComponentType.SI));
            g_c.Add(new SASeriesInfo("C5", SAComponentType.S));
            g_c.Add(new SASeriesInfo("C6", SAComponentType.SA));
            g_c.Add(new SASeriesInfo("C7", SAComponentType.T));
            g_c.Add(new SASeriesInfo("C9", SAComponentType.SI));
            g_c.Add(new SASeriesInfo("C10", SAComponentType.S));
            g_c.Add(new SASeriesInfo("C11", SAComponentType.SA));
            g_c.Add(new SASeriesInfo("C13", SAComponentType.I));
            g_c.Add(new SASeriesInfo("C19", SAComponentType.Y));
            g_c.Add(new SASeriesInfo("C20", SAComponentType.OI));
            // D entries are the only ones with descriptions. Every name ending in "a" (D10a, D11a,
            // D12a, D16a) is flagged Forecast, while names ending in "u" keep the default
            // information.
            g_d.Add(new SASeriesInfo("D1", "original series modified for outliers, trading day and prior factors", SAComponentType.Y));
            g_d.Add(new SASeriesInfo("D2", "preliminary trend-cycle", SAComponentType.T));
            g_d.Add(new SASeriesInfo("D4", "modified SI-ratios (differences)", SAComponentType.SI));
            g_d.Add(new SASeriesInfo("D5", "preliminary seasonal factors", SAComponentType.S));
            g_d.Add(new SASeriesInfo("D6", "preliminary seasonally adjusted series", SAComponentType.SA));
            g_d.Add(new SASeriesInfo("D7", "preliminary trend-cycle", SAComponentType.T));
            g_d.Add(new SASeriesInfo("D8", "final unmodified SI-ratios", SAComponentType.SI));
            g_d.Add(new SASeriesInfo("D9", "final replacement values for extreme si-ratios (differences)", SAComponentType.OI));
            g_d.Add(new SASeriesInfo("D10", "final seasonal factors", SAComponentType.S));
            g_d.Add(new SASeriesInfo("D10a", "final seasonal factors, forecasts", SAComponentType.S, ComponentInformation.Forecast));
            g_d.Add(new SASeriesInfo("D10u", "seasonal factors", SAComponentType.S));
            g_d.Add(new SASeriesInfo("D11", "final seasonally adjusted series", SAComponentType.SA));
            g_d.Add(new SASeriesInfo("D11a", "seasonally adjusted series, forecasts", SAComponentType.SA, ComponentInformation.Forecast));
            g_d.Add(new SASeriesInfo("D11u", "seasonally adjusted series", SAComponentType.SA));
            g_d.Add(new SASeriesInfo("D12", "final trend-cycle", SAComponentType.T));
            g_d.Add(new SASeriesInfo("D12a", "trend-cycle", SAComponentType.T, ComponentInformation.Forecast));
            g_d.Add(new SASeriesInfo("D12u", "trend-cycle", SAComponentType.T));
            g_d.Add(new SASeriesInfo("D13", "final irregular component", SAComponentType.I));
            g_d.Add(new SASeriesInfo("D13u", "irregular component", SAComponentType.I));
            g_d.Add(new SASeriesInfo("D16", "combined seasonal and trading day factors", SAComponentType.CS));
            g_d.Add(new SASeriesInfo("D16a", "combined seasonal and trading day factors", SAComponentType.CS, ComponentInformation.Forecast));
            g_d.Add(new SASeriesInfo("D18", "combined holiday and trading day factors", SAComponentType.CAL));
            // The E catalogue is searched second by Search, straight after D, even though it is
            // built last here.
            g_e.Add(new SASeriesInfo("E1", SAComponentType.Y));
            g_e.Add(new SASeriesInfo("E2", SAComponentType.SA));
            g_e.Add(new SASeriesInfo("E3", SAComponentType.I));
            g_e.Add(new SASeriesInfo("E11", SAComponentType.SA));
        }

        /// <summary>
        /// Filter lengths used for the run; not set by this class.
        /// </summary>
        public int HendersonFilter;
        /// <summary>
        /// Like HendersonFilter, this is a public field. It stays 0 until a caller assigns it.
        /// </summary>
        public int SeasonalFilter;
    }
}
