/*
 * Specializes the iterative GLS estimator for seasonal ARIMA models. Both constructors install an
 * SArimaMapperBuilder, so Optimize has the mapper it needs. Start values come from an
 * ISArimaInitializer, which is a new SArimaInitializer unless one is passed.
 */
using CylaTec.Arima;
using CylaTec.Arima.Estimation;
using CylaTec.Eco.Likelihood;
using CylaTec.Eco.Regression;
using CylaTec.Maths;
using CylaTec.Maths.Matrices;
using CylaTec.Maths.RealFunctions;
using CylaTec.Maths.RealFunctions.BFGS;
using CylaTec.Maths.RealFunctions.MinPack;
namespace CylaTec.SArima.Estimation
{
    public class IGlsSArimaMonitor : CylaTec.Arima.Estimation.IGlsArimaMonitor<CylaTec.SArima.SArimaModel>
    {
        private readonly ISArimaInitializer m_initializer;
        public IGlsSArimaMonitor()
        {
            m_initializer = new SArimaInitializer();
            MapperBuilder = new SArimaMapperBuilder();
        }
        public IGlsSArimaMonitor(ISArimaInitializer initializer)
        {
            m_initializer = initializer;
            MapperBuilder = new SArimaMapperBuilder();
        }
        /// <summary>
        /// With a null initializer this returns null, and Optimize then starts from regs.Arma.
        /// </summary>
        public override SArimaModel Initialize(RegArimaModel<SArimaModel> regs)
        {
            if (m_initializer != null)
            {
                return m_initializer.Initialize(regs);
            }
            return null;
        }
     
    }
}
