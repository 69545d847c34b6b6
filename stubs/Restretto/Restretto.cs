// Stand-in for the Restretto REST time-series client (the real client and its service can't be had).
// It reads the maps (categories) and series from one XML document at the URI it is given, file:// or
// a localhost http:// URL, fetched again on each call. The document:
//
//   <restretto>
//     <map id="M1" label="Main">                      maps nest: inner maps are the Childs
//       <map id="M11" label="Sub"/>
//       <ts id="T1" label="Series 1" freq="12">      freq: periods per year
//         <attribute id="UNIT" code="EUR"/>           attributes: the BASE and FULL views
//         <obs period="24000" value="101.5"/>         period = year * freq + position (0-based); FULL view
//       </ts>
//     </map>
//   </restretto>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Restretto
{
	/// <summary>How much of a series is read: the ids and labels, plus the attributes, plus the observations.</summary>
	public enum View { LIGHT, BASE, FULL }

	public class Map
	{
		public string Id { get; set; }
		public string Label { get; set; }
		/// <summary>The inner maps; null for a map without any.</summary>
		public IList<Map> Childs { get; set; }
	}

	public class Attribute
	{
		public string Id { get; set; }
		public string Code { get; set; }
	}

	public class Obs
	{
		/// <summary>year * freq + position</summary>
		public int Period { get; set; }
		public double Value { get; set; }
	}

	public class TimeSeries
	{
		public string Id { get; set; }
		public string Label { get; set; }
		public int Freq { get; set; }
		public Uri Uri { get; set; }
		/// <summary>Null in the LIGHT view.</summary>
		public IList<Attribute> Attributes { get; set; }
		/// <summary>Null unless the view is FULL.</summary>
		public IList<Obs> Observations { get; set; }
	}

	public class RestrettoClient
	{
		private readonly Uri uri;

		public RestrettoClient(Uri uri)
		{
			this.uri = uri;
		}

		public Uri Uri { get { return uri; } }

		/// <summary>The top maps, each with its inner maps; a negative limit means all.</summary>
		public IList<Map> ListMaps(int limit)
		{
			var maps = Load().Root.Elements("map").Select(ToMap);
			return (limit < 0 ? maps : maps.Take(limit)).ToList();
		}

		/// <summary>The series of the map mapid (any depth), from offset on; a negative limit means all.</summary>
		public IList<TimeSeries> ListTSs(View view, int offset, int limit, string mapid, string[] filters)
		{
			var map = Load().Root.Descendants("map").FirstOrDefault(o => (string)o.Attribute("id") == mapid);
			if (map == null)
				return new List<TimeSeries>();
			var all = map.Elements("ts").Skip(offset);
			return (limit < 0 ? all : all.Take(limit)).Select(o => ToTS(o, view)).ToList();
		}

		/// <summary>The series of that id, or null.</summary>
		public TimeSeries GetTS(string id, View view)
		{
			var ts = Load().Root.Descendants("ts").FirstOrDefault(o => (string)o.Attribute("id") == id);
			return ts == null ? null : ToTS(ts, view);
		}

		/// <summary>A document that can't be read is reported as a web client reports an unreachable service.</summary>
		private XDocument Load()
		{
			try { return XDocument.Load(uri.IsFile ? uri.LocalPath : uri.AbsoluteUri); }
			catch (System.IO.IOException e) { throw new System.Net.WebException(e.Message, e); }
		}

		private static Map ToMap(XElement e)
		{
			var childs = e.Elements("map").Select(ToMap).ToList();
			return new Map { Id = (string)e.Attribute("id"), Label = (string)e.Attribute("label"), Childs = childs.Count == 0 ? null : childs };
		}

		private TimeSeries ToTS(XElement e, View view)
		{
			var id = (string)e.Attribute("id");
			var ts = new TimeSeries
			{
				Id = id,
				Label = (string)e.Attribute("label"),
				Freq = (int)e.Attribute("freq"),
				Uri = new Uri(uri, "#" + Uri.EscapeDataString(id))
			};
			if (view != View.LIGHT)
				ts.Attributes = e.Elements("attribute").Select(a => new Attribute { Id = (string)a.Attribute("id"), Code = (string)a.Attribute("code") }).ToList();
			if (view == View.FULL)
				ts.Observations = e.Elements("obs").Select(o => new Obs
				{
					Period = (int)o.Attribute("period"),
					Value = double.Parse((string)o.Attribute("value"), CultureInfo.InvariantCulture)
				}).ToList();
			return ts;
		}
	}
}
