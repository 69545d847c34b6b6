/*
 * Specifies stock-type trading-day variables through an integer W, an optional change of regime
 * and a flag that asks for a trading-day test after the stock variable is added. Clone copies the
 * value fields and deep-copies the regime spec. Equality compares all three members, with
 * null-tolerant comparison for the regime.
 */
using System;

namespace CylaTec.SeasonalAdjustment.LORSAVAN
{
    [Serializable]
    public class TDStockVariablesSpec : ICloneable, System.IEquatable<TDStockVariablesSpec>
    {
        private ChangeOfRegimeSpec m_changeofregime;
        private int m_w;
        private bool m_test;

        public TDStockVariablesSpec()
        {
         
        }
        
        public int W
        {
            get { return m_w; }
            set { m_w = value; }
        }

        public ChangeOfRegimeSpec ChangeOfRegime
        {
            get { return m_changeofregime; }
            set { m_changeofregime = value; }
        }

        /// <summary>
        /// true if TD should be tested after stock variable was added.
        /// </summary>
        public bool AICTest
        {
            get { return m_test; }
            set { m_test = value; }
        }


        /// <summary>
        /// W and the flag are copied directly; the regime spec is cloned so later edits to it do
        /// not reach the copy.
        /// </summary>
        public object Clone()
        {
            TDStockVariablesSpec spec = new TDStockVariablesSpec();
            spec.m_w = m_w;
            spec.m_test = m_test;
            if (m_changeofregime != null)
                spec.m_changeofregime = (ChangeOfRegimeSpec)m_changeofregime.Clone();
            return spec;
        }

        public bool Equals(TDStockVariablesSpec other)
        {
            if (other == null) return false;
            return ChangeOfRegimeSpec.Equals(m_changeofregime, other.m_changeofregime)
            && m_test == other.m_test
            && m_w == other.m_w;
        }

        /// <summary>
        /// Two nulls or the same instance are equal; a single null is unequal because the other
        /// side's instance Equals rejects null.
        /// </summary>
        public static bool Equals(TDStockVariablesSpec l, TDStockVariablesSpec r)
        {
            if (object.ReferenceEquals(l,r)) return true;
            return (l == null?r.Equals(l):l.Equals(r));
        }
    }
}
