/*
 * Numeric codes for how benchmarking corrects bias: none, additive or multiplicative.
 */
using System.Runtime.InteropServices;

namespace TSSCom
{
	[ComVisible(true)]
	public enum BenchmarkingBiasCorrection
	{
		None=0,
		Additive=1,
		Multiplicative=2
	}
}
