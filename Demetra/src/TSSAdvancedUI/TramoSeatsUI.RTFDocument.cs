/*
 * Renders the text-style result pages of the navigator tree as RTF into a single read-only
 * RichTextBox inside rsltPanel. The box is created on the first call and reused afterwards, so
 * every RTF page and every error message shares one control. For a recognised node key, the
 * matching document builder is filled from the current results and written to a StringWriter. The
 * RTF text then replaces the box's content.
 */
using System.IO;
using System.Windows.Forms;
using CylaTec.RTFDocuments;
using CylaTec.RTFDocuments.Implementation;
using CylaTec.SeasonalAdjustment.SAProcessing;

namespace TSSAdvancedUI
{
    public partial class TramoSeatsUI
    {
        /// <summary>
        /// Returns the same m_rtfView on every call. DisplayResult hands it to Show, which brings
        /// it in front of the other views docked in rsltPanel.
        /// </summary>
        private Control CreateRTFDocument(string node)
        {
            if (m_rtfView == null)
            {
                // Layout is suspended while the box is configured and added, so the panel lays out
                // once with the final settings.
                rsltPanel.SuspendLayout();
                m_rtfView = new RichTextBox();
                m_rtfView.BorderStyle = BorderStyle.Fixed3D;
                m_rtfView.ScrollBars = RichTextBoxScrollBars.Both;
                m_rtfView.WordWrap = false;
                m_rtfView.ReadOnly = true;
                m_rtfView.BackColor = System.Drawing.Color.White;
                m_rtfView.Dock = DockStyle.Fill;
                rsltPanel.Controls.Add(m_rtfView);
                rsltPanel.ResumeLayout();
            }
            // A null key only makes sure the box exists. CreateMessage relies on this before it
            // writes its own RTF into m_rtfView.
            if (node == null)
            {
                return m_rtfView;
            }
            StringWriter sw = new StringWriter();
            if (node == PREPROCESS_SUMMARY)
            {
                RegArimaDocument doc = new RegArimaDocument(null, m_document.Results.PreProcessing.RegArima);
                doc.Document.Write(sw);
            }
            else if (node == DIAG_SEAS)
            {
                SeasonalityTestsDocument doc = new SeasonalityTestsDocument(m_document.Results);
                doc.Document.Write(sw);
            }
            else if (node == PREPROCESS_RES_STATS)
            {
                // When CreateNIID returns false, nothing is written to sw for this page.
                if (CreateNIID())
                {
                    NIIDDocument doc = new NIIDDocument(m_stats);
                    doc.Document.Write(sw);
                }
            }
            else if (node == DECOMP_SUMMARY)
            {
                UCArimaDocument doc = new UCArimaDocument(m_document.Results.Seats);
                doc.Document.Write(sw);
            }
            else if (node == DIAG_SUMMARY)
            {
                DiagnosticsSummary doc = new DiagnosticsSummary(m_document.Diagnostics);
                doc.Document.Write(sw);
            }
            else if (node == DIAG_SLIDINGSPANS)
            {
                // CreateSlidingSpans throws when no span fits the estimation domain. DisplayResult
                // catches the exception and shows its message instead.
                CreateSlidingSpans();
                SlidingSpansSummary doc = new SlidingSpansSummary(m_slidingSpans);
                doc.Document.Write(sw);
            }
            else if (node == DECOMP_DIAGS)
            {
                // Builds the UC model and m_wk on first use. It throws "No decomposition" when
                // Seats produced no SArima model.
                CreateFinalEstimators();
                SeatsDiagnosticsDocument doc = new SeatsDiagnosticsDocument(m_wk, m_document.Results);
                doc.Document.Write(sw);
            }
            // A key that matches no branch reaches this line with nothing written to sw.
            m_rtfView.Rtf = sw.ToString();
            return m_rtfView;
        }
    }
}
