/*
 * Singleton strategy for chart controls. GetCommands passes each of the chart's command contexts
 * through NCommand.FromContext and returns the results as an array. UpdateCommands forwards the
 * refresh request to the control.
 */
using System.Collections.Generic;
using Nevron.UI.WinForm.Controls;
using NPrileRix;
using System.Windows.Forms;
using System.Linq;

namespace Demetra
{
    internal sealed class TSChartActiveDocStrategy : IActiveDocStrategy
    {
        private TSChartActiveDocStrategy()
        {
        }

        public NCommand[] GetCommands(Control control)
        {
            // Precondition: the control must be a TSChart, because the hard cast throws
            // InvalidCastException for any other type.
            TSChart doc = (TSChart)control;
            return doc.CommandContexts.Select(o =>
                NCommand.FromContext(o)).ToArray();

        }

        public void UpdateCommands(Control control)
        {
            var doc = control as TSGrowthChart;
            if (doc != null)
                doc.UpdateCommands();
        }

        public static readonly TSChartActiveDocStrategy Instance = new TSChartActiveDocStrategy();
    }
}
