/*
 * Builds, when constructed, a table from output code to series for one adjustment result. The
 * table is read back through Items and Series. For each requested pattern, FillDictionary first
 * adds sample components that any result type offers. It then adds regression forecasts and
 * outlier effects when the result carries RegArima pre-processing, and then the TramoSeats or X12
 * forecasts. X12 results also get their X11 tables. Because a name is never overwritten, the order
 * of these steps decides which source supplies a code matched by more than one step. A pattern
 * that fails keeps everything stored before the failure.
 */
using System;
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.SeasonalAdjustment;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.SeasonalAdjustment.X12;
using CylaTec.SeasonalAdjustment.TramoSeats;
using CylaTec.Information;

namespace CylaTec.TSOutputs
{
    /// <summary>
    /// Collects the requested output series of one adjustment result, keyed by output code.
    /// </summary>
    public class CsvSummary
    {
        /// <summary>
        /// Stored as given; nothing in this class reads it.
        /// </summary>
        public readonly String Name;
        /// <summary>
        /// domain is the sample domain of the input series and is used for the outlier effects.
        /// fdomain is passed to RegressionEffect for the "_f" codes.
        /// </summary>
        private TSDomain domain, fdomain;
        /// <summary>
        /// Keys are output codes, not the requested patterns. A key is added once and never
        /// replaced.
        /// </summary>
        private readonly Dictionary<String, TSData> series
            = new Dictionary<string, TSData>();

        /// <summary>
        /// Only the domain of s is used; every stored series comes from results. A null s throws
        /// before any lookup, and a null items array throws in FillDictionary.
        /// </summary>
        public CsvSummary(String[] items, String name, TSData s,
            ISeasonalAdjustment results)
        {
            this.Name = name;
            this.domain = s.Domain;
            // The forecast domain begins at the end of the sample domain, at the same frequency.
            this.fdomain = new TSDomain(domain.End, domain.Frequency);
            // Must follow the two domain assignments, because the regression and outlier lookups
            // read domain and fdomain.
            FillDictionary(items, results);
        }

        public ICollection<String> Items
        {
            get
            {
                // Returns the dictionary's live key collection, holding only codes that matched. A
                // pattern such as reg* can contribute several keys, one per matching entry.
                return this.series.Keys;
            }
        }

        /// <summary>
        /// Each item may be a wildcard pattern. Matching is done in lower case, but X11 table
        /// patterns are re-capitalised on their first letter. The first series stored under a name
        /// wins.
        /// </summary>
        private void FillDictionary(String[] items, ISeasonalAdjustment results)
        {
            foreach (String it in items)
            {
                // Dictionary codes are lower case, so patterns are lowered before any comparison.
                string s = it.ToLower();
                // The try wraps one item at a time. An exception, for example from a missing
                // component, abandons the rest of that item's lookups, but the following items are
                // still processed.
                try
                {
                    // Sample-period components apply to every result type; forecast and outlier
                    // outputs need a RegArima pre-processing step.
                    OutputDictionary.Item[] matches = OutputDictionary.Instance.Search(s, false);
                    // Sample entries are resolved through results.Series with the entry's
                    // component type.
                    foreach (OutputDictionary.Item i in matches)
                    {
                        // Dictionary.Add throws on a duplicate key, and the catch below would then
                        // drop the remaining lookups for this item. The check keeps them going
                        // when two patterns match the same code.
                        if (!series.ContainsKey(i.Name)) 
                            series.Add(i.Name, results.Series(i.Type));
                    }
                    // Results without RegArima pre-processing skip both the forecast regression
                    // codes and the outlier codes.
                    IRegArimaSeasonalAdjustment reg = results as IRegArimaSeasonalAdjustment;
                    if (reg != null)
                    {
                        // With the flag true, Search returns only the "_f" entries. These are
                        // evaluated on fdomain rather than on the sample domain.
                        matches = OutputDictionary.Instance.Search(s, true);
                        foreach (OutputDictionary.Item i in matches)
                            if (!series.ContainsKey(i.Name)) 
                                series.Add(i.Name, reg.PreProcessing.RegressionEffect(i.Type, fdomain));
                        // The outlier series are matched by their names here rather than through
                        // OutputDictionary.
                        if (!series.ContainsKey("out_ao") && InformationSet.WildCompare(s, "out_ao"))
                            series.Add("out_ao", reg.PreProcessing.RegArima.RegEffect<AdditiveOutlier>(domain, false, ComponentType.Irregular));
                        if (!series.ContainsKey("out_tc") && InformationSet.WildCompare(s, "out_tc"))
                            series.Add("out_tc", reg.PreProcessing.RegArima.RegEffect<TransitoryChange>(domain, false, ComponentType.Irregular));
                        // Level shifts are attributed to the trend component, seasonal outliers to
                        // the seasonal component, and additive outliers and transitory changes to
                        // the irregular.
                        if (!series.ContainsKey("out_ls") && InformationSet.WildCompare(s, "out_ls"))
                            series.Add("out_ls", reg.PreProcessing.RegArima.RegEffect<LevelShift>(domain, false, ComponentType.Trend));
                        if (!series.ContainsKey("out_so") && InformationSet.WildCompare(s, "out_so"))
                            series.Add("out_so", reg.PreProcessing.RegArima.RegEffect<SeasonalOutlier>(domain, false, ComponentType.Seasonal));
                    }
                    // This cast is tested before the X12 one. If both succeeded, the shared
                    // forecast codes would come from this branch.
                    TramoSeatsResults ts = results as TramoSeatsResults;
                    if (ts != null)
                    {
                        // TramoSeats and X12 both provide y_f, t_f and s_f; the ContainsKey checks
                        // stop a duplicate key if both branches match.
                        if (!series.ContainsKey("y_f") && InformationSet.WildCompare(s, "y_f"))
                            series.Add("y_f", ts.Decomposition.Series(ComponentType.Series,
                                ComponentInformation.Forecast));
                        if (!series.ContainsKey("t_f") && InformationSet.WildCompare(s, "t_f"))
                            series.Add("t_f", ts.Decomposition.Series(ComponentType.Trend,
                                ComponentInformation.Forecast));
                        if (!series.ContainsKey("s_f") && InformationSet.WildCompare(s, "s_f"))
                            series.Add("s_f", ts.Decomposition.Series(ComponentType.Seasonal,
                                ComponentInformation.Forecast));

                        // The "l" forecasts come from the Seats decomposition rather than from the
                        // final decomposition.
                        if (!series.ContainsKey("yl_f") && InformationSet.WildCompare(s, "yl_f"))
                            series.Add("yl_f", ts.Seats.Decomposition.Series(ComponentType.Series,
                                ComponentInformation.Forecast));
                        if (!series.ContainsKey("tl_f") && InformationSet.WildCompare(s, "tl_f"))
                            series.Add("tl_f", ts.Seats.Decomposition.Series(ComponentType.Trend,
                                ComponentInformation.Forecast));
                        if (!series.ContainsKey("sl_f") && InformationSet.WildCompare(s, "sl_f"))
                            series.Add("sl_f", ts.Seats.Decomposition.Series(ComponentType.Seasonal,
                                ComponentInformation.Forecast));
                        // Only this branch supplies an irregular forecast or any of the "l"
                        // forecasts; an X12 result never gets yl_f, tl_f, sl_f or il_f.
                        if (!series.ContainsKey("il_f") && InformationSet.WildCompare(s, "il_f"))
                            series.Add("il_f", ts.Seats.Decomposition.Series(ComponentType.Irregular,
                                ComponentInformation.Forecast));
                    }
                    // X12 results take their forecasts from x12.Decomposition and add any matching
                    // X11 tables.
                    X12Results x12 = results as X12Results;
                    if (x12 != null)
                    {
                        if (!series.ContainsKey("y_f") && InformationSet.WildCompare(s, "y_f"))
                            series.Add("y_f", x12.Decomposition.Series(ComponentType.Series,
                                ComponentInformation.Forecast));
                        if (!series.ContainsKey("t_f") && InformationSet.WildCompare(s, "t_f"))
                            series.Add("t_f", x12.Decomposition.Series(ComponentType.Trend,
                                ComponentInformation.Forecast));
                        if (!series.ContainsKey("s_f") && InformationSet.WildCompare(s, "s_f"))
                            series.Add("s_f", x12.Decomposition.Series(ComponentType.Seasonal,
                                ComponentInformation.Forecast));

                        // composite tables
                        String st;
                        // An empty item throws here; the catch below then skips only that item.
                        if (s[0] == 'a') st = 'A' + s.Substring(1);
                        else if (s[0] == 'b') st = 'B' + s.Substring(1);
                        else if (s[0] == 'c') st = 'C' + s.Substring(1);
                        else if (s[0] == 'd') st = 'D' + s.Substring(1);
                        else if (s[0] == 'e') st = 'E' + s.Substring(1);
                        else st = s;

                        // A leading '*' or '?' can match tables in every group, so each group is
                        // scanned.
                        if (st[0] == 'A' || st[0] == '*' || st[0] == '?')
                        {
                            // Table keys are compared with st, not s, so a table is found only
                            // when the re-capitalised pattern matches its key. A pattern that
                            // starts with any other character scans no group.
                            foreach (string sa in x12.X11Results.ATables.Keys)
                                if (!series.ContainsKey(sa) && InformationSet.WildCompare(st, sa)) 
                                    series.Add(sa, x12.X11Results.ATables[sa]);
                        }
                        if (st[0] == 'B' || st[0] == '*' || st[0] == '?')
                        {
                            foreach (string sa in x12.X11Results.BTables.Keys)
                                if (!series.ContainsKey(sa) && InformationSet.WildCompare(st, sa)) 
                                    series.Add(sa, x12.X11Results.BTables[sa]);
                        }
                        if (st[0] == 'C' || st[0] == '*' || st[0] == '?')
                        {
                            foreach (string sa in x12.X11Results.CTables.Keys)
                                if (!series.ContainsKey(sa) && InformationSet.WildCompare(st, sa)) 
                                    series.Add(sa, x12.X11Results.CTables[sa]);
                        }
                        if (st[0] == 'D' || st[0] == '*' || st[0] == '?')
                        {
                            // For example, the request d11 stays d11 after lowering, becomes D11
                            // after re-capitalising, and then only the D group is scanned for a
                            // matching key.
                            foreach (string sa in x12.X11Results.DTables.Keys)
                                if (!series.ContainsKey(sa) && InformationSet.WildCompare(st, sa)) 
                                    series.Add(sa, x12.X11Results.DTables[sa]);
                        }
                        if (st[0] == 'E' || st[0] == '*' || st[0] == '?')
                        {
                            foreach (string sa in x12.X11Results.ETables.Keys)
                                if (!series.ContainsKey(sa) && InformationSet.WildCompare(st, sa)) 
                                    series.Add(sa, x12.X11Results.ETables[sa]);
                        }
                    }

                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Returns null for codes that were never requested or never matched.
        /// </summary>
        public TSData Series(String name)
        {
            TSData s;
            // A single lookup; a code that is absent gives null instead of the exception the
            // indexer would throw.
            if (this.series.TryGetValue(name, out s))
                return s;
            else
                return null;
        }
    }
}
