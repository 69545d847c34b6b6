/*
 * Shows the summary report of one TramoSeatsDocument as rich text. Setting Document moves the
 * Changed subscription from the old document to the new one and redraws. Each later change event
 * of that document redraws the report again, by writing the report's RTF into a string and loading
 * it into the box.
 */
using System;
using System.IO;
using System.Windows.Forms;

using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace TSSAdvancedUI
{
    /// <summary>
    /// Main summary view of a Tramo-Seats document: the document's summary report, shown as rich
    /// text and rebuilt on each change of the document (as X12Summary does for X12).
    /// </summary>
    public class TramoSeatsSummary : UserControl
    {
        private TramoSeatsDocument m_document;
        private readonly RichTextBox richTB;

        public TramoSeatsSummary()
        {
            richTB = new RichTextBox();
            richTB.Dock = DockStyle.Fill;
            richTB.ReadOnly = true;
            Controls.Add(richTB);
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public TramoSeatsDocument Document
        {
            get { return m_document; }
            set
            {
                // Unsubscribing first keeps a replaced document from redrawing this view.
                if (m_document != null)
                    m_document.Changed -= Changed;
                m_document = value;
                if (m_document != null)
                    m_document.Changed += Changed;
                DisplayResult();
            }
        }

        private void Changed(ITSDocument doc, TSDocumentEvent ev, object spec)
        {
            // Events from other documents and None events leave the text as it is.
            if (doc == m_document && ev != TSDocumentEvent.None)
                DisplayResult();
        }

        private void DisplayResult()
        {
            // Clearing first leaves the box empty when there is no document or no results yet.
            richTB.Text = "";
            if (m_document == null || m_document.Results == null) return;
            CylaTec.RTFDocuments.Implementation.TramoSeatsSummary summary = new CylaTec.RTFDocuments.Implementation.TramoSeatsSummary(
                null, m_document.Specification, m_document.Results, m_document.Diagnostics);
            StringWriter writer = new StringWriter();
            summary.Document.Write(writer);
            richTB.Rtf = writer.ToString();
        }
    }
}
