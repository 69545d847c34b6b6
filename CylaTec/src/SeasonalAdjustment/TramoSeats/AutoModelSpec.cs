/*
 * Holds the numeric settings of automatic model identification plus an enabled flag, each starting
 * from a public default constant. The spec can be copied and compared by value. A converter
 * exposes it to the parameter mapping, forwarding each attributed property to the wrapped spec and
 * supplying two fixed parameters of its own.
 */
using System;

namespace CylaTec.SeasonalAdjustment.TramoSeats
{
    public class AutoModelSpec : ICloneable, IEquatable<AutoModelSpec>
    {
        public const double DEF_CANCEL = 0.1d;
        public const double DEF_PCR = 0.95d;
        public const double DEF_UB1 = 0.97d;
        public const double DEF_UB2 = 0.88d;
        public const double DEF_TSIG = 1d;
        public const double DEF_PC = 0.12d;

        private double m_cancel = DEF_CANCEL;
        private double m_ub1 = DEF_UB1;
        private double m_ub2 = DEF_UB2;
        private double m_pcr = DEF_PCR;
        private double m_pc = DEF_PC;
        private double m_tsig = DEF_TSIG;
        private bool m_enabled = true;

        public AutoModelSpec() { }

        public AutoModelSpec(bool enabled)
        {
            m_enabled = enabled;
        }

        public double Pcr
        {
            get { return m_pcr; }
            set { m_pcr = value; }
        }

        public double Ub1
        {
            get { return m_ub1; }
            set { m_ub1 = value; }
        }

        public double Ub2
        {
            get { return m_ub2; }
            set { m_ub2 = value; }
        }

        public double Cancel
        {
            get { return m_cancel; }
            set { m_cancel = value; }
        }

        public double Tsig
        {
            get { return m_tsig; }
            set { m_tsig = value; }
        }

        public double Pc
        {
            get { return m_pc; }
            set { m_pc = value; }
        }

        /// <summary>
        /// True only when the spec is enabled and all six values equal their constants under exact
        /// == on doubles, so any changed setting, or disabling, makes it false.
        /// </summary>
        public bool IsDefault
        {
            get { return m_enabled && m_cancel == DEF_CANCEL && m_pc == DEF_PC && m_pcr == DEF_PCR && m_tsig == DEF_TSIG && m_ub1 == DEF_UB1 && m_ub2 == DEF_UB2; }
        }

        public bool IsEnabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        #region ICloneable Members

        /// <summary>
        /// Copies all seven fields, so the copy compares equal to the source and later setters on
        /// one do not affect the other.
        /// </summary>
        public object Clone()
        {
            AutoModelSpec spec = new AutoModelSpec();
            spec.m_cancel = this.m_cancel;
            spec.m_pc = this.m_pc;
            spec.m_pcr = this.m_pcr;
            spec.m_tsig = this.m_tsig;
            spec.m_ub1 = this.m_ub1;
            spec.m_ub2 = this.m_ub2;
            spec.m_enabled = this.m_enabled;
            return spec;
        }

        #endregion

        #region IEquatable<AutoModelSpec> Members

        /// <summary>
        /// A null argument is treated as a disabled spec: an enabled instance is unequal to null, a
        /// disabled one equal to it.
        /// </summary>
        public bool Equals(AutoModelSpec other)
        {
            if (other == null)
                return !m_enabled;
            return m_cancel == other.m_cancel && m_enabled == other.m_enabled && m_pc == other.m_pc &&
                    m_pcr == other.m_pcr && m_tsig == other.m_tsig && m_ub1 == other.m_ub1 && m_ub2 == other.m_ub2;
        }

        /// <summary>
        /// l == r compares references, so two nulls or the same instance are equal; when only l is
        /// null the test is handed to r, which reports equality exactly when r is disabled.
        /// </summary>
        public static bool Equals(AutoModelSpec l, AutoModelSpec r)
        {
            if (l == r)
                return true;
            if (l != null)
                return l.Equals(r);
            return r.Equals(l);
        }

        #endregion
    }

    /// <summary>
    /// Binds an AutoModelSpec to the load, save and build logic of the generic converter.
    /// </summary>
    internal class AutoModelSpecConverter : SpecConverter<AutoModelSpec>
    {
        internal AutoModelSpecConverter(AutoModelSpec spec)
            : base(spec)
        {
        }

        /// <summary>
        /// Idif and Inic always report 3 and discard whatever is written, so these parameters never
        /// vary with the spec.
        /// </summary>
        [TramoSeatsAttribute(C2Net.IParam.IDIF, 0)]
        public int Idif
        {
            get { return 3; }
            set { /* ignore */ }
        }

        [TramoSeatsAttribute(C2Net.IParam.INIC, 0)]
        public int Inic
        {
            get { return 3; }
            set { /* ignore */ }
        }

        /// <summary>
        /// Each remaining property reads and writes the wrapped spec directly, and its attribute
        /// pairs a parameter identifier with the spec's default constant.
        /// </summary>
        [TramoSeatsAttribute(C2Net.DParam.PCR, AutoModelSpec.DEF_PCR)]
        public double Pcr
        {
            get { return Core.Pcr; }
            set { Core.Pcr = value; }
        }

        [TramoSeatsAttribute(C2Net.DParam.UB1, AutoModelSpec.DEF_UB1)]
        public double Ub1
        {
            get { return Core.Ub1; }
            set { Core.Ub1 = value; }
        }

        [TramoSeatsAttribute(C2Net.DParam.UB2, AutoModelSpec.DEF_UB2)]
        public double Ub2
        {
            get { return Core.Ub2; }
            set { Core.Ub2 = value; }
        }

        [TramoSeatsAttribute(C2Net.DParam.CANCEL,AutoModelSpec.DEF_CANCEL)]
        public double Cancel
        {
            get { return Core.Cancel; }
            set { Core.Cancel = value; }
        }

        [TramoSeatsAttribute(C2Net.DParam.TSIG, AutoModelSpec.DEF_TSIG)]
        public double Tsig
        {
            get { return Core.Tsig; }
            set { Core.Tsig = value; }
        }

        [TramoSeatsAttribute(C2Net.DParam.PC, AutoModelSpec.DEF_PC)]
        public double Pc
        {
            get { return Core.Pc; }
            set { Core.Pc = value; }
        }
    }
}
