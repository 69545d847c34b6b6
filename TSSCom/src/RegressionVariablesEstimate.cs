/*
 * Pairs a COM regression item with its library RegressionEstimates; RegSArimaModel.Convert creates
 * these pairs. Estimate wraps the stored estimates in a new RegressionEstimates on every read,
 * while Variable returns the same item that was passed in.
 */
using System.Runtime.InteropServices;

namespace TSSCom
{
	[ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IRegressionItemEstimate)), ComVisible(true)]
	public class RegressionVariablesEstimate : IRegressionItemEstimate
	{
		IRegressionItem m_vars;
		CylaTec.TimeSeries.SimpleTS.Regression.RegressionEstimates m_instance;

		public RegressionVariablesEstimate(IRegressionItem vars, CylaTec.TimeSeries.SimpleTS.Regression.RegressionEstimates e)
		{
			m_vars = vars;
			m_instance = e;
		}
		#region IRegressionItemEstimate Members

		IRegressionEstimates IRegressionItemEstimate.Estimate
		{
			get { return new RegressionEstimates(m_instance); }
		}

		IRegressionItem IRegressionItemEstimate.Variable
		{
			get { return m_vars; }
		}

		#endregion
	}
}
