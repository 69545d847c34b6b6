/*
 * Collects named seasonal ARIMA models in the order they are added. On DisplayRtf, it writes them
 * all through an RTF document into a read-only rich text box. Models are kept until Clear, so each
 * DisplayRtf shows every model added since then, duplicate names included.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using CylaTec.RTFDocuments;
using CylaTec.RTFDocuments.Implementation;
using CylaTec.SArima;

namespace TSSAdvancedUI
{
	/// <summary>
	/// Shows named seasonal ARIMA models (orders, polynomials and innovation variance) as a rich
	/// text document. Add the models, then DisplayRtf.
	/// </summary>
	public class SArimaView : UserControl
	{
		private readonly RichTextBox m_rtf = new RichTextBox();
		private readonly List<KeyValuePair<string, SArimaModel>> m_models = new List<KeyValuePair<string, SArimaModel>>();

		public SArimaView()
		{
			m_rtf.Dock = DockStyle.Fill;
			m_rtf.ReadOnly = true;
			// Lines are not wrapped, so long polynomials scroll horizontally instead of breaking.
			m_rtf.WordWrap = false;
			m_rtf.ScrollBars = RichTextBoxScrollBars.Both;
			m_rtf.BackColor = System.Drawing.Color.White;
			Controls.Add(m_rtf);
		}

		public void Clear()
		{
			m_models.Clear();
			m_rtf.Clear();
		}

		public void Add(string name, SArimaModel model)
		{
			m_models.Add(new KeyValuePair<string, SArimaModel>(name, model));
		}

		public void DisplayRtf()
		{
			StringWriter sw = new StringWriter();
			new SArimaDocument(m_models).Document.Write(sw);
			m_rtf.Rtf = sw.ToString();
		}

		private class SArimaDocument : AbstractDocument
		{
			private readonly List<KeyValuePair<string, SArimaModel>> m_models;

			public SArimaDocument(List<KeyValuePair<string, SArimaModel>> models)
			{
				m_models = models;
				SetDoubleFmt(true);
			}

			protected override void Write(Document doc)
			{
				foreach (KeyValuePair<string, SArimaModel> m in m_models)
				{
					SArimaModel model = m.Value;
					// Entries added with a null model are left out of the document but stay in the
					// list.
					if (model == null)
						continue;
					Paragraph p = new Paragraph();
					p.Add(new SubTitle(m.Key));
					p.Font(1).FontSize(8);
					SArimaSpecification spec = model.Specification;
					// Orders print as (P,D,Q)(BP,BD,BQ); an airline model, for example, prints as
					// (0,1,1)(0,1,1).
					p.Add(string.Format("({0},{1},{2})({3},{4},{5})", spec.P, spec.D, spec.Q, spec.BP, spec.BD, spec.BQ)).NewLine();
					p.Add("Non-stationary AR: ").Add(model.NonStationaryAR).NewLine();
					p.Add("Stationary AR: ").Add(model.StationaryAR).NewLine();
					p.Add("MA: ").Add(model.MA).NewLine();
					p.Add("Innovation variance: ").Add(model.InnovationVariance.ToString(S_FMT)).NewLine();
					doc.Add(p);
				}
			}
		}
	}
}
