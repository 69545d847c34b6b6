/*
 * Maps a time series to an XML ts element by copying its moniker name and copying its data into a
 * nested Data element.
 */
namespace TSSXml.WS {
	using System.Xml.Serialization;
	using CylaTec;
	using CylaTec.TimeSeries.SimpleTS.Series;

	#region Series
	[XmlType("ts", Namespace = "ec/cylatec.core")]
	public class Series {
		private const string NAME = "ts";

		[XmlAttribute]
		public string name;
		[XmlElement]
		public Data tsdata;

		public void Copy(TS s)
		{
			name = s.Moniker.Name;
			tsdata = new Data();
			tsdata.Copy(s.TSData);
		}
	}
	#endregion Series
}
