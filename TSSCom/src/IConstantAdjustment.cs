/*
 * Series transformation parameterized by a single constant value.
 */
using System.Runtime.InteropServices;

namespace TSSCom
{
	[ComVisible(true)]
	public interface IConstantAdjustment : ITSDataTransformation
	{
		double Value
		{
			get; set;
		}
	}
}
