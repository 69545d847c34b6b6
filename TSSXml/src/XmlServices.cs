/*
 * Declares the conversion contracts the XML classes implement: Copy fills the XML object from a
 * model object, and Create rebuilds the model, optionally with a context. Also declares a
 * name/value property pair.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using CylaTec.TimeSeries.SimpleTS.Data;

namespace TSSXml {
	public interface IXmlConverter2<T, C> {
		T Create(C context);
		void Copy(T t, C context);
	}
	public interface IXmlConverter<T> : IXmlInfoConverter<T> {
		T Create();
	}

	public interface IXmlInfoConverter<T> {
		void Copy(T t);
	}

	#region Automatic Xml conversion
	interface IXmlMapper {
		object FromXml(object xml);
		object ToXml(object impl);
	}

	public interface XmlConverter<X, I> {
		X Convert(I impl);
		I Convert(X xml);
    }
	#endregion

	[XmlType("propertyType", Namespace = "ec/tss.core")]
	public struct XmlProperty {
		private const string NAME = "propertyType";

		[XmlAttribute]
		public string name;
		[XmlAttribute]
		public string value;
	}
}
