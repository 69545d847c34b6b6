using System.Linq;
using CylaTec.Arima.Estimation;
using CylaTec.Eco.Regression;
using CylaTec.SArima;

namespace CylaTec.SArima.Estimation
{
    /// <summary>
    /// Provide an estimate of the sArima parameters from the data using the 
    /// Hannan-Rissanen's method.
    /// </summary>
    /// <remarks>
    /// <para>
    ///  The original application of sArima in TramoSeats does not make use of 
    ///  Hannan-Rissanen estimates of the parameters for the MA polynomial. Instead each 
    ///  of them is set to -0.1. Given that this estimation method is used as initial
    ///  point for nonlinear optimization, the idea behind using very simple initial
    ///  values is that they do not have a specific bias attached to them. If one uses
    ///  Hannan-Rissanen estimates that do not correspond to the model (for example, if
    ///  one provides an estimate of an arima(0,0,0)(0,1,1) model) the biased estimates
    ///  produced by this incorrect model affect the real estimate used in the nonlinear
    ///  phase and the real model may end up being identified as an invertible one. The
    ///  same is not happening in the original TramoSeats application.
    /// </para>
    /// </remarks>
    public class SArimaInitializer : ISArimaInitializer
    {
        private bool m_failhr;
        /// <summary>
        /// Construct the parameter extimation by using the Hannan-Rissanen method.
        /// </summary>
        /// <param name="regs">The regression model.</param>
        /// <returns>The model with the initial parameter estimates, or null on failure.</returns>
        public SArimaModel Initialize(RegArimaModel<SArimaModel> regs)
		{
			try
			{
				SArimaModel sar = regs.Arima;

				// A model with no free parameters is returned as is, since Hannan-Rissanen has
				// nothing to estimate.
				if (sar.ParametersCount == 0)
				{	// there is no initialization to do!
					return sar;
				}
            
				SArimaSpecification s = sar.Specification;
				HannanRissanen hrf = new HannanRissanen();
	
				// replace the specification by a model for which all the factors
				// are of the stationary kind (goes to the function estimation factor a factor).
				hrf.Specification = s.DoStationary();

				// establish the data sample to work upon. if there  is a regression model
				// then it needs to be pre-adjusted if there is a regression model.
				if (regs.DModel.VarsCount > 0)
				{
					Ols ols = new Ols();

					if (!ols.Process(regs.DModel))
					{
						// If the OLS pre-adjustment fails, no starting point is produced, and the
						// caller gets null.
						return null;
					}
                
					hrf.Data = ols.Residuals();
				}
				else
				{
					hrf.Data = regs.DModel.Y;
				}
	
				// When FailHR is false, an unsuccessful Hannan-Rissanen run still goes on, and its
				// model is used as the starting point.
				if (!hrf.IsSuccessful && m_failhr)
				{
					return null;
				}
	
				// estimate the model.
				SArimaModel arf = hrf.Model;
	
				// An unstable model is rejected, so the nonlinear phase never starts from it.
				if (arf.IsStable == false)
					return null;
	
				return arf;
			}
			catch
			{
				// Any exception during initialization is turned into null. Callers must treat null
				// as "no initial estimate".
				return null;
			}
		}
		/// <summary>
		/// Determine if Hannan-Rissanen estimation method must succeed.
		/// </summary>
		/// <remarks>
		/// In some cases one would like to omit the estimation of some parameters at the
		/// initial values estimation phase (if <see cref="SArimaInitializer.FailHR"/>)
		/// is <b>false</b>, or if Hannan-Rissanen should succeed for the estimate to be used 
		/// in the nonlinear phase (if <see cref="SArimaInitializer.FailHR"/> is <b>true</b>).
		/// </remarks>
		public bool FailHR
		{
			get
			{
				return m_failhr;
			}
			set
			{
				m_failhr = value;
			}
		}

        
    }
}
