/*
 * Base results sink: Prepare with the model and data, Save a State at each time t, then Close.
 */
namespace CylaTec.Ssf
{
	public interface IFilteringResults
	{
		void Prepare(ISsf ssf, ISsfData data);
		void Save(int t, State state);
		void Close();
	}
}
