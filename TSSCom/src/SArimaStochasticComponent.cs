/*
 * Wraps a toolkit SARIMA stochastic component for COM. Create builds a new toolkit component from
 * any ISArimaStochasticComponent, reading each value through the interface, even when the argument
 * is a wrapper of this class. An instance of this class reads and writes its wrapped component
 * directly through the scalar properties. The four parameter arrays are converted with
 * Parameter.Create in both directions: the getters convert the toolkit arrays on every read, and
 * the Set methods replace the toolkit arrays with converted ones.
 */
using CylaTec.TimeSeries.SimpleTS.Regression;
using System.Runtime.InteropServices;
using static CylaTec.Arima.Spectrum;
using CylaTec.Arima;

namespace TSSCom
{
    /// <summary>
    /// Holds the information on a SARIMA component of an unobserved component model.
    /// </summary>

    [ComVisible(true)] 
   [ClassInterface(ClassInterfaceType.None)] 
  [ComDefaultInterface(typeof(ISArimaStochasticComponent))] 
    public class SArimaStochasticComponent : ISArimaStochasticComponent
    {
        /// <summary>
        /// Copies mean, frequency, differencing orders and the four parameter arrays. The P, Q, BP
        /// and BQ orders are not copied directly, so they come only from the parameter arrays.
        /// </summary>
        public static CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent Create(ISArimaStochasticComponent sarima)
        {
            // A null argument gives null rather than an empty component.
            if (sarima == null) 
                return null;
            // A new toolkit component is always built here; the argument's own wrapped object, if
            // any, is not reused.
            CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent sc = new CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent();
            sc.MeanCorrection = sarima.Mean;
            sc.S = sarima.S;
            sc.D = sarima.D;
            sc.BD = sarima.BD;
            sc.Phi = Parameter.Create(sarima.Phi);
            sc.Theta = Parameter.Create(sarima.Theta);
            sc.BPhi = Parameter.Create(sarima.BPhi);
            sc.BTheta = Parameter.Create(sarima.BTheta);
            return sc;

        }
        /// <summary>
        /// The wrapped component. The constructor taking one stores the reference, so every setter
        /// below changes the caller's object.
        /// </summary>
        CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent m_instance;
        public SArimaStochasticComponent()
        {
            m_instance = new CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent();
        }
        public SArimaStochasticComponent(CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent cmp)
        {
            m_instance = cmp;
        }
        #region ISArimaStochasticComponent Members

        /// <summary>
        /// All properties write straight through to the wrapped component.
        /// </summary>
        bool ISArimaStochasticComponent.Mean
        {
            get
            {
                return m_instance.MeanCorrection;
            }
            set
            {
                m_instance.MeanCorrection = value;
            }
        }

        int ISArimaStochasticComponent.S
        {
            get
            {
                return m_instance.S;
            }
            set
            {
                m_instance.S = value;
            }
        }

        /// <summary>
        /// P, Q, BP and BQ are written directly to the toolkit here, but Create never reads them
        /// from the interface.
        /// </summary>
        int ISArimaStochasticComponent.P
        {
            get
            {
                return m_instance.P;
            }
            set
            {
                m_instance.P = value;
            }
        }

        int ISArimaStochasticComponent.D
        {
            get
            {
                return m_instance.D;
            }
            set
            {
                m_instance.D = value;
            }
        }

        int ISArimaStochasticComponent.Q
        {
            get
            {
                return m_instance.Q;
            }
            set
            {
                m_instance.Q = value;
            }
        }

        int ISArimaStochasticComponent.BP
        {
            get
            {
                return m_instance.BP;
            }
            set
            {
                m_instance.BP = value;
            }
        }

        int ISArimaStochasticComponent.BD
        {
            get
            {
                return m_instance.BD;
            }
            set
            {
                m_instance.BD = value;
            }
        }

        int ISArimaStochasticComponent.BQ
        {
            get
            {
                return m_instance.BQ;
            }
            set
            {
                m_instance.BQ = value;
            }
        }

        /// <summary>
        /// Each read converts the stored toolkit array again with Parameter.Create.
        /// </summary>
        IParameter[] ISArimaStochasticComponent.Phi
        {
            get { return Parameter.Create(m_instance.Phi); }
        }

        IParameter[] ISArimaStochasticComponent.Theta
        {
            get { return Parameter.Create(m_instance.Theta); }
        }

        IParameter[] ISArimaStochasticComponent.BPhi
        {
            get { return Parameter.Create(m_instance.BPhi); }
        }

        IParameter[] ISArimaStochasticComponent.BTheta
        {
            get { return Parameter.Create(m_instance.BTheta); }
        }

        /// <summary>
        /// Parameters are passed by reference for COM array marshalling; the array is converted and
        /// not kept.
        /// </summary>
        void ISArimaStochasticComponent.SetPhi(ref IParameter[] phi)
        {
            // The ref parameter is only read, never reassigned, so the caller's array is left as
            // it was passed.
            m_instance.Phi = Parameter.Create(phi);
        }

        void ISArimaStochasticComponent.SetTheta(ref IParameter[] th)
        {
            // The stored Theta array is replaced as a whole by the converted one.
            m_instance.Theta = Parameter.Create(th);
        }

        void ISArimaStochasticComponent.SetBPhi(ref IParameter[] bphi)
        {
            // The stored BPhi array is replaced as a whole by the converted one.
            m_instance.BPhi = Parameter.Create(bphi);
        }

        void ISArimaStochasticComponent.SetBTheta(ref IParameter[] bth)
        {
            // The stored BTheta array is replaced as a whole by the converted one.
            m_instance.BTheta = Parameter.Create(bth);
        }

        #endregion
    }
}
