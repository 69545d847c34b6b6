/*
 * Generic initializer for a given ISsf type that works on a State, reports through
 * IFilteringResults, and returns an int.
 */
namespace CylaTec.Ssf
{
    public interface ISsfInitializer<F> where F : ISsf
	{
		int Initialize(F ssf, ISsfData data, State state, IFilteringResults rslts);
	}
}
