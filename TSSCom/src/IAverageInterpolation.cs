using System.Runtime.InteropServices;

namespace TSSCom
{
	/// <summary>
	/// Interpolation that fills gaps from the neighbouring values; it has no settings.
	/// </summary>
	[ComVisible(true)]
	public interface IAverageInterpolation : ITSDataInterpolation
	{
	}
}
