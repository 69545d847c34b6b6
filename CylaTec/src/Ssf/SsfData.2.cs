using System;

using CylaTec.Data;

namespace CylaTec.Ssf
{
    /// <summary>
    /// Interface describing Data for state space forms
    /// </summary>
    public interface ISsfData : ICloneable
    {
        /// <summary>
        /// indicate if this object contains any numbers
        /// </summary>
        bool HasData { get; }

        /// <summary>
        /// indicate if this object contains any missing items
        /// </summary>
        bool HasMissingValues { get; }

        /// <summary>
        /// indicate if a given value is  missing. If the object has no missings, it returns false.
        /// <param name="pos">The position</param>
        /// </summary>
        bool IsMissing(int pos);

        /// <summary>
        /// Return the number of items
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Return the number of observations
        /// </summary>
        int ObsCount { get; }

        /// <summary>
        /// Return the nth item
        /// </summary>
        double this[int n] { get; }

        /// <summary>
        /// Gets the initial state (presample) if any, and null otherwise
        /// </summary>
        double[] InitialState { get; }
    }

    /// <summary>
    /// Represents a collection of missing observations
    /// </summary>
    public class SsfMissingData : ISsfData
    {
        private int m_n;

        /// <summary>
        /// Constructs a new instance.
        /// <param name="n">the number of missings</param>
        /// </summary>
        public SsfMissingData(int n)
        {
            // The count is stored as given; a negative value is not rejected, and Count then
            // reports it unchanged.
            m_n = n;
        }

        /// <summary>
        /// Clones 
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return new SsfMissingData(m_n);
        }

        /// <summary>
        /// Indicate if this object contains any numbers
        /// </summary>
        public bool HasData
        {
            get
            {
                // Reports true even though every item is missing, so callers treat this object as
                // a series of missing observations rather than as an absence of data.
                return true;
            }
        }

        /// <summary>
        /// indicate if this object contains any missing values
        /// </summary>
        public bool HasMissingValues
        {
            get
            {
                return m_n > 0;
            }
        }

        /// <summary>
        /// Indicates if the value at pos is missing
        /// </summary>
        public bool IsMissing(int pos)
        {
            // Every position counts as missing, including positions outside 0..Count-1.
            return true;
        }

        /// <summary>
        /// The number of items
        /// </summary>
        public int Count
        {
            get
            {
                return m_n;
            }
        }

        /// <summary>
        /// Returns 0 since there is no data
        /// </summary>
        public int ObsCount
        {
            get
            {
                // No item is ever observed, so this stays 0 whatever the count.
                return 0;
            }
        }

        /// <summary>
        /// Alawys returns NaN
        /// </summary>
        /// <param name="n">The position</param>
        public double this[int n]
        {
            get
            {
                // NaN is the value that marks a missing observation; SsfNoData returns 0 instead.
                return Double.NaN;
            }
        }

        /// <summary>
        /// Returns null
        /// </summary>
        public double[] InitialState
        {
            get
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Extend another SsfData with some pre and post periods
    /// </summary>
    public class ExtendedSsfData : ISsfData
    {
        private int m_nbcasts;
        private int m_nfcasts;
        private ISsfData m_data;

        /// <summary>
        /// Constructs a new instance
        /// <param name="data">The actual SsfData</param>
        /// </summary>
        public ExtendedSsfData(ISsfData data)
        {
            // The wrapped data is cloned, so later changes to the caller's object do not reach
            // this one.
            m_data = (ISsfData)data.Clone();
        }

        /// <summary>
        /// Clone constructor
        /// </summary>
        public ExtendedSsfData(ExtendedSsfData ssfdata)
        {
            // The copy gets its own clone of the wrapped data, so the two padded objects share no
            // data object.
            m_data = (ISsfData)ssfdata.m_data.Clone();
            m_nbcasts = ssfdata.m_nbcasts;
            m_nfcasts = ssfdata.m_nfcasts;
        }

        /// <summary>
        /// Returns the number of future values
        /// </summary>
        public int ForecastsCount
        {
            get
            {
                return m_nfcasts;
            }

            set
            {
                m_nfcasts = value;
            }
        }

        /// <summary>
        /// Returns the number of past values
        /// </summary>
        public int BackcastsCount
        {
            get
            {
                return m_nbcasts;
            }

            set
            {
                m_nbcasts = value;
            }
        }

        /// <summary>
        /// Returns the data one decoration
        /// </summary>
        public bool HasData
        {
            get
            {
                return m_data.HasData;
            }
        }

        /// <summary>
        /// Returns true if there exist some missings
        /// </summary>
        public bool HasMissingValues
        {
            get
            {
                // Any backcast or forecast period is a missing item, so padding alone makes this
                // true even when the wrapped data is complete.
                return m_nbcasts > 0 || m_nfcasts > 0 || m_data.HasMissingValues;
            }
        }

        /// <summary>
        /// Returns true if the nth value is missing
        /// </summary>
        /// <param name="pos">The position</param>
        public bool IsMissing(int pos)
        {
            // Layout is [backcasts | data | forecasts]. For example, with 2 backcasts, 5 data
            // items and 3 forecasts, positions 0-1 and 7-9 are missing, and position 4 maps to
            // data item 2.
            if (pos < m_nbcasts || pos >= m_nbcasts + m_data.Count)
                return true;

            // Shift the position into the coordinates of the wrapped data.
            return m_data.IsMissing(
                pos - m_nbcasts);
        }

        /// <summary>
        /// Return the total number of items
        /// </summary>
        public int Count
        {
            get
            {
                // The padding counts as items but not as observations; ObsCount ignores it.
                return m_nbcasts + m_nfcasts + m_data.Count;
            }
        }

        /// <summary>
        /// Returns the number of available values
        /// </summary>
        public int ObsCount
        {
            get
            {
                return m_data.ObsCount;
            }
        }

        /// <summary>
        /// Returns the nth value
        /// </summary>
        /// <param name="n">The position</param>
        public double this[int n]
        {
            get
            {
                // Positions in the padding return NaN, the same value SsfMissingData uses for a
                // missing item.
                if (n < m_nbcasts || n >= m_nbcasts + m_data.Count)
                    return Double.NaN;

                return m_data[n - m_nbcasts];
            }
        }

        /// <summary>
        /// Returns the initial state from the underlying dataobject
        /// </summary>
        public double[] InitialState
        {
            get
            {
                // The padding does not affect the presample state; it comes from the wrapped data
                // unchanged.
                return m_data.InitialState;
            }
        }

        /// <summary>
        /// Returns a deep copy of this object
        /// </summary>
        public object Clone()
        {
            return new ExtendedSsfData(this);
        }
    }

    /// <summary>
    /// Represents a data object with no values
    /// </summary>
    public class SsfNoData : ISsfData
    {
        /// <summary>
        /// Unlike SsfMissingData, these positions are neither data nor missings: HasData, IsMissing
        /// and HasMissingValues are all false.
        /// </summary>
        private int m_n;

        /// <summary>
        /// Constructs a new instance
        /// <param name="n">The number of missings</param>
        /// </summary>
        public SsfNoData(int n)
        {
            m_n = n;
        }

        /// <summary>
        /// Clones this object
        /// </summary>
        public object Clone()
        {
            return new SsfNoData(m_n);
        }

        /// <summary>
        /// Returns the nuymber of missins
        /// </summary>
        public int Count
        {
            get
            {
                return m_n;
            }

            // Unlike the other data classes, the size can be changed after construction.
            set
            {
                m_n = value;
            }
        }

        /// <summary>
        /// Returns false
        /// </summary>
        public bool HasData
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false
        /// </summary>
        public bool IsMissing(int pos)
        {
            return false;
        }

        /// <summary>
        /// Returns false
        /// </summary>
        public bool HasMissingValues
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Return 0
        /// </summary>
        public int ObsCount
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Always return 0
        /// </summary>
        public double this[int n]
        {
            get
            {
                // Returns 0 rather than NaN, so a caller that sums the values is not affected by
                // them.
                return 0;
            }
        }

        /// <summary>
        /// Returns null
        /// </summary>
        public double[] InitialState
        {
            get
            {
                return null;
            }
        }
    }
}
