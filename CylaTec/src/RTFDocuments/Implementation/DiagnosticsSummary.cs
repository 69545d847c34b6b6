/*
 * Renders a seasonal-adjustment diagnostics InformationSet as RTF text. It writes one paragraph
 * for the overall quality, then one paragraph per nested information set listing each diagnostic's
 * quality and value. Write emits output only when a set was supplied. Summary and Diagnostic build
 * the paragraphs and both pass the coloured quality label to writeQuality.
 */
using CylaTec.Information;
using CylaTec.SeasonalAdjustment.SAProcessing;

namespace CylaTec.RTFDocuments.Implementation {
	/// <summary>
	/// Document format for diagnostics of sa diagnostics
	/// </summary>
	public class DiagnosticsSummary : AbstractDocument {
		public DiagnosticsSummary(InformationSet diags) {
			m_diags = diags;
		}

		public TextBlocks Summary() {
			TextBlocks ret = new TextBlocks();
			Paragraph p = new Paragraph();
			p.Add(new SubTitle("summary"));
			p.FontSize(9.0);
			// The overall line passes no test name and NaN, so only the coloured quality word is
			// written, with no label and no number.
			writeQuality(p, null, SADiagnostic.Summary(m_diags), double.NaN);
			p.NewLine();
			ret.Add(p);
			// Only direct children that are themselves information sets become sections here; each
			// one gets its own paragraph under its name.
			System.Collections.Generic.IList<Information<InformationSet>> lst = m_diags.Select<InformationSet>();
			foreach (Information<InformationSet> di in lst) {
				ret.Add(Diagnostic(di.Name, (InformationSet)di.Value));
			}
			return ret;
		}

		protected override void Write(Document doc) {
			if (m_diags != null) {
				doc.Add(Summary());
			}
		}

		private Paragraph Diagnostic(string name, InformationSet diags) {
			Paragraph p = new Paragraph();
			p.Add(new SubTitle(name));
			p.FontSize(8.0);
			System.Collections.Generic.IList<Information<SADiagnostic>> lst = diags.Select<SADiagnostic>();
			foreach (Information<SADiagnostic> item in lst) {
				SADiagnostic d = (SADiagnostic)item.Value;
				writeQuality(p, item.Name, d.Quality, d.Value);
				p.NewLine();
			}
			return p;
		}

		/// <summary>
		/// Undefined quality writes nothing, not even the test name. A non-NaN value follows the
		/// word with three decimals, so Good with 0.04567 gives "Good (0.046)". Each case resets
		/// bold and colour afterwards so that later text on the paragraph is unaffected.
		/// </summary>
		private void writeQuality(Paragraph p, string test, SAQuality q, double val) {
			if (q != SAQuality.Undefined) {
				if (test != null) {
					p.Add("   ").Add(test).Add(": ");
				}
				switch (q) {
					case SAQuality.Error:
						p.Bold(true).BackColor(Colors.RED).Add("Error");
						if (!double.IsNaN(val)) {
							p.Add(" (").Add(val.ToString("f3")).Add(')');
						}
						p.Bold(false).BackColor(Colors.BLACK);
						break;
					case SAQuality.Severe:
						p.Bold(true).ForeColor(Colors.RED).Add("Severe");
						if (!double.IsNaN(val)) {
							p.Add(" (").Add(val.ToString("f3")).Add(')');
						}
						p.Bold(false).ForeColor(Colors.BLACK);
						break;
					case SAQuality.Bad:
						p.ForeColor(Colors.RED).Add("Bad");
						if (!double.IsNaN(val)) {
							p.Add(" (").Add(val.ToString("f3")).Add(')');
						}
						p.ForeColor(Colors.BLACK);
						break;
					case SAQuality.Uncertain:
						p.ForeColor(Colors.ORANGE).Add("Uncertain");
						if (!double.IsNaN(val)) {
							p.Add(" (").Add(val.ToString("f3")).Add(')');
						}
						p.ForeColor(Colors.BLACK);
						break;
					case SAQuality.Good:
						p.ForeColor(Colors.GREEN).Add("Good");
						if (!double.IsNaN(val)) {
							p.Add(" (").Add(val.ToString("f3")).Add(')');
						}
						p.ForeColor(Colors.BLACK);
						break;
				}
			}
		}
		private InformationSet m_diags;
	}
}
