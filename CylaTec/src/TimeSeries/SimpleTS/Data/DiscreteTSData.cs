/*
 * Holds an integer-valued series as a start period plus an array. Values written through the
 * indexer are clamped into [MinValue, MaxValue], which starts as 0 to 1. SetLimits moves that
 * range and clamps the stored values at once. Constructors and Clone clone the value array, but
 * Data hands out the stored array itself.
 */
namespace CylaTec.TimeSeries.SimpleTS.Data
{
    public class DiscreteTSData
    {
        public DiscreteTSData()
        {
        }

        /// <summary>
        /// Copies the limits and clones the value array; a source without values gives a copy
        /// without values.
        /// </summary>
        public DiscreteTSData(DiscreteTSData dts)
        {
            if (dts.m_start != null)
                m_start = new TSPeriod (dts.m_start);
            m_min = dts.m_min;
            m_max = dts.m_max;
            if (dts.m_vals != null)
                m_vals = (int[])dts.m_vals.Clone();
        }
        
        public DiscreteTSData(TSPeriod start, int n)
        {
            m_start = new TSPeriod (start);
            m_vals = new int[n];
        }

        /// <summary>
        /// The given values are cloned as they are, without clamping. Clamping happens only on
        /// indexer writes and in SetLimits.
        /// </summary>
        public DiscreteTSData(TSPeriod start, int[] vals)
        {
            m_start = new TSPeriod (start);
            m_vals = (int[]) vals.Clone();
        }


        public int MinValue
        {
            get
            {
                return m_min;
            }
	    }

        public int MaxValue
        {
            get
            {
                return m_max;
            }
        }


        public void SetLimits(int min, int max)
        {
            // Throws TSException unless min < max. For example, SetLimits(0, 3) on values {-1, 5}
            // leaves {0, 3}.
            if (min >= max)
                throw new TSException ("min should be < max");
            m_min = min;
            m_max = max;
            CheckValues();
        }

        private void CheckValues()
        {
            if (m_vals == null)
                return;
            for (int i=0; i<m_vals.Length; ++i)
            {
                if (m_vals [i] < m_min)
                    m_vals [i] = m_min;
                else if (m_vals [i] > m_max)
                    m_vals [i] = m_max;
            }
        }

        
        

        public TSDomain Domain
        {
            get
            {
                return new TSDomain(m_start, m_vals.Length);
            }
	    }
        public TSPeriod Start
        {
            get
            {
                return new TSPeriod (m_start);
            }
            set
            {
                m_start = new TSPeriod (value);
            }
        }
        public TSPeriod LastPeriod
        {
            get
            {
                // For n values, LastPeriod is start + (n - 1), while End is start + n, one period
                // past the data.
                return m_start + (m_vals.Length - 1);
            }
        }
        public int Length
        {
            get
            {
                return m_vals.Length;
            }
            // Replaces the array with a zeroed one of the new length, discarding all previous
            // values.
            set
            {
                m_vals = new int[value];
            }
        }

        public TSPeriod End
        {
            get
            {
                return m_start + m_vals.Length;
            }
        }

        public int Frequency
        {
            get
            {
                return m_start.Frequency;
            }
        }

        public object Clone()
        {
            return new DiscreteTSData (this);
        }

        public int this[int i]
        {
	        get 
	        { 
		        return m_vals[i]; 
	        }
	        set 
	        { 
		        // Out-of-range writes are clamped, not rejected. With limits 0 and 1, writing 5
		        // stores 1 and writing -2 stores 0.
		        int val = value;
		        if (val < m_min)
			        val = m_min;
		        else if (val > m_max)
			        val = m_max;
		        m_vals[i] = val; 
	        }
        }

        /// <summary>
        /// Returns the stored array itself, so writes through it are not clamped.
        /// </summary>
        public int[] Data
        {
            get
            {
                return m_vals;
            }
        }

        /// <summary>
        /// Each integer becomes a double in a new series with the same start and length.
        /// </summary>
        public TSData ToTsData()
        {
            TSData ts = new TSData (m_start, m_vals.Length);
            for (int i = 0; i < m_vals.Length; ++i)
                ts [i] = (double)m_vals [i];
            return ts;
        }


        private int[] m_vals;
        private int m_min;
        private int m_max = 1;
        private TSPeriod m_start;
    }
}
