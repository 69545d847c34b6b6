/*
 * Gives COM clients a read-only view of a library LikelihoodStatistics object. Each property
 * forwards to the wrapped instance at the moment it is read; nothing is computed or cached here.
 * The constructor stores the instance as given, so with a null argument every getter throws.
 */
using System.Runtime.InteropServices;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace TSSCom
{
	[ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(ILikelihoodStatistics)), ComVisible(true)]
	public class LikelihoodStatistics : ILikelihoodStatistics
	{
		CylaTec.TimeSeries.SimpleTS.Regression.LikelihoodStatistics m_instance;
		public LikelihoodStatistics(CylaTec.TimeSeries.SimpleTS.Regression.LikelihoodStatistics stats)
		{
			m_instance = stats;
		}
		#region ILikelihoodStatistics Members

		int ILikelihoodStatistics.NObservations
		{
			get { return m_instance.NObservations; }
		}

		int ILikelihoodStatistics.NEffectiveObservations
		{
			get { return m_instance.NEffectiveObservations; }
		}

		int ILikelihoodStatistics.NEstimatedParameters
		{
			get { return m_instance.NEstimatedParameters; }
		}

		int ILikelihoodStatistics.NModelParameters
		{
			get { return m_instance.NModelParameters; }
		}

		double ILikelihoodStatistics.LogLikelihood
		{
			get { return m_instance.LogLikelihood; }
		}

		/// <summary>
		/// TransformationAdjustment is exposed beside both LogLikelihood and AdjustedLogLikelihood,
		/// so callers can see the raw value, the adjusted value and the adjustment between them.
		/// </summary>
		double ILikelihoodStatistics.TransformationAdjustment
		{
			get { return m_instance.TransformationAdjustment; }
		}

		/// <summary>
		/// The interface member is spelled AdjustedLogLiklihood, while the library property it
		/// reads is AdjustedLogLikelihood; each name must match its own declaration.
		/// </summary>
		double ILikelihoodStatistics.AdjustedLogLiklihood
		{
			get { return m_instance.AdjustedLogLikelihood; }
		}

		double ILikelihoodStatistics.SsqErr
		{
			get { return m_instance.SsqErr; }
		}

		double ILikelihoodStatistics.AIC
		{
			get { return m_instance.AIC; }
		}

		double ILikelihoodStatistics.BIC
		{
			get { return m_instance.BIC; }
		}

		double ILikelihoodStatistics.AICC
		{
			get { return m_instance.AICC; }
		}

		double ILikelihoodStatistics.BICC
		{
			get { return m_instance.BICC; }
		}

		double ILikelihoodStatistics.HannanQuinn
		{
			get { return m_instance.HannanQuinn; }
		}

		#endregion
	}
}
