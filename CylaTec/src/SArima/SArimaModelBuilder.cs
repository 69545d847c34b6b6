namespace CylaTec.SArima
{
    /// <summary>
    /// Builds SArima models from orders. The parameters are left at the defaults set by
    /// SArimaModel.
    /// </summary>
    public class SArimaModelBuilder
    {
        public SArimaModelBuilder() { }

        /// <summary>
        /// Create a Sarima Model from parameters
        /// </summary>
        /// <param name="frequency">Frequency : nb of observations per year</param>
        /// <param name="p">Number of AR Parameters</param>
        /// <param name="d">Order of regular differentation</param>
        /// <param name="q">Number of MA Parameters</param>
        /// <param name="bp">Number of seasonal AR Parameters</param>
        /// <param name="bd">Order of seasonal differentation</param>
        /// <param name="bq">Number of seasonal MA Parameters</param>
        /// <returns>A Sarima Model</returns>
        public SArimaModel CreateArimaModel(int frequency, int p, int d, int q, int bp, int bd, int bq)
        {
            // The orders are set one by one on the specification, so the model is created only
            // after all of them are in place.
            SArimaSpecification spec = new SArimaSpecification(frequency); 
            spec.P = p;
            spec.D = d;
            spec.Q = q;
            spec.BP = bp;
            spec.BD = bd;
            spec.BQ = bq;
            return new SArimaModel(spec);
        }

        /// <summary>
        /// Create a SArma Model from parameters
        /// </summary>
        /// <param name="frequency">Frequency : nb of observations per year</param>
        /// <param name="p">Number of AR Parameters</param>
        /// <param name="q">Number of MA Parameters</param>
        /// <param name="bp">Number of seasonal AR Parameters</param>
        /// <param name="bq">Number of seasonal MA Parameters</param>
        /// <returns>A Sarima Model</returns>
        public SArimaModel CreateArmaModel(int frequency, int p, int q, int bp, int bq)
        {
            // The same as CreateArimaModel with both differencing orders forced to 0, which gives
            // a stationary seasonal ARMA model.
            SArimaSpecification spec = new SArimaSpecification(frequency);
            spec.P = p;
            spec.D = 0;
            spec.Q = q;
            spec.BP = bp;
            spec.BD = 0;
            spec.BQ = bq;
            return new SArimaModel(spec);
        }

        /// <summary>
        /// Create an Airline Model
        /// </summary>
        /// <param name="frequency">Frequency : nb of observations per year</param>
        /// <param name="th">Regular Moving Average Parameters</param>
        /// <param name="bth">Seasonal Moving Average Parameters</param>
        /// <returns></returns>
        public SArimaModel CreateAirlineModel(int frequency, double th, double bth)
        {
            // Airline() fixes the orders. Only the first regular and the first seasonal MA
            // coefficients are then set, from th and bth.
            SArimaSpecification spec = new SArimaSpecification(frequency);
            spec.Airline();
            SArimaModel model = new SArimaModel(spec);
            model.SetTheta(1, th);
            model.SetBTheta(1, bth);
            return model;
        }

    }
}
