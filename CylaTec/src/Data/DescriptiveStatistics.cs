using System;

namespace CylaTec.Data
{

    /// <summary>
    /// Computes basic statistics about data sets.
    /// </summary>
    public class DescriptiveStatistics
    {
        #region Fields

        /// <summary>
        /// the data
        /// </summary>
        IDataSet m_data;

        /// <summary>
        /// the sorted data
        /// </summary>
        double[] m_datac;

        /// <summary>
        /// sum of items
        /// </summary>
        double m_sx;

        /// <summary>
        /// sum squared
        /// </summary>
        double m_sxx = -1;

        /// <summary>
        /// number of missing values
        /// </summary>
        int m_nm;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// does nothing
        /// </summary>
        public DescriptiveStatistics()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DescriptiveStatistics"/> class.
        /// </summary>
        /// <param name="ids">The ids.</param>
        public DescriptiveStatistics(IDataSet ids)
        {
            m_data = ids;
        }

        #endregion Constructor

        #region Properties
        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>The data.</value>
        public IDataSet Data
        {
            get
            {
                return m_data;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has missing values.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has missing values; otherwise, <c>false</c>.
        /// </value>
        public bool HasMissingValues
        {
            get
            {
                if (!IsInitialized) InitStats();
                return m_nm > 0;
            }
        }

        /// <summary>
        /// Gets the missing values count.
        /// </summary>
        /// <value>The missing values count.</value>
        public int MissingValuesCount
        {
            get
            {
                if (!IsInitialized) InitStats();
                return m_nm;
            }
        }

        /// <summary>
        /// return the Max of the data (NaN values are not take in account)
        /// </summary>
        public double Max
        {
            get
            {
                // Once the sorted copy exists it holds only finite values in ascending order, so
                // its last element is the maximum without another scan.
                if (m_datac != null && m_datac.Length > 0)
                    return m_datac[m_datac.Length - 1];
                int n = m_data.Length;
                // With no finite value the scan returns double.MinValue rather than NaN.
                double max = double.MinValue;
                for (int i = 0; i < n; ++i)
                {
                    double d = m_data[i];
                    if (IsFinite(d) && d > max)
                        max = d;
                }
                return max;
            }
        }

        /// <summary>
        /// return the minimum of the data (NaN values are not take in account
        /// </summary>
        public double Min
        {
            get
            {
                if (m_datac != null && m_datac.Length > 0)
                    return m_datac[0];
                int n = m_data.Length;
                // With no finite value the scan returns double.MaxValue rather than NaN.
                double min = double.MaxValue;
                for (int i = 0; i < n; ++i)
                {
                    double d = m_data[i];
                    if (IsFinite(d) && d < min)
                        min = d;
                }
                return min;
            }
        }


        /// <summary>
        /// Sum of the values.
        /// </summary>
        /// <returns></returns>
        public double Sum
        {
            get
            {
                if (!IsInitialized)
                    InitStats();
                return m_sx;
            }
        }

        /// <summary>
        /// Returns the sum of square value.
        /// </summary>
        /// <returns></returns>
        public double SumSquare
        {
            get
            {
                if (!IsInitialized)
                    InitStats();
                return m_sxx;
            }
        }

        /// <summary>
        /// Got the variance.
        /// </summary>
        /// <returns></returns>
        public double Var
        {
            get
            {
                return VarDF(0);
            }
        }

        /// <summary>
        /// return the variance of the data with sDF is the degree of freedom used in the computation.
        /// </summary>
        /// <param name="df">The degree of freedom.</param>
        /// <returns></returns>
        public double VarDF(int df)
        {
            if (!IsInitialized) InitStats();
            // n counts only finite values; with no finite value n is 0 and the result is NaN
            // (0/0), and df == n gives a division by zero.
            int n = m_data.Length - m_nm;
            // Uses the one-pass form (sum of squares minus sum squared over n), which can lose
            // precision when values are large relative to their spread; df = 0 gives the
            // population variance, df = 1 the sample variance.
            return (m_sxx - m_sx * m_sx / n) / (n - df);
        }

        /// <summary>
        /// Got the standard deviation.
        /// </summary>
        /// <returns></returns>
        public double Stdev
        {
            get
            {
                return Math.Sqrt(Var);
            }
        }

        /// <summary>
        /// Got the standard deviation.
        /// </summary>
        /// <returns></returns>
        public double StdevDF(int df)
        {
            return Math.Sqrt(VarDF(df));
        }

        /// <summary>
        /// return the average of the data.
        /// </summary>
        public double Average
        {
            get
            {
                if (!IsInitialized) InitStats();
                // With every value missing n is 0 and the average is NaN.
                int n = m_data.Length - m_nm;
                return m_sx / n;
            }
        }

        /// <summary>
        /// Sorts the observations.
        /// </summary>
        void SortObservations()
        {

            if (m_datac == null)
            {
                if (!IsInitialized) InitStats();
                // Size is the finite count from InitStats, so the copy loop must skip exactly the
                // values InitStats counted as missing.
                m_datac = new double[m_data.Length - m_nm];
                int nmin = 0;
                int j = 0;
                for (; nmin < m_data.Length; ++nmin)
                {
                    double d = m_data[nmin];
                    if (IsFinite(d))
                        m_datac[j++] = d;
                }
                Array.Sort(m_datac);
            }
        }

        /// <summary>
        /// return the median of the data.
        /// </summary>
        /// <returns>The Median</returns>
        public double Median
        {
            get
            {
                // The sorted copy is built once and cached; later changes to the underlying data
                // set are not seen.
                SortObservations();
                if (m_datac.Length == 0) return double.NaN;
                bool b = (m_datac.Length % 2 == 0);
                if (b)
                    return (m_datac[m_datac.Length / 2 - 1] + m_datac[m_datac.Length / 2]) / 2d;
                return m_datac[m_datac.Length / 2];

            }
        }

        /// <summary>
        /// return the number of values in the data that fit "greater or equal a'" and "less than b'".
        /// </summary>
        /// <param name="a">The a.</param>
        /// <param name="b">The b.</param>
        public int LCount(double a, double b)
        {
            if (m_datac != null)
            {
                int l = m_datac.Length;
                if (l == 0)
                    return 0;
                int i = 0;
                // The sorted copy allows two forward scans: i is the first value >= a, j the first
                // value >= b, so j - i values lie in [a, b).
                for (; i < l && m_datac[i] < a; ++i) ;

                int j = i;
                for (; j < l && m_datac[j] < b; ++j) ;

                return j - i;
            }
            else
            {
                int n = m_data.Length;
                int l = 0;
                for (int i = 0; i < n; ++i)
                {
                    double d = m_data[i];
                    if (IsFinite(d) && d >= a && d < b)
                        l++;
                }
                return l;
            }
        }

        /// <summary>
        /// return true if true if all values are equal.
        /// </summary>
        /// <returns></returns>
        public bool IsConstant
        {
            get
            {
                if (m_datac != null)
                {
                    if (m_datac.Length == 0)
                        return true;
                    // Sorted order means the values are all equal exactly when the smallest equals
                    // the largest.
                    return m_datac[0] == m_datac[m_datac.Length - 1];
                }
                else
                {
                    double d = double.NaN;
                    for (int i = 0; i < m_data.Length; ++i)
                    {
                        double del = m_data[i];
                        if (IsFinite(del))
                        {
                            // NaN marks that no finite value has been seen yet, so an all-missing
                            // or empty set counts as constant.
                            if (double.IsNaN(d))
                                d = del;
                            else if (del != d)
                                return false;
                        }
                    }
                    return true;
                }
            }
        }

        /// <summary>
        /// return true if all values are greater than 0.
        /// </summary>
        /// <returns></returns>
        public bool IsPositive
        {
            get
            {
                return IsGreater(0);
            }
        }

        /// <summary>
        /// return true if all values are greater than or equals to 0.
        /// </summary>
        public bool IsPositiveOrNull
        {
            get
            {
                return IsGreaterOrEqual(0);
            }
        }

        /// <summary>
        /// return true if all values are smaller than 0.
        /// </summary>
        public bool IsNegative
        {
            get
            {
                return IsSmaller(0);
            }
        }

        /// <summary>
        /// Return true if all values are smaller than or equals to 0.
        /// </summary>
        public bool IsNegativeOrNull
        {
            get
            {
                return IsSmallerOrEqual(0);
            }
        }

        /// <summary>
        /// return true if all values are greater than val.
        /// </summary>
        /// <param name="val">The val.</param>
        public bool IsGreater(double val)
        {
            if (m_datac != null && m_datac.Length > 0)
                return m_datac[0] > val;
            else
            {
                for (int i = 0; i < m_data.Length; ++i)
                {
                    double d = m_data[i];
                    if (IsFinite(d) && d <= val)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// return true if all values are greater than -eps and smaller than eps.
        /// </summary>
        /// <param name="eps">The eps.</param>
        /// <returns></returns>
        public bool IsZero(double eps)
        {
            if (m_datac != null && m_datac.Length > 0)
                return m_datac[0] >= -eps && m_datac[m_datac.Length - 1] <= eps;
            else
            {
                int i = 0;
                for (; i < m_data.Length; ++i)
                {
                    double d = m_data[i];
                    if (IsFinite(d) && Math.Abs(d) > eps)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Return true if all values are greater than or equals to val.
        /// </summary>
        /// <param name="val">The val</param>
        /// <returns></returns>
        public bool IsGreaterOrEqual(double val)
        {
            if (m_datac != null && m_datac.Length > 0)
                return m_datac[0] >= val;
            else
            {
                int i = 0;
                for (; i < m_data.Length; ++i)
                {
                    double d = m_data[i];
                    if (IsFinite(d) && d < val)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// return true if all values are smaller than val
        /// </summary>
        public bool IsSmaller(double val)
        {
            if (m_datac != null && m_datac.Length > 0)
                return m_datac[m_datac.Length - 1] < val;
            else
            {
                int i = 0;
                for (; i < m_data.Length; ++i)
                {
                    double d = m_data[i];
                    if (IsFinite(d) && d >= val)
                        return false;
                }
                return true;
            }
        }
        /// <summary>
        /// return true if all values are smaller than or equals to val
        /// </summary>
        public bool IsSmallerOrEqual(double val)
        {
            if (m_datac != null && m_datac.Length > 0)
                return m_datac[m_datac.Length - 1] <= val;
            else
            {
                int i = 0;
                for (; i < m_data.Length; ++i)
                {
                    double d = m_data[i];
                    if (IsFinite(d) && d > val)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// return true if there is at least one value that equals 0.
        /// </summary>
        public bool HasNullValues
        {
            get
            {
                if (m_datac != null && m_datac.Length > 0)
                    if (m_datac[0] > 0 || m_datac[m_datac.Length - 1] < 0)
                        return false;
                int i = 0;
                for (; i < m_data.Length; ++i)
                {
                    double d = m_data[i];
                    if (IsFinite(d) && d == 0)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// return a vector of the (partitions-1) quantiles.
        /// </summary>
        /// <returns>An array containing the partitions -1 quantiles or null</returns>
        public double[] Quantiles(int partitions)
        {
            SortObservations();
            int nobs = m_datac.Length;
            if (nobs == 0) return null;
            // Requires at least one observation per partition; for example 3 observations with 4
            // partitions returns null.
            if (partitions < 2 || nobs / partitions < 1)
                return null;
            int q = partitions - 1;
            double[] quant = new double[q];
            // When nobs - 1 divides evenly, every cut point falls on an observation: 9
            // observations in 4 partitions gives n = 2 and quantiles at indices 2, 4, 6.
            int n = (nobs - 1) / partitions;
            if (n * partitions == nobs - 1)
            {
                for (int i = 0; i < q; ++i)
                    quant[i] = m_datac[(i + 1) * n];
            }
            else
            {
                // Otherwise cut points are linearly interpolated: 10 observations in 4 partitions
                // gives frac = 2.25, so the first quantile is 0.75 * x[2] + 0.25 * x[3].
                double frac = (double)(nobs - 1) / (double)partitions;
                for (int i = 0; i < q; ++i)
                {
                    double d = (i + 1) * frac;
                    int n0 = (int)d;
                    double d2 = d - n0;
                    // n0 + 1 stays in range because (i + 1) * frac is below nobs - 1 for i <
                    // partitions - 1.
                    quant[i] = m_datac[n0] * (1 - d2) + m_datac[n0 + 1] * d2;
                }
            }
            return quant;
        }

        /// <summary>
        /// Gets the sorted observations.
        /// </summary>
        /// <value>The sorted observations.</value>
        public double[] SortedObservations
        {
            get
            {
                SortObservations();
                return m_datac;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is initialized.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is initialized; otherwise, <c>false</c>.
        /// </value>
        private bool IsInitialized
        {
            get
            {
                // m_sxx starts at -1 and a sum of squares is never negative, so any value >= 0
                // means InitStats has run.
                return m_sxx >= 0;
            }
        }
        #endregion Properties

        /// <summary>
        /// Init sum, sum square and number of mising values
        /// </summary>
        void InitStats()
        {
            // Setting m_sxx to 0 first marks the statistics as initialized; m_sx and m_nm are not
            // reset, so this must run only once per instance.
            m_sxx = 0;
            for (int i = 0; i < m_data.Length; ++i)
            {
                double d = m_data[i];
                // NaN and both infinities are counted as missing and left out of every sum.
                if (!IsFinite(d))
                {
                    m_nm++;
                }
                else
                {
                    m_sx += d;
                    m_sxx += d * d;
                }
            }
        }


        #region Static 



        /// <summary>
        /// Determines whether the specified numeric value is finite.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <returns>
        /// 	<c>true</c> if the specified d is finite; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsFinite(double d)
        {
            return !double.IsNaN(d) && !double.IsInfinity(d);
        }

        #endregion Static
    }
}
