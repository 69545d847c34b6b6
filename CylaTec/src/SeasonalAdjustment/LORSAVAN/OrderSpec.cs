using System;
using System.Linq;

namespace CylaTec.SeasonalAdjustment.LORSAVAN {
    /// <summary>
    /// Serializable class representing the ARIMA orders of a X12
    /// ARIMA specification.
    /// </summary>
    [Serializable]
    public class OrderSpec : ICloneable, IEquatable<OrderSpec> {
        /// <summary>
        /// Defines the regular order of an ARIMA specification.
        /// </summary>
        public int Regular;
        /// <summary>
        /// Defines the seasonal order of an ARIMA specification.
        /// </summary>
        public int Seasonal;
        /// <summary>
        /// Defines the type of ARIMA specification.  If <c>Auto</c>,
        /// the ARIMA orders must be defined for each regular and
        /// seasonal AR and MA components and be in the form
        /// <list type="unordered">
        /// <item>p1, p2, ..., pn, bp1, bp2, ..., bpn</item>
        /// <item>n[s], p1, p2, ..., pn, bp1, bp2, ..., bpn</item>
        /// <item>p1, p2, ..., pn, q1, q2, ..., qn, bp1, bp2, ..., bpn, bq1, bq2, ..., bqn</item>
        /// <item>n[s], p1, p2, ..., pn, q1, q2, ..., qn, bp1, bp2, ..., bpn, bq1, bq2, ..., bqn</item>
        /// </list>
        /// </summary>
        public OrderType Type;

        /// <summary>
        /// Creates a new specification.
        /// </summary>
        public OrderSpec() { }
        /// <summary>
        /// Create a new specification by cloning another.
        /// </summary>
        /// <returns>New instance cloned from existing one.</returns>
        public object Clone() {
            // A field-by-field copy; all fields are value types, so the clone shares nothing with
            // this instance.
            OrderSpec o = new OrderSpec();
            o.Type = Type;
            o.Regular = Regular;
            o.Seasonal = Seasonal;
            return o;
        }

        /// <summary>
        /// Tests if two ARIMA specification are equal.
        /// </summary>
        /// <param name="other">Instance to compare this instance to.</param>
        /// <returns><c>true</c> if equal, <c>false</c> otherwise.</returns>
        public bool Equals(OrderSpec other) {
            // A null argument compares as not equal.
            return other != null && Regular == other.Regular && Seasonal == other.Seasonal && Type == other.Type;
        }
        /// <summary>
        /// Static function determining if two instances of <see cref="OrderSpec"/>
        /// are the same or not.
        /// </summary>
        /// <param name="l">Left value.</param>
        /// <param name="r">Right value.</param>
        /// <returns><c>true</c> if equal, <c>false</c> otherwise.</returns>
        public static bool Equals( OrderSpec l, OrderSpec r ) {
            // Reference equality covers the case where both sides are null.
            if( l == r )
                return true;
            // This point is reached only when l and r differ, so if l is null then r is not, and
            // r.Equals(null) returns false.
            return l != null ? l.Equals( r ) : r.Equals( l );
        }
    }
}
