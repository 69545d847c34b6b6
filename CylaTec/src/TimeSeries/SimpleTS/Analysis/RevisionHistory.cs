namespace CylaTec.TimeSeries.SimpleTS.Analysis {
    using System;
    using System.Collections.Generic;
    using CylaTec.TimeSeries.SimpleTS;
    using CylaTec.TimeSeries.SimpleTS.Data;

    /// <summary>
    /// Provides functionality to analyze a revision history of a time series variables.
    /// </summary>
    public class RevisionHistory
    {
        /// <summary>
        /// The processing runs once per domain; every result is kept in m_cache for the object's
        /// lifetime.
        /// </summary>
        private ITSDataProcessing<ITSDataOutput> m_processing;
        private TSDomain m_domainT;
        private Dictionary<TSDomain, ITSDataOutput> m_cache = new Dictionary<TSDomain, ITSDataOutput>();

        /// <summary>
        /// Creates an instance of revision history.
        /// </summary>
        /// <param name="processing">the mechanism that series to compare.</param>
        /// <param name="domain">the reference domain for revision history to analyse.</param>
        public RevisionHistory(ITSDataProcessing<ITSDataOutput> processing, TSDomain domain) {
            m_processing = processing;
            m_domainT = domain;
            // The reference domain is processed right away, so ReferenceInfo and the Final
            // comparisons never reprocess it.
            m_cache.Add(m_domainT, processing.Process(m_domainT));
        }
         /// <summary>
        /// Returns one revision of output corresponding to a given domain.
        /// </summary>
        /// <param name="domain"></param>
        /// <returns></returns>
        public ITSDataOutput TSInfo(TSDomain domain) {
            ITSDataOutput info;
            if (!m_cache.TryGetValue(domain, out info))
            {
                info = m_processing.Process(domain);
                m_cache.Add(domain, info);
            }
            return info;
        }

        /// <summary>
        /// Returns revisions of a time series variable completely covering a period [beg, end];
        /// </summary>
        /// <param name="item">the series name to select</param>
        /// <param name="beg">the start date of the period</param>
        /// <param name="end">the end date of the period</param>
        /// <returns></returns>
        public IList<TSData> Select(String item, DateTime beg, DateTime end) {
            List<TSData> series = new List<TSData>();
            TSPeriod start = m_domainT.Start;
            TSPeriod periodBeg = new TSPeriod(start.Frequency, beg);
            TSPeriod periodEnd = new TSPeriod(start.Frequency, end);
            if (periodEnd > m_domainT.LastPeriod)
            {
                periodEnd = m_domainT.LastPeriod;
            }
            // A negative n, meaning beg falls after the capped end, gives an empty list.
            int n = periodEnd - periodBeg;
            if (n >= 0)
            {
                // Length of the domain that ends at periodBeg; it grows by one with each vintage.
                int l = periodBeg - start + 1;
                for (int i = 0; i <= n; i++)
                {
                    try
                    {
                        TSDomain domain = new TSDomain(start, l++);
                        ITSDataOutput info = TSInfo(domain);
                        if(info != null)
                        {
                            TSData ser2 = info.TSOutput(item);
                            if (ser2 != null)
                            {
                                series.Add(ser2);
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            return series;
        }

        /// <summary>
        /// Returns revisions of series variable at a given date;
        /// </summary>
        /// <param name="item">the series name of interest</param>
        /// <param name="start">the desired date of revisions.</param>
        /// <returns></returns>
        public TSData Revision(String item, TSPeriod start) {
            TSPeriod begT = m_domainT.Start;
            TSData series = new TSData(start, m_domainT.End - start);
            int l = start - begT + 1;
            for (int i = 0; i < series.Length; i++)
            {
                TSDomain domain = new TSDomain(begT, l++);
                ITSDataOutput info = TSInfo(domain);
                if (info != null)
                {
                    series[i] = info.Output(item);
                }
            }
            return series;
        }
        /// <summary>
        /// Returns revision time series variable at a given revision date.
        /// </summary>
        /// <param name="item">the name of series variable</param>
        /// <param name="period">the date fo the revision</param>
        /// <param name="start">the start date fo the revision history</param>
        /// <returns></returns>
        public TSData TSRevision(String item, TSPeriod period, TSPeriod start) {
            TSPeriod begT = m_domainT.Start;
            int n = period - begT;
            TSData series = new TSData(start, m_domainT.End - start);
            int l = start - begT + 1;
            for (int i = 0; i < series.Length; i++) {
                TSDomain domain = new TSDomain(begT, l++);
                ITSDataOutput info = TSInfo(domain);
                if(info != null)
                {
                    series[i] = info.TSOutput(item)[n];
                }
            }
            return series;
        }
        /// <summary>
        /// Compares revision of values at a given date with the final revision output.
        /// </summary>
        /// <param name="series">the name of series value to consider.</param>
        /// <param name="period">the date of the revision.</param>
        /// <param name="mode">the mode of diagnostics.</param>
        /// <returns></returns>
        public double SeriesRevision(String series, TSPeriod period, DiagnosticsInfo mode) {
            TSPeriod begT = m_domainT.Start;
            TSDomain domain = new TSDomain(begT, period - begT + 1);
            ITSDataOutput infoI = TSInfo(domain);
            // asynchronization issue
            if (infoI == null)
            {
                return Double.NaN;
            }
            
            ITSDataOutput infoT = TSInfo(m_domainT);
            TSData seriesIt = infoI.TSOutput(series);
            TSData seriesT = infoT.TSOutput(series);
            if (seriesIt == null || seriesT == null)
            {
                return Double.NaN;
            }
            // Compares the last point of the vintage ending at period with the same point in the
            // reference. The growth modes read n-1, so period must come after the reference start.
            int n = domain.Length - 1;
            double xsi = seriesIt[n];
            double xs = seriesT[n];
            if(mode == DiagnosticsInfo.RelativeDifference)
            {
                // Relative to the earlier estimate: xsi = 100 and xs = 102 give 0.02.
                return (xs - xsi) / xsi;
            }
            if (mode == DiagnosticsInfo.AbsoluteDifference)
            {
                return xs - xsi;
            }
            if(mode == DiagnosticsInfo.PeriodToPeriodGrowthDifference)
            {
                double xsim1 = seriesIt[n-1];
                double xsm1 = seriesT[n-1];
                return (xs - xsm1) / xsm1 - (xsi - xsim1) / xsim1;
            }
            // DiagnosticsInfo.PeriodToPeriodDifferenceDifference
            double xsim2 = seriesIt[n-1];
            double xsm2 = seriesT[n-1];
            return xs - xsm2 - (xsi - xsim2);
        }

        /// <summary>
        /// Computes time series of a statistics between revisions of specific percent lag in contrast to the last revision.
        /// If a revision time series does not have specific values (due to asynchronization), it provides NaN for this revision.
        /// </summary>
        /// <param name="series">the name of the variable to use for comparison.</param>
        /// <param name="period">the date fo the diagnostics.</param>
        /// <param name="lag">the lag.</param>
        /// <param name="count">the number of periods to analyze.</param>
        /// <param name="mode">the mode of diagnostics sometime called 'diagnostics info'.</param>
        /// <param name="target">the target value of diagnostics - a time series revision history or of a final value.</param>
        /// <returns></returns>
        public double[] LaggedSeriesRevision(String series, TSPeriod period, int lag, int count, DiagnosticsInfo mode, DiagnosticsTarget target) {
            TSPeriod begT = m_domainT.Start;
            TSDomain domain = new TSDomain(begT, period - begT + 1);
            ITSDataOutput[] info = new ITSDataOutput[count];
            TSDomain reference = domain;
            int m;
            for (m = 0; m < count; m++) {
                // With lag = 1, the first vintage compared already ends one period after period.
                reference = reference.Extend(0, lag);
                info[m] = TSInfo(reference);
            }
            double[] revisions = new double[count];
            if(target == DiagnosticsTarget.Final)
            {
                ITSDataOutput infoT = TSInfo(m_domainT);
                TSData seriesT = infoT.TSOutput(series);
                if(seriesT == null)
                {
                    return null;
                }
                for (int i = 0; i < count; i++)
                {
                    revisions[i] = Double.NaN;
                    if (info[i] != null)
                    {
                        TSData xt = info[i].TSOutput(series);
                        if (xt != null)
                        {
                            int n = xt.Domain.Length - 1;
                            double xsi = xt[n];
                            double xs = seriesT[n];
                            if (mode == DiagnosticsInfo.RelativeDifference)
                            {
                                revisions[i] = (xs - xsi) / xsi;
                            }
                            else if (mode == DiagnosticsInfo.AbsoluteDifference)
                            {
                                revisions[i] = xs - xsi;
                            }
                            else
                            {
                                double xsim1 = xt[n - 1];
                                double xsm1 = seriesT[n - 1];
                                revisions[i] = mode == DiagnosticsInfo.PeriodToPeriodGrowthDifference
                                    ? (xs - xsm1) / xsm1 - (xsi - xsim1) / xsim1
                                    : xs - xsm1 - (xsi - xsim1);
                            }
                        }
                    }
                }
            }
            else
            {
                ITSDataOutput infoM = TSInfo(domain);
                TSData seriesM = infoM.TSOutput(series);
                if (seriesM == null)
                {
                    return null;
                }
                for (int i = 0; i < count; i++)
                {
                    revisions[i] = Double.NaN;
                    if (info[i] != null)
                    {
                        TSData xt = info[i].TSOutput(series);
                        if (xt != null)
                        {
                            int n = seriesM.Domain.Length - 1;
                            double xs = xt[n];
                            double xsm = seriesM[n];
                            if (mode == DiagnosticsInfo.RelativeDifference)
                            {
                                revisions[i] = (xs - xsm) / xsm;
                            }
                            else if (mode == DiagnosticsInfo.AbsoluteDifference)
                            {
                                revisions[i] = xs - xsm;
                            }
                            else
                            {
                                double xsm1 = xt[n - 1];
                                double xsim1 = seriesM[n - 1];
                                revisions[i] = mode == DiagnosticsInfo.PeriodToPeriodGrowthDifference
                                    ? (xs - xsm1) / xsm1 - (xsm - xsim1) / xsim1
                                    : xs - xsm1 - (xsm - xsim1);
                            }
                        }
                    }
                }
            }
            return revisions;
        }

        /// <summary>
        /// Returns output variable in revision at a given date.
        /// </summary>
        /// <param name="series">the variable to extract</param>
        /// <param name="period">the period of the revision</param>
        /// <returns></returns>
        public TSData Series(String series, TSPeriod period) {
            TSPeriod begT = m_domainT.Start;
            var domain = new TSDomain(begT, period - begT + 1);
            var info = TSInfo(domain);
            // asynchronization issue
            if (info == null)
            {
                return null;

            }
            return info.TSOutput(series);
        }

        /// <summary>
        /// Time series version of the final estimates for the series.
        /// </summary>
        /// <param name="series">the name of the variable to retrieve</param>
        /// <returns></returns>
        public TSData ReferenceSeries(String series) {
            ITSDataOutput infoT = TSInfo(m_domainT);
            return infoT.TSOutput(series);
        }

        /// <summary>
        /// Revisision of output corresponding to a reference period.
        /// </summary>
        public ITSDataOutput ReferenceInfo
        {
            get { return TSInfo(m_domainT); }
        }
        /// <summary>
        /// Reference time domain for revisions.
        /// </summary>
        public TSDomain ReferenceDomain
        {
            get { return m_domainT; }
        }
        /// <summary>
        /// Proessing mechanism for revision calculation.
        /// </summary>
        public ITSDataProcessing<ITSDataOutput> Processing
        {
            get { return m_processing; }
        }
    }
}
