/*
 * Shows an X12Document's results as an RTF summary, a chart of two series and a seasonal-irregular
 * view built from the S and SI components. Setting Document unhooks the old document's Changed
 * event and clears the views, hooks the new one, then renders. Later Changed events from that
 * document clear and re-render. Splitter positions are kept as fractions of the control's size
 * when moved and reapplied on resize, so the panes keep their proportions.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace TSSAdvancedUI
{
	public partial class X12Summary : UserControl
	{
        /// <summary>
        /// While null, DisplayResult draws nothing.
        /// </summary>
        private X12Document m_document;

        /// <summary>
        /// Fractions of height (m_s1) and width (m_s2); e.g. height 307 × 0.65 gives the text box
        /// 199 pixels.
        /// </summary>
        double m_s1 = 0.65, m_s2 = 0.5; // positions of splitters

        /// <summary>
		/// Instantiate and initialize.
		/// </summary>
		public X12Summary()
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();

		}

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public X12Document Document
        {
            get
            {
                return m_document;
            }
            set
            {
                // Must run before the field is reassigned, because unhooking needs the old
                // reference.
                RemoveDocument();   // remove event wiring
                m_document = value;
                SetDocument();      // wire new document
                DisplayResult();    // display new result
            }
        }

        private void RemoveDocument()
        {
            if (m_document != null)
            {
                // remove our event handler on property
                m_document.Changed -= this.Changed;
                // Clearing happens only when an old document existed.
                Clear();
            }
        }

        private void SetDocument()
        {
            if (m_document != null)
            {
                // hook our event handler directly to property
                m_document.Changed += Changed;
            }
        }

        private void Changed(ITSDocument doc, TSDocumentEvent ev, object spec)
        {
            // Only events from the current document that carry a real change rebuild the view. A
            // TSDocumentEvent.None event leaves it as it is.
            if ((doc == m_document) && !TSDocumentEvent.None.Equals(ev))
            {
                Clear();
                DisplayResult();
            }
        }

        private void Clear()
        {
            tsChart.TSCollection.Clear();
            richTB.Text = "";
            siView.Reset();
        }

        private void DataChanged()
        {
            Clear();
            DisplayResult();
        }

        private void DisplayResult()
        {
            // Returns with the views as they are; every caller clears them first, so a document
            // without results leaves them empty.
            if (m_document == null || m_document.Results == null) return;

            // generate text and display
            CylaTec.RTFDocuments.Implementation.X12Summary summary = new CylaTec.RTFDocuments.Implementation.X12Summary(null, m_document.Specification, m_document.Results, m_document.Diagnostics);

            // The summary is written into a StringWriter and the whole string is assigned as RTF
            // markup.
            StringWriter writer = new StringWriter();
            summary.Document.Write(writer);
            richTB.Rtf = writer.ToString();

            // The chart gets the document's TS and the FinalSeries entry at index 1, appended to a
            // collection that Clear has just emptied.
            TS[] list = new TS[] { m_document.TS, m_document.FinalSeries[1] };
            // display graph
            tsChart.TSCollection.Append(list);

            // display si
            TSData si = m_document.Results.Series(SAComponentType.SI);
            TSData s = m_document.Results.Series(SAComponentType.S);
            siView.SetSIData(s, si);
        }

        private void nSplitter2_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
        {
            double w = Size.Width;
            // E.g. a splitter at x = 238 in a 447-wide control stores about 0.53.
            m_s2 = (nSplitter2.Location.X/w);
        }

        private void nSplitter1_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
        {
            double h = Size.Height;
            // The cast avoids integer division, which would store 0 for any splitter above the
            // bottom edge.
            m_s1 = ((double)nSplitter1.Location.Y) / h;
        }

        private void X12Summary_Resize(object sender, System.EventArgs e)
        {
            double h, w;

            Size sz = Size;
            h = (double)sz.Height;
            w = (double)Size.Width;

            // BoundsSpecified limits each call to one dimension, so only the text box height and
            // the chart width follow the stored fractions.
            richTB.SetBounds(0, 0, 0, (int)(h * m_s1), BoundsSpecified.Height);
            tsChart.SetBounds(0, 0, (int)(w * m_s2), 0, BoundsSpecified.Width);

        }
	}
}
