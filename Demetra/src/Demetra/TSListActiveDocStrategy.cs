/*
 * Singleton strategy for TSList controls. It turns the list's command contexts into NCommands and
 * forwards refresh requests to the list. Any other kind of control is tolerated rather than cast.
 */
using System.Collections.Generic;
using Nevron.UI.WinForm.Controls;
using NPrileRix;
using System.Windows.Forms;
using System.Linq;
namespace Demetra
{
	internal sealed class TSListActiveDocStrategy : IActiveDocStrategy
	{
		private TSListActiveDocStrategy()
		{
		}

		public NCommand[] GetCommands(Control control)
		{
            TSList doc = control as TSList;
            if (doc != null)
                return doc.CommandContexts.Select(o =>
                    NCommand.FromContext(o)).ToArray();
            // A null or non-TSList control gets an empty array instead of an exception.
            return new NCommand[0];
		}
		

		public void UpdateCommands(Control control)
		{
            var doc = control as TSList;
            if (doc != null)
                doc.UpdateCommands();
		}
		
		public static readonly TSListActiveDocStrategy Instance = new TSListActiveDocStrategy();
	}
}
