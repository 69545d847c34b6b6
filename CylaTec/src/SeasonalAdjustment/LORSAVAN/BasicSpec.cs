/*
 * Holds the span selection and the preprocessing flag of a basic specification, with a copy
 * constructor, value equality and cloning.
 */
using System;
using CylaTec.TimeSeries;
namespace CylaTec.SeasonalAdjustment.LORSAVAN
{
    public class BasicSpec:IEquatable<BasicSpec>, ICloneable
    {
        public BasicSpec() {
            m_span = new TSPeriodSelector();
        }
        public BasicSpec(BasicSpec spec)
        {
            // Builds a new selector from the source's selector, so the copy is not tied to the
            // source's instance.
            m_span = new TSPeriodSelector(spec.m_span);
            m_preprocess = spec.m_preprocess;
        }

        #region Properties
        public TSPeriodSelector Span
        {
            get { return m_span; }
            // Assigning null does not store null; it resets the existing selector to select all
            // periods, so any other holder of that instance sees the change.
            set { if (value == null) m_span.All(); else m_span = value; }
        }

        public bool UsePreprocessing
        {
            get { return m_preprocess; }
            set { m_preprocess = value; }
        }

        /// <summary>
        /// True only for the constructor state: a span of all periods with preprocessing on.
        /// </summary>
        public bool IsDefault {
            get
            {
                if (m_span.Type != TSPeriodSelectionType.All)
                    return false;
                return m_preprocess;
            }
        }
        #endregion 

        #region Fields
        private TSPeriodSelector m_span;
        private bool m_preprocess=true;
        #endregion

        #region IEquatable<BasicSpec> Members

        /// <summary>
        /// Compares the span through TSPeriodSelector.Equals together with the flag; a null
        /// argument throws.
        /// </summary>
        public bool Equals(BasicSpec other)
        {
            return
                TSPeriodSelector.Equals(m_span, other.m_span) &&
                m_preprocess == other.m_preprocess;
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            return new BasicSpec(this);
        }

        #endregion
    }
}
