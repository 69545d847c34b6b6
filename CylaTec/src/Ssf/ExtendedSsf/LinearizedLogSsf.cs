using System;
using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Ssf.ExtendedSsf
{
    /// <summary>
    /// Linearized log SSF based on log-transformation
    /// performed about AR(1) model. 
    /// 
    /// Results of the linearization (such as <see cref="IsTimeInvariant"/>, <see cref="StateDim"/>, etc.) 
    /// depend on the linearized SSF. Thus, these quantities might be different for the same
    /// model linearized about a different parameters.     
    /// </summary>
    /// <typeparam name="S">Ssf type to be linearized</typeparam>
    public class LinearizedLogSsf<S> : ISsf, ISsfBase, ICloneable
        where S : ISsf
    {
        // We use the linearization w.r.t q(t) transformation
        // Thus y(t) = log(q(t)), and e(t) = exp(eps)(t).
        // According  to this notation, eps(t) = phi*eps(t-1) + w(t),
        S m_ssf;
        // Eps[t] = e(t).
        double[] m_e;

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="ssf">LinearizedLogSsf to be cloned</param>
        public LinearizedLogSsf(LinearizedLogSsf<S> ssf)
        {
            // We don't need to clone the inner ssf,
            // since there exist no inner states.
            m_ssf = ssf.m_ssf;
            // Shares the e array with the source instead of copying it; this is harmless only
            // while neither instance writes to m_e.
            m_e = ssf.m_e;
        }

        /// <summary>
        /// Constructor. 
        /// 
        /// <para/><c>e0</c> must be non-negative!. Since we don't check this, passing a negative
        /// array to <c>e0</c>, will lead to silent errors. Thus, check this beforehand!
        /// 
        /// </summary>
        /// <param name="ssf">Ssf to be linearized</param>
        /// <param name="e0">Desired range has to start at t=0 and must have length equal to <c>ssf</c> data, <c>e0[t] = exp(eps_t)</c></param>
        public LinearizedLogSsf(S ssf, double[] e0)
        {
            // copy model
            m_ssf = ssf;
            // copy e vector
            m_e = (double[])e0.Clone();
        }

        /// <summary>
        /// Wrapped ssf.
        /// </summary>
        public S Ssf
        {
            get { return m_ssf; }
        }

        #region ISsf Members

        /// <summary>
        /// <c>e</c> vector.
        /// </summary>
        public RC E
        {
            // Wraps the internal array each time; whether the RC copies it depends on RC.
            get { return new RC(m_e); }
        }

        /// <summary>
        /// <see cref="ISsf.Z"/>
        /// </summary>
        /// <param name="pos">time</param>
        /// <param name="x">RC of dimension <see cref="StateDim"/> * 1</param>
        public void Z(int pos, RC x)
        {
            m_ssf.Z(pos, x);
            // The measurement vector of the wrapped model is scaled by e(t), so Z(t) here equals
            // e(t) times the inner Z(t).
            x.Mul(m_e[pos]);
        }

        /// <summary>
        /// <see cref="ISsf.ZX(int, RC)"/>
        /// </summary>
        /// <param name="pos">time</param>
        /// <param name="x">RC of dimension <see cref="StateDim"/> * 1</param>
        /// <returns>Z(t) * x</returns>
        public double ZX(int pos, RC x)
        {
            // Scaling the scalar result gives the same as scaling Z first, e.g. e=2 and inner
            // Z*x=3 give 6.
            return m_e[pos] * m_ssf.ZX(pos, x);
        }

        /// <summary>
        /// <see cref="ISsf.ZM"/>
        /// </summary>
        /// <param name="pos">time</param>
        /// <param name="m">SubMatrix of dimension <see cref="StateDim"/> * p</param>
        /// <param name="x">RC of dimension p * 1</param>
        /// <returns>[Z(t) * M]x</returns>
        public void ZM(int pos, SubMatrix m, RC x)
        {
            m_ssf.ZM(pos, m, x);
            // Each element of Z(t)M is scaled by the same e(t), so one multiplication after the
            // inner call is enough.
            x.Mul(m_e[pos]);
        }

        /// <summary>
        /// <see cref="ISsf.ZVZ"/>
        /// </summary>
        /// <param name="pos">time</param>
        /// <param name="vm">SubMatrix of dimension <see cref="StateDim"/> * <see cref="StateDim"/></param>
        /// <returns>Z(t)VZ(t)'</returns>
        public double ZVZ(int pos, SubMatrix vm)
        {
            // A quadratic form in Z picks up e(t) squared, e.g. e=2 turns an inner 5 into 20.
            return m_ssf.ZVZ(pos, vm) * m_e[pos] * m_e[pos];
        }

        /// <summary>
        /// <see cref="ISsf.L"/>
        /// </summary>
        /// <param name="pos">time</param>
        /// <param name="k">RC of dimension <see cref="StateDim"/> * 1</param>
        /// <param name="lm">SubMatrix of dimension <see cref="StateDim"/> * <see cref="StateDim"/></param>
        public void L(int pos, RC k, SubMatrix lm)
        {
            // Starts from the transition matrix and then subtracts K Z row by row, using the
            // scaled Z of this model.
            m_ssf.T(pos, lm);
            double tmp = m_e[pos];
            RCIterator it = lm.Rows();
            do
            {
                // Each row gets minus the inner Z times k[i]*e(t), which is -k[i] times this model's Z;
                // the do-while assumes at least one row.
                m_ssf.XpZd(pos, it.Current, -k[it.Position] * tmp);
            } while (it.Next());
        }

        /// <summary>
        /// <see cref="ISsf.VpZdZ"/>
        /// </summary>
        /// <param name="pos">time</param>
        /// <param name="vm">SubMatrix of dimension <see cref="StateDim"/> * <see cref="StateDim"/></param>
        /// <param name="d">double</param>
        public void VpZdZ(int pos, SubMatrix vm, double d)
        {
            // d is scaled by e(t) squared because Z appears twice in Z'dZ.
            m_ssf.VpZdZ(pos, vm, d * m_e[pos] * m_e[pos]);
        }

        /// <summary>
        /// <see cref="ISsf.XpZd"/>
        /// </summary>
        /// <param name="pos">time</param>
        /// <param name="x">RC of dimension <see cref="StateDim"/> * 1</param>
        /// <param name="d">double</param>
        public void XpZd(int pos, RC x, double d)
        {
            // One factor of e(t) gives the scaled Z times d.
            m_ssf.XpZd(pos, x, d * m_e[pos]);
        }

        /// <summary>
        /// <see cref="ISsf.T"/>
        /// </summary>
        /// <param name="pos">time</param>
        /// <param name="tr">SubMatrix of dimension <see cref="StateDim"/> * <see cref="StateDim"/></param>
        public void T(int pos, SubMatrix tr)
        {
            // The transition side is not touched by the linearization, so this and the following
            // members forward to the wrapped model unchanged.
            m_ssf.T(pos, tr);
        }

        /// <summary>
        /// <see cref="ISsf.Q"/>
        /// </summary>
        /// <param name="pos">time</param>
        /// <param name="qm">SubMatrix of dimension <see cref="StateDim"/> * <see cref="NonStationaryDim"/></param>
        public void Q(int pos, SubMatrix qm)
        {
            m_ssf.Q(pos, qm);
        }

        /// <summary>
        /// <see cref="ISsf.FullQ"/>
        /// </summary>
        /// <param name="pos">time</param>
        /// <param name="qm">SubMatrix of dimension <see cref="StateDim"/> * <see cref="TransitionResDim"/></param>
        public void FullQ(int pos, SubMatrix qm)
        {
            m_ssf.FullQ(pos, qm);
        }

        /// <summary>
        /// <see cref="ISsf.R"/>
        /// </summary>
        /// <param name="pos">time</param>
        /// <param name="rv">SubArray</param>
        public void R(int pos, SubArray<int> rv)
        {
            m_ssf.R(pos, rv);
        }

        /// <summary>
        /// <see cref="ISsf.W"/>
        /// </summary>
        /// <param name="pos">time</param>
        /// <param name="wv">SubMatrix of dimension <see cref="NonStationaryDim"/> * <see cref="NonStationaryDim"/></param>
        public void W(int pos, SubMatrix wv)
        {
            m_ssf.W(pos, wv);
        }

        /// <summary>
        /// <see cref="ISsf.Pf0"/>
        /// </summary>
        /// <param name="pf0">SubMatrix of dimension <see cref="StateDim"/> * <see cref="StateDim"/></param>
        public void Pf0(SubMatrix pf0)
        {
            m_ssf.Pf0(pf0);
        }

        /// <summary>
        /// <see cref="ISsf.Pi0"/>
        /// </summary>
        /// <param name="pf0">SubMatrix of dimension <see cref="StateDim"/> * <see cref="StateDim"/></param>
        public void Pi0(SubMatrix pf0)
        {
            m_ssf.Pi0(pf0);
        }

        /// <summary>
        /// <see cref="ISsf.DiffuseConstraints"/>
        /// </summary>
        /// <param name="b">SubMatrix of dimension <see cref="StateDim"/> * <see cref="NonStationaryDim"/></param>
        public void DiffuseConstraints(SubMatrix b)
        {
            m_ssf.DiffuseConstraints(b);
        }

        /// <summary>
        /// <see cref="ISsf.IsTimeInvariant"/>
        /// </summary>
        public bool IsTimeInvariant
        {
            // e(t) changes with t, so the measurement side and hence the whole model are never
            // time-invariant, whatever the wrapped model reports.
            get { return false; }
        }

        /// <summary>
        /// <see cref="ISsf.IsTransitionEquationTimeInvariant"/>
        /// </summary>
        public bool IsTransitionEquationTimeInvariant
        {
            get { return m_ssf.IsTransitionEquationTimeInvariant; }
        }

        /// <summary>
        /// <see cref="ISsf.IsTransitionResidualTimeInvariant"/>
        /// </summary>
        public bool IsTransitionResidualTimeInvariant
        {
            get { return m_ssf.IsTransitionResidualTimeInvariant; }
        }

        /// <summary>
        /// <see cref="ISsf.IsMeasurementEquationTimeInvariant"/>
        /// Always false for linearized model.
        /// </summary>
        public bool IsMeasurementEquationTimeInvariant
        {
            get { return false; }
        }

        /// <summary>
        /// <see cref="ISsf.HasR"/>
        /// </summary>
        public bool HasR
        {
            get { return m_ssf.HasR; }
        }

        /// <summary>
        /// <see cref="ISsf.HasW"/>
        /// </summary>
        public bool HasW
        {
            get { return m_ssf.HasW; }
        }

        /// <summary>
        /// <see cref="ISsf.StateDim"/>
        /// </summary>
        public int StateDim
        {
            get { return m_ssf.StateDim; }
        }

        /// <summary>
        /// <see cref="ISsf.NonStationaryDim"/>
        /// </summary>
        public int NonStationaryDim
        {
            get { return m_ssf.NonStationaryDim; }
        }

        /// <summary>
        /// <see cref="ISsf.TransitionResCount"/>
        /// </summary>
        public int TransitionResCount
        {
            get { return m_ssf.TransitionResCount; }
        }

        /// <summary>
        /// <see cref="ISsf.TransitionResDim"/>
        /// </summary>
        public int TransitionResDim
        {
            get { return m_ssf.TransitionResDim; }
        }

        /// <summary>
        /// <see cref="ISsf.HasTransitionRes(int)"/>
        /// </summary>
        /// <param name="pos">time</param>
        /// <returns><c>true</c> if <c>pos</c> has transition residuals</returns>
        public bool HasTransitionRes(int pos)
        {
            return m_ssf.HasTransitionRes(pos);
        }

        /// <summary>
        /// <see cref="ISsf.IsValid"/>
        /// </summary>
        public bool IsValid
        {
            // Wrapped ssf must be valid and e vector must be initialized.
            get { return m_e != null && m_ssf.IsValid; }
        }

        /// <summary>
        /// <see cref="ISsf.IsDiffuse"/>
        /// </summary>
        public bool IsDiffuse
        {
            get { return m_ssf.IsDiffuse; }
        }

        /// <summary>
        /// <see cref="ISsf.TX"/>
        /// </summary>
        public void TX(int pos, RC x)
        {
            m_ssf.TX(pos, x);
        }

        /// <summary>
        /// <see cref="ISsf.TVT"/>
        /// </summary>
        public void TVT(int pos, SubMatrix vm)
        {
            m_ssf.TVT(pos, vm);
        }

        /// <summary>
        /// <see cref="ISsf.XT"/>
        /// </summary>
        public void XT(int pos, RC x)
        {
            m_ssf.XT(pos, x);
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // Goes through the copy constructor, so the clone shares both the wrapped ssf and the
            // e array with this instance.
            return new LinearizedLogSsf<S>(this);
        }

        #endregion
    }
}
