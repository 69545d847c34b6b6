using System;
using System.Collections.Generic;
using CylaTec.Information;
using CylaTec.SeasonalAdjustment;

namespace CylaTec.TSOutputs
{
    /// <summary>
    /// Maps short output codes to adjustment components; the Forecast flag separates codes served
    /// from forecast domains from codes served from the sample.
    /// </summary>
    class OutputDictionary
    {
        /// <summary>
        /// Single shared instance; the table is filled once and is only read afterwards.
        /// </summary>
        internal readonly static OutputDictionary Instance = new OutputDictionary();

        private readonly List<Item> m_dic = new List<Item>();

        private OutputDictionary()
        {
            m_dic.Add(new Item("y", SAComponentType.OriginalSeries, false));
            m_dic.Add(new Item("yc", SAComponentType.CorrectedOriginal, false));
            m_dic.Add(new Item("yl", SAComponentType.LinearizedOriginal, false));
            m_dic.Add(new Item("ycal", SAComponentType.CalendarAdjustedOriginal, false));
            m_dic.Add(new Item("t", SAComponentType.TrendCycle, false));
            m_dic.Add(new Item("sa", SAComponentType.SA, false));
            m_dic.Add(new Item("s", SAComponentType.Seasonal, false));
            m_dic.Add(new Item("i", SAComponentType.Irregular, false));
            m_dic.Add(new Item("tl", SAComponentType.LinearizedTrendCycle, false));
            m_dic.Add(new Item("sal", SAComponentType.LinearizedSA, false));
            m_dic.Add(new Item("sl", SAComponentType.LinearizedSeasonal, false));
            m_dic.Add(new Item("il", SAComponentType.LinearizedIrregular, false));
            m_dic.Add(new Item("cal", SAComponentType.CalendarEffect, false));
            m_dic.Add(new Item("td", SAComponentType.TradingDays, false));
            m_dic.Add(new Item("mh", SAComponentType.MovingHolidays, false));
            m_dic.Add(new Item("det", SAComponentType.RegressionEffect, false));
            m_dic.Add(new Item("det_y", SAComponentType.DetrendedOriginal, false));
            m_dic.Add(new Item("det_sa", SAComponentType.DetrendedSA, false));
            m_dic.Add(new Item("det_t", SAComponentType.DetrendedTrendCycle, false));
            m_dic.Add(new Item("det_s", SAComponentType.DetrendedSeasonal, false));
            m_dic.Add(new Item("det_i", SAComponentType.DetrendedIrregular, false));
            m_dic.Add(new Item("reg", SAComponentType.RegOriginal, false));
            m_dic.Add(new Item("reg_y", SAComponentType.RegDetrended, false));
            m_dic.Add(new Item("reg_t", SAComponentType.RegTrendCycle, false));
            m_dic.Add(new Item("reg_sa", SAComponentType.RegSA, false));
            m_dic.Add(new Item("reg_s", SAComponentType.RegSeasonal, false));
            m_dic.Add(new Item("reg_i", SAComponentType.RegIrregular, false));
            m_dic.Add(new Item("out", SAComponentType.Outlier, false));
            m_dic.Add(new Item("out_t", SAComponentType.OutlierTrendCycle, false));
            m_dic.Add(new Item("out_s", SAComponentType.OutlierSeasonal, false));
            m_dic.Add(new Item("out_i", SAComponentType.OutlierIrregular, false));
            // The "_f" entries reuse the same component types as their sample counterparts and
            // differ only by the Forecast flag, so a Search with fcast true returns only these.
            m_dic.Add(new Item("cal_f", SAComponentType.CalendarEffect, true));
            m_dic.Add(new Item("td_f", SAComponentType.TradingDays, true));
            m_dic.Add(new Item("mh_f", SAComponentType.MovingHolidays, true));
            m_dic.Add(new Item("det_f", SAComponentType.RegressionEffect, true));
            m_dic.Add(new Item("det_y_f", SAComponentType.DetrendedOriginal, true));
            m_dic.Add(new Item("det_sa_f", SAComponentType.DetrendedSA, true));
            m_dic.Add(new Item("det_t_f", SAComponentType.DetrendedTrendCycle, true));
            m_dic.Add(new Item("det_s_f", SAComponentType.DetrendedSeasonal, true));
            m_dic.Add(new Item("det_i_f", SAComponentType.DetrendedIrregular, true));
            m_dic.Add(new Item("reg_f", SAComponentType.RegOriginal, true));
            m_dic.Add(new Item("reg_y_f", SAComponentType.RegDetrended, true));
            m_dic.Add(new Item("reg_t_f", SAComponentType.RegTrendCycle, true));
            m_dic.Add(new Item("reg_sa_f", SAComponentType.RegSA, true));
            m_dic.Add(new Item("reg_s_f", SAComponentType.RegSeasonal, true));
            m_dic.Add(new Item("reg_i_f", SAComponentType.RegIrregular, true));
        }

        /// <summary>
        /// Returns every entry whose Forecast flag equals fcast and whose name matches the wildcard
        /// pattern wc, in table order. Returns an empty array when nothing matches.
        /// </summary>
        internal Item[] Search(string wc, bool fcast)
        {
            List<Item> lst = new List<Item>();
            foreach (Item i in m_dic)
            {
                if (fcast == i.Forecast)
                {
                    if (InformationSet.WildCompare(wc, i.Name))
                        lst.Add(i);
                }
            }
            return lst.ToArray();
        }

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
