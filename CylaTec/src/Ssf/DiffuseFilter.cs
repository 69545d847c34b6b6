using CylaTec.Maths.Matrices;
using CylaTec.Maths.LinearFilters;
using CylaTec.Maths.Polynomials;

namespace CylaTec.Ssf
{
	/// <summary>
	/// Diffuse initializer with DKF
	/// </summary>
	public class DiffuseFilter
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public DiffuseFilter()
		{}

		/// <summary>
		/// Processes the specified SSF and data.
		/// </summary>
		/// <param name="ssf">The SSF.</param>
		/// <param name="data">The data.</param>
		/// <param name="rslts">The layer of results.</param>
		/// <returns></returns>
		public bool Process(ISsf ssf, ISsfData data, IDiffuseFilteringResults rslts)
		{
			int n = ssf.StateDim;
			State state = new State(n, true);
			DKInitializer i = new DKInitializer();
			// -1 signals failure; otherwise the diffuse count and state after the diffuse periods
			// seed the ordinary filter.
			int nd = i.Initialize(ssf, data, state, rslts);
			if (nd == -1) return false;
			Filter<ISsf> f = new Filter<ISsf>(ssf, new SsfInitializer(nd, state));
			return f.Process(data, rslts);
		}
	}
}
