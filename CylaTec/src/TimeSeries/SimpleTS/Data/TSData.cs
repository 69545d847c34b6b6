using System;
using System.Collections.Generic;
using CylaTec.Data;

namespace CylaTec.TimeSeries.SimpleTS.Data
{
    /// <summary>
    /// A regular time series: a first period and the values of the consecutive periods.
    /// Missing values are stored as NaN. Operations return new series; operations between
    /// two series work on the intersection of their domains.
    /// </summary>
    public class TSData : ICloneable, IEquatable<TSData>
    {
        private TSPeriod m_start;
        private Values m_vals;

        #region Constructors

        /// <summary>
        /// Empty monthly series.
        /// </summary>
        public TSData()
        {
            m_start = new TSPeriod();
            m_vals = new Values();
        }

        public TSData(TSData data)
        {
            m_start = new TSPeriod(data.m_start);
            m_vals = new Values(data.m_vals);
        }

        /// <summary>
        /// Series on the given domain, with all values missing.
        /// </summary>
        public TSData(TSDomain domain)
        {
            m_start = domain.Start;
            m_vals = new Values(domain.Length);
        }

        /// <summary>
        /// Series of n periods starting at start, with all values missing.
        /// </summary>
        public TSData(TSPeriod start, int n)
        {
            m_start = new TSPeriod(start);
            m_vals = new Values(n);
        }

        public TSData(TSPeriod start, double[] data)
            : this(start, data, true)
        {
        }

        /// <summary>
        /// When copydata is false, the series uses the given array as its storage.
        /// </summary>
        public TSData(TSPeriod start, double[] data, bool copydata)
        {
            m_start = new TSPeriod(start);
            m_vals = new Values(data, copydata);
        }

        public TSData(TSPeriod start, Values data)
        {
            m_start = new TSPeriod(start);
            m_vals = new Values(data);
        }

        /// <summary>
        /// Series of n missing values, starting at the given year and position (0-based) in year.
        /// </summary>
        public TSData(int freq, int firstyear, int firstperiod, int n)
            : this(new TSPeriod(freq, firstyear, firstperiod), n)
        {
        }

        public TSData(int freq, int firstyear, int firstperiod, double[] data)
            : this(new TSPeriod(freq, firstyear, firstperiod), data, true)
        {
        }

        public TSData(int freq, int firstyear, int firstperiod, double[] data, bool copydata)
            : this(new TSPeriod(freq, firstyear, firstperiod), data, copydata)
        {
        }

        #endregion

        #region Properties

        public Values Values
        {
            get { return m_vals; }
        }

        public TSDomain Domain
        {
            get { return new TSDomain(m_start, m_vals.Length); }
        }

        /// <summary>
        /// The first period. Setting it moves the series, values unchanged.
        /// </summary>
        public TSPeriod Start
        {
            get { return new TSPeriod(m_start); }
            set { m_start = new TSPeriod(value); }
        }

        /// <summary>
        /// The first period after the series.
        /// </summary>
        public TSPeriod End
        {
            get { return m_start + m_vals.Length; }
        }

        public TSPeriod LastPeriod
        {
            get { return m_start + (m_vals.Length - 1); }
        }

        public int Frequency
        {
            get { return m_start.Frequency; }
        }

        /// <summary>
        /// The number of periods. Setting it cuts the series or extends it with missing values at
        /// the end.
        /// </summary>
        public int Length
        {
            get { return m_vals.Length; }
            set { m_vals = m_vals.Extend(0, value - m_vals.Length); }
        }

        public double this[int idx]
        {
            get { return m_vals[idx]; }
            set { m_vals[idx] = value; }
        }

        public static bool IsFinite(double d)
        {
            return DescriptiveStatistics.IsFinite(d);
        }

        #endregion

        #region Domain operations

        /// <summary>
        /// The series on the given domain: values of the common periods, missing values
        /// elsewhere. Null if the frequencies differ.
        /// </summary>
        public TSData FitToDomain(TSDomain domain)
        {
            if (domain.Frequency != Frequency)
                return null;
            TSData rslt = new TSData(domain);
            int del = m_start - domain.Start;
            int n = domain.Length;
            double[] src = m_vals.InternalStorage(), dst = rslt.m_vals.InternalStorage();
            for (int i = 0; i < n; ++i)
            {
                int j = i - del;
                if (j >= 0 && j < src.Length)
                    dst[i] = src[j];
            }
            return rslt;
        }

        public TSData Select(TSPeriodSelector ps)
        {
            return FitToDomain(Domain.Select(ps));
        }

        /// <summary>
        /// Removes nfirst periods at the beginning and nlast periods at the end.
        /// </summary>
        public TSData Drop(int nfirst, int nlast)
        {
            int n = Math.Max(0, m_vals.Length - nfirst - nlast);
            double[] src = m_vals.InternalStorage();
            double[] d = new double[n];
            Array.Copy(src, nfirst, d, 0, n);
            return new TSData(m_start + nfirst, d, false);
        }

        /// <summary>
        /// Removes the missing values at the beginning and at the end of the series.
        /// </summary>
        public TSData CleanExtremities()
        {
            double[] src = m_vals.InternalStorage();
            int n = src.Length;
            int i0 = 0;
            while (i0 < n && !IsFinite(src[i0]))
                ++i0;
            int i1 = n;
            while (i1 > i0 && !IsFinite(src[i1 - 1]))
                --i1;
            return Drop(i0, n - i1);
        }

        /// <summary>
        /// The series on the union of both domains: the values of newts where they are not
        /// missing, the values of this series elsewhere. Null if the frequencies differ.
        /// </summary>
        public TSData Update(TSData newts)
        {
            if (newts == null)
                return new TSData(this);
            TSDomain dom = Domain.Union(newts.Domain);
            if (dom == null)
                return null;
            TSData rslt = FitToDomain(dom);
            int del = newts.m_start - dom.Start;
            double[] src = newts.m_vals.InternalStorage(), dst = rslt.m_vals.InternalStorage();
            for (int i = 0; i < src.Length; ++i)
                if (IsFinite(src[i]))
                    dst[del + i] = src[i];
            return rslt;
        }

        /// <summary>
        /// Aggregates the series to a lower frequency (which must divide the current one).
        /// When fullperiods is true, only the new periods that are completely covered
        /// by the series are kept; otherwise the incomplete periods at the ends are aggregated
        /// from the available periods. Sum, Average, Min and Max give a missing value when a
        /// period contains a missing value; First and Last take the first and the last period.
        /// Returns null when the conversion is impossible.
        /// </summary>
        public TSData ChangeFrequency(int newfreq, TSAggregationType type, bool fullperiods)
        {
            int freq = Frequency;
            if (newfreq == freq)
                return new TSData(this);
            if (newfreq > freq || freq % newfreq != 0 || type == TSAggregationType.None)
                return null;
            int c = freq / newfreq;
            int n = m_vals.Length;
            TSPeriod nstart = new TSPeriod(newfreq, m_start);
            if (n == 0)
                return new TSData(nstart, 0);
            TSPeriod nend = new TSPeriod(newfreq, LastPeriod);
            // position of the first high-frequency period in its low-frequency period
            int head = m_start.Position % c;
            // number of missing high-frequency periods in the last low-frequency period
            int tail = c - 1 - LastPeriod.Position % c;
            int nn = nend - nstart + 1;
            int ibeg = 0;
            if (fullperiods)
            {
                if (head != 0)
                {
                    nstart.Move(1);
                    --nn;
                    ibeg = c - head;
                    head = 0;
                }
                if (tail != 0)
                    --nn;
                if (nn < 0)
                    nn = 0;
            }
            double[] src = m_vals.InternalStorage();
            double[] d = new double[nn];
            // i is the index in src of the first (virtual) period of the current new period
            int i = ibeg - head;
            for (int k = 0; k < nn; ++k, i += c)
            {
                int j0 = Math.Max(0, i), j1 = Math.Min(n, i + c);
                d[k] = Aggregate(src, j0, j1, type);
            }
            return new TSData(nstart, d, false);
        }

        private static double Aggregate(double[] src, int j0, int j1, TSAggregationType type)
        {
            double r;
            switch (type)
            {
                case TSAggregationType.First:
                    return src[j0];
                case TSAggregationType.Last:
                    return src[j1 - 1];
                case TSAggregationType.Sum:
                case TSAggregationType.Average:
                    r = 0;
                    for (int j = j0; j < j1; ++j)
                    {
                        if (!IsFinite(src[j]))
                            return double.NaN;
                        r += src[j];
                    }
                    if (type == TSAggregationType.Average)
                        r /= j1 - j0;
                    return r;
                case TSAggregationType.Min:
                case TSAggregationType.Max:
                    r = src[j0];
                    for (int j = j0; j < j1; ++j)
                    {
                        if (!IsFinite(src[j]))
                            return double.NaN;
                        if (type == TSAggregationType.Min ? src[j] < r : src[j] > r)
                            r = src[j];
                    }
                    return r;
                default:
                    return double.NaN;
            }
        }

        #endregion

        #region Transformations

        private TSData Apply(Action<Values> fn)
        {
            TSData rslt = new TSData(this);
            fn(rslt.m_vals);
            return rslt;
        }

        public TSData Log()
        {
            return Apply(v => v.Log());
        }

        public TSData Log(double b)
        {
            return Apply(v => v.Log(b));
        }

        public TSData Exp()
        {
            return Apply(v => v.Exp());
        }

        public TSData Sqrt()
        {
            return Apply(v => v.Sqrt());
        }

        public TSData Pow(double e)
        {
            return Apply(v => v.Pow(e));
        }

        public TSData Abs()
        {
            return Apply(v => v.Abs());
        }

        public TSData Chs()
        {
            return Apply(v => v.Chs());
        }

        public TSData Inv()
        {
            return Apply(v => v.Inv());
        }

        /// <summary>
        /// x(t)-x(t-lag), defined from the period lag on.
        /// </summary>
        public TSData Delta(int lag)
        {
            int n = m_vals.Length - lag;
            if (n < 0)
                n = 0;
            double[] src = m_vals.InternalStorage();
            double[] d = new double[n];
            for (int i = 0; i < n; ++i)
                d[i] = src[i + lag] - src[i];
            return new TSData(m_start + lag, d, false);
        }

        /// <summary>
        /// The differencing (1-B^lag) applied power times.
        /// </summary>
        public TSData Delta(int lag, int power)
        {
            TSData rslt = this;
            for (int i = 0; i < power; ++i)
                rslt = rslt.Delta(lag);
            return rslt == this ? new TSData(this) : rslt;
        }

        /// <summary>
        /// Growth in percent: 100*(x(t)-x(t-lag))/x(t-lag).
        /// </summary>
        public TSData PctVariation(int lag)
        {
            int n = m_vals.Length - lag;
            if (n < 0)
                n = 0;
            double[] src = m_vals.InternalStorage();
            double[] d = new double[n];
            for (int i = 0; i < n; ++i)
                d[i] = src[i] != 0 ? 100 * (src[i + lag] - src[i]) / src[i] : double.NaN;
            return new TSData(m_start + lag, d, false);
        }

        /// <summary>
        /// The series rescaled so that its value at refperiod is refval.
        /// </summary>
        public TSData Index(TSPeriod refperiod, double refval)
        {
            int idx = Domain.Search(refperiod);
            double r = m_vals[idx];
            return this * (refval / r);
        }

        public TSData MeanCorrected()
        {
            DescriptiveStatistics stats = new DescriptiveStatistics(m_vals);
            return this - stats.Average;
        }

        /// <summary>
        /// Removes from each value the mean of the values at the same position in the year.
        /// </summary>
        public TSData SeasonalMeanCorrected()
        {
            int freq = Frequency;
            double[] src = m_vals.InternalStorage();
            double[] s = new double[freq];
            int[] c = new int[freq];
            int p0 = m_start.Position;
            for (int i = 0; i < src.Length; ++i)
            {
                if (IsFinite(src[i]))
                {
                    int k = (p0 + i) % freq;
                    s[k] += src[i];
                    ++c[k];
                }
            }
            double[] d = new double[src.Length];
            for (int i = 0; i < src.Length; ++i)
            {
                int k = (p0 + i) % freq;
                d[i] = src[i] - s[k] / c[k];
            }
            return new TSData(m_start, d, false);
        }

        /// <summary>
        /// Moving median on nperiods periods. When centered, the value at t is the median of the
        /// window around t (nperiods/2 periods before); otherwise of the window ending at t.
        /// Only the periods with a full window are kept; a missing value in the window gives a
        /// missing value.
        /// </summary>
        public TSData MovingMedian(int nperiods, bool centered)
        {
            double[] src = m_vals.InternalStorage();
            int n = Math.Max(0, src.Length - nperiods + 1);
            double[] d = new double[n];
            double[] buffer = new double[nperiods];
            for (int i = 0; i < n; ++i)
            {
                bool missing = false;
                for (int j = 0; j < nperiods; ++j)
                {
                    buffer[j] = src[i + j];
                    if (!IsFinite(buffer[j]))
                        missing = true;
                }
                if (missing)
                {
                    d[i] = double.NaN;
                    continue;
                }
                Array.Sort(buffer);
                int h = nperiods / 2;
                d[i] = nperiods % 2 == 1 ? buffer[h] : (buffer[h - 1] + buffer[h]) / 2;
            }
            return new TSData(m_start + (centered ? nperiods / 2 : nperiods - 1), d, false);
        }

        /// <summary>
        /// Moving average with the given weights (weights[0] applies to the oldest period of the
        /// window). When rescale is true, the weights are divided by their sum. The windows are
        /// placed as in MovingMedian.
        /// </summary>
        public TSData MovingAverage(double[] weights, bool centered, bool rescale)
        {
            int m = weights.Length;
            double[] w = (double[])weights.Clone();
            if (rescale)
            {
                double s = 0;
                for (int j = 0; j < m; ++j)
                    s += w[j];
                for (int j = 0; j < m; ++j)
                    w[j] /= s;
            }
            double[] src = m_vals.InternalStorage();
            int n = Math.Max(0, src.Length - m + 1);
            double[] d = new double[n];
            for (int i = 0; i < n; ++i)
            {
                double s = 0;
                for (int j = 0; j < m; ++j)
                    s += w[j] * src[i + j];
                d[i] = s;
            }
            return new TSData(m_start + (centered ? m / 2 : m - 1), d, false);
        }

        #endregion

        #region Operators

        /// <summary>
        /// Applies op to the values of both series on the intersection of their domains.
        /// Null if the frequencies differ.
        /// </summary>
        private static TSData Op(TSData l, TSData r, Func<double, double, double> op)
        {
            TSDomain dom = l.Domain.Intersection(r.Domain);
            if (dom == null)
                return null;
            int dl = dom.Start - l.m_start, dr = dom.Start - r.m_start;
            double[] x = l.m_vals.InternalStorage(), y = r.m_vals.InternalStorage();
            double[] d = new double[dom.Length];
            for (int i = 0; i < d.Length; ++i)
                d[i] = op(x[dl + i], y[dr + i]);
            return new TSData(dom.Start, d, false);
        }

        public static TSData operator +(TSData l, TSData r)
        {
            return Op(l, r, (a, b) => a + b);
        }

        public static TSData operator -(TSData l, TSData r)
        {
            return Op(l, r, (a, b) => a - b);
        }

        public static TSData operator *(TSData l, TSData r)
        {
            return Op(l, r, (a, b) => a * b);
        }

        public static TSData operator /(TSData l, TSData r)
        {
            return Op(l, r, (a, b) => b != 0 ? a / b : double.NaN);
        }

        public static TSData operator +(TSData l, double r)
        {
            return new TSData(l.m_start, l.m_vals + r);
        }

        public static TSData operator +(double l, TSData r)
        {
            return new TSData(r.m_start, l + r.m_vals);
        }

        public static TSData operator -(TSData l, double r)
        {
            return new TSData(l.m_start, l.m_vals - r);
        }

        public static TSData operator -(double l, TSData r)
        {
            return new TSData(r.m_start, l - r.m_vals);
        }

        public static TSData operator *(TSData l, double r)
        {
            return new TSData(l.m_start, l.m_vals * r);
        }

        public static TSData operator *(double l, TSData r)
        {
            return new TSData(r.m_start, l * r.m_vals);
        }

        public static TSData operator /(TSData l, double r)
        {
            return new TSData(l.m_start, l.m_vals / r);
        }

        public static TSData operator /(double l, TSData r)
        {
            return new TSData(r.m_start, l / r.m_vals);
        }

        #endregion

        #region Object

        public object Clone()
        {
            return new TSData(this);
        }

        /// <summary>
        /// Same domain and same values (missing values are equal to each other).
        /// </summary>
        public bool Equals(TSData other)
        {
            if ((object)other == null)
                return false;
            if ((object)other == this)
                return true;
            if (!m_start.Equals(other.m_start) || m_vals.Length != other.m_vals.Length)
                return false;
            double[] x = m_vals.InternalStorage(), y = other.m_vals.InternalStorage();
            for (int i = 0; i < x.Length; ++i)
            {
                bool fx = IsFinite(x[i]), fy = IsFinite(y[i]);
                if (fx != fy || (fx && x[i] != y[i]))
                    return false;
            }
            return true;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as TSData);
        }

        public override int GetHashCode()
        {
            return m_start.GetHashCode() + m_vals.Length.GetHashCode();
        }
        #endregion
    }
}
