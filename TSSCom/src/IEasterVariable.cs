/*
 * Easter regression item with a duration and an optional change of regime.
 */
using System.Runtime.InteropServices;

namespace TSSCom
{
    [ComVisible(true)]
	public interface IEasterVariable : IRegressionItem
	{
		int Duration
		{ get; set; }

		IChangeOfRegime ChangeOfRegime
		{get; set;}
	}
}
