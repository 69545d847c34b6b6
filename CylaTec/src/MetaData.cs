using System;
using System.Collections.Generic;

namespace CylaTec
{
	/// <summary>
	/// Holds meta-data about a given timeseries
	/// </summary>
	public class MetaData : ICloneable
	{
		private Dictionary<string, string> m_props;

		/// <summary>
		/// Default constructor
		/// </summary>
		public MetaData ()
		{
			// Keys are stored in lower case so that lookups ignore case.
			m_props = new Dictionary<string, string>();
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="md">MetaData to copy from</param>
		public MetaData (MetaData md)
		{
			m_props = new Dictionary<string, string> (md.m_props);
		}
		
		/// <summary>
		/// Initialize this from a dictionary
		/// </summary>
		/// <param name="dic">The dictionary</param>
		public MetaData (IDictionary<string, string> dic)
		{
			m_props = new Dictionary<string, string> ();
			foreach(KeyValuePair<string, string> kvp in dic)
				m_props.Add (kvp.Key.ToLowerInvariant(), kvp.Value);
		}
		
		/// <summary>
		/// Copy the contents of a MetaData into this
		/// </summary>
		/// <param name="md">MetaData to be copied</param>
		public void Copy(MetaData md)
		{
			// A null source leaves the current entries unchanged rather than clearing them.
			if (md == null) return;
			m_props.Clear();
			foreach(KeyValuePair <string, string> de in md.Dictionary)
			{
				// The keys come from another MetaData and are therefore already lower case.
				m_props.Add (de.Key, de.Value);
			}
		}
		
		/// <summary>
		/// Clear the contents of a meta-data
		/// </summary>
		public void Clear()
		{
			m_props.Clear();
		}

		#region indexer	
		/// <summary>
		/// Sets a property
		/// </summary>
		/// <param name="name">Name to set</param>
		/// <param name="value">String value to set it to</param>
		public void Set (string name, string value)
		{
			name = name.ToLowerInvariant();
			if (m_props.ContainsKey (name)) m_props[name] = value;
			else m_props.Add (name, value);
		}

		/// <summary>
		/// Remove a name from the list
		/// </summary>
		/// <param name="name">Name to remove</param>
		public void Remove (string name)
		{
			name = name.ToLowerInvariant();
			
			if (m_props.ContainsKey(name))
				m_props.Remove (name);
		}
		
		/// <summary>
		/// Gets a property
		/// </summary>
		/// <param name="name">Name to get</param>
		/// <returns>Property value, or null if not present</returns>
		public string Get (string name)
		{
			name = name.ToLowerInvariant();

			string ret;
			if (m_props.TryGetValue (name, out ret))
				return ret;
			else
				return null;
		}
		#endregion

		/// <summary>
		/// Gets the dictionary of entries
		/// </summary>
		public IDictionary<string,string> Dictionary 
		{
			// Returns the live dictionary, so entries added through it bypass the lower-casing.
			get { return m_props; }
		}

		#region ICloneable Members

		/// <summary>
		/// Implements ICloneable
		/// </summary>
		/// <returns>Cloned meta-data</returns>
		public object Clone()
		{
			return new MetaData (this);
		}

		#endregion
	}
}
