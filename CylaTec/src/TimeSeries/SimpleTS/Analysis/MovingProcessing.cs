/*
 * Runs a processing on a reference domain, then on sliding windows, caching each output by domain
 * so a domain is processed only once. The constructor processes the reference domain immediately.
 * By default, windows start at the reference start, span 8 years of periods and advance one year
 * at a time. MovingInfo collects one value per window under a key, with NaN where a window
 * produced no output.
 */
using System.Collections.Generic;

#region using CylaTec namespaces
using CylaTec.TimeSeries.SimpleTS.Data;
#endregion

namespace CylaTec.TimeSeries.SimpleTS.Analysis
{
    #region class MovingProcessing
    /// <summary>
    /// Applies a processing on successive windows of a reference domain and keeps
    /// the results of each window in a cache.
    /// </summary>
    public class MovingProcessing
    {
        #region Constructor
        public MovingProcessing(ITSDataProcessing<ITSDataOutput> processing, TSDomain domain)
        {
            m_processing = processing;
            m_domainT = domain;
            // The reference domain is processed eagerly here, so a failure shows up at
            // construction.
            m_cache.Add(m_domainT, processing.Process(m_domainT));
            m_start = m_domainT.Start;
            m_increment = m_domainT.Frequency;
            // For monthly data, frequency 12 gives windows of 96 periods advancing by 12.
            m_length = m_increment * g_nyears;
        }
        #endregion

        #region Methods (public)
        /// <summary>
        /// Returns the output of the processing on the given domain (cached).
        /// </summary>
        public ITSDataOutput TSInfo(TSDomain domain)
        {
            ITSDataOutput info;
            if (!m_cache.TryGetValue(domain, out info))
            {
                // A miss processes the domain and stores the result, even a null one, so that
                // domain is not processed again.
                info = m_processing.Process(domain);
                m_cache.Add(domain, info);
            }
            return info;
        }

        public double[] MovingInfo(string key)
        {
            return MovingInfo(key, m_start, m_length, m_increment);
        }

        public double[] MovingInfo(string key, TSPeriod start, int length, int increment)
        {
            List<double> values = new List<double>();

            // A window is used while its end does not pass the reference end. For example, a
            // 120-period monthly reference with length 96 and increment 12 yields windows at
            // offsets 0, 12 and 24, which is 3 values.
            for (TSDomain d = new TSDomain(start, length); d.End <= m_domainT.End; d += increment)
            {
                ITSDataOutput info = TSInfo(d);
                // NaN keeps one entry per window, so positions stay aligned with window offsets.
                if (info != null)
                    values.Add(info.Output(key));
                else
                    values.Add(double.NaN);
            }

            return values.ToArray();
        }

        public TSData ReferenceSeries(string series)
        {
            ITSDataOutput info = TSInfo(m_domainT);
            return info.TSOutput(series);
        }
        #endregion

        #region Properties (public)
        public ITSDataOutput ReferenceInfo
        {
            get { return TSInfo(m_domainT); }
        }

        public TSDomain ReferenceDomain
        {
            get { return m_domainT; }
        }

        public ITSDataProcessing<ITSDataOutput> Processing
        {
            get { return m_processing; }
        }

        public TSPeriod Start
        {
            get { return m_start; }
            // Changing Start, WindowLength or WindowIncrement only affects later calls to the
            // one-argument MovingInfo. Cached outputs are kept.
            set { m_start = value; }
        }

        public int WindowLength
        {
            get { return m_length; }
            set { m_length = value; }
        }

        public int WindowIncrement
        {
            get { return m_increment; }
            set { m_increment = value; }
        }
        #endregion

        #region Members (private)
        /// <summary>
        /// Default number of years in a window.
        /// </summary>
        private const int g_nyears = 8;
        private int m_increment;
        private int m_length;
        private TSPeriod m_start;
        private ITSDataProcessing<ITSDataOutput> m_processing;
        private TSDomain m_domainT;
        private Dictionary<TSDomain, ITSDataOutput> m_cache = new Dictionary<TSDomain, ITSDataOutput>();
        #endregion
    }
    #endregion
}
