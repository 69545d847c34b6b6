/*
 * Specifies sine/cosine regression variables as a set of frequencies with an optional change of
 * regime. Clone makes a deep copy of both members. Equality treats a null frequency array like an
 * empty one and ignores the order of the frequencies.
 */
using System;
using System.Linq;

namespace CylaTec.SeasonalAdjustment.LORSAVAN
{
    [Serializable]
    public class SinCosVariablesSpec : ICloneable, System.IEquatable<SinCosVariablesSpec>
    {
        private ChangeOfRegimeSpec m_changeofregime;
        /// <summary>
        /// May be null; equality treats null the same as an empty array.
        /// </summary>
        private int[] m_freqs;

        public SinCosVariablesSpec()
        {

        }

        public ChangeOfRegimeSpec ChangeOfRegime
        {
            get { return m_changeofregime; }
            set { m_changeofregime = value; }
        }

        public int[] Frequencies
        {
            get { return m_freqs; }
            set { m_freqs = value; }
        }

        /// <summary>
        /// The array and the regime spec are copied, so the clone shares no mutable state with the
        /// source.
        /// </summary>
        public object Clone()
        {
            SinCosVariablesSpec spec = new SinCosVariablesSpec();
            if (m_freqs != null)
                spec.m_freqs = (int[])m_freqs.Clone();
            if (m_changeofregime != null)
                spec.m_changeofregime = (ChangeOfRegimeSpec)m_changeofregime.Clone();
            return spec;
        }

        public bool Equals(SinCosVariablesSpec other)
        {
            if (other == null)
                return false;
            return Equals(m_freqs, other.m_freqs)
            && ChangeOfRegimeSpec.Equals(m_changeofregime, other.m_changeofregime);
        }

        /// <summary>
        /// Same-length arrays are equal when every element of l occurs in r, so {3,1} equals {1,3}.
        /// l == r is reference equality and covers both arrays being null.
        /// </summary>
        private static bool Equals(int[] l, int[] r)
        {
            if (l == r)
                return true;
            if (l == null)
                return r.Length == 0;
            if (r == null)
                return l.Length == 0;
            if (l.Length != r.Length)
                return false;
            for (int i = 0; i < l.Length; i++)
            {
                if (!r.Contains(l[i]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Two nulls or the same reference are equal; a lone null is unequal because instance
        /// Equals rejects null.
        /// </summary>
        public static bool Equals(SinCosVariablesSpec l, SinCosVariablesSpec r)
        {
            if (object.ReferenceEquals(l, r))
                return true;
            return (l == null ? r.Equals(l) : l.Equals(r));
        }
    }
}
