/*
 * Serves as the COM entry point: Load reads a workspace file through XmlWorkspace.Create, and
 * LoadProcessing(idx) then opens processing idx, where idx runs from 0 to ProcessingCount - 1.
 */
using System.Runtime.InteropServices;

namespace TSSComUtils
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IDemetraWorkspace))]
	public class DemetraWorkspace : IDemetraWorkspace
	{
		XmlWorkspace m_ws;
		public DemetraWorkspace()
		{}

		/// <summary>
		/// Returns false on any exception or when the workspace lists no processing, and in that
		/// case the previously loaded workspace is kept.
		/// </summary>
		bool IDemetraWorkspace.Load(string file)
		{
			try
			{
				XmlWorkspace ws = XmlWorkspace.Create(file);
				if (ws == null || ws.saProcessing == null)
					return false;

				m_ws = ws;
				return true;
			}
			catch
			{
				return false;
			}
		}

		int IDemetraWorkspace.ProcessingCount
		{
			get	
			{ 
				if (m_ws != null)
					return m_ws.saProcessing.Length; 
				else
					return 0;
			}
		}


		/// <summary>
		/// Returns null before a successful Load or when the processing file cannot be read. Each
		/// call rereads the file and returns a new wrapper.
		/// </summary>
		IDemetraSAProcessing IDemetraWorkspace.LoadProcessing(int idx)
		{
			if (m_ws == null)
				return null;

			CylaTec.SeasonalAdjustment.SAProcessing.SAProcessing p = m_ws.LoadProcessing(m_ws.saProcessing[idx]);
			if (p == null)
				return null;
			else
				return new DemetraSAProcessing(p);
		}
	}
}
