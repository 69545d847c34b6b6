/*
 * Holds an outlier together with the two numbers given at construction; in RegSArimaModel.Outliers
 * these are its coefficient and its standard error. Estimate builds a new CoefficientEstimation
 * from that pair on every read.
 */
using System.Runtime.InteropServices;

namespace TSSCom
{
	[ComVisible(true), ComDefaultInterface(typeof(IOutlierEstimate)), ClassInterface(ClassInterfaceType.None)]
	public class OutlierEstimate : IOutlierEstimate
	{
		double m_c, m_e;
		IOutlier m_var;

		public OutlierEstimate(IOutlier var, double c, double e)
		{
			m_c = c;
			m_e = e;
			m_var = var;
		}
		#region IOutlierEstimate Members

		ICoefficientEstimation IOutlierEstimate.Estimate
		{
			get { return new CoefficientEstimation(m_c,m_e); }
		}

		IOutlier IOutlierEstimate.Outlier
		{
			get { return m_var; }
		}

		#endregion
	}
}
