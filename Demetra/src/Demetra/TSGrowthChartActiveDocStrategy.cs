/*
 * Singleton strategy for growth charts: GetCommands converts each of the control's command
 * contexts through NCommand.FromContext, and UpdateCommands does nothing.
 */
using System.Collections.Generic;
using Nevron.UI.WinForm.Controls;
using NPrileRix;
using System.Windows.Forms;
using System.Linq;

namespace Demetra
{
    internal sealed class TSGrowthChartActiveDocStrategy : IActiveDocStrategy
    {
        private TSGrowthChartActiveDocStrategy()
        {
        }

        public NCommand[] GetCommands(Control control)
        {
            // Hard cast: any control that is not a TSGrowthChart throws InvalidCastException.
            TSGrowthChart doc = (TSGrowthChart)control;
            return doc.CommandContexts.Select(o =>
                NCommand.FromContext(o)).ToArray();

        }
        public void UpdateCommands(Control control)
        {
        }

        public static readonly TSGrowthChartActiveDocStrategy Instance = new TSGrowthChartActiveDocStrategy();
    }
}
