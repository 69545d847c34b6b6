/*
 * Writes a short X12 report: a header with the moniker's name when a moniker is given, then a
 * RegArima pre-processing summary when the results include pre-processing, then a diagnostics
 * summary. The diagnostics are either taken from the constructor argument or, when that is null,
 * computed once from the results by SADiagnostic.Create at construction.
 */
using CylaTec.SeasonalAdjustment.X12;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.Information;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.SeasonalAdjustment;

namespace CylaTec.RTFDocuments.Implementation
{
    public class X12Summary : AbstractDocument
    {
        private TSMoniker m_moniker;
        private Specification m_spec;
        private X12Results m_rslts;
        private InformationSet m_diags;

        public X12Summary(TSMoniker moniker, Specification spec, X12Results rslts, InformationSet diags)
        {
            m_moniker = moniker;
            m_spec = spec;
            m_rslts = rslts;
            // When no diagnostics are supplied they are built from the results here, so
            // Diagnostics always has a set to summarize.
            if (diags != null)
                m_diags = diags;
            else
                m_diags = SADiagnostic.Create(m_rslts);
        }

        protected override void Write(Document doc)
        {
            if(m_moniker != null)
                doc.Add(Header(m_moniker.Name));
            // Preprocessing reads PreProcessing.RegArima, so the section is added only when
            // pre-processing results exist.
            if(m_rslts.PreProcessing != null)
                doc.Add(this.Preprocessing());
            doc.Add(this.Diagnostics());
        }

        public TextBlocks Preprocessing()
        {
            TextBlocks ts = new TextBlocks();
            ts.Add(new Title("Pre-processing (RegArima)")).NewLine();
            RegArimaDocument reg_doc = new RegArimaDocument(null, m_rslts.PreProcessing.RegArima);
            ts.Add(reg_doc.Summary(false));

            return ts;
        }

        public TextBlocks Decomposition()
        {
            TextBlocks ts = new TextBlocks();
            ts.Add(new Title("Decomposition (X11)")).NewLine();
            return ts;
        }

        public TextBlocks Diagnostics()
        {
            TextBlocks ts = new TextBlocks();
            ts.Add(new Title("Diagnostics")).NewLine();
            // The summary is built from m_diags, which holds either the supplied set or the one
            // created in the constructor.
            DiagnosticsSummary diag_doc = new DiagnosticsSummary(m_diags);
            ts.Add(diag_doc.Summary());
            return ts;
            
        }
    }
}
