/*
 * Maps a control's runtime type to the singleton strategy that supplies and refreshes that
 * control's commands. Types are matched exactly with Equals, so a subclass of a listed control
 * falls through to the default strategy. A null control yields null commands and no update.
 */
using System;
using Nevron.UI.WinForm.Controls;
using System.Windows.Forms;
using NPrileRix;
using TSGrid;

namespace Demetra
{
	static class ActiveDocStrategies
	{
		public static IActiveDocStrategy Parse(Type type)
		{
			if (type.Equals(typeof(TSChart)))
				return TSChartActiveDocStrategy.Instance;
			if (type.Equals(typeof(TSGrowthChart)))
				return TSGrowthChartActiveDocStrategy.Instance;
			if (type.Equals(typeof(TSGridView)))
				return TSGridViewActiveDocStrategy.Instance;
			if (type.Equals(typeof(TSList)))
				return TSListActiveDocStrategy.Instance;
			return DefaultActiveDocStrategy.Instance;
		}

		/// <summary>
		/// Returns null rather than an empty array when there is no control; the type-specific
		/// strategy receives the same control it was chosen for.
		/// </summary>
		static public NCommand[] GetCommands(Control control)
		{
			if (control == null)
				return null;
			return Parse(control.GetType()).GetCommands(control);
		}

		static public void UpdateCommands(Control control)
		{
			if (control == null)
				return;
			Parse(control.GetType()).UpdateCommands(control);
		}
	}
}
