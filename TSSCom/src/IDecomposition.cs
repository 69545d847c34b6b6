/*
 * COM contract for a decomposition result: its mode, and a series for each component type and
 * information kind.
 */
using System.Runtime.InteropServices;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace TSSCom
{
	[ComVisible(true)]
	public interface IDecomposition
	{
		CylaTec.SeasonalAdjustment.DecompositionMode Mode { get; }

		ITSData Series(ComponentType cmp, ComponentInformation info);
	}

}
