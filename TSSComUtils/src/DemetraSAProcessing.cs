/*
 * Exposes a processing to COM as a count plus an indexer. Each indexer read wraps the item at that
 * index in a new DemetraSAItem. Valid indexes run from 0 to ItemsCount - 1, and range checking is
 * left to the wrapped processing.
 */
using System.Runtime.InteropServices;
using CylaTec.SeasonalAdjustment.SAProcessing;

namespace TSSComUtils
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IDemetraSAProcessing))]
	public class DemetraSAProcessing : IDemetraSAProcessing
	{
		SAProcessing m_processing;
		public DemetraSAProcessing(SAProcessing processing)
		{
			m_processing = processing;
		}
		TSSCom.ITSMoniker IDemetraSAProcessing.Moniker 
		{
			get	{ return new TSSCom.TSMoniker(m_processing.Moniker);}
		}
		int IDemetraSAProcessing.ItemsCount 
		{
			get	{ return m_processing.Count;}
		}
		IDemetraSAItem IDemetraSAProcessing.this[int idx] 
		{
			get	{ return new DemetraSAItem(m_processing[idx]);}
		}
	}
}
