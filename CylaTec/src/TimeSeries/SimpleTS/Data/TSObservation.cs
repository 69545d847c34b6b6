using System;
using System.Text;
using log4net;

using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Data {
    /// <summary>
    /// The TSObservation determines what a TS data type consists of.
    /// </summary>
    [Serializable()]
    public struct TSObservation : IEquatable<TSObservation> {
        /// <summary>
        /// Initializes a new instance of the <see cref="TSObservation"/> struct.
        /// </summary>
        /// <param name="p">The period for the given observation.</param>
        /// <param name="v">The observation value.</param>
        public TSObservation(TSPeriod p, double v) {
            m_p = p;
            m_val = v;
        }

        /// <summary>
        /// Gets the TSPeriod for the given observation.
        /// </summary>
        /// <value>The TSPeriod object.</value>
        public TSPeriod Period {
            get { return m_p; }
        }

        /// <summary>
        /// Gets the TSObservation object's value.
        /// </summary>
        /// <value>The value.</value>
        public double Value {
            get { return m_val; }
        }

        public bool Equals(TSObservation other) {
            // Values are compared with double.Equals, so an observation holding NaN equals a copy
            // of itself.
            return m_p.Equals(other.m_p) && m_val.Equals(other.m_val);
        }

        public override bool Equals(object obj) {
            // Only a boxed TSObservation can match; null or any other type gives false.
            return (obj is TSObservation) && Equals((TSObservation)obj);
        }

        public override int GetHashCode() {
            // Both parts that Equals compares feed the hash, so equal observations hash alike. The
            // sum wraps silently on overflow in the default unchecked context.
            return m_p.GetHashCode() + m_val.GetHashCode();
        }

        public static bool operator ==(TSObservation lobs, TSObservation robs) {
            return lobs.Equals(robs);
        }

        public static bool operator !=(TSObservation lobs, TSObservation robs) {
            return !lobs.Equals(robs);
        }

        /// <summary>
        /// Converts the TSObservation object to its string representation.
        /// </summary>
        /// <returns>String representation of the observation</returns>
        public override string ToString() {
            StringBuilder sb = new StringBuilder(64);
            sb.Append(this.m_p.ToString());
            sb.Append(": ");
            // The value is formatted with the current culture, so a value of 1.5 may print as
            // "1,5".
            sb.Append(m_val);
            return sb.ToString();
        }


        TSPeriod m_p;
        double m_val;
    }
}
