/*
 * Extends IFilteringResults with diffuse counterparts: PrepareDiffuse, Save of a DiffuseState at
 * time t, and CloseDiffuse.
 */
namespace CylaTec.Ssf
{
	public interface IDiffuseFilteringResults : IFilteringResults
	{
		void PrepareDiffuse(ISsf ssf, ISsfData data);
		void Save(int t, DiffuseState state);
		void CloseDiffuse();
	}
}
