/*
 * Fallback strategy for any control type without a dedicated one: it offers an empty command list
 * and ignores update requests, through a single shared instance.
 */
using Nevron.UI.WinForm.Controls;
using System.Windows.Forms;

namespace Demetra
{
	internal sealed class DefaultActiveDocStrategy : IActiveDocStrategy
	{
		private DefaultActiveDocStrategy()
		{
		}
		#region IActiveDocStrategy Members

		public NCommand[] GetCommands(Control control)
		{
			return new NCommand[] { };
		}

		public void UpdateCommands(Control control)
		{
		}

		#endregion

		public static readonly DefaultActiveDocStrategy Instance = new DefaultActiveDocStrategy();
	}
}
