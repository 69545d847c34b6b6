using CylaTec.Eco.Likelihood;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Eco;

using CylaTec.Maths.Matrices;


namespace CylaTec.Ssf
{
	/// <summary>
	/// Fast algorithm for SSF model analysis. Uses filters to work.
	/// </summary>
	/// <remark>
	/// Note that the class will never write to Ssf instances, so the
	/// thread-safety of the class is really limited to the thread-safety
	/// of the likelihood evaluation class that's being used.
	/// </remark>
	public class FastSsfAlgorithm<F>: AbstractSsfAlgorithm, ISsfAlgorithm<F> where F: ISsf
	{
		public FastSsfAlgorithm()
		{}

		/// <summary>
		/// Construct a new FastSsfAlgorithm providing
		/// a certain initializer
		/// </summary>
		/// <param name="initializer">The fast initializer</param>
		public FastSsfAlgorithm(IFastInitializer<F> initializer)
		{
			m_initializer = initializer;
		}

		public DefaultLikelihoodEvaluation<DiffuseConcentratedLikelihood> Evaluate(SsfModel<F> instance)
		{
			// A null X selects the plain filter; otherwise the regression path is used.
			if(instance.X == null)
				return CalcNoRegs(instance);
			else
				return CalcRegs(instance);
		}
		
		/// <summary>
		/// Evaluates the likelihood for models with no regressors
		/// </summary>
		/// <param name="instance">Model instance</param>
		/// <returns>The likelihood evaluation, or null if filtering failed</returns>
		public DefaultLikelihoodEvaluation<DiffuseConcentratedLikelihood> CalcNoRegs(SsfModel<F> instance)
		{
			FastFilter<F> algt = new FastFilter<F>();
			algt.Ssf = instance.Ssf;

			if(m_initializer != null)
				algt.Initializer = m_initializer;

			// Execute
			DiffusePredictionErrorDecomposition pedt = new DiffusePredictionErrorDecomposition(UseSsq);
			if(algt.Process(instance.Data, pedt))
			{
				return CalcLikelihood(pedt);
			}
			// Returns null when filtering fails, not an exception; callers must check for null.
			return null;
		}

		DefaultLikelihoodEvaluation<DiffuseConcentratedLikelihood> CalcRegs(SsfModel<F> instance)
		{
			FastFilter<F> algt = new FastFilter<F>();
			algt.Ssf = instance.Ssf;

			if(m_initializer != null)
				algt.Initializer = m_initializer;

			// Filtering results
			DiffuseFilteringResults drslts = new DiffuseFilteringResults(true);
			if(!algt.Process(instance.Data, drslts)) // Initialize WITH filtered data
				return null;

			return CalcLikelihood(instance, drslts);
		}

		/// <summary>
		/// The fast initializer used
		/// </summary>
		private IFastInitializer<F> m_initializer;
	}
}
