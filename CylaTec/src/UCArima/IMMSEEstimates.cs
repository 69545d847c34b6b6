/*
 * Estimates for a settable UCModel and Data array: Estimates takes a component index and signal
 * flag, and StdevEstimates a component index.
 */
namespace CylaTec.UCArima
{
	public interface IMMSEEstimates
	{
		UCModel UCModel { get; set; }
		bool MeanCorrection { get; set; }
		double[] Data { get; set; }
		double[] Estimates(int cmp, bool signal);
		double[] StdevEstimates(int cmp);
	}
}
