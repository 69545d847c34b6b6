/*
 * Maps the short output names used in CSV configurations to seasonal-adjustment component types,
 * with a flag that tells whether a name refers to forecasts. A single shared instance fills the
 * table once in its private constructor. Search then returns, in the order they were added, the
 * entries whose flag equals the requested one and whose name matches a wildcard pattern.
 */
using System;
using System.Collections.Generic;
using CylaTec.Information;
using CylaTec.SeasonalAdjustment;

namespace CylaTec.TSOutputs
{
    class OutputDictionary
    {
        internal readonly static OutputDictionary Instance = new OutputDictionary();

        /// <summary>
        /// Search scans this whole list because a wildcard pattern can match several entries;
        /// different names may also point to the same component type, as "sa" and "sal" do.
        /// </summary>
        private readonly List<Item> m_dic = new List<Item>();

        private OutputDictionary()
        {
            m_dic.Add(new Item("y", SAComponentType.Y, false));
            m_dic.Add(new Item("yc", SAComponentType.Yc, false));
            m_dic.Add(new Item("yl", SAComponentType.YL, false));
            m_dic.Add(new Item("ycal", SAComponentType.YCal, false));
            m_dic.Add(new Item("t", SAComponentType.CT, false));
            m_dic.Add(new Item("sa", SAComponentType.SA, false));
            m_dic.Add(new Item("s", SAComponentType.CS, false));
            m_dic.Add(new Item("i", SAComponentType.CI, false));
            m_dic.Add(new Item("tl", SAComponentType.T, false));
            m_dic.Add(new Item("sal", SAComponentType.SA, false));
            m_dic.Add(new Item("sl", SAComponentType.S, false));
            m_dic.Add(new Item("il", SAComponentType.I, false));
            m_dic.Add(new Item("cal", SAComponentType.CAL, false));
            m_dic.Add(new Item("td", SAComponentType.TDE, false));
            m_dic.Add(new Item("mh", SAComponentType.MHE, false));
            m_dic.Add(new Item("det", SAComponentType.DET, false));
            m_dic.Add(new Item("det_y", SAComponentType.DETY, false));
            m_dic.Add(new Item("det_sa", SAComponentType.DETSA, false));
            m_dic.Add(new Item("det_t", SAComponentType.DETT, false));
            m_dic.Add(new Item("det_s", SAComponentType.DETS, false));
            m_dic.Add(new Item("det_i", SAComponentType.DETI, false));
            m_dic.Add(new Item("reg", SAComponentType.REGTOT, false));
            m_dic.Add(new Item("reg_y", SAComponentType.REGY, false));
            m_dic.Add(new Item("reg_t", SAComponentType.REGT, false));
            m_dic.Add(new Item("reg_sa", SAComponentType.REGSA, false));
            m_dic.Add(new Item("reg_s", SAComponentType.REGS, false));
            m_dic.Add(new Item("reg_i", SAComponentType.REGI, false));
            m_dic.Add(new Item("out", SAComponentType.OTOT, false));
            m_dic.Add(new Item("out_t", SAComponentType.OT, false));
            m_dic.Add(new Item("out_s", SAComponentType.OS, false));
            m_dic.Add(new Item("out_i", SAComponentType.OI, false));
            // The _f names reuse the component types of their base names and differ only in the
            // Forecast flag, so the same type can be found with either fcast value.
            m_dic.Add(new Item("cal_f", SAComponentType.CAL, true));
            m_dic.Add(new Item("td_f", SAComponentType.TDE, true));
            m_dic.Add(new Item("mh_f", SAComponentType.MHE, true));
            m_dic.Add(new Item("det_f", SAComponentType.DET, true));
            m_dic.Add(new Item("det_y_f", SAComponentType.DETY, true));
            m_dic.Add(new Item("det_sa_f", SAComponentType.DETSA, true));
            m_dic.Add(new Item("det_t_f", SAComponentType.DETT, true));
            m_dic.Add(new Item("det_s_f", SAComponentType.DETS, true));
            m_dic.Add(new Item("det_i_f", SAComponentType.DETI, true));
            m_dic.Add(new Item("reg_f", SAComponentType.REGTOT, true));
            m_dic.Add(new Item("reg_y_f", SAComponentType.REGY, true));
            m_dic.Add(new Item("reg_t_f", SAComponentType.REGT, true));
            m_dic.Add(new Item("reg_sa_f", SAComponentType.REGSA, true));
            m_dic.Add(new Item("reg_s_f", SAComponentType.REGS, true));
            m_dic.Add(new Item("reg_i_f", SAComponentType.REGI, true));
        }

        /// <summary>
        /// The pattern wc is passed to InformationSet.WildCompare as its first argument, with each
        /// entry name as the second.
        /// </summary>
        internal Item[] Search(string wc, bool fcast)
        {
            List<Item> lst = new List<Item>();
            foreach (Item i in m_dic)
            {
                // The forecast flag filters before the name test, so a pattern matching both "cal"
                // and "cal_f" returns only the one with the requested flag.
                if (fcast == i.Forecast)
                {
                    if (InformationSet.WildCompare(wc, i.Name))
                        lst.Add(i);
                }
            }
            // Returns an empty array, not null, when nothing matches.
            return lst.ToArray();
        }

        /// <summary>
        /// A value type holding a name, its component type and the forecast flag; Search returns
        /// copies, so changing a returned item leaves the table unchanged.
        /// </summary>
        internal struct Item
        {
            internal String Name;
            internal SAComponentType Type;
            internal bool Forecast;

            internal Item(string name, SAComponentType type, bool fcast)
            {
                Name = name;
                Type = type;
                Forecast = fcast;
            }
        }

    }
}
