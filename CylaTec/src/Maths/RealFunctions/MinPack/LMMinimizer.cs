/*
 * Wraps a LevenbergMarquardtEstimator. Each Minimize builds a new SsqEstimationProblem and runs
 * the estimator on it, keeping that problem so that Result and Curvature read from the last run.
 * ConvergenceCriterion maps onto the estimator's CostRelativeTolerance.
 */
using CylaTec.Maths.Matrices;

namespace CylaTec.Maths.RealFunctions.MinPack
{
	public class LMMinimizer : ISsqRealFunctionMinimizer
	{
		public double ConvergenceCriterion
		{
			get
			{
				return m_estimator.CostRelativeTolerance;
			}
			set
			{
				m_estimator.CostRelativeTolerance = value;
			}
		}

		public bool Minimize(ISsqRealFunction fn, ISsqRealFunctionInstance start)
		{
			m_problem = new SsqEstimationProblem(fn, start);
			m_estimator.Estimate(m_problem);
			// Returns true whatever the estimator reached; exceptions from Estimate propagate.
			return true;
		}
		public bool Minimize(ISsqRealFunction fn, IRParametersSet start)
		{
			m_problem = new SsqEstimationProblem(fn, start);
			m_estimator.Estimate(m_problem);
			return true;
		}
		public ISsqRealFunctionInstance Result
		{
			// Before any Minimize call m_problem is null, so reading this throws
			// NullReferenceException.
			get {return m_problem.Result;}
		}
		public Matrix Curvature
		{
			get 
			{
				return m_estimator.Curvature(m_problem);
			}
		}
		public ISsqRealFunctionMinimizer Exemplar()
		{
			// The new instance has a default estimator and does not copy this one's
			// ConvergenceCriterion.
			return new LMMinimizer();
		}
		LevenbergMarquardtEstimator m_estimator = new LevenbergMarquardtEstimator();
		SsqEstimationProblem m_problem;
	}
}
