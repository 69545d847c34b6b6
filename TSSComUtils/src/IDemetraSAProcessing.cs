/*
 * Gives COM a view of a processing: its moniker, item count and items by index.
 */
using System.Runtime.InteropServices;
using TSSCom;

namespace TSSComUtils
{
	[ComVisible(true)]
	public interface IDemetraSAProcessing
	{
		ITSMoniker Moniker {get;}
		int ItemsCount {get;}
		IDemetraSAItem this [int idx] {get;}
	}
}
