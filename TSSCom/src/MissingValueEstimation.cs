/*
 * Fixed COM snapshot of one estimated missing observation: its value, standard error and period,
 * taken either from the library result or given directly.
 */
using System.Runtime.InteropServices;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace TSSCom
{
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(IMissingValueEstimation))]
	public class MissingValueEstimation : IMissingValueEstimation
	{
		private double m_v, m_e;
		private CylaTec.TimeSeries.SimpleTS.Data.TSPeriod m_pos;
		public MissingValueEstimation(double v, double e, CylaTec.TimeSeries.SimpleTS.Data.TSPeriod p)
		{
			this.m_v = v;
			this.m_e = e;
			this.m_pos = p;
		}
		public MissingValueEstimation(CylaTec.TimeSeries.SimpleTS.Regression.MissingValueEstimation m)
		{
			this.m_v = m.Value;
			// The library's Ser value becomes StdError.
			this.m_e = m.Ser;
			this.m_pos = m.Position;
		}
		#region IMissingValueEstimation Members

		double IMissingValueEstimation.Value
		{
			get { return m_v; }
		}

		double IMissingValueEstimation.StdError
		{
			get { return m_e; }
		}

		ITSPeriod IMissingValueEstimation.Position
		{
			// Each read wraps the stored period in a new COM TSPeriod object.
			get { return new TSPeriod(m_pos); }
		}
		#endregion
	}
}
