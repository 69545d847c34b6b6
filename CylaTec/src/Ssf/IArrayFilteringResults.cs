/*
 * Receives filter output through Prepare with model and data, a Save of an ArrayState for each
 * time t, and Close.
 */
namespace CylaTec.Ssf
{
	public interface IArrayFilteringResults
	{
		void Prepare(ISsf ssf, ISsfData data);
		void Save(int t, ArrayState state);
		void Close();
	}
}
