/*
 * Generic initializer for a given ISsf type that works on a FastState, reports to fast results,
 * and returns an int.
 */
namespace CylaTec.Ssf
{
    public interface IFastInitializer<F> where F : ISsf
	{
		int Initialize(F ssf, ISsfData data, FastState state, IFastFilteringResults rslts);
	}
}
