/*
 * Holds the ordered list of usable Excel strategies and chooses one for each file. The static
 * constructor builds the list once from ExcelXp and then Excel2007. It drops any strategy whose
 * Enabled is false and logs the outcome. Parse returns the first strategy that accepts the file,
 * so ExcelXp handles an .xls file whenever it is enabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using log4net;

namespace TSProviders.Excel {
    public static class ExcelVersionStrategies {
        private static readonly ILog LOGGER = LogManager.GetLogger(typeof (ExcelVersionStrategies));

        private static readonly IExcelVersionStrategy[] strategies;

        static ExcelVersionStrategies() {
            IList<IExcelVersionStrategy> enabled = new List<IExcelVersionStrategy>();
            foreach (IExcelVersionStrategy strategy in new IExcelVersionStrategy[] {
                                                                                       new ExcelXp(),
                                                                                       new Excel2007()
                                                                                   }) {
                if (strategy.Enabled) {
                    enabled.Add(strategy);
                } else {
                    LOGGER.DebugFormat("ExcelVersion Strategy '{0}' disabled", strategy.Name);
                }
            }
            if (enabled.Count == 0) {
                LOGGER.Warn("All ExcelVersion Strategies are disabled: ExcelProvider won't be able to load Excel files.");
            } else {
                // The first enabled strategy is logged because it takes precedence for files that
                // more than one strategy can handle.
                LOGGER.Debug("Excel Version: " + enabled[0].Name);
            }
            strategies = enabled.ToArray();
        }

        public static IExcelVersionStrategy Parse(FileInfo file) {
            // Returns null when no strategy accepts the file, for example a .csv file, or when
            // every strategy is disabled.
            return strategies.FirstOrDefault(o => o.CanHandle(file));
        }

        /// <summary>
        /// An extension method, so callers can write file.IsExcel().
        /// </summary>
        public static bool IsExcel(this FileInfo file) {
            return Parse(file) != null;
        }
    }
}
