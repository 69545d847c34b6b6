/*
 * Writes an X13 summary document: a header with the series name when a moniker is given, then the
 * pre-processing, decomposition and diagnostics sections in that order. Pre-processing reuses the
 * RegArima document summary, and diagnostics render the information set given to the constructor.
 * When that set is null, it is built from the results with SADiagnostic.Create.
 */
using CylaTec.Design;
using CylaTec.Information;
using CylaTec.SeasonalAdjustment.X13;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.SeasonalAdjustment.SAProcessing;

namespace CylaTec.RTFDocuments.Implementation
{
	public class X13Summary : AbstractDocument
	{
		TSMoniker m_moniker;
		Specification m_spec;
		X13Results m_rslts;
		InformationSet m_diags;

		#region Constructors

		public X13Summary(TSMoniker moniker, Specification spec, X13Results rslts, InformationSet diags)
		{
			m_moniker = moniker;
			m_spec = spec;
			m_rslts = rslts;

			if (diags != null)
				m_diags = diags;
			else
				m_diags = SADiagnostic.Create(m_rslts);
		} 
		#endregion

		#region Write

		protected override void Write(Document doc)
		{
			if (m_moniker != null) doc.Add(Header(m_moniker.Name));
			doc.Add(Preprocessing());
			doc.Add(Decomposition());
			doc.Add(Diagnostics());
		} 
		#endregion

		#region Parts

		public TextBlocks Preprocessing()
		{
			TextBlocks tbs = new TextBlocks();
			tbs.Add(new Title("Pre-processing (RegArima)")).NewLine();
			RegArimaDocument doc = new RegArimaDocument(null,m_rslts.PreProcessing.RegArima);
			tbs.Add(doc.Summary(false));
			return tbs;
		}

		public TextBlocks Decomposition()
		{
			// This section holds only its title and a line break.
			TextBlocks tbs = new TextBlocks();
			tbs.Add(new Title("Decomposition (Seats)")).NewLine();

			return tbs;
		}

		public TextBlocks Diagnostics()
		{
			TextBlocks tbs = new TextBlocks();
			tbs.Add(new Title("Diagnostics")).NewLine();
			DiagnosticsSummary sd = new DiagnosticsSummary(m_diags);
			tbs.Add(sd.Summary());
			return tbs;
		}

		#endregion
	}
}
