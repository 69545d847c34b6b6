/*
 * Same Prepare, Save and Close shape as IArrayFilteringResults, but the saved state is a
 * FastArrayState.
 */
namespace CylaTec.Ssf
{
	public interface IFastArrayFilteringResults
	{
		void Prepare(ISsf ssf, ISsfData data);
		void Save(int t, FastArrayState state);
		void Close();
	}
}
