/*
 * Holds one optional change-of-regime setting; Clone deep-copies it and Equals defers to
 * ChangeOfRegimeSpec.Equals.
 */
using System;
namespace CylaTec.SeasonalAdjustment.LORSAVAN {
    [Serializable]
    public class SeasonalVariablesSpec : ICloneable, IEquatable<SeasonalVariablesSpec> {
        private ChangeOfRegimeSpec m_changeofregime;

        public SeasonalVariablesSpec() {
        }

        public ChangeOfRegimeSpec ChangeOfRegime {
            get { return m_changeofregime; }
            set { m_changeofregime = value; }
        }

        #region ICloneable Members
        public object Clone() {
            SeasonalVariablesSpec spec = new SeasonalVariablesSpec();
            // A null setting stays null in the copy, and a set one is cloned, so the copy never
            // shares it with the original.
            if (m_changeofregime != null)
                spec.m_changeofregime = (ChangeOfRegimeSpec)m_changeofregime.Clone();
            return spec;
        }
        #endregion

        #region IEquatable<SeasonalVariablesSpec> Members
        public bool Equals(SeasonalVariablesSpec other) {
            if (other == null)
                return false;
            return ChangeOfRegimeSpec.Equals(m_changeofregime, other.m_changeofregime);
        }
        public static bool Equals(SeasonalVariablesSpec l, SeasonalVariablesSpec r) {
            if (Object.ReferenceEquals(l, r)) return true;
            if (l != null) return l.Equals(r);
            // Reached only when l is null and r is not, so this returns false.
            return r.Equals(l);
        }
        #endregion
    }
}
