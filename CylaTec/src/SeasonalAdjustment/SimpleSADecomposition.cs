using System;
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.SeasonalAdjustment
{
    /// <summary>
    /// Series storage of SimpleSADecomposition: one series per component type.
    /// </summary>
    public partial class SimpleSADecomposition
    {
        private readonly Dictionary<SAComponentType, TSData> m_series = new Dictionary<SAComponentType, TSData>();
        private DecompositionMode m_mode;

        /// <summary>
        /// Sets (or replaces) the series of a component; a null series removes it.
        /// </summary>
        public void Add(SAComponentType cmp, TSData data)
        {
            if (data == null)
                m_series.Remove(cmp);
            else
                m_series[cmp] = data;
        }

        public DecompositionMode Mode
        {
            get { return m_mode; }
            set { m_mode = value; }
        }

        public TSData Series(SAComponentType cmp)
        {
            TSData data;
            if (m_series.TryGetValue(cmp, out data))
                return data;
            return null;
        }

        public IList<string> TSContent
        {
            get
            {
                List<string> keys = new List<string>();
                foreach (SAComponentType cmp in m_series.Keys)
                    keys.Add(cmp.ToString());
                return keys;
            }
        }

        public IList<string> Content
        {
            get { return new string[0]; }
        }

        /// <summary>
        /// The key must be the exact name of an SAComponentType member; unknown keys return null.
        /// </summary>
        public TSData TSOutput(string key)
        {
            System.Reflection.FieldInfo fi = typeof(SAComponentType).GetField(key);
            if (fi != null)
                return Series((SAComponentType)fi.GetValue(null));
            return null;
        }

        public double Output(string key)
        {
            return double.NaN;
        }

        /// <summary>
        /// Domain of the original series (Y), null when it is not set.
        /// </summary>
        public TSDomain Domain
        {
            get
            {
                TSData y = Series(SAComponentType.Y);
                return y != null ? y.Domain : null;
            }
        }
    }
}
