namespace TSSXml.WS {
	using System.Xml.Serialization;
	using CylaTec.TimeSeries.SimpleTS.Series;

	#region Collection
	/// <summary>
	/// A named collection of the old workspace format, one ts element per series.
	/// </summary>
	[XmlType("tscollection", Namespace = XmlConstants.CYLATEC)]
	public class Collection {
		private const string NAME = "tscollection";

		[XmlAttribute]
		public string name;
		[XmlElement("ts")]
		public Series[] tslist;

		/// <summary>
		/// The series are copied in order; the collection name is that of its moniker.
		/// </summary>
		public void Copy(TSCollection c) {
			name = c.Moniker.Name;
			tslist = new Series[c.Count];
			for (int i = 0; i < tslist.Length; ++i) {
				tslist[i] = new Series();
				tslist[i].Copy(c[i]);
			}
		}
	}
	#endregion Collection
}
