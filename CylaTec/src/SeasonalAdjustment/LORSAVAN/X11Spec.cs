/*
 * Holds the X-11 decomposition settings: decomposition mode, seasonal filters, lower and upper
 * sigma limits, trend moving-average length, calendar sigma choice and vector, the 7-term flag and
 * forecast use. IsDefault tests the fields against their initial values. Equals compares every
 * field, and its seasonal-filter comparison lets a one-element array match any array filled with
 * that same filter.
 */
using System;
using System.Linq;

namespace CylaTec.SeasonalAdjustment.LORSAVAN {
	[Serializable]
    public class X11Spec : ICloneable, IEquatable<X11Spec> {
        public const double DEF_LSIGMA = 1.5;
        public const double DEF_USIGMA = 2.5;

        public X11Spec() { }
        /// <summary>
        /// The seasonal filter array is cloned, so changing the copy's elements leaves the source's
        /// filters unchanged.
        /// </summary>
        public X11Spec(X11Spec spec) {
            m_lsigma = spec.m_lsigma;
            m_mode = spec.m_mode;
            if (spec.m_sfilter != null)
                m_sfilter = (SeasonalFilter[])spec.m_sfilter.Clone();
            m_trendma = spec.m_trendma;
            m_usigma = spec.m_usigma;
            m_ksdev = spec.m_ksdev;
            if (spec.m_csigvc != null)
                m_csigvc = spec.m_csigvc;
            m_true7hn = spec.m_true7hn;
            m_useForecast = spec.m_useForecast;
        }

        //
        // Definition properties
        //
        public bool IsDefault {
            // Every filter must be Msr, and a null filter array also passes. SigmaVec is not
            // examined.
            get {
                if (!m_useForecast) return false;
                if (m_mode != DecompositionMode.Multiplicative) return false;
                if (m_sfilter != null) {
                    for (int i = 0; i < m_sfilter.Length; ++i) {
                        if (m_sfilter[i] != SeasonalFilter.Msr)
                            return false;
                    }
                }
                if (m_trendma != 0) return false;
                if (m_lsigma != DEF_LSIGMA) return false;
                if (m_usigma != DEF_USIGMA) return false;
                if (m_ksdev != CalendarSigma.None) return false;
                if (m_true7hn) return false;
                return true;
            }
        }

        //
        //  X11 Spec properties
        //
        public DecompositionMode Mode { get { return m_mode; } set { m_mode = value; } }

        public SeasonalFilter[] SeasonalMA { get { return m_sfilter; } set { m_sfilter = value; } }

        public double LSigma { get { return m_lsigma; } set { m_lsigma = value; } }

        public double USigma { get { return m_usigma; } set { m_usigma = value; } }

        public int TrendMA { get { return m_trendma; } set { m_trendma = value; } }

        public CalendarSigma CalendarSigma { get { return m_ksdev; } set { m_ksdev = value; } }

        public bool[] SigmaVec { get { return m_csigvc; } set { m_csigvc = value; } }

        public bool True7Term { get { return m_true7hn; } set { m_true7hn = value; } }

        public bool UseForecast { get { return m_useForecast; } set { m_useForecast = value; } }

        public Object Clone() {
            return new X11Spec(this);
        }

        public bool Equals(X11Spec other) {
            // Returns false for a null other.
            if (other == null) return false;

            return m_useForecast == other.m_useForecast
                && m_lsigma == other.m_lsigma
                && m_mode == other.m_mode
                && m_trendma == other.m_trendma
                && m_usigma == other.m_usigma
                && m_ksdev == other.m_ksdev
                && m_true7hn == other.m_true7hn
                && Utilities.Utilities.LEquals(m_csigvc, other.m_csigvc)
                && Equals(m_sfilter, other.m_sfilter);
        }


        /// <summary>
        /// Reference-equal arguments, including two nulls, give true; otherwise the non-null side's
        /// Equals decides.
        /// </summary>
        public static bool Equals(X11Spec l, X11Spec r) {
            if (l == r) return true;
            if (l != null)
                return l.Equals(r);
            return r.Equals(l);
        }

        /// <summary>
        /// Worked cases: {Msr} vs {Msr, Msr, Msr} is true because one filter is applied to all
        /// periods. {Msr} vs {} is false, null vs {} is true and null vs {Msr} is false. Two
        /// one-element arrays go through the first branch and compare their single entries.
        /// </summary>
        private static bool Equals(SeasonalFilter[] l, SeasonalFilter[] r) {
            if (l == r) return true;
            if (l == null) return r.Length == 0;
            if (r == null) return l.Length == 0;

            if (l.Length == 1) {
                if (r.Length == 0) return false;
                for (int i = 0; i < r.Length; ++i) {
                    if (r[i] != l[0]) return false;
                }
                return true;
            }

            if (r.Length == 1) {
                if (l.Length == 0) return false;
                for (int i = 0; i < l.Length; ++i) {
                    if (l[i] != r[0]) return false;
                }
                return true;
            }

            // For equal lengths the filters are compared position by position.
            if (r.Length != l.Length) return false;
            for (int i = 0; i < l.Length; ++i) {
                if (r[i] != l[i]) return false;
            }
            return true;
        }

        /// <summary>
        /// A single Msr entry; by the comparison above it equals an array of Msr of any nonzero
        /// length.
        /// </summary>
        private SeasonalFilter[] m_sfilter = new SeasonalFilter[] { SeasonalFilter.Msr };

        private double m_lsigma = DEF_LSIGMA;
        private double m_usigma = DEF_USIGMA;

        private DecompositionMode m_mode;
        private int m_trendma = 0;
        private CalendarSigma m_ksdev = CalendarSigma.None;
        private bool[] m_csigvc;
        private bool m_true7hn;
        private bool m_useForecast = true;
    }
}
