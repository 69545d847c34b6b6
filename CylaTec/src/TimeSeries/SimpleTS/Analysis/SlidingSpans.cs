using System;
using System.Collections.Generic;
using System.Linq;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Analysis
{
    /// <summary>
    /// A span manager.
    /// </summary>
    /// <typeparam name="I"><see href="ITSDataOutput.html"/>.</typeparam>
    public class SlidingSpans<I> where I : class, ITSDataOutput
    {
        private I[] m_estimation;
        private ITSDataProcessing<I> m_processing;
        private TSDomain m_domainT;
        private I m_reference;
        private int m_spanLength = 8;
        private int m_spanCount = 4;
        private int m_spanDistance = 1;
        private int m_spanMin = 2;
        /// <summary>
        /// Construct a manager with sliding spans given I/O.
        /// </summary>
        /// <param name="processing">The I/O interface.</param>
        /// <param name="domain">The domain.</param>
        public SlidingSpans(ITSDataProcessing<I> processing, TSDomain domain)
        {
            this.m_processing = processing;
            this.m_domainT = domain;
            // The reference estimate is computed once, over the full domain, when the object is
            // built.
            this.m_reference = processing.Process(m_domainT);
        }
        /// <summary>
        /// Get the reference output (<see cref="ITSDataOutput.TSOutput"/>).
        /// </summary>
        public I ReferenceInfo
        {
            get
            {
                return this.m_reference;
            }
        }
        /// <summary>
        /// Whether the manager is not empty and the number of spans is enough.
        /// </summary>
        /// <remarks>
        /// Start the processing, when not done.
        /// </remarks>
        public bool IsValid
        {
            get
            {
                if (this.m_estimation == null && !this.Process())
                {
                    return false;
                }
                return this.m_estimation.Length >= this.m_spanMin;
            }
        }
        /// <summary>
        /// Set/Get the maximum number of spans.
        /// </summary>
        public int MaxSpanCount
        {
            get
            {
                return this.m_spanCount;
            }
            set
            {
                if (value != this.m_spanCount)
                {
                    // Changing the count drops the cached spans, so the next access recomputes
                    // them.
                    this.m_estimation = null;
                }
                this.m_spanCount = value;
            }
        }
        /// <summary>
        /// Set/Get the minimum number of spans.
        /// </summary>
        /// <remarks>
        /// A value of less than 2 (<c>1</c>) throws an <see cref="DiagnosticsException"/>.
        /// </remarks>
        public int MinSpanCount
        {
            get
            {
                return this.m_spanMin;
            }
            set
            {
                if (value < 2)
                {
                    throw new DiagnosticsException("Invalid argument in sliding spans analysis ");
                }
                this.m_spanMin = value;
            }
        }
        /// <summary>
        /// Get the number of spans in the manager.
        /// </summary>
        /// <remarks>
        /// Start the processing, when not done.
        /// </remarks>
        public int SpanCount
        {
            get
            {
                if (this.m_estimation == null && !this.Process())
                {
                    return 0;
                }
                return this.m_estimation.Length;
            }
        }
        /// <summary>
        /// Set/Get the span length in years.
        /// </summary>
        public int SpanLength
        {
            get
            {
                return this.m_spanLength;
            }
            set
            {
                if (value != this.m_spanLength)
                {
                    // Changing the length drops the cached spans as well.
                    this.m_estimation = null;
                }
                this.m_spanLength = value;
            }
        }
        /// <summary>
        /// Start the process in the manager, do not reemit.
        /// </summary>
        /// <returns>Whether it processed correctly.</returns>
        /// <remarks>
        /// Only one process can happen per object. If double processed, the same result is returned, but no reprocess.
        /// </remarks>
        public bool Process()
        {
            // Don't redo it.
            if (this.m_estimation != null)
            {
                return true;
            }

            // Process.
            List<I> buffer = new List<I>();

            // Number of periods to estimate
            int np = m_domainT.Frequency * m_spanLength;
            // Position of first period
            TSPeriod first = m_domainT.LastPeriod - (np - 1);

            // Adjust to the beginning of the year
            if (first.Position != 0)
            {
                np += first.Position;
                first.Move(-first.Position);
            }

            // Spans stop at m_spanCount, or when the span would start before the domain.
            for (int i = 0;
                i < m_spanCount && first >= m_domainT.Start;
                ++i)
            {
                try
                {
                    TSDomain d = new TSDomain(first, np);
                    I est = m_processing.Process(d);

                    if (est == null)
                    {
                        // A null result or an exception ends the search. The spans already
                        // estimated are kept.
                        break;
                    }

                    buffer.Add(est);
                    // Each span starts m_spanDistance years earlier than the previous one, with
                    // the same length.
                    first.Move(-m_spanDistance * m_domainT.Frequency);
                }
                catch
                {
                    break;
                }
            }

            // With fewer than m_spanMin spans, nothing is cached, and the next access tries again.
            if (buffer.Count < m_spanMin)
            {
                return false;
            }

            m_estimation = buffer.ToArray();
            // The spans were collected latest first. Reversing puts the earliest span at index 0.
            Array.Reverse(m_estimation);

            return true;
        }
        /// <summary>
        /// Calculate statistical diagnostics for the manager.
        /// </summary>
        /// <param name="key">A string key</param>
        /// <param name="info">The statistical diagnostics desired</param>
        /// <returns>The calculated statistics.</returns>
        /// <remarks>
        /// If valid (<see cref="IsValid"/>) proceed with the calculation of the statistical
        /// diagnostics, otherwise return null.
        /// </remarks>
        public TSData Statistics(string key, DiagnosticsInfo info)
        {
            if (m_estimation == null && !Process())
            {
                return null;
            }

            if (SpanCount < MinSpanCount)
            {
                return null;
            }

            // Create the buffer
            Dictionary<TSPeriod, MaxMin> buffer = new Dictionary<TSPeriod, MaxMin>();

            // Fill the buffer
            for (int i = 0; i < m_estimation.Length; ++i)
            {
                // Spans that do not output the key are skipped. They reduce the per-period counts
                // used below.
                TSData data = m_estimation[i].TSOutput(key);

                if (data == null)
                {
                    continue;
                }

                switch (info)
                {
                    case DiagnosticsInfo.PeriodToPeriodGrowthDifference: 
                        AddPct(1, buffer, data);
                        continue;
                    case DiagnosticsInfo.AnnualGrowthDifference: 
                        // Annual comparisons use a lag of one year of periods, taken from the
                        // series frequency.
                        AddPct(data.Start.Frequency, buffer, data);
                        continue;
                    case DiagnosticsInfo.PeriodToPeriodDifference: 
                        AddDel(1, buffer, data);
                        continue;
                    case DiagnosticsInfo.AnnualDifference: 
                        AddDel(data.Start.Frequency, buffer, data);
                        continue;
                    default: 
                        AddValue(buffer, data);
                        continue;
                }
            }

            // Convert to TSData
            TSData srs = new TSData(m_domainT);
            TSPeriod start = m_domainT.Start;

            // Fill the series
            foreach (KeyValuePair<TSPeriod, MaxMin> kp in buffer)
            {
                // Only periods covered by at least m_spanMin spans get a value. The others stay
                // missing and are trimmed at the ends.
                if (kp.Value.Count >= m_spanMin)
                {
                    // A period is converted to an index relative to the full domain's start.
                    int i = kp.Key - start;
                    srs[i] = kp.Value.Value(info);
                }
            }

            return srs.CleanExtremities();
        }

        private void AddPct(int p, Dictionary<TSPeriod, MaxMin> buffer, TSData data)
        {
            TSPeriod start = data.Start;
            double[] ts = data.Values.InternalStorage();

            // The loop starts at p because each value needs the value p periods earlier in the
            // same span.
            for (int i = p; i < ts.Length; ++i)
            {
                TSPeriod cp = start + i;
                MaxMin mm;

                if (!buffer.TryGetValue(cp, out mm))
                {
                    mm = new MaxMin();
                    buffer.Add(cp, mm);
                }

                // This is the ratio to the value p periods earlier, e.g. 110 over 100 gives 1.1.
                mm.Add(ts[i] / ts[i - p]);
            }
        }
        private void AddDel(int p, Dictionary<TSPeriod, MaxMin> buffer, TSData data)
        {
            TSPeriod start = data.Start;
            double[] ts = data.Values.InternalStorage();

            for (int i = p; i < ts.Length; ++i)
            {
                TSPeriod cp = start + i;
                MaxMin mm;

                if (!buffer.TryGetValue(cp, out mm))
                {
                    mm = new MaxMin();
                    buffer.Add(cp, mm);
                }

                // This is the difference from the value p periods earlier, e.g. 110 - 100 gives
                // 10.
                mm.Add(ts[i] - ts[i - p]);
            }
        }
        private void AddValue(Dictionary<TSPeriod, MaxMin> buffer, TSData data)
        {
            TSPeriod start = data.Start;
            double[] ts = data.Values.InternalStorage();

            for (int i = 0; i < ts.Length; ++i)
            {
                MaxMin mm;
                TSPeriod cp = start + i;

                if (!buffer.TryGetValue(cp, out mm))
                {
                    mm = new MaxMin();
                    buffer.Add(cp, mm);
                }

                mm.Add(ts[i]);
            }
        }

        internal class MaxMin
        {
            internal double Max = 0;
            internal double Min = 0;
            internal int Count = 0;

            internal void Add(double val)
            {
                // The first value seeds both bounds, so the zero defaults never count as data.
                if (this.Count == 0)
                {
                    this.Max = val;
                    this.Min = val;
                }
                else
                {
                    if (val > this.Max)
                    {
                        this.Max = val;
                    }
                    if (val < this.Min)
                    {
                        this.Min = val;
                    }
                }
                this.Count += 1;
            }
            internal double Value(DiagnosticsInfo info)
            {
                if (info == DiagnosticsInfo.RelativeDifference)
                {
                    // The spread relative to the minimum, e.g. max 110 and min 100 give 0.1. Other
                    // kinds use the plain spread.
                    return (this.Max - this.Min) / this.Min;
                }
                return this.Max - this.Min;
            }
        }
        /// <summary>
        /// Get a diagnostic estimation for an index in the manager.
        /// </summary>
        /// <param name="idx">The index (<c>0..<see cref="SpanCount"/></c>).</param>
        /// <returns>An <see cref="ITSDataOutput" /> if succeeds, otherwise null (index out-of-bounds).</returns>
        /// <remarks>
        /// Start the processing, when not done.
        /// </remarks>
        public I Info(int idx)
        {
            if (this.m_estimation == null && !this.Process())
            {
                return null;
            }

            // Index 0 is the earliest span. Past the end, null is returned.
            if (this.m_estimation.Length > idx)
            {
                return this.m_estimation[idx];
            }

            return null;
        }
        /// <summary>
        /// Get the reference output serie.
        /// </summary>
        /// <param name="series">A series string in the same format as in <see cref="ITSDataOutput.TSOutput"/>.</param>
        /// <returns>A <see cref="TSData"/> if valid, otherwise null (serie not found or null reference).</returns>
        public TSData ReferenceSeries(string series)
        {
            if (this.m_reference == null)
            {
                return null;
            }

            return this.m_reference.TSOutput(series);
        }
        /// <summary>
        /// Get the I/O interface.
        /// </summary>
        public ITSDataProcessing<I> Processing
        {
            get
            {
                return this.m_processing;
            }
        }
    }
}
