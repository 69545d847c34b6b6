/*
 * Maps time-series variable providers to XML-serializable objects and back. Create picks the
 * static or dynamic XML subclass from the provider's runtime type and copies name and description
 * into it. Each subclass's Copy fills its fields from a provider, and Convert rebuilds a provider
 * through Create. Series data goes through an XmlTSData element that stays null when the provider
 * holds no data.
 */
using System;
using System.Xml.Serialization;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace TSSXml.Regression {
	public abstract class AbstractXmlTSVariable {
		[XmlAttribute] public string name;
		[XmlAttribute] public string description;
		[XmlElement] public XmlTSData tsdata;

		public abstract ITSVariableProvider Convert();

		public static AbstractXmlTSVariable Create(string name, ITSVariableProvider provider) {
			if (provider is StaticTSVariableProvider staticProvider) {
				XmlStaticTSVariable v = new XmlStaticTSVariable();
				v.Copy(staticProvider);
				v.name = name;
				v.description = staticProvider.Description;
				return v;
			}
			if (provider is DynamicTSVariableProvider dynamicProvider) {
				XmlDynamicTSVariable v = new XmlDynamicTSVariable();
				v.Copy(dynamicProvider);
				v.name = name;
				v.description = dynamicProvider.Description;
				return v;
			}
			// Any other provider type yields null, so callers must handle a null result.
			return null;
		}
	}

	[XmlType("staticTSVariableType", Namespace = "ec/tss.core")]
	public class XmlStaticTSVariable : AbstractXmlTSVariable, IXmlConverter<StaticTSVariableProvider> {
		private const string NAME = "staticTSVariableType";
		public XmlStaticTSVariable() { }

		public StaticTSVariableProvider Create() {
			// Without series data no static provider is built, so Convert returns null as well.
			if (tsdata == null)
				return null;
			var provider = new StaticTSVariableProvider(tsdata.Create());
			provider.Description = description;
			return provider;
		}


		public void Copy(StaticTSVariableProvider t) {
			TSData data = t.Make();
			if (data != null) {
				tsdata = new XmlTSData();
				tsdata.Copy(data);
			}
		}

		public override ITSVariableProvider Convert() {
			return Create();
		}
	}

	[XmlType("dynamicTSVariableType", Namespace = "ec/tss.core")]
	public class XmlDynamicTSVariable : AbstractXmlTSVariable, IXmlConverter<DynamicTSVariableProvider> {
		private const string NAME = "dynamicTSVariableType";

		[XmlElement]
		public XmlTSMoniker moniker;

		public DynamicTSVariableProvider Create() {
			// A moniker element is required here, while the data element is optional and becomes
			// null when absent.
			var m = moniker.Create();
			var d = tsdata != null ? tsdata.Create() : null;
			DynamicTSVariableProvider dataProvider = new DynamicTSVariableProvider(m, d);
			dataProvider.Description = description;
			return dataProvider;
		}

		public void Copy(DynamicTSVariableProvider t) {
			moniker = new XmlTSMoniker();
			moniker.Copy(t.Moniker);
			// Only the data the provider currently holds is saved, next to the moniker that
			// identifies the series.
			TSData data = t.CurrentData;
			if (data != null) {
				tsdata = new XmlTSData();
				tsdata.Copy(data);
			}
		}

		public override ITSVariableProvider Convert() {
			return Create();
		}
	}
}
