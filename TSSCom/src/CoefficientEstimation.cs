/*
 * Immutable COM view of one estimated coefficient, holding its value and standard error and
 * deriving the t-statistic from them.
 */
using CylaTec.Eco.Regression;
using System.Runtime.InteropServices;

namespace TSSCom
{
    [ComVisible(true)]
    [ComDefaultInterface(typeof(ICoefficientEstimation))]
    [ClassInterface(ClassInterfaceType.None)]
    public class CoefficientEstimation : ICoefficientEstimation
    {
        private double m_v, m_e;

        public CoefficientEstimation(double v, double e)
        {
            this.m_v = v;
            this.m_e = e;
        }

        public CoefficientEstimation(CylaTec.Eco.Regression.CoefficientEstimation e)
        {
            this.m_v = e.Value;
            this.m_e = e.Stdev;
        }

        #region ICoefficientEstimation Members

        double ICoefficientEstimation.Value
        {
            get { return m_v; }
        }

        double ICoefficientEstimation.StdError
        {
            get { return m_e; }
        }

        double ICoefficientEstimation.TStat
        {
            // TStat is value over standard error, for example 2.0 / 0.5 = 4; a zero standard error
            // gives 0 instead of dividing by zero.
            get { return m_e != 0.0 ? m_v / m_e : 0; }
        }

        #endregion
    }
}
