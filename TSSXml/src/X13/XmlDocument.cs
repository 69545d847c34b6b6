/*
 * Converts an X13 document to and from XML, where the series, the specification and the regression
 * context are carried separately. Create rebuilds each part and attaches the context to the
 * specification. Copy splits the context back out of the specification.
 */
namespace TSSXml.X13
{
	using System;
	using System.Xml.Serialization;
	using CylaTec;
	using CylaTec.SeasonalAdjustment.SAProcessing;
	using CylaTec.SeasonalAdjustment.X13;
	using CylaTec.TimeSeries.SimpleTS.Regression;
	using CylaTec.TimeSeries.SimpleTS.Series;
	using TSSXml.Regression;

	#region XmlDocument
	[XmlType("x13DocType", Namespace = "ec/tss.x13")]
	[XmlRoot("x13Doc", Namespace = "ec/tss.x13")]
	public class XmlDocument {
		private const string NAME = "x13DocType";
		private const string RNAME = "x13Doc";

		[XmlElement]
		public XmlTSContext context;
		[XmlElement]
		public XmlTS ts;
		[XmlElement]
		public XmlSpec spec;
		[XmlAttribute]
		public string name;

		/// <summary>
		/// The context is built before the specification so it can be set on it; if spec is absent,
		/// the context is built but not attached. The document is locked in every case before it is
		/// returned.
		/// </summary>
		public X13Document Create() {
			X13Document doc = name == null?new X13Document():new X13Document(name);
			
			TSContext context = null;
			if (this.context != null)
				context = this.context.Create();
			if (spec != null) {
				Specification mspec = new Specification();
				spec.CopyTo(mspec);
				mspec.Context = context;
				doc.Specification = mspec;
			}
			if (ts != null) {
				TSInformation info = ts.Create();
				doc.TS=TSFactory.Instance.CreateTS(info.Moniker,info.MetaData,info.Data);
			}
			doc.IsLocked = true;
			return doc;
		}

		/// <summary>
		/// Needs a non-null Specification, which is dereferenced without a check; ts stays null
		/// when the document has no series.
		/// </summary>
		public void Copy(X13Document t) {
			// Cleared first so a reused object does not keep a series from an earlier document.
			// context, by contrast, is assigned only when present and otherwise keeps its previous
			// value.
			ts = null;
			TS mts=t.TS;
			if (mts != null) {
				ts = new XmlTS();
				ts.Copy(new TSInformation(mts.Freeze(), TSInformationType.All));
			}
			spec = new XmlSpec();
			spec.Copy(t.Specification);
			if (t.Specification.Context != null) {
				context = new XmlTSContext();
				context.Copy(t.Specification.Context);
			}
			name = t.Name;
		}
	}
	#endregion XmlDocument
}
