/*
 * Combines a regression on a series with an ARIMA model for its errors, holding its own clone of
 * the ARIMA model and a stationary ARMA form derived from it. Setting Arima splits the model
 * through DoStationary into a unit-root filter and that stationary model, and clears m_dregs when
 * the filter changes. Arma builds the stationary model on demand through calstationarymodel.
 * Likelihood runs an ArmaKF Kalman filter with that stationary model over DModel's data, with or
 * without regressors, and returns null when processing fails.
 */
using System;
using log4net;
using log4net.Config;
using CylaTec.Maths.Matrices;
using CylaTec.Maths.LinearFilters;
using CylaTec.Eco.Likelihood;
using CylaTec.Eco.Regression;


namespace CylaTec.Arima.Estimation
{
    /// <summary>
    /// Represent a model for an ts with a regression and and an ARIMA model for its errors
    /// </summary>
    public class RegArimaModel<M> :  AbstractRegArimaModel where M:IArimaModel
    {
        /// <summary>
        /// m_arima holds a clone of the model it was given; m_arma stays null until the Arima
        /// setter or calstationarymodel fills it.
        /// </summary>
        private M m_arima;
        private M m_arma;
        
        #region Constructors
        /// <summary>
        /// constructor
        /// </summary>
        public RegArimaModel ()
        {
        }

        /// <summary>
        /// copy constructor. 
        /// </summary>
        /// <param name="m">model to copy</param>
        /// <remarks>the underlying arma model is not cloned</remarks>
        public RegArimaModel(AbstractRegArimaModel m) : base(m,false)
        {
        }
        public RegArimaModel(M arima, double []y) : base (y)
        {
            // The caller's instance is not stored; only its clone is.
            m_arima = (M)arima.Clone();
        }
        public RegArimaModel(RegArimaModel<M> m) : base(m, true)
        {
            m_arima = (M)m.m_arima.Clone();
        }
        public RegArimaModel(M arima)
        {
            // m_arma is left null here, so the first read of Arma computes it.
            m_arima = (M)arima.Clone();
        }

        public object Clone()
        {
            // The copy constructor clones m_arima and passes true to the base; m_arma starts null
            // and is rebuilt on demand.
            return new RegArimaModel<M>(this);
        }

        #endregion
        /// <summary>
        /// The underlying ARIMA model
        /// </summary>
        public M Arima
        {
            get
            {
                return m_arima;
            }
            set
            {
                m_arima = (M)value.Clone();
                BFilter ur = new BFilter(0);
                // DoStationary receives the fresh filter ur, and the model it returns becomes
                // m_arma.
                M arma = (M)m_arima.DoStationary(ur);
                // m_dregs is kept when there was no previous filter or the new one equals it.
                if (m_ur != null && !m_ur.Equals(ur))
                    m_dregs = null;
                m_ur = ur;
                m_arma = arma;
            }
        }

        /// <summary>
        /// The stationary ARMA model associated with this arima model
        /// </summary>
        public M Arma 
        { 
            get
            {
                if (m_arma == null)
                    calstationarymodel();
                return m_arma;
            }
        }

        /// <summary>
        /// The length of the diffusive phase of the kalman filter associated with this model
        /// </summary>
        public int DiffuseLength
        {
            get
            {
                if (m_arima == null)
                    return 0;
                int diffuselength = m_arima.NonStationaryARCount;
                if (MissingsCount == 0)
                    return diffuselength;
                // Sorting a clone leaves Missings in its own order.
                int [] missings = (int [])Missings.Clone();
                Array.Sort(missings);
                // Ascending order matters because each hit lengthens the range: with a count of 2
                // and missings {2,0}, 0 gives 3 and then 2 gives 4, where the unsorted pass gives
                // only 3.
                for (int i=0; i<missings.Length; ++i) {
                    if (missings[i] < diffuselength)
                        diffuselength++;
                }
                return diffuselength;
            }
        }

        /// <summary>
        /// Calculate the likelihood of the model
        /// </summary>
        public CylaTec.Eco.Likelihood.ConcentratedLikelihood Likelihood()
        {
            CylaTec.Eco.Likelihood.ConcentratedLikelihood likelihood = new ConcentratedLikelihood();

            M arma = this.Arma;
            
            RegModel model = this.DModel;
            ArmaKF arma2kf = new ArmaKF(arma);

            Matrix X = model.Variables();
            if (X == null) {
                if (arma2kf.Process(new CylaTec.Data.RC(model.Y), (CylaTec.Eco.Likelihood.Likelihood)likelihood))
                    return likelihood;
                else
                    return null;
            }
            else
            {
                // With regressors, the filter also receives X as a submatrix and an empty
                // SubArray<int>.
                if (arma2kf.Process(new CylaTec.Data.RC(model.Y), new CylaTec.Data.SubArray<int>(),
                    X.SubMatrix(), likelihood))
                    return likelihood;
                else
                    return null;
            }
        }

        public RegArimaModel<IArimaModel> Convert()
        {
            // This selects the AbstractRegArimaModel constructor, and the next lines share the
            // same model instances without cloning them.
            RegArimaModel<IArimaModel> m = new RegArimaModel<IArimaModel>(this);
            m.m_arima = this.m_arima;
            m.m_arma = this.m_arma;
            return m;
        }


        /// <summary>
        /// Unlike the Arima setter, this leaves m_dregs untouched.
        /// </summary>
        protected override void calstationarymodel()
        {
            m_ur = new BFilter(0);
            m_arma =(M) m_arima.DoStationary(m_ur);
        }
     }
}
