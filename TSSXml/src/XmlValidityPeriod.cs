/*
 * Provides a generic IXmlMapper that delegates to any IXmlConverter, plus the XML converter for
 * validity periods whose start and end are optional day strings.
 */
namespace TSSXml {
	using System.Xml.Serialization;
	using CylaTec;
	using CylaTec.TimeSeries;
	using CylaTec.TimeSeries.SimpleTS.Calendars;

   #region ImplMapper
	/// <summary>
	/// FromXml casts the object to X and calls Create. ToXml builds a new X through the new()
	/// constraint and fills it with Copy, so any converter with a parameterless constructor can act
	/// as a mapper.
	/// </summary>
	public class XmlConverterMapper<X, T> : IXmlMapper where X : IXmlConverter<T>, new (){
	   public object FromXml(object xml) {
		   IXmlConverter<T> xc = (X) xml;
		   return xc.Create();
	   }

	   public object ToXml(object impl) {
		   X xc = new X();
		   xc.Copy((T)impl);
		   return xc;
	   }
   }
   #endregion ImplMapper

	#region ValidityPeriod
	[XmlType("validityperiod", Namespace = "ec/tss.core")]
	public class XmlValidityPeriod : IXmlConverter<ValidityPeriod>, IXmlInfoConverter<ValidityPeriod> {
		private const string NAME = "validityperiod";

		[XmlAttribute]
		public string start;
		[XmlAttribute]
		public string end;
		public ValidityPeriod Create() 
		{
			Day mmbeg=XmlFormatter.Format(start, Day.BEG);
			Day mmend = XmlFormatter.Format(end, Day.END);
			return new ValidityPeriod(mmbeg, mmend);
		}

		public void Copy(ValidityPeriod t) 
		{
			// Unspecified bounds are set to null, which XmlSerializer leaves out of the output, so
			// a reused object does not keep a stale start or end.
			if (t.IsStartSpecified) 
				start = XmlFormatter.Format(t.Start);
			else start=null;
			if (t.IsEndSpecified)
				end = XmlFormatter.Format(t.End);
			else end=null;
		}
	}
	#endregion ValidityPeriod
}
