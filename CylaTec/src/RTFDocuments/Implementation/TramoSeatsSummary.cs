/*
 * Builds the summary report of a Tramo-Seats run as three sections written in order:
 * pre-processing, decomposition and diagnostics. When a moniker is given, the series name comes
 * first as a header. Each section is a TextBlocks that opens with a Title and then takes the
 * summary text from a document class for that part of the results. Diagnostics come from the
 * caller, or are computed from the results in the constructor when none are passed.
 */
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.Information;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.TramoSeats;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.Eco.Regression;
using CylaTec.Arima;

namespace CylaTec.RTFDocuments.Implementation
{
    public class TramoSeatsSummary : AbstractDocument
    {
        TSMoniker m_moniker;
        Specification m_spec;
        TramoSeatsResults m_rslts;
        InformationSet m_diags;

        /// <summary>
        /// moniker may be null, and then Write adds no header.
        /// </summary>
        public TramoSeatsSummary(TSMoniker moniker, Specification spec, TramoSeatsResults rslts, InformationSet diags)
        {
            m_moniker = moniker;
            m_spec = spec;
            m_rslts = rslts;
            if (diags != null)
                m_diags = diags;
            else
                m_diags = SADiagnostic.Create(m_rslts);
        }

        protected override void Write(Document doc)
        {
            if (m_moniker != null)
            {
                doc.Add(Header(m_moniker.Name));
            }

            doc.Add(Preprocessing());
            doc.Add(Decomposition());
            doc.Add(Diagnostics());
        }

        public TextBlocks Preprocessing()
        {
            TextBlocks ret = new TextBlocks();
            ret.Add(new Title("Pre-processing (Tramo)")).NewLine();
            RegArimaDocument regart = new RegArimaDocument(null, m_rslts.PreProcessing.RegArima);
            ret.Add(regart.Summary(false));
            return ret;
        }

        public TextBlocks Decomposition()
        {
            TextBlocks ret = new TextBlocks();
            // Without a Seats result or a Seats ARIMA model, the section holds only a title.
            if (m_rslts.Seats == null || m_rslts.Seats.SArima == null)
            {
                ret.Add(new Title("No decomposition")).NewLine();
            }
            else
            {
                 // Compares the pre-processing ARIMA with the one Seats used, within a tolerance
                 // of 1e-5; when they differ, the title states that Seats changed the model.
                 bool same = ArimaModel.Same(m_rslts.PreProcessing.RegArima.StochasticComponent.Arima,
                    m_rslts.Seats.SArima, 1e-5);
                if (same)
                    ret.Add(new Title("Decomposition")).NewLine();
                else
                    ret.Add(new Title("Decomposition (model changed by Seats)")).NewLine();
                UCArimaDocument sasum = new UCArimaDocument(m_rslts.Seats);
     
                ret.Add(sasum.Summary(false));
            }

            return ret;
        }

        public TextBlocks Diagnostics()
        {
            TextBlocks ret = new TextBlocks();
            ret.Add(new Title("Diagnostics")).NewLine();
            DiagnosticsSummary diagsum = new DiagnosticsSummary(m_diags);
            ret.Add(diagsum.Summary());
            return ret;
        }
    }
}
