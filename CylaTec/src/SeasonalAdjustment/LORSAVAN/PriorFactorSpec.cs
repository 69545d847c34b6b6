/*
 * Describes a prior adjustment factor: the name of a data variable, the operation type to apply it
 * with (ratio by default) and an operation mode. The spec can be copied through Clone and compared
 * field by field through the instance and static Equals methods. It counts as empty while no
 * variable name is set.
 */
using System;
using CylaTec.Eco;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.SeasonalAdjustment.LORSAVAN
{
    public class PriorFactorSpec : ICloneable, System.IEquatable<PriorFactorSpec>
    {
        private OperationMode m_mode;
        /// <summary>
        /// Defaults to Ratio when the parameterless constructor is used; m_mode keeps the enum's
        /// default value.
        /// </summary>
        private OperationType m_op = OperationType.Ratio;
        private string m_var;

        public PriorFactorSpec()
        {
            
        }

        public PriorFactorSpec(string var, OperationType mode)
        {
            m_var = var;
            m_op = mode;
        }

        public string Data
        {
            get { return m_var; }
            set { m_var = value; }
        }
        public OperationType Type
        {
            get { return m_op; }
            set { m_op = value; }
        }
        
        public OperationMode Mode
        {
            get { return m_mode; }
            set { m_mode = value; }
        }

        /// <summary>
        /// Only a null name counts as empty; an empty string does not.
        /// </summary>
        public bool IsEmpty
        {
            get { return m_var == null; }
        }

        /// <summary>
        /// All three fields are value types or strings, so a member-wise copy is enough.
        /// </summary>
        public object Clone()
        {
            PriorFactorSpec spec = new PriorFactorSpec();
            spec.m_op = m_op;
            spec.m_mode = m_mode;
            spec.m_var = m_var;
            return spec;
        }

        public bool Equals(PriorFactorSpec other)
        {
            if (other == null)
                return false;
            return m_op == other.m_op
            && m_mode == other.m_mode
            && string.Equals(m_var, other.m_var);
        }

        /// <summary>
        /// Null-tolerant comparison: two nulls (or the same reference) are equal, and a single null
        /// compares unequal through the other side's instance Equals.
        /// </summary>
        public static bool Equals(PriorFactorSpec l, PriorFactorSpec r)
        {
            if (object.ReferenceEquals(l, r))
                return true;
            return (l == null ? r.Equals(l) : l.Equals(r));
        }

    }
}
