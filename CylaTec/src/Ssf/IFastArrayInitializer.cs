/*
 * Generic initializer for a given ISsf type that works on a FastArrayState, reports to array
 * results, and returns an int.
 */
namespace CylaTec.Ssf
{
    public interface IFastArrayInitializer<F> where F : ISsf
	{
		int Initialize(F ssf, ISsfData data, FastArrayState state, IFastArrayFilteringResults rslts);
	}
}
