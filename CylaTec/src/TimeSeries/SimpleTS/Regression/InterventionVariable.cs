/*
 * Builds an intervention regressor from sequences of days. Each sequence marks with ones the
 * periods it covers, the marked series goes through the regular filter and then, for sub-annual
 * data, the seasonal filter with a lag equal to the frequency, and the result is copied into the
 * requested window. The nested Sequence pairs stay in insertion order, which Equals and
 * Description both follow. Delta and DeltaS also decide the component and whether the variable can
 * be nonzero on a domain.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CylaTec.Data;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    /// <summary>
    /// Intervention variable: sequences of ones (the periods that contain days of the sequences),
    /// filtered by 1/(1-Delta*B) and by 1/(1-DeltaS*B^s), where s is the frequency.
    /// </summary>
    public class InterventionVariable : AbstractSingleTSVariable, ITSRegVariable, IEquatable<InterventionVariable>
    {
        /// <summary>
        /// A sequence of days [Start, End].
        /// </summary>
        public class Sequence
        {
            public readonly Day Start;
            public readonly Day End;

            public Sequence(Day start, Day end)
            {
                Start = start;
                End = end;
            }

            public override bool Equals(object obj)
            {
                Sequence seq = obj as Sequence;
                return seq != null && seq.Start == Start && seq.End == End;
            }

            /// <summary>
            /// Matches Equals: two sequences with the same Start and End give the same sum.
            /// </summary>
            public override int GetHashCode()
            {
                return Start.GetHashCode() + End.GetHashCode();
            }
        }

        private List<Sequence> m_seqs = new List<Sequence>();
        private double m_delta, m_deltas;

        public InterventionVariable()
        {
        }

        /// <summary>
        /// Copies the list, so Add or Clear on the copy leave the original unchanged; the Sequence
        /// items are shared, but their fields are readonly.
        /// </summary>
        public InterventionVariable(InterventionVariable var)
        {
            m_seqs.AddRange(var.m_seqs);
            m_delta = var.m_delta;
            m_deltas = var.m_deltas;
        }

        #region Properties

        /// <summary>
        /// Parameter of the regular filter 1/(1-Delta*B).
        /// </summary>
        public double Delta
        {
            get { return m_delta; }
            set { m_delta = value; }
        }

        /// <summary>
        /// Parameter of the seasonal filter 1/(1-DeltaS*B^s).
        /// </summary>
        public double DeltaS
        {
            get { return m_deltas; }
            set { m_deltas = value; }
        }

        public int Count
        {
            get { return m_seqs.Count; }
        }

        public Sequence this[int idx]
        {
            get { return m_seqs[idx]; }
        }

        public void Add(Day start, Day end)
        {
            m_seqs.Add(new Sequence(start, end));
        }

        public void Clear()
        {
            m_seqs.Clear();
        }

        #endregion

        #region AbstractSingleTSVariable

        public override void Data(TSPeriod start, RC data)
        {
            data.Set(0);
            if (m_seqs.Count == 0)
                return;
            int freq = start.Frequency;
            // The filters start at the first sequence, which may lie before start.
            int first = 0;
            // first is the lowest offset of a sequence start from start, and it is never positive;
            // e.g. monthly data from 2000M1 with a sequence from 1999M10 gives first = -3.
            foreach (Sequence seq in m_seqs)
            {
                int p0 = new TSPeriod(freq, seq.Start.ToDateTime()) - start;
                if (p0 < first)
                    first = p0;
            }
            // The buffer reaches back to the earliest sequence so that ones before start still
            // feed the filters; in the example, 12 periods give n = 15, with buffer[0] being
            // 1999M10. n is zero only when data is empty and no sequence starts before start.
            int n = data.Length - first;
            if (n <= 0)
                return;
            RC buffer = new RC(n);
            foreach (Sequence seq in m_seqs)
            {
                // Offsets are relative to buffer[0], so p0 is never negative here. A sequence that
                // ends before start still fills the buffer and reaches data only through the
                // filters.
                int p0 = new TSPeriod(freq, seq.Start.ToDateTime()) - start - first;
                int p1 = new TSPeriod(freq, seq.End.ToDateTime()) - start - first;
                for (int i = Math.Max(0, p0); i <= p1 && i < n; ++i)
                    buffer[i] = 1;
            }
            // The regular filter runs before the seasonal one. A zero parameter skips its filter,
            // and the seasonal filter is also skipped for annual data.
            if (m_delta != 0)
                buffer.Cumul(m_delta);
            if (m_deltas != 0 && freq > 1)
                buffer.Cumul(m_deltas, freq);
            // Shifting by -first drops the lead-in periods: in the example, data[0] reads
            // buffer[3].
            for (int i = 0; i < data.Length; ++i)
                data[i] = buffer[i - first];
        }

        public override string Description
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("iv:");
                for (int i = 0; i < m_seqs.Count; ++i)
                {
                    if (i > 0)
                        sb.Append(';');
                    // Gives e.g. "iv:start-end;start-end d=0.5", with the days in Day's own text
                    // form; each filter parameter is shown only when it is nonzero.
                    sb.Append(m_seqs[i].Start).Append('-').Append(m_seqs[i].End);
                }
                if (m_delta != 0)
                    sb.Append(" d=").Append(m_delta);
                if (m_deltas != 0)
                    sb.Append(" ds=").Append(m_deltas);
                return sb.ToString();
            }
        }

        /// <summary>
        /// True when the variable is not zero on the domain: without filter, when a sequence meets
        /// the domain; with a filter, when a sequence starts before the end of the domain.
        /// </summary>
        public override bool IsSignificant(TSDomain domain)
        {
            if (domain.Length == 0)
                return false;
            Day dlast = domain.LastPeriod.LastDay;
            Day dfirst = domain.Start.FirstDay;
            foreach (Sequence seq in m_seqs)
            {
                // A sequence starting after the last day of the domain is skipped. Any other
                // sequence counts when a filter is active; without a filter it must end on or
                // after the first day.
                if (seq.Start > dlast)
                    continue;
                if (m_delta != 0 || m_deltas != 0 || seq.End >= dfirst)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Seasonal with a seasonal filter, trend when the regular filter cumulates fully,
        /// irregular otherwise.
        /// </summary>
        public override ComponentType Component
        {
            get
            {
                // DeltaS takes precedence: a variable with a nonzero DeltaS and Delta = 1 is
                // seasonal.
                if (m_deltas != 0)
                    return ComponentType.Seasonal;
                if (m_delta == 1)
                    return ComponentType.Trend;
                return ComponentType.Irregular;
            }
        }

        public override object Clone()
        {
            return new InterventionVariable(this);
        }

        public override bool Equals(AbstractSingleTSVariable other)
        {
            return Equals(other as InterventionVariable);
        }

        public bool Equals(InterventionVariable var)
        {
            // Sequences are compared position by position, so the same sequences added in a
            // different order make the variables unequal.
            if (var == null || var.m_delta != m_delta || var.m_deltas != m_deltas || var.m_seqs.Count != m_seqs.Count)
                return false;
            for (int i = 0; i < m_seqs.Count; ++i)
                if (!m_seqs[i].Equals(var.m_seqs[i]))
                    return false;
            return true;
        }

        #endregion
    }
}
