using System.Linq;
using CylaTec.SArima;
using CylaTec.Arima.Estimation;

namespace CylaTec.SArima.Estimation
{
    /// <summary>
    /// An extension of the <see cref="GlsArimaMonitor{TArima}"/> that provides the functionality
    /// for initial estimates of the ARMA polynomial coefficients based on the estimators of Hannan-Rissanen.
    /// </summary>
    public class GlsSArimaMonitor : GlsArimaMonitor<SArimaModel>
    {
        /// <summary>
        /// This may be null when the constructor is given null. Initialize then always returns
        /// null.
        /// </summary>
        private readonly ISArimaInitializer m_initializer;

        /// <summary>
        /// Construct a <see cref="GlsSArimaMonitor"/> that uses a <see cref="SArimaInitializer"/>
        /// as the object that provides the estimates of the sArima parameters.
        /// </summary>
        public GlsSArimaMonitor()
        {
            m_initializer = new SArimaInitializer();
            MapperBuilder = new SArimaMapperBuilder();
        }

        /// <summary>
        /// Construct a generic monitor based on a user provided <see cref="ISArimaInitializer"/>.
        /// </summary>
        /// <param name="initializer"> The SArimaInitializer to use </param>
        public GlsSArimaMonitor(ISArimaInitializer initializer)
        {
            m_initializer = initializer;
            MapperBuilder = new SArimaMapperBuilder();
        }

        /// <summary>
        /// Provides the functionality for the GLS estimation to obtain initial ARMA 
        /// coefficient estimates. 
        /// </summary>
        /// <returns>The model with the initial parameter estimates, or null if not available.</returns>
        /// <param name="regs">The regression model to initialize from.</param>
        public override SArimaModel Initialize(RegArimaModel<SArimaModel> regs)
        {
            if (m_initializer != null)
            {
                // The work is delegated entirely to the initializer, and a null from it is passed
                // through.
                return m_initializer.Initialize(regs);
            }

            return null;
        }

      
    }
}
