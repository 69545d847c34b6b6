using System;
using System.Text;
namespace CylaTec.TimeSeries.SimpleTS.Series
{
    /// <summary>
    /// a TSmoniker is a pair of 'source' and 'id' strings that identifies
    /// a time series. This mechanism allows time series data to be stored
    /// in third party databases and yet still provide a unique reference to 
    /// the data.
    /// </summary>
    public class TSMoniker : ICloneable, IComparable<TSMoniker>, IEquatable<TSMoniker>
    {
        private string m_name;
        private readonly String m_source;
        private readonly String m_id;
        /// <summary>
        /// Every instance, clones included, takes the next number from the static counter. This
        /// number orders and hashes monikers that lack a source or an id.
        /// </summary>
        private readonly long m_num = ++g_curnum;
        private static long g_curnum;

        #region constructors
        /// <summary>
        /// construct a moniker for an anonymous time series
        /// </summary>
        public TSMoniker()
        {
            m_source = null;
            m_id = null;
        }

        /// <summary>
        /// construct a moniker from a specified 'source' and 'id'
        /// </summary>
        /// <param name="source">source string</param>
        /// <param name="id">id string</param>
        public TSMoniker(String source, String id)
        {
            m_source = source;
            m_id = id;
        }

        /// <summary>
        /// construct a moniker from a specified 'source', 'id', and 'name'
        /// </summary>
        /// <param name="source">source string</param>
        /// <param name="id">id string</param>
        /// <param name="name">JDemetra+ TS name</param>
        public TSMoniker(String source, String id, String name)
        {
            m_source = source;
            m_id = id;
            m_name = name;
        }
        #endregion
        
        /// <summary>
        /// Gets and sets the Name property. If set, the 
        /// name property holds the full JDemetra+ name
        /// of the associated TS within a TSCollection.
        /// For example, if a TSM_Database moniker refers to "BCI_DAILY"
        /// in category "Conventionelle bankkredite"
        /// the Name property would hold the string
        /// "Conventionelle bankkredite.BCI_DAILY" whereas
        /// the moniker's Id would hold "BCI_DAILY"
        /// </summary>
        public String Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

        /// <summary>
        /// get moniker's source
        /// </summary>
        public String Source
        {
            get
            {
                return m_source;
            }
        }

        /// <summary>
        /// get moniker's id
        /// </summary>
        public String Id
        {
            get
            {
                return m_id;
            }
        }

        /// <summary>
        /// get a string representation of a TSM object
        /// </summary>
        /// <returns>the string representation</returns>
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            if (m_source != null)
            {
                // Example: source "db" and id "X1" give "db.X1". A null source gives just the id,
                // and both null give an empty string.
                sb.Append(m_source).Append('.');
            }
            if (m_id != null)
            {
                sb.Append(m_id);
            }
            return sb.ToString();
        }

        /// <summary>
        /// clone a TSMoniker
        /// </summary>
        /// <returns>a clone of this TSMoniker</returns>
        public Object Clone()
        {
            // The clone draws a new m_num, so a clone of a moniker without a source or id does not
            // compare equal to it.
            return new TSMoniker(m_source, m_id, m_name);
        }

        #region IComparable<TSMoniker>
        /// <summary>
        /// compare a TSMoniker to this one
        /// </summary>
        /// <param name="o">the TSMoniker to compare</param>
        /// <returns>-1, 0, or 1 if o is less than, equal to, or
        /// greater than this</returns>
        public Int32 CompareTo(TSMoniker o)
        {
            // o must not be null. Name plays no part in ordering or equality.
            if (ReferenceEquals(this, o))
            {
                return 0;
            }
            // Monikers with both a source and an id sort before those missing either. Two
            // incomplete monikers compare by creation number, so they are equal only when they are
            // the same instance.
            if (m_source == null || m_id == null)
            {
                if (o.m_source != null && o.m_id != null)
                {
                    return 1;
                }
                else
                {
                    return m_num.CompareTo(o.m_num);
                }
            }
            else if (o.m_source == null || o.m_id == null)
            {
                return -1;
            }
            // String.CompareTo is culture-sensitive, so the ordering follows the current culture.
            int c = m_source.CompareTo(o.m_source);
            return c != 0 ? c : m_id.CompareTo(o.m_id);
        }
        #endregion

        #region IEquatable<TSMoniker>
        /// <summary>
        /// see if this TSM is equal to another TSM
        /// </summary>
        /// <param name="other">other TSM to compare</param>
        /// <returns>true if the TSM's are equal</returns>
        public Boolean Equals(TSMoniker other)
        {
            // other must not be null; Equals(Object) is the form that accepts null.
            return CompareTo(other) == 0;
        }
        #endregion

        /// <summary>
        /// see if this TSM is equal to some object
        /// </summary>
        /// <param name="obj">object to comare</param>
        /// <returns>true if the objects are equal</returns>
        public override Boolean Equals(Object obj)
        {
            TSMoniker tsm = obj as TSMoniker;
            if (tsm == null)
            {
                return false;
            }
            return Equals(tsm);
        }

        /// <summary>
        /// get a hash code
        /// </summary>
        /// <returns>hash code</returns>
        public override int GetHashCode()
        {
            // Matches equality: complete monikers hash on source and id, incomplete ones on their
            // unique number.
            if (m_id != null && m_source != null)
            {
                return m_id.GetHashCode() + m_source.GetHashCode();
            }
            return m_num.GetHashCode();
        }
    }
}
