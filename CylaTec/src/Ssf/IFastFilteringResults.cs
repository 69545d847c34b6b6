/*
 * Prepare, Save and Close sink that receives a FastState for each time t.
 */
namespace CylaTec.Ssf
{
	public interface IFastFilteringResults
	{
		void Prepare(ISsf ssf, ISsfData data);
		void Save(int t, FastState state);
		void Close();
	}
}
