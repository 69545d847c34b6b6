/*
 * Loads an SDMX XML document from the source's URL and passes it to the first builder in a fixed
 * list, generic then guessing compact, whose IsValid accepts it; when none does, an exception is
 * thrown.
 */
using System;
using log4net;
using System.Xml;

namespace TSProviders.Sdmx.DataSources
{
	public class CunningPlanFactory : SdmxDataSourceFactory
	{
		private readonly XmlDocumentFactory[] strategies = new XmlDocumentFactory[]{
			new GenericDocFactory(),
			new GuessingCompactFactory() 
		};

		#region ISdmxDataSourceFactory Members

		public SdmxDataSource Create(SdmxDataSourceId di)
		{
			SdmxPrec.Factory(this.GetType(), di);
			XmlDocument doc = new XmlDocument();
			// With no resolver, external DTDs and entities referenced by the document are not
			// fetched.
			doc.XmlResolver = null;
			try
			{
				doc.Load(di.Url);
				XmlDocumentFactory strategy = Parse(doc);
				return strategy.Create(di, doc);
			}
			finally
			{
				doc = null;
				GC.Collect();
			}
		}

		#endregion

		public XmlDocumentFactory Parse(XmlDocument doc)
		{
			foreach (XmlDocumentFactory f in strategies)
			{
				if (f.IsValid(doc))
					return f;
			}
			throw new Exception("Can't find a suitable strategy");
		}

	}
}
