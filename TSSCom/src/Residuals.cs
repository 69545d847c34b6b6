/*
 * Gives COM a read-only view of library Residuals. Each statistic is forwarded to the wrapped
 * instance when it is read. Domain is the only value converted, into a new TSDomain, and it is
 * null when the library has none.
 */
using System.Runtime.InteropServices;

namespace TSSCom
{
	[ComVisible(true), ComDefaultInterface(typeof(IResiduals)), ClassInterface(ClassInterfaceType.None)]
	public class Residuals : IResiduals
	{
		CylaTec.TimeSeries.SimpleTS.Regression.Residuals m_instance;
		public Residuals(CylaTec.TimeSeries.SimpleTS.Regression.Residuals res)
		{
			m_instance = res;
		}
		#region IResiduals Members

		double[] IResiduals.Values
		{
			get { return m_instance.Values; }
		}

		ITSDomain IResiduals.Domain
		{
			get { return m_instance.Domain == null ? null : new TSDomain(m_instance.Domain); }
		}

		double IResiduals.StandardError
		{
			get { return m_instance.StandardError; }
		}

		double IResiduals.LjungBox
		{
			get { return m_instance.LjungBox; }
		}

		double IResiduals.BoxPierce
		{
			get { return m_instance.BoxPierce; }
		}

		double IResiduals.BoxPierceOnSquare
		{
			// The interface member BoxPierceOnSquare reads the library property
			// BoxPierceOnSquares; the two names differ, and each must match its own declaration.
			get { return m_instance.BoxPierceOnSquares; }
		}

		double IResiduals.Skewness
		{
			get { return m_instance.Skewness; }
		}

		double IResiduals.Kurtosis
		{
			get { return m_instance.Kurtosis; }
		}

		double IResiduals.NormalityTest
		{
			get { return m_instance.NormalityTest; }
		}

		double IResiduals.RunsTest
		{
			get { return m_instance.RunsTest; }
		}

		#endregion

	}
}
