/*
 * Lets COM load a workspace file and open its processing entries by index.
 */
using System.Runtime.InteropServices;

namespace TSSComUtils
{
	[ComVisible(true)]
	public interface IDemetraWorkspace
	{
		bool Load(string file);
		int ProcessingCount {get;}
		IDemetraSAProcessing LoadProcessing(int idx);
	}
}
