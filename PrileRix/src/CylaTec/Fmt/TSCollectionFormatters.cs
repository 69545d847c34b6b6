using System;
using System.Collections.Generic;
using CylaTec.Design;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries.SimpleTS.Data;
using System.Windows.Forms;
using System.IO;

namespace CylaTec.Fmt
{
	/// <summary>
	/// Static Fmt plugin singleton
	/// </summary>
	[Singleton]
	public class TSCollectionFormatters
	{
		/// <summary>
		/// The constructor is private, so the only instance is the one held in g_instance.
		/// </summary>
		private TSCollectionFormatters()
		{
		}

		/// <summary>
		/// Convert the TSInformation to TS
		/// </summary>
		/// <param name="s">TSInformation</param>
		/// <returns>TS</returns>
		public static TS Convert(TSInformation s)
		{
			return TSFactory.Instance.CreateTS(s.Moniker, s.MetaData, s.Data);
		}

		/// <summary>
		/// Convert the TS to TSInformation
		/// </summary>
		/// <param name="s">TS</param>
		/// <param name="data">true or false</param>
		/// <returns>TSInformation</returns>
		public static TSInformation Convert(TS s, bool data)
		{
			// Data is loaded only when asked for and not yet loaded; TSData is then read after the
			// load, so the copy carries the loaded values.
			if (data && s.HasData == TSStatus.Undefined)
			{
				TSFactory.Instance.Load(s, TSInformationType.Data);
			}
			return new TSInformation(s.Moniker, s.InformationType) { MetaData = s.MetaData, Data = s.TSData };
		}

		/// <summary>
		/// Convert the TSCollection to TSCollectionInformation
		/// </summary>
		/// <param name="c">The TSCollection</param>
		/// <param name="data">true or false</param>
		/// <returns>TSCollectionInformation</returns>
		public static TSCollectionInformation Convert(TSCollection c, bool data)
		{
			TSCollectionInformation r = new TSCollectionInformation(c.Moniker, c.InformationType);

			r.MetaData = c.MetaData;

			// The order of the items follows the order of Elements(), and the data flag is applied
			// to each series.
			foreach (var e in c.Elements())
			{
				r.Items.Add(Convert(e, data));
			}

			return r;
		}

        private static TSCollectionFormatters g_instance = new TSCollectionFormatters();

        /// <summary>
        /// Instance singleton object
        /// </summary>
        public static TSCollectionFormatters Instance
        {
            get { return g_instance; }
        }

		private List<ITSCollectionFormatter> m_formatters = new List<ITSCollectionFormatter>();

		/// <summary>
		/// Registers the plug-in.
		/// </summary>
		/// <param name="module">The dll name</param>
		/// <param name="fclass">The fully qualified class name</param>
		/// <returns>The object or null</returns>
		public ITSCollectionFormatter Register(string module, string fclass)
		{
			// Register adds nothing when creation returns null, and Add may still skip a formatter
			// whose format is a duplicate, so a non-null return does not mean the formatter was
			// added.
			ITSCollectionFormatter t = Singleton.Create<ITSCollectionFormatter>(module, fclass);
			if (t != null)
			{
				Add(t);
			}
			return t;
		}

		/// <summary>
		/// Indicate if the format is supported
		/// </summary>
		/// <param name="fmt">Format</param>
		/// <returns>true or false</returns>
		public bool HasFormat(string fmt)
		{
			foreach (ITSCollectionFormatter o in m_formatters)
			{
				// This test is case-sensitive, while Add rejects duplicates case-insensitively.
				if (o.Format == fmt)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Array of formats supported
		/// </summary>
		public string[] Formats
		{
			get
			{
				string[] f = new string[m_formatters.Count];

				int i = 0;

				foreach (ITSCollectionFormatter o in m_formatters)
				{
					f[i++] = o.Format;
				}

				return f;
			}
		}

		/// <summary>
		/// Decode the dataobject to a TS collection
		/// </summary>
		/// <param name="dataobj">DataObject</param>
		/// <returns>TSCollectionInformation or null</returns>
		public TSCollectionInformation Decode(IDataObject dataobj)
		{
			if (dataobj == null)
			{
				return null;
			}

			// The first registered formatter that returns a non-null result wins, so the order of
			// registration sets the priority when several formats are present.
			foreach (ITSCollectionFormatter o in m_formatters)
			{
				TSCollectionInformation tc = o.Read(dataobj);

				if (tc != null)
				{
					return tc;
				}
			}

			return null;
		}

		/// <summary>
		/// Create a TSCollection CylaTec type based on the dataobj
		/// </summary>
		/// <param name="dataobj">Dataobject</param>
		/// <returns>null if not found</returns>
		public TSCollection Create(IDataObject dataobj)
		{
			// no need to do any heavy lifting if the data object already holds the current objects
			if (TSCollectionDataObject.CurrentTSCollection != null)
			{
				// A collection already held by TSCollectionDataObject is returned before dataobj
				// is looked at, even when dataobj is null.
				return TSCollectionDataObject.CurrentTSCollection;
			}
			if (TSCollectionDataObject.CurrentTS != null)
			{
				// A single held series is wrapped in a new collection of one.
				var c = TSFactory.Instance.CreateTSCollection();

				c.Add(TSCollectionDataObject.CurrentTS);

				return c;
			}

			    var o = Decode(dataobj);

			if (o == null)
			{
				return null;
			}

			var moniker = o.Moniker;
			var meta = o.MetaData;
			var l = new List<TS>();

			foreach (var i in o.Items)
			{
				    // Each decoded item is rebuilt through the factory from its moniker, metadata
				    // and data.
				    l.Add(TSFactory.Instance.CreateTS(i.Moniker, i.MetaData, i.Data));
			}

			return TSFactory.Instance.CreateTSCollection(moniker, meta, l);
		}

		/// <summary>
		/// Create a TS (first in collection) CylaTec type based on the dataobj
		/// </summary>
		/// <param name="dataobj">Dataobject</param>
		/// <returns>null if not found</returns>
		public TS CreateTS(IDataObject dataobj)
		{
			// no need to do any heavy lifting if the data object already holds the current object
			if (TSCollectionDataObject.CurrentTS != null)
			{
				return TSCollectionDataObject.CurrentTS;
			}
			var c = Create(dataobj);
			// Only a collection of exactly one series gives a result; zero or several series
			// return null.
			if (c != null && c.Count == 1)
			{
				return c[0];
			}
			return null;
		}

		/// <summary>
		/// Write using the format supplied
		/// </summary>
		/// <param name="fmt">Format</param>
		/// <param name="tscollection">TS Collection</param>
		/// <returns>The written object or null</returns>
		public object Write(string fmt, TSCollectionInformation tscollection)
		{
			foreach (ITSCollectionFormatter o in m_formatters)
			{
				// The match is exact and case-sensitive, and only the first formatter with that
				// format writes.
				if (fmt == o.Format)
				{
					return o.Write(tscollection);
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the formatter at the given index or null
		/// </summary>
		public ITSCollectionFormatter this[int index]
		{
			get
			{
				// A negative index is not caught by this check and goes on to the list indexer.
				if (index < m_formatters.Count)
				{
					return m_formatters[index];
				}
				return null;
			}
		}

		/// <summary>
		/// Count of the registered formatters
		/// </summary>
		public int Count
		{
			get { return m_formatters.Count; }
		}

		/// <summary>
		/// Clears the registered formatters
		/// </summary>
		public void Clear()
		{
			m_formatters.Clear();
		}

		/// <summary>
		/// Adds a formatter
		/// </summary>
		public void Add(ITSCollectionFormatter itsf)
		{
			// Formats are compared in upper case, so "xml" and "XML" count as the same format and
			// the first one registered stays.
			var newFormat = itsf.Format.ToUpperInvariant();

			foreach (ITSCollectionFormatter i in m_formatters)
			{
				if (i.Format.ToUpperInvariant() == newFormat)
				{
					// doesn't add duplicate formatter
					return;
				}
			}

			m_formatters.Add(itsf);
		}
	}
}
