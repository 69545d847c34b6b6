using System.Runtime.InteropServices;

namespace TSSCom
{
	/// <summary>
	/// Exponential transformation of a series; it has no settings.
	/// </summary>
	[ComVisible(true)]
	public interface IExpTransformation : ITSDataTransformation
	{
	}
}
