using System.Runtime.InteropServices;

namespace TSSCom
{
	/// <summary>
	/// Log transformation of a series; it has no settings.
	/// </summary>
	[ComVisible(true)]
	public interface ILogTransformation : ITSDataTransformation
	{
	}
}
