/*
 * Gives COM a view of a workspace entry's name, file and read-only flag.
 */
using System.Runtime.InteropServices;

namespace TSSComUtils
{
	[ComVisible(true)]
	public interface IDemetraWorkspaceElement
	{
		string Name {get;}
		string File {get;}
		bool IsReadOnly {get;}
	}
}
