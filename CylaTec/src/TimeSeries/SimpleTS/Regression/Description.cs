/*
 * Describes the stochastic part of a regression model with seasonal ARIMA errors, in three layers.
 * An abstract root only requires cloning and a mean-correction flag; a generic layer stores that
 * flag and exposes the model as an Arima property; a concrete class handles seasonal ARIMA. The
 * concrete class keeps differencing orders and period as integers but stores each AR or MA order
 * as the length of a Parameter array, so setting an order replaces its coefficients. The Arima
 * getter builds an SArimaModel, and the setter loads one back, marking each coefficient Estimated.
 */
using System;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    using Arima;
    using SArima;

    public abstract class AbstractArimaStochasticComponent<S> : AbstractStochasticComponent
        where S : IArimaModel
    {
        protected AbstractArimaStochasticComponent()
        {
        }

        /// <summary>
        /// Copies only the mean flag; each subclass's copy constructor copies its own state.
        /// </summary>
        protected AbstractArimaStochasticComponent(
            AbstractArimaStochasticComponent<S> desc)
        {
            m_mean = desc.m_mean;
        }

        public override bool MeanCorrection
        {
            get
            {
                return m_mean;
            }
            set
            {
                m_mean = value;
            }
        }

        private bool m_mean;

        /// <summary>
        /// Return true if all components are default.
        /// </summary>
        public virtual bool IsDefault
        {
            get
            {
                // Without mean correction the component counts as default here;
                // SArimaStochasticComponent replaces this test with a fuller one.
                return !m_mean;
            }
        }

        public abstract S Arima { get; set; }
    }

    public class SArimaStochasticComponent : AbstractArimaStochasticComponent<SArimaModel>,
        IEquatable<SArimaStochasticComponent>
    {
        public SArimaStochasticComponent()
        {
        }

        /// <summary>
        /// Copies the differencing orders and period straight into the fields, so the S setter's
        /// removal of the seasonal part does not run. The AR and MA orders follow from the cloned
        /// arrays' lengths, since each order getter reads an array length.
        /// </summary>
        public SArimaStochasticComponent(
            SArimaStochasticComponent desc) :
            base(desc)
        {
            m_D = desc.m_D;
            m_BD = desc.m_BD;
            m_S = desc.m_S;
            Phi = Parameter.Clone(desc.Phi);
            Theta = Parameter.Clone(desc.Theta);
            BPhi = Parameter.Clone(desc.BPhi);
            BTheta = Parameter.Clone(desc.BTheta);
        }

        /// <summary>
        /// Sets the Type of every coefficient in each non-null array; every element must be
        /// non-null because each one is dereferenced.
        /// </summary>
        public void SetParameterType(ParameterType type)
        {
            if (m_phi != null)
            {
                for (int i = 0; i < m_phi.Length; ++i)
                {
                    m_phi[i].Type = type;
                }
            }

            if (m_bphi != null)
            {
                for (int i = 0; i < m_bphi.Length; ++i)
                {
                    m_bphi[i].Type = type;
                }
            }

            if (m_theta != null)
            {
                for (int i = 0; i < m_theta.Length; ++i)
                {
                    m_theta[i].Type = type;
                }
            }

            if (m_btheta != null)
            {
                for (int i = 0; i < m_btheta.Length; ++i)
                {
                    m_btheta[i].Type = type;
                }
            }
        }

        /// <summary>
        /// Replaces every coefficient with a new Parameter but keeps the arrays, so all orders stay
        /// the same.
        /// </summary>
        public void ClearParameters()
        {
            if (m_phi != null)
            {
                for (int i = 0; i < m_phi.Length; ++i)
                {
                    m_phi[i] = new Parameter();
                }
            }

            if (m_bphi != null)
            {
                for (int i = 0; i < m_bphi.Length; ++i)
                {
                    m_bphi[i] = new Parameter();
                }
            }

            if (m_theta != null)
            {
                for (int i = 0; i < m_theta.Length; ++i)
                {
                    m_theta[i] = new Parameter();
                }
            }

            if (m_btheta != null)
            {
                for (int i = 0; i < m_btheta.Length; ++i)
                {
                    m_btheta[i] = new Parameter();
                }
            }
        }

        /// <summary>
        /// Like ClearParameters, except that coefficients of type Fixed are kept; null entries are
        /// replaced too.
        /// </summary>
        public void ClearFreeParameters()
        {
            if (m_phi != null)
            {
                for (int i = 0; i < m_phi.Length; ++i)
                {
                    if (m_phi[i] == null ||
                        m_phi[i].Type != ParameterType.Fixed)
                        m_phi[i] = new Parameter();
                }
            }

            if (m_bphi != null)
            {
                for (int i = 0; i < m_bphi.Length; ++i)
                {
                    if (m_bphi[i] == null ||
                        m_bphi[i].Type != ParameterType.Fixed)
                        m_bphi[i] = new Parameter();
                }
            }

            if (m_theta != null)
            {
                for (int i = 0; i < m_theta.Length; ++i)
                {
                    if (m_theta[i] == null ||
                        m_theta[i].Type != ParameterType.Fixed)
                        m_theta[i] = new Parameter();
                }
            }

            if (m_btheta != null)
            {
                for (int i = 0; i < m_btheta.Length; ++i)
                {
                    if (m_btheta[i] == null ||
                        m_btheta[i].Type != ParameterType.Fixed)
                        m_btheta[i] = new Parameter();
                }
            }
        }

        /// <summary>
        /// Merges coefficients from aspec position by position in each of the four arrays, keeping
        /// this object's Fixed values. Orders, differencing and period are left unchanged.
        /// </summary>
        public void UpdateParameters(SArimaStochasticComponent aspec)
        {
            updateParameters(m_phi, aspec.m_phi);
            updateParameters(m_theta, aspec.m_theta);
            updateParameters(m_bphi, aspec.m_bphi);
            updateParameters(m_btheta, aspec.m_btheta);
        }

        private void updateParameters(Parameter[] target,
            Parameter[] source)
        {
            // Arrays of different lengths are skipped whole: with three source values and a target
            // of two, the target keeps all its coefficients.
            if (target == null || source == null ||
                target.Length != source.Length)
                return;

            for (int i = 0; i < target.Length; ++i)
            {
                // Example: target [Fixed a, Estimated b] and source [c, d] give [a, clone of d]. A
                // null source entry leaves the target entry as it is.
                if (target[i] == null ||
                    target[i].Type != ParameterType.Fixed)
                {
                    if (source[i] != null)
                    {
                        target[i] = (Parameter)source[i].Clone();
                    }
                }
            }
        }

        /// <summary>
        /// The airline model is (0,1,1)(0,1,1) at frequency freq; S is set last, so with freq = 1
        /// its setter drops the seasonal part, leaving (0,1,1).
        /// </summary>
        public void Airline(int freq)
        {
            // Airline
            P = 0;
            D = 1;
            Q = 1;
            BP = 0;
            BD = 1;
            BQ = 1;
            S = freq;
            MeanCorrection = false;
        }

        /// <summary>
        /// Same orders as Airline; only the mean correction is switched on.
        /// </summary>
        public void AirlineWithMean(int freq)
        {
            // Airline
            P = 0;
            D = 1;
            Q = 1;
            BP = 0;
            BD = 1;
            BQ = 1;
            S = freq;
            MeanCorrection = true;
        }

        public int P
        {
            get
            {
                // The order is the array length; a null array means order 0.
                if (m_phi != null)
                    return m_phi.Length;
                return 0;
            }
            set
            {
                // Replaces the array, so coefficients set before are lost; the same holds for Q,
                // BP and BQ.
                m_phi = Parameter.Create(value);
            }
        }

        public int D
        {
            get
            {
                return m_D;
            }
            set
            {
                m_D = value;
            }
        }

        public int Q
        {
            get
            {
                if (m_theta != null)
                    return m_theta.Length;
                return 0;
            }
            set
            {
                m_theta = Parameter.Create(value);
            }
        }

        public int S
        {
            get
            {
                return m_S;
            }
            set
            {
                m_S = value;
                // Period 1 means no seasonality: seasonal differencing is set to 0 and both
                // seasonal coefficient arrays are removed, which makes BP and BQ read 0. Other
                // values, 0 included, leave the seasonal part alone.
                if (m_S == 1)
                {
                    BD = 0;
                    m_bphi = null;
                    m_btheta = null;
                }
            }
        }

        public int BP
        {
            get
            {
                if (m_bphi != null)
                    return m_bphi.Length;
                return 0;
            }
            set
            {
                m_bphi = Parameter.Create(value);
            }
        }

        public int BD
        {
            get
            {
                return m_BD;
            }
            set
            {
                m_BD = value;
            }
        }

        public int BQ
        {
            get
            {
                if (m_btheta != null)
                    return m_btheta.Length;
                return 0;
            }
            set
            {
                m_btheta = Parameter.Create(value);
            }
        }

        /// <summary>
        /// Regular differencing order, seasonal differencing order and period; unlike the AR and MA
        /// orders they are stored directly.
        /// </summary>
        private int m_D;
        private int m_BD;
        private int m_S;

        public override bool IsDefault
        {
            get
            {
                // Default means the airline model without mean: (0,1,1), plus seasonal (0,1,1)
                // unless the period is 1, with all four arrays judged default by
                // Parameter.IsDefault. Example: after Airline(1), BD is 0 and the seasonal arrays
                // are null, so only the period-1 branch lets the test pass.
                return !MeanCorrection &&
                    P == 0 && m_D == 1 && Q == 1 &&
                    (m_S == 1 || (BP == 0 && m_BD == 1 && BQ == 1))
                    && Parameter.IsDefault(m_phi)
                    && Parameter.IsDefault(m_theta)
                    && Parameter.IsDefault(m_bphi)
                    && Parameter.IsDefault(m_btheta);
            }
        }

        public Parameter[] Phi
        {
            get
            {
                return m_phi;
            }
            set
            {
                m_phi = value;
            }
        }

        public Parameter[] Theta
        {
            get
            {
                return m_theta;
            }
            set
            {
                m_theta = value;
            }
        }

        public Parameter[] BPhi
        {
            get
            {
                return m_bphi;
            }
            set
            {
                m_bphi = value;
            }
        }

        public Parameter[] BTheta
        {
            get
            {
                return m_btheta;
            }
            set
            {
                m_btheta = value;
            }
        }

        private Parameter[] m_phi;
        private Parameter[] m_theta;
        private Parameter[] m_bphi;
        private Parameter[] m_btheta;

        public override object Clone()
        {
            return new SArimaStochasticComponent(this);
        }

        public override SArimaModel Arima
        {
            get
            {
                // Builds a fresh SArimaModel each time it is read, from the current orders and
                // coefficients.
                SArimaSpecification spec =
                    new SArimaSpecification(S);
                spec.P = P;
                spec.D = D;
                spec.Q = Q;
                spec.BP = BP;
                spec.BD = BD;
                spec.BQ = BQ;
                spec.Frequency = m_S;

                SArimaModel model = new SArimaModel(spec);

                Parameter[] parameter = Phi;
                for (int i = 0; i < spec.P; ++i)
                {
                    // Null coefficients and those of type Undefined are not set, leaving that lag
                    // as SArimaModel initialised it; lags are numbered from 1.
                    if (parameter[i] != null &&
                        parameter[i].Type != ParameterType.Undefined)
                        model.SetPhi(i + 1, parameter[i].Value);
                }

                parameter = Theta;
                for (int i = 0; i < spec.Q; ++i)
                {
                    if (parameter[i] != null &&
                        parameter[i].Type != ParameterType.Undefined)
                        model.SetTheta(i + 1, parameter[i].Value);
                }


                parameter = BPhi;
                for (int i = 0; i < spec.BP; ++i)
                {
                    if (parameter[i] != null &&
                        parameter[i].Type != ParameterType.Undefined)
                        model.SetBPhi(i + 1, parameter[i].Value);
                }

                parameter = BTheta;
                for (int i = 0; i < spec.BQ; ++i)
                {
                    if (parameter[i] != null &&
                        parameter[i].Type != ParameterType.Undefined)
                        model.SetBTheta(i + 1, parameter[i].Value);
                }

                return model;
            }
            set
            {
                // Setting each order creates new arrays, which the loops below fill. S is set
                // after BD, so period 1 still ends with BD at 0 and no seasonal arrays.
                SArimaSpecification spec = value.Specification;
                P = spec.P;
                D = spec.D;
                Q = spec.Q;
                BP = spec.BP;
                BD = spec.BD;
                BQ = spec.BQ;
                S = spec.Frequency;

                Parameter[] parameter = Phi;
                for (int i = 0; i < spec.P; ++i)
                {
                    // Every coefficient read from the model is stored as Estimated, so none stays
                    // Fixed after this setter.
                    parameter[i] = new Parameter(value.Phi(i + 1),
                        ParameterType.Estimated);
                }

                parameter = Theta;
                for (int i = 0; i < spec.Q; ++i)
                {
                    parameter[i] = new Parameter(value.Theta(i + 1),
                        ParameterType.Estimated);
                }

                parameter = BPhi;
                for (int i = 0; i < spec.BP; ++i)
                {
                    parameter[i] = new Parameter(value.BPhi(i + 1),
                        ParameterType.Estimated);
                }

                parameter = BTheta;
                for (int i = 0; i < spec.BQ; ++i)
                {
                    parameter[i] = new Parameter(value.BTheta(i + 1),
                        ParameterType.Estimated);
                }
            }
        }

        #region IEquatable<SArimaStochasticComponent> Members

        /// <summary>
        /// Compares differencing, period, mean flag and the four arrays through Parameter.Equals;
        /// the orders are not compared separately.
        /// </summary>
        public bool Equals(SArimaStochasticComponent other)
        {
            if (other == null)
            {
                // A null argument counts as equal when this object is the default specification.
                return this.IsDefault;
            }

            return m_BD == other.m_BD &&
                m_D == other.m_D &&
                m_S == other.m_S &&
                MeanCorrection == other.MeanCorrection &&
                Parameter.Equals(m_phi, other.m_phi) &&
                Parameter.Equals(m_theta, other.m_theta) &&
                Parameter.Equals(m_bphi, other.m_bphi) &&
                Parameter.Equals(m_btheta, other.m_btheta);
        }

        public static bool Equals(
            SArimaStochasticComponent l, SArimaStochasticComponent r)
        {
            // With no == operator defined here, this is a reference test, so two nulls or the same
            // object are equal. If only one side is null, the other side's IsDefault decides.
            if (l == r)
                return true;
            if (l != null)
                return l.Equals(r);
            return r.Equals(l);
        }
        #endregion
    }

    /// <summary>
    /// Root of the stochastic components: subclasses provide cloning and the mean-correction flag.
    /// </summary>
    public abstract class AbstractStochasticComponent : ICloneable
    {
        protected AbstractStochasticComponent()
        {
        }

        public abstract object Clone();

        public abstract bool MeanCorrection { get; set; }
    }
}
