/*
 * Contract that builds an AbstractTSGrid's content from a TSCollection through a single Create
 * call.
 */
using CylaTec.TimeSeries.SimpleTS.Series;

namespace TSGrid
{
	public interface ITSGridBuilder
	{
		void Create(AbstractTSGrid grid, TSCollection collection);
	}
}
