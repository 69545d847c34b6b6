/*
 * Series interpolation carrying a single constant value setting.
 */
using System.Runtime.InteropServices;

namespace TSSCom
{
	[ComVisible(true)]
	public interface IConstInterpolation: ITSDataInterpolation
	{
		double Value
		{
			get; set;
		}
	}
}
