namespace CylaTec.Ssf.Multivariate
{
	using System;
	using CylaTec.Data;

    /// <summary>
    /// Represents a combination of observations and variables in multivariate time series.
    /// </summary>
    public struct MUEntry : IEquatable<MUEntry>
    {
        /// <summary>
        /// Observation index as a part of time series domain. In other words t - 1, where t is a conventional t index in a time series.
        /// </summary>
        public int it;
        /// <summary>
        /// A variable of mutivariate time series.
        /// </summary>
        public int ivar;
        /// <summary>
        /// Constructs an instance of MUEntry.
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="var"></param>
        public MUEntry(int pos, int var)
        {
            this.it = pos;
            this.ivar = var;
        }

        /// <summary>
        /// Returns hash code from the state.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Entries that are equal have equal it and ivar, so their hashes agree as Equals
            // requires.
            return (this.it >> 4) + this.ivar;
        }

        /// <summary>
        /// Compare if an instance equal to object.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(Object obj)
        {
            if (obj is MUEntry)
            {
                MUEntry other = (MUEntry)obj;
                return other.it == this.it && other.ivar == this.ivar;
            }
            return false;
        }

        /// <summary>
        /// Compare if an instance equal to other instance.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(MUEntry other)
        {
            return other.it == this.it && other.ivar == this.ivar;
        }
    }

    /// <summary>
    /// Represents an uneven grid of observations and variavles as a part of Miltivariate State Space model.
    /// </summary>
    public class MUMap : IMUMap
    {
        private System.Collections.Generic.List<MUEntry> m_list;
        private bool m_bclosed;

        /// <summary>
        /// Creates an empty map.
        /// </summary>
        public MUMap()
        {
            m_list = new System.Collections.Generic.List<MUEntry>();
        }
        /// <summary>
        /// Constructs custom sized instance of MUMap.
        /// </summary>
        /// <param name="minSize"></param>
        public MUMap(int minSize) {
            m_list = new System.Collections.Generic.List<MUEntry>(minSize);
        }

        /// <summary>
        /// Prohibits recalculation of the map.
        /// </summary>
        public void Close()
        {
            // After closing, Add and Clear return silently and make no change.
            m_bclosed = true;
            m_list.TrimExcess();
        }

        /// <summary>
        /// Adds a new MUEntry to the map.
        /// </summary>
        /// <param name="it">t index, or time moment in conventional terms (not it adomain).</param>
        /// <param name="ivar">the variable index in time series.</param>
		public void Add(int it, int ivar)
        {
			if (m_bclosed)
			{
				return;
			}
			MUEntry val = new MUEntry(it, ivar);
			m_list.Add(val);
        }

        /// <summary>
        /// Clears the map.
        /// </summary>
        public void Clear()
        {
            if (m_bclosed)
            {
                return;
            }
            m_list.Clear();
        }

		/// <summary>
		/// Prohibits the future changes to the map.
		/// </summary>
		public bool IsClosed
        {
            get
            {
                return m_bclosed;
            }
        }

		/// <summary>
		/// Retreived the MUEntry corresponding to te element in the overall observations vector.
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public MUEntry this[int s]
        {
            get
            {
                return m_list[s];
            }
        }

		/// <summary>
		/// Checks if given index a last obseration for a given index in terms of time.
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public bool IsLastObs(int s)
        {
            if (s + 1 >= m_list.Count)
            {
                return true;
            }
            // The last entry of the time block is the one the next entry follows in time. With
            // duplicate times, all entries but the final one return false.
            return m_list[s].it < m_list[s + 1].it;
        }

		/// <summary>
		/// Checks if given index a first obseration for a given index in terms of time.
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public bool IsFirstObs(int s)
        {
            if (s == 0)
            {
                return true;
            }
            return m_list[s - 1].it < m_list[s].it;
        }
    }

	/// <summary>
	/// Represents a full layout of a time series structure for multivariate filtering.
	/// </summary>
	public class FullMUMap : IMUMap
    {
        private int m_nvars;

        /// <summary>
        /// Defines a full grid with given number of variables. It should exactly conform to the layout/dimension of the measuring matrix.
        /// </summary>
        /// <param name="nvars">the number of observations in the time series.</param>
        public FullMUMap(int nvars)
        {
            m_nvars = nvars;
        }

		/// <summary>
		/// Retrieves the position of observation given observation index and variables index. The pair t and ivar defines a linear map for the grid of size T x N.
		/// </summary>
		/// <param name="it"></param>
		/// <param name="ivar"></param>
		/// <returns></returns>
		public int this[int it, int ivar]
        {
            get
            {
                // Row-major layout: with 3 variables, (it=2, ivar=1) maps to 7.
                return it * m_nvars + ivar;
            }
        }

		/// <summary>
		/// Retrieves the MU index corresponding to a distinctive position in the overall observations vector.
		/// </summary>
		/// <param name="s">the obsevation index in the time series vector.</param>
		/// <returns></returns>
		public MUEntry this[int s]
        {
            get
            {
                // The inverse of the indexer: s = 7 with 3 variables gives (2, 1).
                return new MUEntry(s / m_nvars, s % m_nvars);
            }
        }

		/// <summary>
		/// Enquires if a particular observation is last for a given variable.
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public bool IsLastObs(int s)
        {
            // With an entry for every variable at every time, the last variable closes each time
            // block.
            return (s + 1) % m_nvars == 0;
        }

		/// <summary>
		/// Enquires if a particular observation is first for a given variable.
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public bool IsFirstObs(int s)
        {
            return s % m_nvars == 0;
        }
    }
}
